/*
 * Settings screen as a tabbed page whose binding context is a SettingsViewModel, which the
 * constructor hands this page to along with the server-type flag. Static value converters, bound
 * from XAML, turn ports, counts, length formats and server and notification connection states into
 * text, colors, visibility and enabled flags. Server-specific settings tabs are added and removed
 * at run time and tracked in a private list, so that a later removal takes out exactly the tabs
 * that were added.
 */
using BRATEDOR.Common.Globalization.Units;
using BRATEDOR.Stockyard.Common.Communication;
using BRATEDOR.Stockyard.Common.Settings;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : Common.BaseTabbedPage, ISettingsViewModelPage
    {
        public SettingsPage(bool allowChangeServerType)
        {
            // InitializeComponent has to run first because SettingsViewModel reads BindingContext;
            // if the binding context is not a SettingsViewModel at that point, the property yields
            // null and the Initialize call throws.
            InitializeComponent();
            SettingsViewModel.Initialize(this, allowChangeServerType);
        }

        /// <summary>
        /// Uses "as", so a missing or differently typed binding context gives null instead of an
        /// InvalidCastException.
        /// </summary>
        private SettingsViewModel SettingsViewModel
        {
            get { return BindingContext as SettingsViewModel; }
        }

        #region control event handlers

        private void ServerCell_Completed(object sender, System.EventArgs e)
        {
            // Finishing the server entry starts a new connection check at once, with the flag set
            // to true.
            SettingsViewModel.CheckServerConnectionState(true);
        }
        #endregion

        public void UpdateByServerConnectionCheck()
        {
            // update height of info cell for server connection state
            _viewCellServerInfo.ForceUpdateSize();
        }

        #region static value converter

        /// <summary>
        /// Converts both ways between a nullable port and text. A null port shows as an empty
        /// string. Input that is not a whole number from 0 to 65535 gives null, so "8080" becomes
        /// 8080, while "70000" and "abc" both become null.
        /// </summary>
        public static IValueConverter ServerPortValueConverter { get; } = new Converter.GenericConverter<ushort?, string>(
                d => d.ToString(),
                () => null,
                s => ushort.TryParse(s, out ushort t) ? t : (ushort?)null
            );

        /// <summary>
        /// One-way, since both back-conversion arguments are null. Any state that has no case here
        /// shows its name between question marks, so a state named X appears as "?X?".
        /// </summary>
        public static IValueConverter ServerConnectionStateTextValueConverter { get; } = new Converter.GenericConverter<ServerConnectionState, string>(
                s => s switch
                {
                    ServerConnectionState.EndPointAddressNotValid => Properties.Resources.ServerEndPointAddressNotValid,
                    ServerConnectionState.EndPointAddressValid => Properties.Resources.ServerEndPointAddressValid,
                    ServerConnectionState.Connecting => Properties.Resources.ServerConnecting,
                    ServerConnectionState.Connected => Properties.Resources.ServerConnected,
                    ServerConnectionState.Disconnected => Properties.Resources.ServerDisconnected,
                    _ => string.Format("?{0}?", s)
                },
                null,
                null
            );

        /// <summary>
        /// EndPointAddressValid has no color of its own and falls back to the default.
        /// </summary>
        public static IValueConverter ServerConnectionStateColorValueConverter { get; } = new Converter.GenericConverter<ServerConnectionState, Color>(
               s => s switch
               {
                   ServerConnectionState.EndPointAddressNotValid => Color.Red,
                   ServerConnectionState.Connecting => Color.Orange,
                   ServerConnectionState.Connected => Color.DarkGreen,
                   ServerConnectionState.Disconnected => Color.DarkRed,
                   _ => Color.Default
               },
               null,
               null
           );

        /// <summary>
        /// Returns true for every state, so whatever is bound to it is always visible.
        /// </summary>
        public static IValueConverter ServerConnectionStateVisibleValueConverter { get; } = new Converter.GenericConverter<ServerConnectionState, bool>(
               d => true,
               null,
               null
           );

        /// <summary>
        /// Enabling this cell also enables its Tapped handler, so a recheck by tap is possible only
        /// once the address is valid or a connection result exists; EndPointAddressNotValid and Connecting block
        /// it.
        /// </summary>
        public static IValueConverter ServerConnectionStateEnableValueConverter { get; } = new Converter.GenericConverter<ServerConnectionState, bool>(
               s => s == ServerConnectionState.EndPointAddressValid
               || s == ServerConnectionState.Connected || s == ServerConnectionState.Disconnected,
               null,
               null
           );


        /// <summary>
        /// Any notification state without its own case, Deactivated included, shows as gray.
        /// </summary>
        public static IValueConverter NotifConnectionStateColorValueConverter { get; } = new Converter.GenericConverter<NotifConnectionState, Color>(
                s => s switch
                {
                    NotifConnectionState.Reconnecting => Color.Yellow,
                    NotifConnectionState.Connecting => Color.Orange,
                    NotifConnectionState.Connected => Color.YellowGreen,
                    NotifConnectionState.Disconnected => Color.Red,
                    _ => Color.Gray
                },
                null,
                null
            );

        /// <summary>
        /// The indicator box is hidden only while the notification state is Deactivated.
        /// </summary>
        public static IValueConverter NotifConnectionStateVisibleValueConverter { get; } = new Converter.GenericConverter<NotifConnectionState, bool>(
               s => s != NotifConnectionState.Deactivated,
               null,
               null
           );


        /// <summary>
        /// Works like the port converter but uses uint, so negative numbers such as "-1" and
        /// numbers above 4294967295 become null.
        /// </summary>
        public static IValueConverter UIntValueConverter { get; } = new Converter.GenericConverter<uint?, string>(
                d => d.ToString(),
                () => null,
                s => uint.TryParse(s, out uint t) ? t : (uint?)null
            );

        /// <summary>
        /// One-way: shows the unit's short name for the chosen length format.
        /// </summary>
        public static IValueConverter LengthFormatConverter { get; } = new Converter.GenericConverter<LengthValueFormat, string>(
                f => f.GetUnitShortName(),
                null,
                null
            );
        #endregion

        #region server specific settings pages

        /// <summary>
        /// List of server specific settings pages
        /// </summary>
        private readonly List<ISettingsPage> _serverSettingsPages = new List<ISettingsPage>();

        /// <summary>
        /// Server specific settings pages
        /// </summary>
        public IEnumerable<ISettingsPage> SettingsPages => _serverSettingsPages;

        /// <summary>
        /// Remove server specific settings pages
        /// </summary>
        public void RemoveServerSpecifigPages()
        {
            // Loops over a ToArray snapshot because the list is changed inside the loop, and
            // enumerating a List while removing from it throws InvalidOperationException.
            foreach (var p in _serverSettingsPages.ToArray())
            {
                // The cast goes through object because ISettingsPage is not statically a Page; an
                // implementation that is not a Page throws InvalidCastException.
                Children.Remove((Page)(object)p);
                _serverSettingsPages.Remove(p);
            }
        }

        /// <summary>
        /// Add server specific settings pages
        /// </summary>
        /// <param name="settingsPages">server specific settings pages</param>
        public void AddServerSpecifigPages(IEnumerable<ISettingsPage> settingsPages)
        {
            foreach (var p in settingsPages)
            {
                // The tab is added before the page is recorded, so a page whose cast fails is
                // never tracked. New tabs are appended after the existing ones in the order given.
                Children.Add((Page)(object)p);
                _serverSettingsPages.Add(p);
            }
        }
        #endregion
    }
}
