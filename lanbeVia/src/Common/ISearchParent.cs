/*
 * Read access to whether a search is active and its current text.
 */
namespace lanbeVia.Common
{
    public interface ISearchParent
    {
        bool IsSearchActive { get; }
        string SearchText { get; }
    }
}
