using System.Windows;

// Theme-specific resources: none. Generic resources (default styles such as DoubleSlider's):
// Themes/Generic.xaml in this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
