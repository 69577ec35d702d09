// Stands in for the plug-in backend library: filtering, product information, text search,
// sorting, the result list, the article details and the correction of article data.
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Models;
using Dial.PlugIns.Models.Filter;
using Dial.PlugIns.Models.Queries;
using Range = Dial.PlugIns.Models.Filter.Range;

namespace Dial.PlugIns.Backend.ArticleSearch.Filter
{
    using Dial.PlugInComponents.Translations;

    public class FilterService
    {
        public List<Article> FilterArticles(List<Article> articles, SearchCriteria criteria)
        {
            return articles.Where(a => Matches(a, criteria)).ToList();
        }

        private static bool Matches(Article a, SearchCriteria c)
        {
            return (string.IsNullOrEmpty(c.Region) || a.Regions.Contains(c.Region, StringComparer.OrdinalIgnoreCase))
                   && InList(c.Group1, a.Group1) && InList(c.Group2, a.Group2)
                   && InList(c.ProductType, a.ProductType) && InList(c.Application, a.Application)
                   && InList(c.MountingType, a.MountingType)
                   && InRange(c.InstallationLength, a.InstallationLength)
                   && InRange(c.InstallationWidth, a.InstallationWidth)
                   && InRange(c.InstallationDepth, a.InstallationDepth)
                   && InList(c.LampType, a.LampType)
                   && InList(c.Socket, string.IsNullOrWhiteSpace(a.Socket) ? Translations.NoSocket : a.Socket)
                   && InRange(c.TotalPower, a.TotalPower) && InRange(c.LampPower, a.LampPower)
                   && InRange(c.Efficacy, a.Efficacy) && InRange(c.TotalFlux, a.TotalFlux)
                   && InRange(c.LampFlux, a.LampFlux)
                   && IsChoice(c.LightColour, a.LightColour)
                   && InRange(c.ColourTemperature, a.ColourTemperature)
                   && (c.Cri == 0 || a.Cri >= c.Cri)
                   && InList(c.DcLightDistribution, a.DcLightDistribution)
                   && InList(c.LightDistributionType, a.LightDistributionType)
                   && InList(c.Shape, a.Shape)
                   && InRange(c.Length, a.Length) && InRange(c.Width, a.Width) && InRange(c.Height, a.Height)
                   && IsChoice(c.Ip, a.Ip) && IsChoice(c.Ik, a.Ik) && InList(c.Label, a.Label)
                   && (c.EmergencyLightingProperties == null || c.EmergencyLightingProperties.Count == 0
                       || a.EmergencyLighting.HasValue && c.EmergencyLightingProperties.Contains(a.EmergencyLighting.Value))
                   && InList(c.EmergencyPowerSupply, a.EmergencyPowerSupply);
        }

        private static bool InList(List<string> chosen, string value)
        {
            return chosen == null || chosen.Count == 0 || chosen.Contains(value);
        }

        private static bool IsChoice(string chosen, string value)
        {
            return string.IsNullOrEmpty(chosen) || chosen == "-" || chosen == value;
        }

        private static bool InRange(Range range, int? value)
        {
            return range == null || value == null || (range.Min == null || value >= range.Min) && (range.Max == null || value <= range.Max);
        }

        private static bool InRange(Range<double> range, double? value)
        {
            return range == null || value == null || value >= range.Min && value <= range.Max;
        }
    }
}

namespace Dial.PlugIns.Backend.ArticleSearch.Queries
{
    using Dial.PlugInComponents.Translations;

    public class StandardProductInformationProvider
    {
        public SearchPossibilities GetProductInformation(List<Article> articles)
        {
            return new SearchPossibilities
            {
                Regions = Values(articles.SelectMany(a => a.Regions)),
                Group1Names = Values(articles.Select(a => a.Group1)),
                Group2Names = Values(articles.Select(a => a.Group2)),
                ProductTypes = Values(articles.Select(a => a.ProductType)),
                Applications = Values(articles.Select(a => a.Application)),
                MountingTypes = Values(articles.Select(a => a.MountingType)),
                InstallationLength = Bounds(articles.Select(a => a.InstallationLength)),
                InstallationWidth = Bounds(articles.Select(a => a.InstallationWidth)),
                InstallationDepth = Bounds(articles.Select(a => a.InstallationDepth)),
                LampTypes = Values(articles.Select(a => a.LampType)),
                Sockets = Values(articles.Select(a => string.IsNullOrWhiteSpace(a.Socket) ? Translations.NoSocket : a.Socket)),
                TotalPower = Bounds(articles.Select(a => a.TotalPower)),
                LampPower = Bounds(articles.Select(a => a.LampPower)),
                Efficacy = Bounds(articles.Select(a => a.Efficacy)),
                TotalFlux = Bounds(articles.Select(a => a.TotalFlux)),
                LampFlux = Bounds(articles.Select(a => a.LampFlux)),
                LightColours = Values(articles.Select(a => a.LightColour)),
                ColorTemperatures = Bounds(articles.Select(a => a.ColourTemperature)),
                ColorRenderingIndex = articles.Max(a => a.Cri) ?? 0,
                LightDistributions = Values(articles.Select(a => a.DcLightDistribution)),
                LightDistributionTypes = Values(articles.Select(a => a.LightDistributionType)),
                Shapes = Values(articles.Select(a => a.Shape)),
                Length = Bounds(articles.Select(a => a.Length)),
                Width = Bounds(articles.Select(a => a.Width)),
                Height = Bounds(articles.Select(a => a.Height)),
                Ip = Values(articles.Select(a => a.Ip)),
                Ik = Values(articles.Select(a => a.Ik)),
                Labels = Values(articles.Select(a => a.Label)),
                EmergencyLighting = articles.Where(a => a.EmergencyLighting.HasValue)
                    .Select(a => a.EmergencyLighting.Value).Distinct().OrderBy(e => e)
                    .ToDictionary(e => e, e => e.ToString()),
                EmergencyPowerSupplies = Values(articles.Select(a => a.EmergencyPowerSupply))
            };
        }

