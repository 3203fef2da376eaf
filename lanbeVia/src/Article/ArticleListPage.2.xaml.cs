/*
 * Builds the article list page from its compiled XAML layout and binds it to a newly created
 * ArticleListViewModel.
 */
using BRATEDOR.Common.Globalization.Date;
using BRATEDOR.Common.Globalization.Unit;
using BRATEDOR.Stockyard.Common.ClientRestService.RestClient;
using BRATEDOR.Stockyard.Common.ClientRestService.RestClient.Message;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Data.Storage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lanbeVia.Common;
using lanbeVia.Common.RestClient;
using lanbeVia.Common.Session;
using BRATEDOR.Common.UI.RestClient.Message;

namespace lanbeVia.Article
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArticleListPage : BaseContentPage, IArticleListPage, ISessionViewModelPage
    {
        public ArticleListPage()
        {
            // Creates the page's elements from the XAML compiled via the attribute on the class.
            InitializeComponent();

            // Each page construction creates its own view model instead of reusing one.
            BindingContext = new ArticleListViewModel();
        }
    }
}
