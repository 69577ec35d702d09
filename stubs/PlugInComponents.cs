// Stands in for the shared plug-in components library: the article model that the search works
// on, the generator that reads a catalogue's search table (JSON: its database and its articles
// with their regions), and the English user interface texts.
using System.Collections.Concurrent;
using System.Text.Json;
using Dial.PlugIns.Models.Enums;

namespace Dial.PlugInComponents.Model
{
    public class Database
    {
        public string InternalName { get; set; } = string.Empty;
        public string Label { get; set; } = string.Empty;
    }

    public class Article
    {
        public int NodeId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Number { get; set; } = string.Empty;
        public int Picture { get; set; }
        public int Ldc { get; set; }
        public Database Database { get; set; } = new Database();
        public List<string> Regions { get; set; } = new List<string>();
        public string Group1 { get; set; }
        public string Group2 { get; set; }
        public string ProductType { get; set; }
        public string Application { get; set; }
        public string MountingType { get; set; }
        public int? InstallationLength { get; set; }
        public int? InstallationWidth { get; set; }
        public int? InstallationDepth { get; set; }
        public string LampType { get; set; }
        public string Socket { get; set; }
        public double? TotalPower { get; set; }
        public double? LampPower { get; set; }
        public double? Efficacy { get; set; }
        public double? TotalFlux { get; set; }
        public double? LampFlux { get; set; }
        public string LightColour { get; set; }
        public int? ColourTemperature { get; set; }
        public int? Cri { get; set; }
        public string DcLightDistribution { get; set; }
        public string LightDistributionType { get; set; }
        public string Shape { get; set; }
        public int? Length { get; set; }
        public int? Width { get; set; }
        public int? Height { get; set; }
        public string Ip { get; set; }
        public string Ik { get; set; }
        public string Label { get; set; }
        public EmergencyLightingProperty? EmergencyLighting { get; set; }
        public string EmergencyPowerSupply { get; set; }
    }

    public class Region
    {
        public string Name { get; set; } = string.Empty;
        public List<Article> UsedInArticles { get; set; } = new List<Article>();
    }
}

namespace Dial.PlugInComponents
{
    using Dial.PlugInComponents.Model;

    public class ArticleStructureGenerator
    {
        private readonly string _searchTablePath;

        public ArticleStructureGenerator(string searchTablePath)
        {
            _searchTablePath = searchTablePath;
        }

        public ConcurrentDictionary<int, Article> Articles { get; } = new ConcurrentDictionary<int, Article>();
        public ConcurrentDictionary<int, Region> Regions { get; } = new ConcurrentDictionary<int, Region>();

        public event Action StructureCreated;
        public event Action<Exception> OnError;

        /// <summary>
        /// Reads the search table on the calling thread, or on a worker thread when asked to.
        /// </summary>
        public void ReadArticles(bool inBackground)
        {
            if (inBackground)
            {
                Task.Run(Read);
                return;
            }

            Read();
        }

        private void Read()
        {
            SearchTable table;
            try
            {
                table = JsonSerializer.Deserialize<SearchTable>(System.IO.File.ReadAllBytes(_searchTablePath));
            }
            catch (Exception e)
            {
                OnError?.Invoke(e);
                return;
            }

            foreach (var article in table.Articles)
            {
                article.Database = table.Database;
                Articles[article.NodeId] = article;
                foreach (var name in article.Regions)
                {
                    var region = Regions.Values.FirstOrDefault(r => r.Name == name);
                    if (region == null)
                    {
                        region = new Region { Name = name };
                        Regions[Regions.Count + 1] = region;
                    }

                    region.UsedInArticles.Add(article);
                }
            }

            StructureCreated?.Invoke();
        }

        private class SearchTable
        {
            public Database Database { get; set; } = new Database();
            public List<Article> Articles { get; set; } = new List<Article>();
        }
    }
}

namespace Dial.PlugInComponents.Translations
{
    public static class Translations
    {
        public static string ApplicationArea => "Application area";
        public static string CannotUseCatalogueInYourCountry => "This catalogue cannot be used in your country.";
        public static string CantExportDatasheet => "The datasheet could not be exported.";
        public static string DatabaseIssueMessage => "The catalogue database could not be read.";
        public static string EmergencyLighting => "Emergency lighting";
        public static string LightColour => "Light colour";
        public static string LightDistribution => "Light distribution";
        public static string LightSource => "Light source";
        public static string LuminousFlux => "Luminous flux";
        public static string MembershipExpiredText => "The membership of {0} has expired.";
        public static string MembershipExpiredTitle => "Membership expired";
        public static string MembershipSilverExpiredText => "{0} has no valid silver or gold licence.";
        public static string Mounting => "Mounting";
        public static string NoSocket => "No socket";
        public static string OneOrMoreUpdatesAvailable => "One or more catalogue updates are available. Install them now?";
        public static string Power => "Power";
        public static string Region => "All regions";
        public static string Safety => "Safety";
        public static string ShapeAndDimensions => "Shape and dimensions";
        public static string Socket => "Socket";
        public static string UnexpectedErrorOccured => "An unexpected error occurred";
        public static string UpdateAvailable => "Update available";
    }
}
