// Stands in for the catalogue update library: update detection over an index address, the
// update configuration, and the XML that the separate CatalogueUpdater program reads. A database
// index here holds the newest database timestamp as text.
using System.Xml.Linq;
using Dial.Infrastructure.Logging;

namespace Dial.Catalogues.UpdateDetection
{
    public interface IDatabaseMetadataReader
    {
        long GetTimestamp();
    }

    public interface IUpdateDetector
    {
        /// <summary>
        /// True or false once the index was read, null when it could not be read.
        /// </summary>
        event Action<bool?> IsUpdateAvailable;

        void CheckForDatabaseUpdate();
    }

    public class UriBasedUpdateDetector : IUpdateDetector
    {
        private readonly string _databaseUpdateIndexUrl;
        private readonly IDatabaseMetadataReader _metadataReader;
        private readonly ILogger _logger;

        public UriBasedUpdateDetector(string databaseUpdateIndexUrl, string catalogueUpdateIndex,
            IDatabaseMetadataReader databaseMetadataReader, string applicationVersion, ILogger logger)
        {
            _databaseUpdateIndexUrl = databaseUpdateIndexUrl;
            _metadataReader = databaseMetadataReader;
            _logger = logger;
        }

        public event Action<bool?> IsUpdateAvailable;

        public void CheckForDatabaseUpdate()
        {
            bool? available;
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                var newest = long.Parse(client.GetStringAsync(_databaseUpdateIndexUrl).Result.Trim());
                available = newest > _metadataReader.GetTimestamp();
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Warning, $"Cannot read {_databaseUpdateIndexUrl}: {e.Message}");
                available = null;
            }

            IsUpdateAvailable?.Invoke(available);
        }
    }

    /// <summary>
    /// Reports true when any detector finds an update, false when all read theirs and none did,
    /// and null otherwise.
    /// </summary>
    public class CompositeUpdateDetector : IUpdateDetector
    {
        private readonly List<IUpdateDetector> _detectors;

        public CompositeUpdateDetector(List<IUpdateDetector> detectors)
        {
            _detectors = detectors;
        }

        public event Action<bool?> IsUpdateAvailable;

        public void CheckForDatabaseUpdate()
        {
            var results = new List<bool?>();
            foreach (var detector in _detectors)
            {
                detector.IsUpdateAvailable += results.Add;
                detector.CheckForDatabaseUpdate();
                detector.IsUpdateAvailable -= results.Add;
            }

            IsUpdateAvailable?.Invoke(results.Contains(true) ? true : results.Contains(null) ? null : false);
        }
    }
}

namespace Dial.Catalogues.Updater.Configuration
{
    public class DatabaseUpdateInformation
    {
        public string CatalogueDatabaseUpdateIndexUrl { get; set; }
        public string DatabasePath { get; set; }
        public string UpdateLabel { get; set; }
        public string UpdateFolderPath { get; set; }
    }

    public class UpdateInformation
    {
        public string CatalogueExecutablePath { get; set; }
        public string CatalogueStartupArguments { get; set; }
        public string CatalogueUpdateInformationUrl { get; set; }
        public IEnumerable<DatabaseUpdateInformation> DatabaseUpdateInformation { get; set; }
        public string ErrorLogPath { get; set; }
    }
}

namespace Dial.Catalogues.Updater.Xml
{
    using Dial.Catalogues.Updater.Configuration;

    public class UpdateXmlBuilder
    {
        private readonly UpdateInformation _information;

        public UpdateXmlBuilder(UpdateInformation information)
        {
            _information = information;
        }

        public void Create(string fileName)
        {
            new XElement("UpdateInformation",
                new XElement("CatalogueExecutablePath", _information.CatalogueExecutablePath),
                new XElement("CatalogueStartupArguments", _information.CatalogueStartupArguments),
                new XElement("CatalogueUpdateInformationUrl", _information.CatalogueUpdateInformationUrl),
                new XElement("ErrorLogPath", _information.ErrorLogPath),
                _information.DatabaseUpdateInformation.Select(d => new XElement("Database",
                    new XElement("CatalogueDatabaseUpdateIndexUrl", d.CatalogueDatabaseUpdateIndexUrl),
                    new XElement("DatabasePath", d.DatabasePath),
                    new XElement("UpdateLabel", d.UpdateLabel),
                    new XElement("UpdateFolderPath", d.UpdateFolderPath)))).Save(fileName);
        }
    }
}
