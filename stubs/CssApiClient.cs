// Stands in for the statistics service client: each entry is appended to a local file,
// PlugInStatistics_<manufacturer>.txt in the temporary folder, instead of being sent.
using Dial.PlugInComponents.Model;

namespace Dial.Css.Api.Client.PlugIns.Enums
{
    public enum PlugInAction
    {
        Start,
        SendToDialux,
        ExportPhotometry,
        ExportIesXml,
        ExportPdf
    }

    public enum ToolName
    {
        Photometry
    }
}

namespace Dial.Css.Api.Client.PlugIns
{
    using Dial.Css.Api.Client.PlugIns.Enums;

    public class PlugInStatisticsSender
    {
        private readonly ToolName _toolName;
        private readonly string _file;

        public PlugInStatisticsSender(ToolName toolName, string manufacturerOpkName)
        {
            _toolName = toolName;
            _file = Path.Combine(Path.GetTempPath(), $"PlugInStatistics_{manufacturerOpkName}.txt");
        }

        public void SendPlugInStartStatistics()
        {
            Append($"{_toolName} {PlugInAction.Start}");
        }

        public void SendStatistics(PlugInAction action, Article article)
        {
            Append($"{_toolName} {action} {article.Database.InternalName} {article.Number}");
        }

        private void Append(string entry)
        {
            lock (this)
            {
                File.AppendAllText(_file, $"{DateTime.UtcNow:s} {entry}{Environment.NewLine}");
            }
        }
    }
}
