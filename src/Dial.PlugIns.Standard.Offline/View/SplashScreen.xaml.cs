/*
 * Chooses the splash image when the window is built: in demo mode a PNG from a Config folder
 * beside the running assembly, otherwise an image packed into the application's resources.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace Dial.PlugIns.Standard.Offline.View
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen
    {
        public SplashScreen(bool demoMode)
        {
            InitializeComponent();
            if (demoMode)
            {
                string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, "Config/SplashScreen.png");
                Uri imageSource = new Uri(path);
                SplashScreenImage.Source = new System.Windows.Media.Imaging.BitmapImage(imageSource);
                // Returns early so the packed default below does not replace the demo image.
                return;
            }
            SplashScreenImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Resources/Images/SplashScreen.png"));
        }
    }
}
