/*
 * Product article with a product state, an MES element key and length, width and height. The key
 * and the sizes each sit behind an Is...Valid flag.
 */
using BRATEDOR.Stockyard.Common.Enum;

namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IArticleProductInfo : IArticleInfo
    {
        ArticleProductState State { get; }

        bool IsMesElementValid { get; }
        string MesElementKey { get; }

        bool IsSizeValid { get; }
        double Length { get; }
        double Width { get; }
        double Height { get; }
    }
}
