/*
 * Renders an article's photometric file as a bare polar light distribution chart image for WPF
 * bindings. Convert finds the article's database through the shared DatabaseAccess singleton and
 * reads the file stored under the article's Ldc id. It parses that file, draws a square chart with
 * labels and decorations switched off, encodes it as PNG and turns the bytes into an ImageSource.
 * A non-Article value, a zero id, a missing database or a failure inside the try block yields
 * null, so the bound image stays empty.
 */
using Dial.PhotometrySuite.Charts.DataInterface;
using Dial.PhotometrySuite.Core.Public;
using Dial.PhotometrySuite.Gfx.Factory;
using Dial.PlugIns.Standard.Offline.DataAccess;
using static Dial.PhotometrySuite.Import.Module;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;
using Dial.PlugInComponents.Model;
using ChartSettings = Dial.PhotometrySuite.Charts.Module.ChartSettings;
using Charts = Dial.PhotometrySuite.Charts.Module.Charts;

namespace Dial.PlugIns.Standard.Offline.Converter
{
    public class LdcIdToImageConverter : IValueConverter
    {
        private readonly ImageSourceConverter _converter = new ImageSourceConverter();
        private readonly DatabaseAccess _databaseAccess = DatabaseAccess.GetInstance();
        /// <summary>
        /// One factory instance serves every conversion and writes PNG.
        /// </summary>
        private readonly GfxFactory _gfxFactory = new GfxFactory(GfxFormat.PNG);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var article = value as Article;
            if (article == null)
            {
                return null;
            }

            var ldcId = article.Ldc;

            // An Ldc of 0 means the article has no photometry file, so no chart is drawn.
            if (ldcId == 0)
            {
                return null;
            }

            var picSize = 200;
            // The binding's ConverterParameter sets both width and height of the square chart. A
            // string such as "120" from XAML is accepted by Convert.ToInt32. Without a parameter
            // the size is 200.
            if (parameter != null)
            {
                picSize = System.Convert.ToInt32(parameter);
            }

            try
            {
                var dba = _databaseAccess.GetDba(article.Database.InternalName);
                if (dba == null)
                {
                    return null;
                }

                var ldcFileContent = dba.GetFile(ldcId);
                using var stream = new MemoryStream(ldcFileContent.BinaryContent);
                var parser = CreatePhotometryParser(LorReturnMode.NoEfficacy);
                // Every label, legend and frame of the polar preset is turned off, so a small
                // thumbnail shows only the curves.
                var settings = ChartSettings.CreateForPolarLdc();
                settings.ShowPlanesLegend = false;
                settings.ShowEfficacy = false;
                settings.ShowEfficiency = false;
                settings.ShowAngles = false;
                settings.ShowIntensities = false;
                settings.ShowLegend = false;
                settings.DrawFrame = false;
                settings.Dimensions = new CanvasSize(picSize, picSize);
                var ldc = Charts.CreatePolarLdcChart(parser.Parse(stream), settings);

                var pngFromLdc = _gfxFactory.SaveToByteArray(ldc.Create(GfxFormat.PNG));
                // ImageSourceConverter decodes the PNG bytes into a bitmap source for the binding
                // target.
                return _converter.ConvertFrom(pngFromLdc);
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
