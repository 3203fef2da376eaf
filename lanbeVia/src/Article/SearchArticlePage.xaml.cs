/*
 * Search page for choosing an article, returned as a modal result; the view model in
 * BindingContext does the work, getting the page and search text at construction, receiving item
 * taps and supplying Result.
 */
using lanbeVia.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.Article
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchArticlePage : BaseContentPage, ISearchArticlePage, ISessionViewModelPage, IModalPage<BRATEDOR.Stockyard.Common.Data.IArticleInfo>
    {
        public SearchArticlePage(string searchText) : base()
        {
            InitializeComponent();
            // Needs BindingContext to be a SearchArticleViewModel already, or this call throws.
            SearchArticleViewModel.Initialize(this, searchText);
        }

        /// <summary>
        /// Yields null if BindingContext is any other type.
        /// </summary>
        SearchArticleViewModel SearchArticleViewModel => BindingContext as SearchArticleViewModel;

        /// <summary>
        /// Article chosen on this page.
        /// </summary>
        public BRATEDOR.Stockyard.Common.Data.IArticleInfo Result => SearchArticleViewModel.Result;

        INavigation ISessionViewModelPage.Navigation => base.Navigation;

        private void _articleList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Items that are not IArticleInfoPosition reach the view model as null.
            SearchArticleViewModel.CommandOnItemTap(e.Item as BRATEDOR.Stockyard.Common.Data.IArticleInfoPosition);
        }
    }
}
