using lanbeVia.Common;

namespace lanbeVia.Article
{
    /// <summary>
    /// Article search page behind a search article view model.
    /// </summary>
    public interface ISearchArticlePage : ISessionViewModelPage
    {
    }
}
