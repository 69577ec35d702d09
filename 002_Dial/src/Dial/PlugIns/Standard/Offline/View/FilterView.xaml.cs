using System;
using System.Windows.Controls;
using Dial.PlugIns.Standard.Offline.Controls;

namespace Dial.PlugIns.Standard.Offline.View
{
    /// <summary>
    /// Interaction logic for FilterView.xaml
    /// </summary>
    public partial class FilterView : UserControl
    {
        public FilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When the filter list overflows and a scrollbar appears, the reset button moves out of
        /// the scrolled content into the fixed bottom row. Hidden rather than Collapsed keeps its
        /// space in the list.
        /// </summary>
        private void ScrollViewer_LayoutUpdated(object sender, EventArgs e)
        {
            if (ScrollViewer.ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Visible)
            {
                DynamicResetButton.Visibility = System.Windows.Visibility.Hidden;
                FixedResetButton.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                DynamicResetButton.Visibility = System.Windows.Visibility.Visible;
                FixedResetButton.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void FrameworkElement_OnSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            DoubleSlider slider = (DoubleSlider)sender;
            // RangeWidth is set before the two LowerValue writes, so the slider reacts to those
            // writes with the new width. The +1 and -1 cancel out.
            slider.RangeWidth = slider.ActualWidth;
            // Scheiß lösung, aber ist wohl so.
            slider.LowerValue = slider.LowerValue + 1;
            slider.LowerValue = slider.LowerValue - 1;
        }
    }
}
