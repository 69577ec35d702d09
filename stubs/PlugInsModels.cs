// Stands in for the plug-in models library: the catalogue configuration, where a search table
// lies, and the filter, query and enum types of the article search.
namespace Dial.PlugIns.Models
{
    public class SearchTableLocationInformation
    {
        public string SearchTablePath { get; set; } = string.Empty;
        public string DatabaseInternalName { get; set; } = string.Empty;
        public string DatabaseLabel { get; set; } = string.Empty;
    }

    public class LocalizedConfiguration
    {
        public Guid DcfGuid { get; set; }
        public string ManufacturerOpkName { get; set; } = string.Empty;
        public string ManufacturerDisplayName { get; set; } = string.Empty;
        public string ManufacturerNamePdf { get; set; } = string.Empty;
        public string ManufacturerAddress { get; set; } = string.Empty;
        public string ManufacturerMail { get; set; } = string.Empty;
        public string ManufacturerPhone { get; set; } = string.Empty;
        public string WebsiteLink { get; set; } = string.Empty;
        public string AboutPageLink { get; set; } = string.Empty;
        public double HeaderHeight { get; set; }
        public double LogoMarginLeft { get; set; }
        public double LogoMarginTop { get; set; }
        public double LogoHeight { get; set; }
        public bool ComprehensiveSearch { get; set; }
        public string Group1DisplayName { get; set; } = string.Empty;
        public string Group2DisplayName { get; set; } = string.Empty;
        public bool IsUsingUniXmlExport { get; set; }
        public bool PhotometryExportDisabled { get; set; }
        public bool PdfExportDisabled { get; set; }
        public List<int> SupportedLanguages { get; set; } = new List<int>();
    }
}

namespace Dial.PlugIns.Models.Enums
{
    public enum EmergencyLightingProperty
    {
        Maintained,
        NonMaintained,
        Combined
    }
}

namespace Dial.PlugIns.Models.Filter
{
    using Dial.PlugIns.Models.Enums;

    public class Range
    {
        public Range()
        {
        }

        public Range(int? min, int? max)
        {
            Min = min;
            Max = max;
        }

        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    public class Range<T>
    {
        public Range()
        {
        }

        public Range(T min, T max)
        {
            Min = min;
            Max = max;
        }

        public T Min { get; set; }
        public T Max { get; set; }
    }

    public class SearchPossibilities
    {
        public IEnumerable<string> Regions { get; set; } = [];
        public IEnumerable<string> Group1Names { get; set; } = [];
        public IEnumerable<string> Group2Names { get; set; } = [];
        public IEnumerable<string> ProductTypes { get; set; } = [];
        public IEnumerable<string> Applications { get; set; } = [];
        public IEnumerable<string> MountingTypes { get; set; } = [];
        public Range InstallationLength { get; set; } = new Range();
        public Range InstallationWidth { get; set; } = new Range();
        public Range InstallationDepth { get; set; } = new Range();
        public IEnumerable<string> LampTypes { get; set; } = [];
        public IEnumerable<string> Sockets { get; set; } = [];
        public Range<double?> TotalPower { get; set; } = new Range<double?>();
        public Range<double?> LampPower { get; set; } = new Range<double?>();
        public Range<double?> Efficacy { get; set; } = new Range<double?>();
        public Range<double?> TotalFlux { get; set; } = new Range<double?>();
        public Range<double?> LampFlux { get; set; } = new Range<double?>();
        public IEnumerable<string> LightColours { get; set; } = [];
        public Range ColorTemperatures { get; set; } = new Range();
        public int ColorRenderingIndex { get; set; }
        public IEnumerable<string> LightDistributions { get; set; } = [];
        public IEnumerable<string> LightDistributionTypes { get; set; } = [];
        public IEnumerable<string> Shapes { get; set; } = [];
        public Range Length { get; set; } = new Range();
        public Range Width { get; set; } = new Range();
        public Range Height { get; set; } = new Range();
        public IEnumerable<string> Ip { get; set; } = [];
        public IEnumerable<string> Ik { get; set; } = [];
        public IEnumerable<string> Labels { get; set; } = [];
        public Dictionary<EmergencyLightingProperty, string> EmergencyLighting { get; set; } = [];
        public IEnumerable<string> EmergencyPowerSupplies { get; set; } = [];
    }
}

namespace Dial.PlugIns.Models.Queries
{
    using Dial.PlugIns.Models.Enums;
    using Dial.PlugIns.Models.Filter;

    public class SearchCriteria
    {
        public string Region { get; set; } = string.Empty;
        public List<string> Group1 { get; set; } = [];
        public List<string> Group2 { get; set; } = [];
        public List<string> ProductType { get; set; } = [];
        public List<string> Application { get; set; } = [];
        public List<string> MountingType { get; set; } = [];
        public Range InstallationLength { get; set; }
        public Range InstallationWidth { get; set; }
        public Range InstallationDepth { get; set; }
        public List<string> LampType { get; set; } = [];
        public List<string> Socket { get; set; } = [];
        public Range<double> TotalPower { get; set; }
        public Range<double> LampPower { get; set; }
        public Range<double> Efficacy { get; set; }
        public Range<double> TotalFlux { get; set; }
        public Range<double> LampFlux { get; set; }
        public string LightColour { get; set; } = string.Empty;
        public Range ColourTemperature { get; set; }
        public int Cri { get; set; }
        public List<string> DcLightDistribution { get; set; } = [];
        public List<string> LightDistributionType { get; set; } = [];
        public List<string> Shape { get; set; } = [];
        public Range Length { get; set; }
        public Range Width { get; set; }
        public Range Height { get; set; }
        public string Ip { get; set; } = string.Empty;
        public string Ik { get; set; } = string.Empty;
        public List<string> Label { get; set; } = [];
        public List<EmergencyLightingProperty> EmergencyLightingProperties { get; set; } = [];
        public List<string> EmergencyPowerSupply { get; set; } = [];
    }
}
