/*
 * Turns an Article into its picture as a WPF ImageSource. The file comes from
 * DatabaseAccess.LoadImageFile, which returns null for picture id 0 and prefers the reduced image
 * when the article's database offers one. A missing file, a non-Article value or any exception
 * gives null.
 */
using Dial.PlugIns.Standard.Offline.DataAccess;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Dial.PlugInComponents.Model;

namespace Dial.PlugIns.Standard.Offline.Converter
{
    public class PictureIdToImageConverter : IValueConverter
    {
        private readonly ImageSourceConverter _converter = new ImageSourceConverter();
        private readonly DatabaseAccess _databaseAccess = DatabaseAccess.GetInstance();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is Article article)
                {
                    var pictureFile = _databaseAccess.LoadImageFile(article.Picture, article.Database.InternalName);
                    if (pictureFile == null)
                    {
                        return null;
                    }

                    // ImageSourceConverter decodes the raw image bytes into a bitmap source.
                    return _converter.ConvertFrom(pictureFile.BinaryContent);
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
