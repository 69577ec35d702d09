using System.Windows.Controls;
using Dial.PlugIns.Standard.Offline.ViewModel;

namespace Dial.PlugIns.Standard.Offline.View
{
    /// <summary>
    /// Interaction logic for ArticleSearchView.xaml
    /// </summary>
    public partial class ArticleSearchView : UserControl
    {
        public ArticleSearchView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Re-sorts the list with the newly selected sort definition. The two-way binding has
        /// already written SelectedSortDefinition when this event is raised. A selection that the
        /// binding sets (the first sort definition) is ignored, as in the filter panel, so only
        /// the user's choice re-sorts.
        /// </summary>
        private void SortComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox { IsDropDownOpen: false, IsKeyboardFocusWithin: false })
            {
                return;
            }

            (DataContext as ArticleSearchViewModel)?.SortArticleListCommand?.Execute(null);
        }
    }
}
