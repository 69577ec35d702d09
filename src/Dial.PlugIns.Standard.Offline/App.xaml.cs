/*
 * OnStartup runs the startup steps in a fixed order and calls Shutdown before any window opens or
 * any database is touched when either licence check fails. The configuration and the list of
 * search tables are read from embedded resources as UTF-8 JSON, and each table path is made
 * absolute against the application folder. App does not wait for the databases itself. The
 * DatabaseAccess singleton raises ArticlesRead, and ShowArticles then fills the view model and
 * opens the main window. LoadSingleDatabase handles both the first single-database load and every
 * database the user later selects through MainContentViewModel.DatabaseSelected.
 */
using System.Text;
using System.Windows;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.LicenseHandling;
using Dial.PlugIns.Standard.Offline.Properties;
using Dial.PlugIns.Standard.Offline.Resources;
using Dial.PlugIns.Standard.Offline.Services;
using Dial.PlugIns.Standard.Offline.Updater;
using Dial.PlugIns.Standard.Offline.View;
using Dial.PlugIns.Standard.Offline.ViewModel;
using Newtonsoft.Json;
using SplashScreen = Dial.PlugIns.Standard.Offline.View.SplashScreen;

namespace Dial.PlugIns.Standard.Offline;

/// <summary>
/// Starts the catalogue: logging, configuration and language, the licence check, then the
/// databases behind the splash screen, and the main window once their articles are read.
/// Started with the argument "demo", it runs in demo mode.
/// </summary>
public partial class App : Application
{
    private LoggingController _loggingController;
    private LanguageController _languageController;
    private MainContentViewModel _mainContent;
    private SplashScreen _splashScreen;
    private bool _demoMode;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        var args = Environment.GetCommandLineArgs();
        // Index 0 of GetCommandLineArgs is the executable path, so only the first real argument
        // counts, and it must match "demo" exactly, including case. For example, "App.exe demo"
        // gives true, while "App.exe -x demo" gives false.
        _demoMode = args.Length > 1 && args[1] == "demo";

        _loggingController = new LoggingController();
        var config = JsonConvert.DeserializeObject<LocalizedConfiguration>(Encoding.UTF8.GetString(Resource.Configuration));
        _languageController = new LanguageController(config.SupportedLanguages, args, _demoMode);
        _loggingController.InitializeRemoteLogger(config.ManufacturerOpkName, config.DcfGuid);

        var licenseChecker = new LicenseChecker(new MessageBoxService(), _loggingController.Factory.CreateForType<LicenseChecker>(), config);
        // The || short-circuits, so the country check runs only once the manufacturer licence is
        // valid. The return after Shutdown keeps the rest of startup, including the splash screen
        // and the database loading, from running.
        if (!licenseChecker.ManufacturerHasValidLicense() || !licenseChecker.CatalogueCanBeUsedInCurrentCountry())
        {
            Shutdown();
            return;
        }

        var searchTables = JsonConvert.DeserializeObject<List<SearchTableLocationInformation>>(Encoding.UTF8.GetString(Resource.SearchTableProfile));
        // Relative paths in the profile resolve against the install folder, so the updater and
        // DatabaseAccess get full paths. Path.Combine returns an already rooted path unchanged.
        searchTables.ForEach(t => t.SearchTablePath = System.IO.Path.Combine(AppContext.BaseDirectory, t.SearchTablePath));

        var statisticsController = new StatisticsController(config.ManufacturerOpkName);
        var updater = new PlugInUpdater(_loggingController, searchTables, config.ManufacturerOpkName);
        updater.CheckForUpdates();

        _splashScreen = new SplashScreen(_demoMode);
        _splashScreen.Show();
        _mainContent = new MainContentViewModel(config, _loggingController, statisticsController, updater, searchTables, _demoMode);
        _mainContent.DatabaseSelected += database =>
        {
            Settings.Default.LastDatabase = database.DatabaseInternalName;
            Settings.Default.Save();
            LoadSingleDatabase(database);
        };

        var databaseAccess = DatabaseAccess.GetInstance();
        // The handler is attached before either initialization below, so an ArticlesRead raised
        // during initialization is not missed. InvokeAsync queues ShowArticles on the UI
        // dispatcher, the thread that creates the window.
        databaseAccess.ArticlesRead += () => Dispatcher.InvokeAsync(() => ShowArticles(databaseAccess));
        // Multi-database access needs both ComprehensiveSearch and at least two tables. With one
        // table, the single-database path is taken even when comprehensive search is set.
        if (config.ComprehensiveSearch && searchTables.Count > 1)
        {
            databaseAccess.InitializeMultiDatabaseAccess(searchTables, _loggingController, _languageController, searchTables[0].DatabaseInternalName);
        }
        else
        {
            // An unset LastDatabase, or a name no longer in the profile, falls back to the first
            // table.
            LoadSingleDatabase(searchTables.FirstOrDefault(t => t.DatabaseInternalName == Settings.Default.LastDatabase) ?? searchTables[0]);
        }
    }

    private void LoadSingleDatabase(SearchTableLocationInformation database)
    {
        DatabaseAccess.GetInstance().InitializeSingleDatabaseAccess(database, _loggingController, _languageController, _demoMode);
    }

    /// <summary>
    /// The main window is shown before the splash screen closes, so the application never runs
    /// without a window.
    /// </summary>
    private void ShowArticles(DatabaseAccess databaseAccess)
    {
        _mainContent.InitializeArticleSearch(databaseAccess);
        // This runs after every database load. The window is created only the first time, and
        // later loads only reinitialize the search in the existing view model.
        if (MainWindow is not View.MainWindow)
        {
            MainWindow = new MainWindow { DataContext = _mainContent };
            MainWindow.Show();
        }

        // Clearing the field makes later calls skip the already-closed splash screen.
        _splashScreen?.Close();
        _splashScreen = null;
    }
}
