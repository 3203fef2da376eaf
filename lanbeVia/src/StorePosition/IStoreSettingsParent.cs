/*
 * Read-write selected store id, nullable so that it can hold no store.
 */
namespace lanbeVia.StorePosition
{
    public interface IStoreSettingsParent
    {
        int? SelectedStoreId { get; set; }
    }
}
