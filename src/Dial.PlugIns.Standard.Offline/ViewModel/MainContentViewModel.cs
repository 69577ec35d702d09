/*
 * View model behind the plug-in's main window. The constructor copies header and logo layout
 * values from the localized configuration, loads the logo and wires three commands: open the
 * website, open the about page and run all updates. The article search is created later by
 * InitializeArticleSearch once a DatabaseAccess exists. When the search reports a chosen database,
 * this view model clears its ArticleSearch and forwards the selection through its own
 * DatabaseSelected event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dial.Infrastructure.Logging;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Updater;

namespace Dial.PlugIns.Standard.Offline.ViewModel;

    /// <summary>
    /// Contains the main viewmodel elements for all views.
    /// </summary>
    internal class MainContentViewModel : ViewModelBase
    {
        /// <summary>
        /// Decides where the logo is loaded from and is passed on to each new article search.
        /// </summary>
        private readonly bool _demoMode;

        /// <summary>
        /// Raised only after ArticleSearch has been set to null, so subscribers no longer see the
        /// old search.
        /// </summary>
        public event Action<SearchTableLocationInformation> DatabaseSelected;

        /// <summary>
        /// Property containing the articlesearch components.
        /// </summary>
        private ArticleSearchViewModel _articleSearch;

        private readonly LocalizedConfiguration _config;
        private readonly LoggingController _loggingController;
        private readonly StatisticsController _statisticsController;
        private readonly List<SearchTableLocationInformation> _searchTablePaths;

        private readonly ILogger _logger;

        public ArticleSearchViewModel ArticleSearch
        {
            get => _articleSearch;
            set
            {
                _articleSearch = value;
                RaisePropertyChanged(nameof(ArticleSearch));
            }
        }

        /// <summary>
        /// Unlike ArticleSearch these raise no PropertyChanged, so only their constructor values
        /// reach bound views.
        /// </summary>
        public ImageSource Logo { get; set; }
        public double MinHeight { get; set; }
        public double HeaderHeight { get; set; }
        public Thickness LogoMargin { get; set; }
        public double LogoHeight { get; set; }

        public ICommand LogoLinkCommand { get; set; }
        public ICommand AboutUsCommand { get; set; }
        public ICommand UpdateCommand { get; set; }
        public Visibility AboutLinkVisibility { get; set; }
        public string WindowTitle { get; set; }

        public MainContentViewModel(
            LocalizedConfiguration config,
            LoggingController loggingController,
            StatisticsController statisticsController,
            PlugInUpdater updater,
            List<SearchTableLocationInformation> searchTablePaths,
            bool demoMode)
        {
            _demoMode = demoMode;
            WindowTitle = config.ManufacturerDisplayName;
            // A fixed 600 plus the header height, e.g. header 120 → minimum 720.
            MinHeight = 600 + config.HeaderHeight;
            HeaderHeight = config.HeaderHeight;
            LogoMargin = new Thickness(config.LogoMarginLeft, config.LogoMarginTop, 0, 0);
            LogoHeight = config.LogoHeight;
            LoadLogo(demoMode);

            _config = config;
            _loggingController = loggingController;
            _statisticsController = statisticsController;
            _searchTablePaths = searchTablePaths;
            _logger = loggingController.Factory.CreateForType<MainContentViewModel>();

            LogoLinkCommand = new RelayCommand(_ => { OpenLink(config.WebsiteLink); });
            AboutUsCommand = new RelayCommand(_ => { OpenLink(config.AboutPageLink); });
            // The updater may be null, and the command then does nothing.
            UpdateCommand = new RelayCommand(_ => { updater?.UpdateAll(); });

            SetAboutLinkVisibility(config);
        }

        private void LoadLogo(bool demoMode)
        {
            // Demo mode reads Config/Logo.png from the executing assembly's folder on disk;
            // otherwise the logo comes from the packed application resource.
            if (demoMode)
            {
                var logoUri = new Uri(
                    Path.Combine(
                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty,
                        "Config/Logo.png"));
                Logo = new BitmapImage(logoUri);
                return;
            }

            Logo = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/Logo.png"));
        }

        /// <summary>
        /// ArticleSearch stays null until this runs; each call builds a fresh search view model
        /// from the stored dependencies and subscribes to its selection event.
        /// </summary>
        public void InitializeArticleSearch(DatabaseAccess databaseAccess)
        {
            ArticleSearch = new ArticleSearchViewModel(
                databaseAccess,
                _config,
                _loggingController,
                _statisticsController,
                _searchTablePaths,
                _demoMode);
            ArticleSearch.DatabaseSelected += InvokeDatabaseSelected;
        }

        /// <summary>
        /// Hides the "About" button if no URI is available.
        /// </summary>
        private void SetAboutLinkVisibility(LocalizedConfiguration config)
        {
            AboutLinkVisibility = string.IsNullOrWhiteSpace(config.AboutPageLink) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void OpenLink(string url)
        {
            // Empty links are ignored; UseShellExecute lets the system open the URL with its
            // default handler, and any failure is only logged.
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }

            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch
            {
                _logger.Error("Can't open url.");
            }
        }

        private void InvokeDatabaseSelected(SearchTableLocationInformation database)
        {
            // Setting null raises PropertyChanged so the view drops the old search before the
            // selection is forwarded; showing a search again needs another
            // InitializeArticleSearch.
            ArticleSearch = null;
            DatabaseSelected?.Invoke(database);
        }
    }
