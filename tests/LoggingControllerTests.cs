/*
 * Checks, with and without a remote logger set up, that a logger from the controller's factory
 * writes warnings to a fixed log file under the user's Documents folder and leaves info entries
 * out.
 */
using Dial.Infrastructure.Logging;
using Dial.PlugIns.Standard.Offline.Controller;
using Xunit;

namespace Dial.PlugIns.Standard.Offline.Tests;

public class LoggingControllerTests
{
    private static readonly string LogFile = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), @"LANDENO GmbH\Logs", "StandardOfflineCatalogue.txt");

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WarningsReachTheLogFileAndInfoEntriesDoNot(bool remote)
    {
        var controller = new LoggingController();
        if (remote)
        {
            controller.InitializeRemoteLogger("m" + Guid.NewGuid(), Guid.NewGuid());
        }

        // Fresh GUIDs make each entry unique, so text left in the shared log file by earlier runs
        // cannot satisfy either assertion.
        var (warning, info) = (Guid.NewGuid().ToString(), Guid.NewGuid().ToString());
        var logger = controller.Factory.CreateForType<LoggingControllerTests>();
        logger.Log(LogLevel.Warning, warning);
        logger.Log(LogLevel.Info, info);

        var text = File.ReadAllText(LogFile);
        Assert.Contains(warning, text);
        Assert.DoesNotContain(info, text);
    }
}
