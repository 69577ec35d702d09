/*
 * Declares a single method that reports a plug-in action taken on an article.
 */
using Dial.Css.Api.Client.PlugIns.Enums;
using Dial.PlugInComponents.Model;

namespace Dial.PlugIns.Standard.Offline.Abstractions.Controller;

public interface IStatisticsController
{
    void SendStatisticEntry(PlugInAction action, Article article);
}
