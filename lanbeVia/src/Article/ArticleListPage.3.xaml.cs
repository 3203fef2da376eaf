/*
 * Part of the partial article list page that exposes the page's navigation to code that holds the
 * page as an ISessionViewModelPage.
 */
using lanbeVia.Common;
using lanbeVia.Common.ErrorHandler;
using lanbeVia.ConfigurationAPI;
using lanbeVia.ScanInput;
using lanbeVia.Warehouse;
using BRATEDOR.Stockyard.Common.Article.DTO;
using BRATEDOR.Stockyard.Common.Warehouse.DTO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.Article
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArticleListPage : BaseContentPage, IArticleListPage, ISessionViewModelPage
    {
        /// <summary>
        /// This is an explicit implementation, so it is reachable only through an interface
        /// reference, and it returns the page's own Navigation instead of keeping a separate one.
        /// </summary>
        INavigation ISessionViewModelPage.Navigation => Navigation;
    }
}
