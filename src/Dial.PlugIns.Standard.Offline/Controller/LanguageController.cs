/*
 * Picks the plug-in's language as a Windows locale ID and applies it to the current thread's
 * culture and UI culture, so formatting and resource lookup on that thread follow it from
 * construction on.
 */
using System.Globalization;
using System.Threading;
using Dial.PlugIns.Standard.Offline.Abstractions.Controller;

namespace Dial.PlugIns.Standard.Offline.Controller;

public class LanguageController : ILanguageController
{
    private readonly List<int> _supportedLanguages;

    public LanguageController(List<int> supportedLanguages, string[] args, bool demoMode)
    {
        _supportedLanguages = supportedLanguages;
        LanguageId = DetermineLanguage(args, demoMode);
        var cultureInfo = new CultureInfo(LanguageId);
        Thread.CurrentThread.CurrentCulture = cultureInfo;
        Thread.CurrentThread.CurrentUICulture = cultureInfo;
    }

    /// <summary>
    /// The second command-line argument wins if it parses as an integer. Otherwise, demo mode
    /// forces the fallback, and outside demo mode the thread's current culture is used. Any ID not
    /// in the supported list also falls back.
    /// </summary>
    private int DetermineLanguage(string[] args, bool demoMode)
    {
        if (args.Length > 1 && int.TryParse(args[1], out var languageIdFromArgs))
        {
            if (!_supportedLanguages.Contains(languageIdFromArgs))
            {
                return 0x0809; // English (United Kingdom)
            }

            return languageIdFromArgs;
        }

        switch (demoMode)
        {
            case true:
                return 0x0809; // English (United Kingdom)
            default:
                if (!_supportedLanguages.Contains(Thread.CurrentThread.CurrentCulture.LCID))
                {
                    return 0x0809; // English (United Kingdom)
                }

                return Thread.CurrentThread.CurrentCulture.LCID;
        }
    }
}
