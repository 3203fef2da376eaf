/*
 * Picks the data template for an article position item by testing which position interface it
 * implements. If the matching specific template is unset, it falls back to ArticleTemplate.
 */
using Xamarin.Forms;
namespace lanbeVia.Article
{
    public class ArticlePositionTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ArticleProductTemplate { get; set; }
        public DataTemplate ArticleMaterialTemplate { get; set; }
        public DataTemplate ArticleResourceTemplate { get; set; }
        public DataTemplate ArticleTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The checks run in the order product, material, resource. An item implementing
            // several of these interfaces gets the first matching template.
            if (item is BRATEDOR.Stockyard.Common.Data.IArticleProductInfoPosition _)
            {
                return ArticleProductTemplate ?? ArticleTemplate;
            }

            if (item is BRATEDOR.Stockyard.Common.Data.IArticleMaterialInfoPosition _1)
            {
                return ArticleMaterialTemplate ?? ArticleTemplate;
            }

            if (item is BRATEDOR.Stockyard.Common.Data.IArticleResourceInfoPosition _2)
            {
                return ArticleResourceTemplate ?? ArticleTemplate;
            }
           
            // Null items and items matching none of the interfaces end here.
            return ArticleTemplate;
        }
    }
}
