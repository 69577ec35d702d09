using System.Windows.Controls;

namespace Dial.PlugIns.Standard.Offline.View
{
    /// <summary>
    /// Interaction logic for ArticleDetailsView.xaml
    /// </summary>
    public partial class ArticleDetailsView : UserControl
    {
        public ArticleDetailsView()
        {
            InitializeComponent();
        }
    }
}
