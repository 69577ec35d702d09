/*
 * Detects and installs updates for the manufacturer's offline catalogue databases. CheckForUpdates
 * builds one URI-based detector per search table location, each reading its database timestamp
 * through a DbaMetadataReader. It adds one database-less detector and runs them all as a composite
 * on a background task. The first positive result shows a Yes/No message box, and Yes leads to
 * UpdateAll. UpdateAll writes an XML description of every database and of the running process,
 * launches the external updater with that file's path, and deletes the file once the updater
 * exits.
 */
using Dial.PlugIns.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dial.Catalogues.UpdateDetection;
using Dial.Catalogues.Updater.Configuration;
using Dial.Catalogues.Updater.Xml;
using Dial.Infrastructure.Logging;
using Dial.PlugIns.Standard.Offline.Abstractions;
using Dial.PlugIns.Standard.Offline.Abstractions.Updater;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.Services;
using Structure;
using Dial.PlugInComponents.Translations;

namespace Dial.PlugIns.Standard.Offline.Updater;

    /// <summary>
    /// Responsible for handling updates to the offline catalogue in the <see cref="Dial.PlugIns.Standard.Offline.ViewModel.MainContentViewModel"/>.
    /// </summary>
    public class PlugInUpdater : IPlugInUpdater
    {
        private readonly ILogger _logger;
        private readonly string _manufacturerOpkName;
        private readonly List<SearchTableLocationInformation> _searchTablePaths;
        /// <summary>
        /// Set on the first positive notification and never reset, so later results on the same
        /// instance prompt no more.
        /// </summary>
        private bool _updateNotificationDisplayed;
        private readonly IMessageBoxService _messageBoxService;

        public PlugInUpdater(LoggingController loggingController, List<SearchTableLocationInformation> searchTablePaths, string manufacturerOpkName) : this(loggingController, searchTablePaths, manufacturerOpkName, new MessageBoxService())
        {
        }

        private readonly string _nullDatabaseUpdateIndexUri = "http://www.catalogue-updates.example/default/NullDatabaseUpdateIndex.bin";
        /// <summary>
        /// Resolved against the application's startup folder, not the folder of this plug-in's
        /// assembly.
        /// </summary>
        private readonly string _updaterPath = Path.Combine(Application.StartupPath, "Updater", "CatalogueUpdater.exe");

        public PlugInUpdater(LoggingController loggingController, List<SearchTableLocationInformation> searchTablePaths, string manufacturerOpkName, IMessageBoxService messageBoxService)
        {
            _logger = loggingController.Factory.CreateForType<PlugInUpdater>();
            _searchTablePaths = searchTablePaths;
            _manufacturerOpkName = manufacturerOpkName;
            _messageBoxService = messageBoxService;
        }

        /// <summary>
        /// Checks for updates for all databases.
        /// </summary>
        public void CheckForUpdates()
        {
            string catalogueUpdateIndex;
            try
            {
                // Manufacturer-wide index address; every detector gets it alongside its own
                // database index URL.
                catalogueUpdateIndex = $"https://www.catalogue-updates.example/{_manufacturerOpkName}/CatalogueUpdateInformation.bin";

                // An exception while building any detector is caught below and ends the check
                // before anything starts.
                var updateDetectors = new List<IUpdateDetector>(
                    _searchTablePaths.Select(x => GetUriBasedUpdateDetector(x, catalogueUpdateIndex, _logger))
                        .ToList());
                // The extra detector has no database: its NullMetadataReader always reports
                // timestamp 0, and it uses the fixed default index address.
                IUpdateDetector updateDetector = GetUpdateDetector(_nullDatabaseUpdateIndexUri, catalogueUpdateIndex, new NullMetadataReader(), System.Windows.Forms.Application.ProductVersion, _logger);
                updateDetectors.Add(updateDetector);

                var compositeUpdateDetector = new CompositeUpdateDetector(updateDetectors);
                // Subscribed before the task starts, so no result raised by the composite can be
                // missed.
                compositeUpdateDetector.IsUpdateAvailable += OnUpdateAvailable;
                // Fire-and-forget: the method returns at once, and the catch below covers only the
                // setup, not failures inside the started task.
                Task.Factory.StartNew(() => compositeUpdateDetector.CheckForDatabaseUpdate());
            }
            catch (Exception e)
            {
                _logger.Error(e, "CheckForUpdates failed");
            }
        }

        /// <summary>
        /// Virtual factory through which both kinds of detector are created, so a subclass can
        /// substitute them.
        /// </summary>
        protected virtual IUpdateDetector GetUpdateDetector(
            string databaseUpdateIndexUrl,
            string catalogueUpdateIndex,
            IDatabaseMetadataReader databaseMetadataReader,
            string applicationVersion,
            ILogger logger)
        {
            return new UriBasedUpdateDetector(
                            databaseUpdateIndexUrl,
                            catalogueUpdateIndex,
                            databaseMetadataReader,
                            applicationVersion,
                            logger);
        }
        /// <summary>
        /// Opens Catalogue.dxb from the search table's folder; DbaMetadataReader reopens the
        /// connection only when it is closed and closes it after reading the timestamp.
        /// </summary>
        protected virtual IUpdateDetector GetUriBasedUpdateDetector(
            SearchTableLocationInformation searchTableLocationInformation,
            string catalogueUpdateIndex,
            ILogger logger)
        {
            var dba = new DBA(Path.Combine(Path.GetDirectoryName(searchTableLocationInformation.SearchTablePath) ?? string.Empty, "Catalogue.dxb"));
            dba.OpenDBConnection();

            return GetUpdateDetector(
                GetCatalogueDatabaseUpdateIndexUrl(searchTableLocationInformation.DatabaseInternalName),
                catalogueUpdateIndex,
                new DbaMetadataReader(dba),
                System.Windows.Forms.Application.ProductVersion,
                logger);
        }

        /// <summary>
        /// Without a label the manufacturer-level index is used; otherwise the label becomes an
        /// extra path segment, e.g. label Lamps →
        /// {manufacturer}/Lamps/CatalogueDatabaseUpdateIndex.bin.
        /// </summary>
        private string GetCatalogueDatabaseUpdateIndexUrl(string label)
        {
            if (string.IsNullOrWhiteSpace(label))
            {
                return $"https://www.catalogue-updates.example/{_manufacturerOpkName}/CatalogueDatabaseUpdateIndex.bin";
            }

            return
                $"https://www.catalogue-updates.example/{_manufacturerOpkName}/{label}/CatalogueDatabaseUpdateIndex.bin";
        }

        /// <summary>
        /// Displays the update notification on the first time an update is ready to install.
        /// </summary>
        private void OnUpdateAvailable(bool? updateAvailable)
        {
            // After one prompt every later result is ignored; a null or false result leaves the
            // flag unset, so a later positive one can still prompt.
            if (_updateNotificationDisplayed)
            {
                return;
            }

            if (updateAvailable ?? false)
            {
                _updateNotificationDisplayed = true;
                SuggestUpdate();
            }
        }

        /// <summary>
        /// Displays the update notification as a MessageBox.
        /// </summary>
        private void SuggestUpdate()
        {
            string caption = Translations.UpdateAvailable;
            string messageText = Translations.OneOrMoreUpdatesAvailable;

            // Any answer other than Yes does nothing further, and the flag keeps the prompt from
            // reappearing.
            if (_messageBoxService.Show(messageText, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                UpdateAll();
            }
        }

        /// <summary>
        /// Starts the CatalogueUpdater.exe by writing the xml file and providing the path
        /// to the xml file as an start argument.
        /// The Updater waits until this process has exited and then replaces the old database
        /// and starts this process with all start arguments and the correct database path.
        /// </summary>
        public void UpdateAll()
        {
            _logger.Info("starting update for all databases");
            // The first item is the program itself, which the updater starts by its own path.
            string[] commandLineArgs = Environment.GetCommandLineArgs().Skip(1).ToArray();
            // Each argument is wrapped in double quotes and joined by spaces, e.g. a and b c → "a"
            // "b c"; Aggregate throws on an empty sequence, hence the Any check.
            string commandLine = commandLineArgs.Any()
                ? commandLineArgs.Select(arg => "\"" + arg + "\"").Aggregate((cur, nxt) => cur + " " + nxt)
                : string.Empty;

            string updateIndexUrl = $"https://www.catalogue-updates.example/{_manufacturerOpkName}/CatalogueUpdateInformation.bin";

            // Deferred LINQ query mapping each location to its index URL, its Catalogue.dxb path,
            // its label and an Update folder beside the search table; when GetDirectoryName
            // returns null the search table path itself serves as the folder.
            var updateInformation = _searchTablePaths.Select(
                x => new DatabaseUpdateInformation
                {   CatalogueDatabaseUpdateIndexUrl = GetCatalogueDatabaseUpdateIndexUrl(x.DatabaseInternalName),
                    DatabasePath = Path.Combine(Path.GetDirectoryName(x.SearchTablePath) ?? x.SearchTablePath, "Catalogue.dxb"),
                    UpdateLabel = x.DatabaseLabel,
                    UpdateFolderPath = Path.Combine(Path.GetDirectoryName(x.SearchTablePath) ?? x.SearchTablePath, "Update")
                });


            // Stays empty when the process has no main module, and the updater then receives an
            // empty executable path.
            var catalogueExecutablePath = string.Empty;
            if (Process.GetCurrentProcess().MainModule != null)
            {
                catalogueExecutablePath = Process.GetCurrentProcess().MainModule?.FileName;
            }

            var updateXmlBuilder = new UpdateXmlBuilder(new UpdateInformation()
            {
                CatalogueExecutablePath = catalogueExecutablePath,
                CatalogueStartupArguments = commandLine,
                CatalogueUpdateInformationUrl = updateIndexUrl,
                DatabaseUpdateInformation = updateInformation,
                ErrorLogPath = Path.Combine(Path.GetTempPath(), _manufacturerOpkName, "Update", "Error.log")
            });
                
            // Manufacturer-specific name in the temp folder, so a second update for the same
            // manufacturer overwrites the file.
            string xmlFilename = Path.Combine(Path.GetTempPath(), _manufacturerOpkName + "_UpdateInfo.xml");
            updateXmlBuilder.Create(xmlFilename);

            // EnableRaisingEvents is required for Exited to fire, and that handler deletes the XML
            // file after the updater ends.
            var updaterProcess = new Process
            {
                StartInfo = new ProcessStartInfo(
                    _updaterPath,
                    $"-xml \"{xmlFilename}\""),

                EnableRaisingEvents = true
            };

            updaterProcess.Exited += (_, _) => { System.IO.File.Delete(xmlFilename); };

            // Returns right after launch; this method does not wait for the updater.
            updaterProcess.Start();
        }
    }
