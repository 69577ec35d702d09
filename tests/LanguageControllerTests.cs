/*
 * Checks how LanguageController picks a language id from the supported ids 1031 and 2057, the
 * command-line arguments, demo mode and the current culture, and that it sets both the thread's
 * culture and its UI culture to that id.
 */
using System.Globalization;
using Dial.PlugIns.Standard.Offline.Controller;
using Xunit;

namespace Dial.PlugIns.Standard.Offline.Tests;

public class LanguageControllerTests
{
    /// <summary>
    /// 0x0809 is 2057, the second supported id, which each case that does not keep 1031 expects.
    /// </summary>
    [Theory]
    [InlineData("1031", true, "fr-FR", 1031)] // a supported argument wins, even in demo mode
    [InlineData("1036", false, "de-DE", 0x0809)] // unsupported argument
    [InlineData(null, true, "de-DE", 0x0809)] // demo mode
    [InlineData(null, false, "de-DE", 1031)] // supported system culture is kept
    [InlineData(null, false, "fr-FR", 0x0809)] // unsupported system culture
    public void LanguageIdComesFromArgumentDemoModeOrCultureAndSetsTheThreadCulture(string arg, bool demo, string culture, int expected)
    {
        // Both cultures are saved and restored in finally, so later tests do not run under the
        // culture set here.
        var (saved, savedUi) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            // The first element is a fixed placeholder; a language argument, when there is one, is
            // the second element.
            var args = arg == null ? new[] { "app" } : new[] { "app", arg };

            var controller = new LanguageController([1031, 2057], args, demo);

            Assert.Equal(expected, controller.LanguageId);
            Assert.Equal(expected, CultureInfo.CurrentCulture.LCID);
            Assert.Equal(expected, CultureInfo.CurrentUICulture.LCID);
        }
        finally
        {
            CultureInfo.CurrentCulture = saved;
            CultureInfo.CurrentUICulture = savedUi;
        }
    }
}
