// Stands in for the separate catalogue updater program. The update server can't be reached, so an
// update is taken from each database's update folder: a Catalogue.dxb there replaces the database.
// Started as: CatalogueUpdater -xml "<file written by UpdateXmlBuilder>".
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Dial.Catalogues.Updater
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var xmlIndex = Array.IndexOf(args, "-xml");
            if (xmlIndex < 0 || xmlIndex + 1 >= args.Length)
            {
                Console.Error.WriteLine("Usage: CatalogueUpdater -xml <update information file>");
                return 1;
            }

            var information = XElement.Load(args[xmlIndex + 1]);
            var catalogueExecutablePath = (string)information.Element("CatalogueExecutablePath") ?? string.Empty;
            var errorLogPath = (string)information.Element("ErrorLogPath");
            var errors = new List<string>();

            while (IsRunning(catalogueExecutablePath))
            {
                Thread.Sleep(500);
            }

            foreach (var database in information.Elements("Database"))
            {
                var databasePath = (string)database.Element("DatabasePath");
                var update = Path.Combine((string)database.Element("UpdateFolderPath") ?? string.Empty, "Catalogue.dxb");
                if (!File.Exists(update))
                {
                    continue;
                }

                try
                {
                    File.Move(update, databasePath, true);
                }
                catch (Exception e)
                {
                    errors.Add($"{database.Element("UpdateLabel")?.Value} ({databasePath}): {e.Message}");
                }
            }

            try
            {
                // The start arguments are the program's arguments, each in quotes.
                var start = new ProcessStartInfo(catalogueExecutablePath);
                foreach (Match argument in Regex.Matches((string)information.Element("CatalogueStartupArguments") ?? string.Empty, "\"([^\"]*)\""))
                {
                    start.ArgumentList.Add(argument.Groups[1].Value);
                }

                Process.Start(start);
            }
            catch (Exception e)
            {
                errors.Add($"{catalogueExecutablePath}: {e.Message}");
            }

            if (errors.Count > 0 && !string.IsNullOrEmpty(errorLogPath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(errorLogPath));
                File.AppendAllLines(errorLogPath, errors.Select(e => $"{DateTime.Now:s} {e}"));
            }

            return errors.Count == 0 ? 0 : 1;
        }

        private static bool IsRunning(string executablePath)
        {
            return Process.GetProcesses().Any(p =>
            {
                try
                {
                    return string.Equals(p.MainModule?.FileName, executablePath, StringComparison.OrdinalIgnoreCase);
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }
    }
}
