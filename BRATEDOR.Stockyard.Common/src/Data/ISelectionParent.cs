/*
 * Parent type passed to ISelectable.SetParent; its method receives the selectable concerned.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface ISelectionParent
    {
        void SelectionChaged(ISelectable selectable);
    }
}
