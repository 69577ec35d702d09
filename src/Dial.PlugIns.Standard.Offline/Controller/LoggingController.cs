/*
 * Sets up logging for the plug-in. It starts with a Warning-filtered text file under the user's
 * Documents folder, and InitializeRemoteLogger later widens this into a composite that also passes
 * Exception-level entries to a remote API logger. Callers read Factory, so whatever it holds at
 * the time of use decides where entries go.
 */
using System.IO;
using Dial.Infrastructure.Logging;
using Dial.Infrastructure.Logging.Impl;
using Dial.Infrastructure.Logging.RemoteLogging;
using Dial.PlugIns.Standard.Offline.Abstractions.Controller;

namespace Dial.PlugIns.Standard.Offline.Controller;

public class LoggingController : ILoggingController
{
    private readonly string _logFile = string.Empty;

    public LoggingController()
    {
        // If any step here throws, Factory keeps its no-op DevNullLoggerFactory default and
        // _logFile stays empty.
        try
        {
            var logFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), @"LANDENO GmbH\Logs");
            if (!Directory.Exists(logFolder)) Directory.CreateDirectory(logFolder);
            _logFile = Path.Combine(logFolder, "StandardOfflineCatalogue.txt");
            Factory = new LogLevelFilterFactory(new SimpleTextLoggerFactory(_logFile), LogLevel.Warning);
        }
        catch (Exception)
        {
            // ignored
        }
    }

    public ApiLoggerFactory? ApiLoggerFactory { get; set; }
    public Dial.Infrastructure.Logging.ILoggerFactory Factory { get; set; } = new DevNullLoggerFactory();

    public void InitializeRemoteLogger(string manufacturerName, Guid setupGuid)
    {
        // The file side keeps the same Warning threshold as the constructor, while the remote side
        // receives only Exception-level entries.
        var fileLogger = new LogLevelFilterFactory(new SimpleTextLoggerFactory(_logFile), LogLevel.Warning);
        ApiLoggerFactory = new ApiLoggerFactory(manufacturerName, "Standard Offline PlugIn", setupGuid, GetVersion());
        var filteredApiFactory = new LogLevelFilterFactory(ApiLoggerFactory, LogLevel.Exception);
        Factory = new CompositeLoggerFactory(new List<ILoggerFactory>() { fileLogger, filteredApiFactory });
    }


    private static Version GetVersion()
    {
        var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        return version ?? new Version(1, 0, 0, 0);
    }
}
