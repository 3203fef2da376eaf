/*
 * Store settings parent that also says whether position picking and position search are allowed.
 */
namespace lanbeVia.StorePosition
{
    public interface IStorePositionSettingsParent : IStoreSettingsParent
    {
        bool AllowStorePositionPicker { get; }
        bool AllowStorePositionSearch { get; }
    }
}
