using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BRATEDOR.Stockyard.Common.Data
{
  /// <summary>
  /// The articles a search returned, with the number the server found in all. The server may send
  /// fewer articles than it found; AllArticlesInResult tells whether the list is complete.
  /// </summary>
  public class ArticleSearchResult
  {
    /// <summary>
    /// An empty result with nothing found.
    /// </summary>
    public static readonly ArticleSearchResult NotFound =
      new ArticleSearchResult(Enumerable.Empty<IArticleInfoPosition>(), 0);

    public ArticleSearchResult(IEnumerable<IArticleInfoPosition> foundArticles, int allFoundArticlesCount)
    {
      // The sequence is read once here, so a lazy sequence is not enumerated again later.
      FoundArticles = new ReadOnlyCollection<IArticleInfoPosition>(foundArticles.ToList());
      AllFoundArticlesCount = allFoundArticlesCount;
    }

    public ReadOnlyCollection<IArticleInfoPosition> FoundArticles { get; }

    public int AllFoundArticlesCount { get; }

    public bool AllArticlesInResult => FoundArticles.Count >= AllFoundArticlesCount;
  }
}
