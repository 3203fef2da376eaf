/*
 * Item with a settable selection flag and a parent given through SetParent.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface ISelectable
    {
        void SetParent(ISelectionParent parent);

        bool IsSelected { get; set; }
    }
}
