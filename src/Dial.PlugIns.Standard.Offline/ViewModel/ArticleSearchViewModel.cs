/*
 * Coordinates the search page: it owns a FilterViewModel, an ArticleListViewModel and, while one
 * is open, an ArticleDetailsViewModel, and wires their events together. Filter results and text
 * searches both go through ShowArticles, which stores the unsorted list, sorts it by the selected
 * sort definition, hands it to the list and closes any open details. A text search resets the
 * filters, takes the selected region's articles from the filter and filters them by text; blank
 * text instead asks the filter to reset its search. After a database is selected, sort changes do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Backend.ArticleSearch;
using Dial.PlugIns.Backend.ResultList;
using Dial.PlugIns.Models;
using Dial.Infrastructure.Logging;

namespace Dial.PlugIns.Standard.Offline.ViewModel
{
    internal class ArticleSearchViewModel : ViewModelBase
    {
        private readonly DatabaseAccess _databaseAccess;
        private readonly LoggingController _loggingController;
        private readonly StatisticsController _statisticsController;
        private readonly LocalizedConfiguration _config;
        private readonly ArticleSorter _articleSorter;
        private readonly List<SearchTableLocationInformation> _searchTablePaths;
        private List<Article> _articles = new List<Article>();
        private SortDefinition _selectedSortDefinition = new SortDefinition();
        private string _searchText = string.Empty;
        private readonly bool _demoMode;
        private ArticleDetailsViewModel _articleDetails;
        private bool _changingDatabase;
        private readonly ILogger _logger;

        public event Action<SearchTableLocationInformation> DatabaseSelected;

        public ICommand TextSearchCommand { get; set; }

        public ICommand TextSearchButtonCommand { get; set; }

        public ICommand ResetTextSearchButtonCommand { get; set; }

        public ICommand SortArticleListCommand { get; set; }

        public ArticleListViewModel ArticleList { get; set; }

        public List<SortDefinition> Sorting { get; set; } = new List<SortDefinition>();

        public FilterViewModel Filter { get; set; }

        public SortDefinition SelectedSortDefinition
        {
            get => _selectedSortDefinition;
            set
            {
                _selectedSortDefinition = value;
                RaisePropertyChanged(nameof(SelectedSortDefinition));
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                RaisePropertyChanged(nameof(SearchText));
            }
        }

        public ArticleDetailsViewModel ArticleDetails
        {
            get => _articleDetails;
            set
            {
                _articleDetails = value;
                RaisePropertyChanged(nameof(ArticleDetails));
            }
        }

        public ArticleSearchViewModel(DatabaseAccess databaseAccess, LocalizedConfiguration config, LoggingController loggingController, StatisticsController statisticsController, List<SearchTableLocationInformation> searchTablePaths, bool demoMode)
        {
            _databaseAccess = databaseAccess;
            _config = config;
            _loggingController = loggingController;
            _statisticsController = statisticsController;
            _searchTablePaths = searchTablePaths;
            _demoMode = demoMode;
            _logger = loggingController.Factory.CreateForType<ArticleSearchViewModel>();
            _articleSorter = new ArticleSorter();
            // Must run first: Sorting[0] becomes the selected definition that every later sort
            // uses. ArticleList is created before the filter so that a ShowResult raised later
            // finds it set.
            LoadSorting();
            InitializeCommands();
            InitializeArticleList();
            LoadFilter();
        }

        private void InitializeCommands()
        {
            // Each async handler catches and logs its own exceptions, because as an Action it
            // returns no task a caller could await.
            TextSearchCommand = new RelayCommand(async param =>
            {
                try
                {
                    // A null parameter becomes an empty string; TextSearch then acts only while
                    // Enter is held down.
                    await TextSearch(param ?? string.Empty);
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Error while searching for text.");
                }
            });
            TextSearchButtonCommand = new RelayCommand(async _ =>
            {
                try
                {
                    await SearchArticlesForText(SearchText);
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Error while searching for text.");
                }
            });
            ResetTextSearchButtonCommand = new RelayCommand(_ => { ResetTextSearch(); });
            SortArticleListCommand = new RelayCommand(async _ =>
            {
                try
                {
                    await ChangeSortOrder();
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Error while sorting articles.");
                }
            });
        }

        private void InitializeArticleList()
        {
            var viewModel = new ArticleListViewModel(_databaseAccess, _statisticsController);
            viewModel.ShowArticle += ShowArticleDetails;
            ArticleList = viewModel;
        }

        private void LoadFilter()
        {
            Filter = new FilterViewModel(_databaseAccess, _config, _searchTablePaths);
            // After filter results are shown the search box is cleared, so its text no longer
            // seems to apply to the filtered list.
            Filter.ShowResult += async result =>
            {
                try
                {
                    await ShowArticles(result);
                    SearchText = "";
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Error while showing articles.");
                }
            };
            Filter.ResetArticleSearch += ResetArticleSearch;
            Filter.DatabaseSelected += InvokeDatabaseSelected;
        }

        private void LoadSorting()
        {
            ArticleSortOrder sortOrder = new ArticleSortOrder();
            Sorting = sortOrder.SortOrder;
            // Throws if the sort order list is empty.
            SelectedSortDefinition = Sorting[0];
        }

        private async System.Threading.Tasks.Task ShowArticles(List<Article> articles)
        {
            // Keeps the unsorted list so ChangeSortOrder can sort it again without searching
            // again.
            _articles = articles;
            var sortedArticles = _articleSorter.SortArticles(articles, SelectedSortDefinition);
            if (ArticleList != null)
            {
                await ArticleList.ShowArticles(sortedArticles);
            }
            // Any open details page is closed whenever the list is replaced.
            ArticleDetails = null;
        }

        private void ShowArticleDetails(Article article)
        {
            ArticleDetailsViewModel viewModel = new ArticleDetailsViewModel(_databaseAccess, article, _config, _loggingController, _statisticsController, _demoMode);
            // Back on the details page clears ArticleDetails, which closes it.
            viewModel.Close += () => { ArticleDetails = null; };
            ArticleDetails = viewModel;
        }

        private async System.Threading.Tasks.Task TextSearch(object param)
        {
            // The Enter check limits the search to calls made while Enter is pressed.
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Enter))
            {
                string searchValue = param as string ?? string.Empty;
                await SearchArticlesForText(searchValue);
            }
        }

        private async System.Threading.Tasks.Task SearchArticlesForText(string searchValue)
        {
            // Blank or whitespace text is not searched; the filter resets its search instead.
            if (string.IsNullOrWhiteSpace(searchValue))
            {
                Filter?.ResetSearch();
                return;
            }
            // Filters are reset, with argument false, so the text search runs over the selected
            // region's articles rather than a filtered subset.
            Filter?.ResetFilters(false);
            // A null Filter gives an empty list, so the search shows an empty result.
            var allArticlesList = Filter?.GetArticlesFromSelectedRegion() ?? new List<Article>();
            var searchedArticles = new TextSearch().SearchByText(allArticlesList, searchValue);
            await ShowArticles(searchedArticles);
        }

        private void ResetArticleSearch()
        {
            ArticleDetails = null;
            SearchText = "";
        }

        private void ResetTextSearch()
        {
            // With an empty box there is nothing to undo, so the filter is not reset.
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                Filter?.ResetSearch();
            }
        }

        private async System.Threading.Tasks.Task ChangeSortOrder()
        {
            // The flag is set in InvokeDatabaseSelected and not cleared in this class, so once a
            // database selection has happened, sort changes are ignored.
            if (_changingDatabase)
            {
                return;
            }
            var sortedArticles = _articleSorter.SortArticles(_articles, SelectedSortDefinition);
            if (ArticleList != null)
            {
                await ArticleList.ShowArticles(sortedArticles);
            }
            ArticleDetails = null;
        }

        private void InvokeDatabaseSelected(SearchTableLocationInformation database)
        {
            // Set before the event is raised, so sort changes made during the switch are already
            // ignored.
            _changingDatabase = true;
            DatabaseSelected?.Invoke(database);
        }
    }
}
