/*
 * Keeps article selection in step with the session's select-all flag: after the base
 * checked-changed handler runs, every article in the session's list gets IsSelected set to match
 * AreAllArticlesSelected.
 */
using lanbeVia.Common;
using lanbeVia.Home;
using BRATEDOR.Stockyard.Common.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.Article
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArticleListPage : BaseContentPage, IArticleListPage, ISessionViewModelPage
    {
        /// <summary>
        /// Must be assigned before the checked-changed handler fires, which reads it without a null
        /// check.
        /// </summary>
        public SessionViewModel SessionViewModel { get; set; }

        protected override void OcbdSe_CheckedChanged()
        {
            // Runs before the flag is read, so the loops see whatever state the base handler
            // leaves.
            base.OcbdSe_CheckedChanged();

            if (SessionViewModel.AreAllArticlesSelected)
            {
                foreach (var article in SessionViewModel.Session.Session.ArticleList)
                {
                    article.IsSelected = true;
                }
            }
            else
            {
                foreach (var article in SessionViewModel.Session.Session.ArticleList)
                {
                    article.IsSelected = false;
                }
            }
        }
    }
}
