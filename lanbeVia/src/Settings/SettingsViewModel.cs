/*
 * View model for a settings page that binds language, server type and address, length format and
 * rebook options to AppSettings. It raises change notifications so the bindings refresh.
 * Initialize must run first: it attaches the page, adds the extra pages for the current server
 * type, selects the stored language and starts a connection check. Changing server type, name or
 * port re-points MobileClientService's endpoint and reruns CheckServerConnectionState. A
 * connection test result is discarded if the address changed while it ran. State notifications are
 * posted to the main thread, which also asks the page to update.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using lanbeVia.Common;
using BRATEDOR.Common.Globalization.Date;
using BRATEDOR.Common.UI.Tools;
using LanguageId = BRATEDOR.Common.UI.Tools.LanguageId;
using BRATEDOR.Common.Globalization.Units;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Client;
using BRATEDOR.Stockyard.Common.Client.Enum;
using BRATEDOR.Stockyard.Common.Communication;
using BRATEDOR.Stockyard.Common.Settings;
using Xamarin.Forms;

namespace lanbeVia.Settings;

public class SettingsViewModel : BaseViewModel
{
    #region Language

    /// <summary>
    /// The four offered languages. Any other culture is stored as English by
    /// GetLanguageSettingsCode.
    /// </summary>
    private static readonly LanguageId[] ValidLanguages = { LanguageId.German, LanguageId.Hungarian, LanguageId.English, LanguageId.Chinese };

    /// <summary>
    /// Pairs a language id with its specific culture, which SetLanguage applies, and its neutral
    /// culture, which is used only for display text.
    /// </summary>
    public class LanguageInfo
    {
        public LanguageInfo(LanguageId language)
        {
            Language = language;
            CultureInfo = InternationalTool.GetCultureInfoByLanguage(language);
            InvCultureInfo = InternationalTool.GetNeutralCultureInfoByLanguage(language);
        }

        public LanguageId Language { get; }
        public CultureInfo CultureInfo { get; }
        public CultureInfo InvCultureInfo { get; }
        public override string ToString()
        {
            // Shows the neutral culture's display name followed by its native name in parentheses,
            // so each entry is also readable in its own language.
            return InvCultureInfo.DisplayName + " (" + InvCultureInfo.NativeName + ")";
        }
    }

    /// <summary>
    /// Stays null when Initialize finds no entry whose short code matches the stored language.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private LanguageInfo _languageInfo;

    /// <summary>
    /// Must run before the page relies on ParentPage; server-specific pages for the current server
    /// type are added here once, and the saved address is checked once.
    /// </summary>
    public void Initialize(ISettingsViewModelPage parentPage, bool allowChangeServerType)
    {
        ParentPage = parentPage;
        AllowChangeServerType = allowChangeServerType;

        // These pages belong to the current server type. The ServerType setter removes them before
        // adding the new type's pages.
        ParentPage?.AddServerSpecifigPages(MobileClientService.GetServerSettingsPages());

        // The stored language is shown as chosen; the field is set so the culture is not set again.
        _languageInfo = Languages.FirstOrDefault(l => InternationalTool.GetShortLanguageCode(l.Language) == AppSettings.Language);
        NotifyPropertyChanged(nameof(Language));

        // Passing true attempts a real connection when the saved address is valid.
        CheckServerConnectionState(true);
    }

    public ISettingsViewModelPage ParentPage { get; private set; }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Removed again in OnDisappearing. Each appearing must pair with a disappearing, or the
        // handler runs more than once per change.
        MobileClientService.NotifConnectionStateChanged += MobileClientService_NotifConnectionStateChanged;

        // A change raised before the subscription was missed, so it is handled once for the state as it is now.
        MobileClientService_NotifConnectionStateChanged(this, null);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        MobileClientService.NotifConnectionStateChanged -= MobileClientService_NotifConnectionStateChanged;
    }

    /// <summary>
    /// Built once per instance, in the same order as ValidLanguages.
    /// </summary>
    public LanguageInfo[] Languages { get; } = ValidLanguages.Select(l => new LanguageInfo(l)).ToArray();

    /// <summary>
    /// A null or empty code gives null, which SetLanguage ignores.
    /// </summary>
    public static CultureInfo GetCultureInfo(string lang)
    {
        if (string.IsNullOrEmpty(lang))
            return null;
        else
            return InternationalTool.GetCultureInfoByLanguage(InternationalTool.GetLanguageFromCode(lang));
    }

    public void SetLanguage(CultureInfo culture)
    {
        if (culture == null)
            return;

        // A culture outside ValidLanguages is still applied below as given, while the stored code
        // falls back to English.
        AppSettings.Language = GetLanguageSettingsCode(culture);

        // Both the formatting culture and the resource culture are set, and only for the thread
        // running this call.
        CultureInfo.CurrentCulture = culture;
        CultureInfo.CurrentUICulture = culture;

        ResourceCultureChanged();
    }

    /// <summary>
    /// Example: a Hungarian culture gives the Hungarian short code. An unlisted language gives the
    /// English one. Initialize compares this code with AppSettings.Language.
    /// </summary>
    public static string GetLanguageSettingsCode(CultureInfo culture)
    {
        LanguageId lang = InternationalTool.GetLanguage(culture);

        if (!ValidLanguages.Contains(lang))
            lang = LanguageId.English;

        return InternationalTool.GetShortLanguageCode(lang);
    }

    public LanguageInfo Language
    {
        get { return _languageInfo; }
        set 
        {
            // The comparison is by reference. Choosing the same list entry again neither reapplies
            // the culture nor notifies.
            if (_languageInfo == value)
                return;

            _languageInfo = value;

            SetLanguage(_languageInfo.CultureInfo);
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// These values contain culture-dependent text, so they are raised again. LengthValueFormats is
    /// raised by a literal name that must match that property.
    /// </summary>
    protected override void ResourceCultureChanged()
    {
        base.ResourceCultureChanged();

        NotifyPropertyChanged(nameof(ServerConnectionState));
        NotifyPropertyChanged(nameof(Languages));
        NotifyPropertyChanged("LengthValueFormats");
        NotifyPropertyChanged(nameof(LengthFormat));

        if (ParentPage?.SettingsPages != null)
        {
            // Each page owned by the parent refreshes its own texts.
            foreach (var page in ParentPage.SettingsPages)
                page.ResourceCultureChanged();
        }
    }

    #endregion

    #region Server

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool _allowChangeServerType;

    /// <summary>
    /// Set only through Initialize, so the page decides once whether the server type can be
    /// changed.
    /// </summary>
    public bool AllowChangeServerType
    {
        get { return _allowChangeServerType; }
        private set
        {
            if (_allowChangeServerType == value)
                return;

            _allowChangeServerType = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// The three types that ServerName and ServerPort switch on. Any other type reads null and
    /// ignores writes.
    /// </summary>
    public ClientServerType[] ServerTypes { get; } = new ClientServerType[] { ClientServerType.BELRAVEL, ClientServerType.PPS1, ClientServerType.PPS4 };

    public ClientServerType ServerType
    {
        get { return AppSettings.ServerType; }
        set
        {
            if (AppSettings.ServerType == value)
                return;

            // clear specary custom configuration of old server
            ParentPage?.RemoveServerSpecifigPages();

            AppSettings.ServerType = value;
            NotifyPropertyChanged();

            (MobileClientService as MobileClientServiceHandler).ServerType = AppSettings.ServerType;

            // Name and port are stored separately per server type, so both read new values after
            // the switch.
            NotifyPropertyChanged(nameof(ServerName));
            NotifyPropertyChanged(nameof(ServerPort));

            // A full check with a connection attempt runs before the new type's pages are added.
            CheckServerConnectionState(true);

            // create specary custom configuration of new server
            ParentPage?.AddServerSpecifigPages(MobileClientService.GetServerSettingsPages());
            ParentPage?.UpdateByServerConnectionCheck();
        }
    }

    /// <summary>
    /// Each server type keeps its own stored name. Switching types shows that type's last saved
    /// value.
    /// </summary>
    public string ServerName
    {
        get
        {
            switch (ServerType)
            {
                case ClientServerType.BELRAVEL:    return AppSettings.Belravel_ServerName;
                case ClientServerType.PPS1:    return AppSettings.Pps1_ServerName;
                case ClientServerType.PPS4: return AppSettings.Pps4_ServerName;
            }

            return null;
        }
        set
        {
            // Comparing with the getter keeps an unchanged value from being stored again or
            // triggering a new check.
            if (ServerName == value)
                return;

            switch (ServerType)
            {
                case ClientServerType.BELRAVEL:    AppSettings.Belravel_ServerName  = value; break;
                case ClientServerType.PPS1:    AppSettings.Pps1_ServerName = value; break;
                case ClientServerType.PPS4: AppSettings.Pps4_ServerName = value; break;
            }

            NotifyPropertyChanged();

            // False only validates the address, so editing it does not start a network test.
            CheckServerConnectionState(false);
        }
    }

    /// <summary>
    /// Nullable, so an empty port can be stored; a type outside the switch also reads null.
    /// </summary>
    public ushort? ServerPort
    {
        get
        {
            switch (ServerType)
            {
                case ClientServerType.BELRAVEL:    return AppSettings.Belravel_ServerPort;
                case ClientServerType.PPS1:    return AppSettings.Pps1_ServerPort;
                case ClientServerType.PPS4: return AppSettings.Pps4_ServerPort;
            }

            return null;
        }
        set
        {
            if (ServerPort == value)
                return;

            switch (ServerType)
            {
                case ClientServerType.BELRAVEL:    AppSettings.Belravel_ServerPort  = value; break;
                case ClientServerType.PPS1:    AppSettings.Pps1_ServerPort = value; break;
                case ClientServerType.PPS4: AppSettings.Pps4_ServerPort = value; break;
            }

            NotifyPropertyChanged();

            CheckServerConnectionState(false);
        }
    }

    /// <summary>
    /// The method is async void, so callers do not wait for it. Name and port are read once here,
    /// and later comparisons against them detect edits made during the test. Example: a valid
    /// address with tryConnection true goes EndPointAddressValid, then Connecting, then Connected
    /// or Disconnected. An invalid address stays EndPointAddressNotValid and no test runs.
    /// </summary>
    public async void CheckServerConnectionState(bool tryConnection)
    {
        string serverName = ServerName;
        ushort? serverPort = ServerPort;

        MobileClientService.SetEndpointAddress(serverName, serverPort);

        bool isValid = MobileClientService.IsEndpointAddressValid;

        // An address that passes the check is marked EndPointAddressValid; only a real connection attempt can
        // give Connected or Disconnected.
        ServerConnectionState = isValid ? ServerConnectionState.EndPointAddressValid : ServerConnectionState.EndPointAddressNotValid;

        if (tryConnection && isValid)
        {
            await CheckServerCommunicationAsync(serverName, serverPort);
        }
        else
        {
            await InitSettingsByServerAsync();
        }
    }

    /// <summary>
    /// The test is skipped when the settings already changed before it began. It is rechecked after
    /// the await so a stale result never overwrites state for a newer address. The finally block
    /// runs InitSettingsByServerAsync even on the early return.
    /// </summary>
    private async Task CheckServerCommunicationAsync(string serverName, ushort? serverPort)
    {
        try
        {
            if (IsServerConfigSame(serverName, serverPort))
            {
                ServerConnectionState = ServerConnectionState.Connecting;

                try
                {
                    bool isValid = await MobileClientService.IsConnectionValigAsync(false);

                    if (!IsServerConfigSame(serverName, serverPort))
                        return;

                    ServerConnectionState = isValid ? ServerConnectionState.Connected : ServerConnectionState.Disconnected;
                }
                catch (Exception)
                {
                    // An exception counts as Disconnected, but only if the settings are still those
                    // that were tested.
                    if (IsServerConfigSame(serverName, serverPort))
                        ServerConnectionState = ServerConnectionState.Disconnected;
                }
            }
        }
        finally
        {
            await InitSettingsByServerAsync();
        }
    }

    /// <summary>
    /// Completes at once with no work of its own.
    /// </summary>
    private async Task InitSettingsByServerAsync()
    {
        await Task.FromResult((object)null);
    }

    /// <summary>
    /// Both name and port must equal the captured values. Two null ports count as equal.
    /// </summary>
    private bool IsServerConfigSame(string serverName, ushort? serverPort)
    {
        if (serverName != ServerName)
            return false;

        if (serverPort != ServerPort)
            return false;

        return true;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ServerConnectionState _serverConnectionState;

    public ServerConnectionState ServerConnectionState
    {
        get { return _serverConnectionState; }
        // The field changes on the calling thread. Notifications and the page update are posted to
        // the main thread because this setter can run in an await continuation.
        private set
        {
            if (_serverConnectionState == value)
                return;

            _serverConnectionState = value;

            Device.BeginInvokeOnMainThread(() => 
            {
                NotifyPropertyChanged(nameof(ServerConnectionState));
                NotifyPropertyChanged(nameof(NotifConnectionState));

                ParentPage?.UpdateByServerConnectionCheck();
            });
        }
    }

    /// <summary>
    /// The arguments are never read, which lets OnAppearing call this with null.
    /// </summary>
    private void MobileClientService_NotifConnectionStateChanged(object sender, NotifConnectionStateChangedEventArgs e)
    {
        Device.BeginInvokeOnMainThread(() => 
        {
            NotifyPropertyChanged(nameof(NotifConnectionState));

            ParentPage?.UpdateByServerConnectionCheck();
        });
    }

    /// <summary>
    /// Read straight from MobileClientService with no local copy, so a notification is enough to
    /// refresh it.
    /// </summary>
    public NotifConnectionState NotifConnectionState
    {
        get { return MobileClientService.NotifConnectionState; }
    }

    #endregion

    /// <summary>
    /// The formats the unit policy allows; CurrentUnitIs has no format of its own and is not offered.
    /// </summary>
    public LengthValueFormat[] LengthValueFormats => System.Enum.GetValues(typeof(LengthValueFormat)).Cast<LengthValueFormat>()
        .Where(f => f != LengthValueFormat.CurrentUnitIs && UnitsTool.IsValidLengthValueFormat(f)).ToArray();

    /// <summary>
    /// Stored at once. The list of choices comes from LengthValueFormats.
    /// </summary>
    public LengthValueFormat LengthFormat
    {
        get { return AppSettings.LengthValueFormat; }
        set
        {
            if (AppSettings.LengthValueFormat == value)
                return;

            AppSettings.LengthValueFormat = value;
            NotifyPropertyChanged();
        }
    }
    /// <summary>
    /// Every assignment is stored. A change notification is raised only when the new value is
    /// false.
    /// </summary>
    public bool Rebook_AskInCaseOfConflict
    {
        get { return AppSettings.Rebook_AskInCaseOfConflict; }
        set
        {
            bool value1 = value;

            AppSettings.Rebook_AskInCaseOfConflict = value1;

            if (value1)
                return;

            AppSettings.Rebook_AskInCaseOfConflict = value;
            NotifyPropertyChanged();
        }
    }
    
    public bool Rebook_AfterScanSend
    {
        get { return AppSettings.Rebook_AfterScanSend; }
        set
        {
            if (AppSettings.Rebook_AfterScanSend == value)
                return;

            AppSettings.Rebook_AfterScanSend = value;
            NotifyPropertyChanged();
        }
    }

    public bool Rebook_ByPositionsEnabled
    {
        get { return AppSettings.Rebook_ByPositionsEnabled; }
        set
        {
            if (AppSettings.Rebook_ByPositionsEnabled == value)
                return;

            AppSettings.Rebook_ByPositionsEnabled = value;
            NotifyPropertyChanged();
        }
    }
    
    public bool Rebook_AllowStorePositionPicker
    {
        get { return AppSettings.Rebook_AllowStorePositionPicker; }
        set
        {
            if (AppSettings.Rebook_AllowStorePositionPicker == value)
                return;

            AppSettings.Rebook_AllowStorePositionPicker = value;

            // Picker and search exclude each other. Enabling the picker turns search off through
            // its setter, which raises search's own notification. Because search is then false,
            // that setter does not touch the picker again.
            if(AppSettings.Rebook_AllowStorePositionPicker)
                Rebook_AllowStorePositionSearch = false;

            NotifyPropertyChanged();
        }
    }

    public bool Rebook_AllowStorePositionSearch
    {
        get { return AppSettings.Rebook_AllowStorePositionSearch; }
        set
        {
            if (AppSettings.Rebook_AllowStorePositionSearch == value)
                return;

            AppSettings.Rebook_AllowStorePositionSearch = value;

            // This mirrors the picker setter: turning search on turns the picker off, and the
            // nested call stops at its equality check or its false branch.
            if (AppSettings.Rebook_AllowStorePositionSearch)
                Rebook_AllowStorePositionPicker = false;

            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Stored and notified only when the value changes.
    /// </summary>
    public bool Rebook_AllowArticleSearch
    {
        get { return AppSettings.Rebook_AllowArticleSearch; }
        set
        {
            if (AppSettings.Rebook_AllowArticleSearch == value)
                return;

            AppSettings.Rebook_AllowArticleSearch = value;
            NotifyPropertyChanged();
        }
    }
}
