namespace BRATEDOR.Stockyard.Common.Data
{
    /// <summary>
    /// An article that is a resource rather than a product or a material.
    /// </summary>
    public interface IArticleResourceInfo : IArticleInfo
    {
    }
}
