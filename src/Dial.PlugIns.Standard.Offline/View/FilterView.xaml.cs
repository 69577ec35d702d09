using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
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

        /// <summary>
        /// Runs the command bound to the sender's Tag. A ListBox passes a copy of its selected items
        /// (the view model casts it to IList&lt;object&gt;), a ComboBox its selected item. ComboBox
        /// changes made by bindings (DataContext set, view model writing SelectedItem) are ignored,
        /// so only the user's choice runs the command; otherwise the database picker would start a
        /// reload as soon as it is bound.
        /// </summary>
        private void Filter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox { IsDropDownOpen: false, IsKeyboardFocusWithin: false })
            {
                return;
            }

            object? parameter = sender is ListBox listBox
                ? listBox.SelectedItems.Cast<object>().ToList()
                : ((Selector)sender).SelectedItem;
            ((sender as FrameworkElement)?.Tag as ICommand)?.Execute(parameter);
        }

        /// <summary>
        /// The user set a slider: a handle or the track was released, or a key (the arrows) went
        /// up. Runs the command bound to the slider's Tag. The preview events reach the slider
        /// before its thumbs and track buttons handle them.
        /// </summary>
        private void Slider_ValueChosen(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement)?.Tag as ICommand)?.Execute(null);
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
