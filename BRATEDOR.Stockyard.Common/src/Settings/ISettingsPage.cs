/*
 * Settings page that is told when the resource culture changes.
 */
namespace BRATEDOR.Stockyard.Common.Settings
{
    public interface ISettingsPage
    {
        void ResourceCultureChanged();
    }
}
