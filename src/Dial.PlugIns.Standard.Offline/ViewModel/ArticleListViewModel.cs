/*
 * Holds the result list: ShowArticles converts the given articles to ResultListArticle rows on a
 * worker thread, publishes them and selects the first row. The first call only marks the list as
 * loaded; each later call also makes the notification visible, and no code in the class sets it
 * back to Hidden after construction. The row commands take an Article parameter: one sends it
 * through the database access and records a statistic, the other raises ShowArticle so the search
 * view model can open its details page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Dial.Css.Api.Client.PlugIns.Enums;
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Backend.ResultList;
using Dial.PlugIns.Models;

namespace Dial.PlugIns.Standard.Offline.ViewModel
{
    internal class ArticleListViewModel : ViewModelBase
    {
        private readonly DatabaseAccess _databaseAccess;
        private readonly StatisticsController _statisticsController;
        private readonly ArticleToResultListArticleConverter _articleConverter;
        /// <summary>
        /// False until the first ShowArticles call finishes, so the notification stays hidden for
        /// the initial list.
        /// </summary>
        private bool _loaded;
        private Visibility _notificationVisibility;

        public Visibility NotificationVisibility
        {
            get => _notificationVisibility;
            set
            {
                _notificationVisibility = value;
                RaisePropertyChanged(nameof(NotificationVisibility));
            }
        }

        public ICommand SendToDialuxCommand { get; set; }

        public ICommand ViewArticleCommand { get; set; }

        public IEnumerable<ResultListArticle> Articles
        {
            get => _articles;
            set
            {
                _articles = value;
                RaisePropertyChanged(nameof(Articles));
            }
        }

        public ResultListArticle SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public event Action<Article> ShowArticle;

        /// <summary>
        /// Starts as an empty array, not null, so bindings and Any() see an empty list before the
        /// first search.
        /// </summary>
        private IEnumerable<ResultListArticle> _articles = Array.Empty<ResultListArticle>();

        /// <summary>
        /// Starts as an empty placeholder row rather than null.
        /// </summary>
        private ResultListArticle _selectedItem = new ResultListArticle();

        public ArticleListViewModel(DatabaseAccess databaseAccess, StatisticsController statisticsController)
        {
            NotificationVisibility = Visibility.Hidden;
            _databaseAccess = databaseAccess;
            _statisticsController = statisticsController;
            _articleConverter = new ArticleToResultListArticleConverter();
            SendToDialuxCommand = new RelayCommand(SendToDialux);
            ViewArticleCommand = new RelayCommand(ViewArticle);
        }

        public async Task ShowArticles(List<Article> articles)
        {
            // Conversion runs on the thread pool; the await resumes on the caller's
            // synchronization context, so when called from the UI thread, Articles is set and
            // PropertyChanged raised there.
            var result = await Task.Run(() =>
            {
                return articles.Select(article => _articleConverter.ConvertArticle(article)).ToList();
            });
            Articles = result;
            // With an empty result SelectedItem keeps its previous row.
            if (Articles.Any())
            {
                SelectedItem = Articles.First();
            }

            if (_loaded)
            {
                NotificationVisibility = Visibility.Visible;
                return;
            }

            _loaded = true;
        }

        /// <summary>
        /// Commands receive object; anything that is not an Article, null included, is ignored, so
        /// nothing is sent or recorded.
        /// </summary>
        private void SendToDialux(object value)
        {
            if (value is Article article)
            {
                _databaseAccess.SendToDialux(article);
                _statisticsController.SendStatisticEntry(PlugInAction.SendToDialux, article);
            }
        }

        private void ViewArticle(object value)
        {
            if (value is Article article)
            {
                InvokeShowArticle(article);
            }
        }

        private void InvokeShowArticle(Article article)
        {
            ShowArticle?.Invoke(article);
        }
    }
}
