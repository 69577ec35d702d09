/*
 * Holds a settable language id for other code to read.
 */
namespace Dial.PlugIns.Standard.Offline.Abstractions.Controller;

    public class ILanguageController
{
    public int LanguageId { get; set; }
}
