/*
 * Settings page contract: react to a server connection check, drop or add server-specific settings
 * pages, and list the current SettingsPages.
 */
using BRATEDOR.Stockyard.Common.Settings;
using System.Collections.Generic;

namespace lanbeVia.Settings
{
    public interface ISettingsViewModelPage
    {
        void UpdateByServerConnectionCheck();

        void RemoveServerSpecifigPages();

        void AddServerSpecifigPages(IEnumerable<ISettingsPage> settingsPages);

        IEnumerable<ISettingsPage> SettingsPages { get; }
    }
}
