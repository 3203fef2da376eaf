/*
 * Chooses a data template for an article info item by the info interface it implements. An unset
 * specific template falls back to ArticleTemplate.
 */
using Xamarin.Forms;
namespace lanbeVia.Article
{
    public class ArticleTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ArticleProductTemplate { get; set; }
        public DataTemplate ArticleMaterialTemplate { get; set; }
        public DataTemplate ArticleResourceTemplate { get; set; }
        public DataTemplate ArticleTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Product is checked before material and resource, so the earliest matching interface
            // wins.
            if (item is BRATEDOR.Stockyard.Common.Data.IArticleProductInfo _)
            {
                return ArticleProductTemplate ?? ArticleTemplate;
            }

            if (item is BRATEDOR.Stockyard.Common.Data.IArticleMaterialInfo _1)
            {
                return ArticleMaterialTemplate ?? ArticleTemplate;
            }

            if (item is BRATEDOR.Stockyard.Common.Data.IArticleResourceInfo _2)
            {
                return ArticleResourceTemplate ?? ArticleTemplate;
            }
           
            // Reached for null items or items that match no interface.
            return ArticleTemplate;
        }
    }
}