        private static List<string> Values(IEnumerable<string> values)
        {
            return values.Where(v => !string.IsNullOrWhiteSpace(v)).Distinct().OrderBy(v => v).ToList();
        }

        private static Range Bounds(IEnumerable<int?> values)
        {
            var list = values.ToList();
            return new Range(list.Min(), list.Max());
        }

        private static Range<double?> Bounds(IEnumerable<double?> values)
        {
            var list = values.ToList();
            return new Range<double?>(list.Min(), list.Max());
        }
    }
}

namespace Dial.PlugIns.Backend.ArticleSearch
{
    public class TextSearch
    {
        public List<Article> SearchByText(List<Article> articles, string text)
        {
            return articles.Where(a => a.Name.Contains(text, StringComparison.OrdinalIgnoreCase)
                                       || a.Number.Contains(text, StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }

    public class SortDefinition
    {
        public string Name { get; set; } = string.Empty;
        public Func<Article, object> Key { get; set; } = a => a.Name;
        public bool Descending { get; set; }
    }

    public class ArticleSortOrder
    {
        public List<SortDefinition> SortOrder { get; } =
        [
            new SortDefinition { Name = "Name", Key = a => a.Name },
            new SortDefinition { Name = "Article number", Key = a => a.Number },
            new SortDefinition { Name = "Power, ascending", Key = a => a.TotalPower },
            new SortDefinition { Name = "Luminous flux, descending", Key = a => a.TotalFlux, Descending = true }
        ];
    }

    public class ArticleSorter
    {
        public List<Article> SortArticles(List<Article> articles, SortDefinition definition)
        {
            return (definition.Descending ? articles.OrderByDescending(definition.Key) : articles.OrderBy(definition.Key)).ToList();
        }
    }
}

namespace Dial.PlugIns.Backend.ResultList
{
    public class ResultListArticle
    {
        public Article Article { get; set; }
    }

    public class ArticleToResultListArticleConverter
    {
        public ResultListArticle ConvertArticle(Article article)
        {
            return new ResultListArticle { Article = article };
        }
    }
}

namespace Dial.PlugIns.Backend.Abstractions.ArticleDetails
{
    public interface IArticleDetailsGenerator
    {
        Dictionary<string, string> GetArticleDetails(Article article, LocalizedConfiguration config);
    }
}

namespace Dial.PlugIns.Backend.ArticleDetails
{
    using Dial.PlugIns.Backend.Abstractions.ArticleDetails;

    public class ArticleDetailsGenerator : IArticleDetailsGenerator
    {
        public Dictionary<string, string> GetArticleDetails(Article article, LocalizedConfiguration config)
        {
            var details = new Dictionary<string, string>();
            void Add(string label, object value)
            {
                if (!string.IsNullOrWhiteSpace(label) && !string.IsNullOrWhiteSpace(value?.ToString()))
                {
                    details[label] = value.ToString();
                }
            }

            Add("Article number", article.Number);
            Add("Name", article.Name);
            Add(config.Group1DisplayName, article.Group1);
            Add(config.Group2DisplayName, article.Group2);
            Add("Product type", article.ProductType);
            Add("Application", article.Application);
            Add("Mounting", article.MountingType);
            Add("Light source", article.LampType);
            Add("Socket", article.Socket);
            Add("Total power [W]", article.TotalPower);
            Add("Lamp power [W]", article.LampPower);
            Add("Efficacy [lm/W]", article.Efficacy);
            Add("Luminous flux [lm]", article.TotalFlux);
            Add("Lamp flux [lm]", article.LampFlux);
            Add("Light colour", article.LightColour);
            Add("Colour temperature [K]", article.ColourTemperature);
            Add("CRI", article.Cri);
            Add("Light distribution", article.DcLightDistribution);
            Add("Shape", article.Shape);
            Add("Length [mm]", article.Length);
            Add("Width [mm]", article.Width);
            Add("Height [mm]", article.Height);
            Add("IP", article.Ip);
            Add("IK", article.Ik);
            Add("Emergency lighting", article.EmergencyLighting);
            return details;
        }
    }
}

namespace Dial.PlugIns.Backend.DataCorrection
{
    public class DataCorrector
    {
        /// <summary>
        /// Fills a missing efficacy from the total flux and the total power.
        /// </summary>
        public void CorrectArticleInfos(List<Article> articles)
        {
            foreach (var article in articles.Where(a => a.Efficacy == null && a.TotalFlux > 0 && a.TotalPower > 0))
            {
                article.Efficacy = Math.Round(article.TotalFlux.Value / article.TotalPower.Value, 1);
            }
        }
    }
}
