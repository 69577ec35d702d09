/*
 * One-way converter that keeps only the horizontal part of a Thickness: left and right pass
 * through while top and bottom become 0, so (4,2,6,8) gives (4,0,6,0). A null value gives null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dial.PlugIns.Standard.Offline.Converter
{
    public class ThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var thickness = (Thickness?)value;
            if (thickness != null)
            {
                return new Thickness(thickness.Value.Left, 0, thickness.Value.Right, 0);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
