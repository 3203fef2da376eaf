namespace BRATEDOR.Stockyard.Common.Data
{
    /// <summary>
    /// An article that is a material rather than a product or a resource.
    /// </summary>
    public interface IArticleMaterialInfo : IArticleInfo
    {
    }
}
