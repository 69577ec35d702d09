/*
 * Reports plug-in usage: construction immediately sends a start event under the Photometry tool
 * name for the given manufacturer, and each entry then forwards one action with its article.
 */
using Dial.Css.Api.Client.PlugIns;
using Dial.Css.Api.Client.PlugIns.Enums;
using Dial.PlugIns.Standard.Offline.Abstractions.Controller;
using Dial.PlugInComponents.Model;

namespace Dial.PlugIns.Standard.Offline.Controller;

public class StatisticsController : IStatisticsController
{
    private readonly PlugInStatisticsSender _statisticsSender;

    public StatisticsController(string manufacturerOpkName)
    {
        _statisticsSender = new PlugInStatisticsSender(ToolName.Photometry, manufacturerOpkName);
        _statisticsSender.SendPlugInStartStatistics();
    }

    public void SendStatisticEntry(PlugInAction action, Article article)
    {
        _statisticsSender?.SendStatistics(action, article);
    }
}
