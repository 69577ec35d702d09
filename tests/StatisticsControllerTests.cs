/*
 * Checks that StatisticsController writes a start line to a per-manufacturer file in the temp
 * folder when it is constructed, and then appends a line per action ending with the action, the
 * database's internal name and the article number.
 */
using Dial.Css.Api.Client.PlugIns.Enums;
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Standard.Offline.Controller;
using Xunit;

namespace Dial.PlugIns.Standard.Offline.Tests;

public class StatisticsControllerTests
{
    [Fact]
    public void RecordsTheStartAndEachActionWithItsArticle()
    {
        // A unique manufacturer name gives this test a file of its own, so the Single check sees
        // only its start line.
        var manufacturer = "m" + Guid.NewGuid();
        var file = Path.Combine(Path.GetTempPath(), $"PlugInStatistics_{manufacturer}.txt");
        try
        {
            var controller = new StatisticsController(manufacturer);
            Assert.EndsWith("Photometry Start", File.ReadAllLines(file).Single());

            controller.SendStatisticEntry(PlugInAction.ExportPdf, new Article { Number = "N-7", Database = new Database { InternalName = "db" } });

            Assert.EndsWith("Photometry ExportPdf db N-7", File.ReadAllLines(file)[1]);
        }
        finally
        {
            File.Delete(file);
        }
    }
}
