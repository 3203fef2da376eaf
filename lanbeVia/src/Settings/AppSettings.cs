/*
 * Keeps the app's user settings in Xamarin.Essentials Preferences, with each static property
 * reading or writing its own string key directly and nothing cached in memory. Booleans and
 * strings are stored natively. Enums, ports and ids are stored as text and parsed on every read. A
 * missing or unreadable value falls back to null or a fixed default instead of throwing. The
 * static constructor runs once before the first member access and stops the store-position picker
 * and store-position search from both being enabled.
 */
using BRATEDOR.Common.Globalization.Units;
using BRATEDOR.Stockyard.Common.Client.Enum;
using System;
using Xamarin.Essentials;

namespace lanbeVia.Settings
{
    public static class AppSettings
    {
        /// <summary>
        /// Runs once per process, before any property is first used. Setting both flags true later
        /// is only corrected at the next start.
        /// </summary>
        static AppSettings()
        {
            // With the getter defaults (picker false, search true) this check fails and nothing is
            // written. Only a stored pair of true values triggers it.
            if (Rebook_AllowStorePositionPicker && Rebook_AllowStorePositionSearch)
            {
                // Search wins the conflict: the picker flag is written back as false to
                // Preferences, not just hidden for this session.
                Rebook_AllowStorePositionPicker = false;
            }
        }

        #region Preference Keys

        /// <summary>
        /// These strings are the persisted keys. Renaming one orphans the value already saved under
        /// the old key, and its getter then returns its default.
        /// </summary>
        private const string firstStart = "firstStart";
        private const string language = "language";
        private const string server_type = "server_type";
        private const string belravel_servername = "belravel_servername";
        private const string belravel_serverport = "belravel_serverport";
        private const string pps1_servername = "pps1_servername";
        private const string pps1_serverport = "pps1_serverport";
        private const string pps4_servername = "pps4_servername";
        private const string pps4_serverport = "pps4_serverport";
        private const string length_value_format = "length_value_format";
        private const string storeposlist_selectedstoreid = "storeposlist_selectedstoreid";

        private const string rebook_selectedsrcstoreid = "rebook_selectedsrcstoreid";
        private const string rebook_selectedstoreid = "rebook_selectedstoreid";
        private const string rebook_selectedstoreid_qc = "rebook_selectedstoreid_qc";
        private const string rebook_selectedstoreid_si = "rebook_selectedstoreid_si";
        private const string rebook_allowstorepositionpicker = "rebook_allowstorepositionpicker";
        private const string rebook_allowstorepositionsearch = "rebook_allowstorepositionsearch";
        private const string rebook_askincaseofconflict = "rebook_askincaseofconflict";
        private const string rebook_afterscansend = "rebook_afterscansend";
        private const string rebook_bypositionsenabled = "rebook_bypositionsenabled";
        private const string rebook_allowarticlesearch = "rebook_allowarticlesearch";
        private const string transportlist_selectedresourceid = "transportlist_selectedresourceid";
        private const string articlelist_qc_selectedstoreid = "articlelist_qc_selectedstoreid";
        private const string storein_selectedstoreid = "storein_selectedstoreid";



        #endregion

        #region First Start & Language
        public static bool IsFirstStart
        {
            // Reads true whenever the key has never been written, so the app counts as
            // first-started until something stores false.
            get => Preferences.Get(firstStart, true);
            set => Preferences.Set(firstStart, value);
        }
        public static string Language
        {
            // Null means no language has been stored yet.
            get => Preferences.Get(language, null);
            set => Preferences.Set(language, value);
        }

        #endregion

        #region Network (BELRAVEL & PPS)
        public static ClientServerType ServerType
        {
            // Enum.TryParse on a null or unknown string returns false, so the property yields the
            // enum's zero value rather than throwing.
            get {
                return
                    Enum.TryParse(Preferences.Get(server_type, null), out ClientServerType stype)
                    ? stype
                    : (ClientServerType)default;
            }
            // Interpolation stores the member name, which the getter parses back. An undefined
            // value is stored as its number, and TryParse also accepts that.
            set => Preferences.Set(server_type, $"{value}");
        }

        public static string Belravel_ServerName
        {
            get => Preferences.Get(belravel_servername, null);
            set => Preferences.Set(belravel_servername, value);
        }
        public static ushort? Belravel_ServerPort
        {
            // Preferences has no ushort type, so the port is kept as text. The empty-string
            // default fails TryParse and yields null. For example, "8080" gives 8080, while
            // "70000" exceeds the ushort range and also gives null.
            get =>
                ushort.TryParse(Preferences.Get(belravel_serverport, ""), out ushort port)
                ? port
                : (ushort?)null;
            // A null port passes a null string to Preferences, so the getter reports null again.
            set => Preferences.Set(belravel_serverport, value?.ToString());
        }

        public static string Pps1_ServerName
        {
            get => Preferences.Get(pps1_servername, null);
            set => Preferences.Set(pps1_servername, value);
        }
        public static ushort? Pps1_ServerPort
        {
            // Same text round-trip as the Belravel port: an empty, non-numeric or out-of-range
            // value reads as null.
            get =>
                ushort.TryParse(Preferences.Get(pps1_serverport, ""), out ushort port)
                ? port
                : (ushort?)null;
            set => Preferences.Set(pps1_serverport, value?.ToString());
        }

        public static string Pps4_ServerName
        {
            get => Preferences.Get(pps4_servername, null);
            set => Preferences.Set(pps4_servername, value);
        }
        public static ushort? Pps4_ServerPort
        {
            // Same parsing as the other ports, so a missing value reads as null rather than zero.
            get =>
                ushort.TryParse(Preferences.Get(pps4_serverport, ""), out ushort port)
                ? port
                : (ushort?)null;
            set => Preferences.Set(pps4_serverport, value?.ToString());
        }
        #endregion

        public static LengthValueFormat LengthValueFormat
        {
            // A missing or unparsable stored value falls back to the enum member whose underlying
            // value is 2, not to the enum's zero value.
            get =>
                Enum.TryParse(Preferences.Get(length_value_format, null), out LengthValueFormat format)
                ? format
                : (LengthValueFormat)2;
            set => Preferences.Set(length_value_format, $"{value}");
        }

        #region StorePosList
        public static int? StorePosList_SelectedStoreId
        {
            // Ids are stored as text, and a nullable int distinguishes "nothing selected" from id
            // 0. For example, "17" reads as 17, and an empty or non-numeric value reads as null.
            get => int.TryParse(Preferences.Get(storeposlist_selectedstoreid, ""), out int id)
                    ? id
                    : default(int?);
            set => Preferences.Set(storeposlist_selectedstoreid, value?.ToString());
        }
        #endregion

        #region Rebook
        public static int? Rebook_SelectedSrcStoreId
        {
            // Source store is kept apart from the destination keys below, so the two choices
            // persist independently.
            get =>
                int.TryParse(Preferences.Get(rebook_selectedsrcstoreid, ""), out int id)
                ? id
                : default(int?);
            set => Preferences.Set(rebook_selectedsrcstoreid, value?.ToString());
        }

        public static int? Rebook_SelectedDestStoreId
        {
            // Reads and writes the key "rebook_selectedstoreid". Its stored values stay separate
            // from the quality-check and store-in destinations.
            get =>
                int.TryParse(Preferences.Get(rebook_selectedstoreid, ""), out int id)
                ? id
                : default(int?);
            set => Preferences.Set(rebook_selectedstoreid, value?.ToString());
        }
        public static int? Rebook_SelectedDestStoreId_QualityCheck
        {
            // Own key with a "_qc" suffix, so the quality-check destination is remembered apart
            // from the plain rebook destination.
            get =>
                int.TryParse(Preferences.Get(rebook_selectedstoreid_qc, ""), out int id)
                ? id
                : default(int?);
            set => Preferences.Set(rebook_selectedstoreid_qc, value?.ToString());
        }
        public static int? Rebook_SelectedDestStoreId_StoreIn
        {
            // Own key with a "_si" suffix, parsed the same way, so a missing value is null.
            get =>
                int.TryParse(Preferences.Get(rebook_selectedstoreid_si, ""), out int id)
                ? id
                : default(int?);
            set => Preferences.Set(rebook_selectedstoreid_si, value?.ToString());
        }

        public static bool Rebook_AllowStorePositionPicker
        {
            // Defaults to false. The static constructor may also force it false when search is
            // enabled.
            get => Preferences.Get(rebook_allowstorepositionpicker, false);
            set => Preferences.Set(rebook_allowstorepositionpicker, value);
        }
        public static bool Rebook_AllowStorePositionSearch
        {
            // Defaults to true, and this flag takes precedence over the picker in the static
            // constructor.
            get => Preferences.Get(rebook_allowstorepositionsearch, true);
            set => Preferences.Set(rebook_allowstorepositionsearch, value);
        }
        public static bool Rebook_AskInCaseOfConflict
        {
            // Defaults to true when the key is absent.
            get => Preferences.Get(rebook_askincaseofconflict, true);
            set => Preferences.Set(rebook_askincaseofconflict, value);
        }
        public static bool Rebook_AfterScanSend
        {
            // Defaults to true when the key is absent.
            get => Preferences.Get(rebook_afterscansend, true);
            set => Preferences.Set(rebook_afterscansend, value);
        }
        public static bool Rebook_ByPositionsEnabled
        {
            // Defaults to false, unlike most rebook flags here.
            get => Preferences.Get(rebook_bypositionsenabled, false);
            set => Preferences.Set(rebook_bypositionsenabled, value);
        }
        public static bool Rebook_AllowArticleSearch
        {
            // Defaults to true when the key is absent.
            get => Preferences.Get(rebook_allowarticlesearch, true);
            set => Preferences.Set(rebook_allowarticlesearch, value);
        }
        #endregion

        #region TransportList
        public static int? TransportList_SelectedResourceId
        {
            // Same id-as-text pattern: an empty or unparsable value reads as null, and null is
            // written as a null string.
            get =>
                int.TryParse(Preferences.Get(transportlist_selectedresourceid, ""), out int id)
                ? id
                : default(int?);
            set => Preferences.Set(transportlist_selectedresourceid, value?.ToString());
        }
        #endregion

        #region ArticleListQualityCheck
        public static int? ArticleListQC_SelectedStoreId
        {
            // Its own key, separate from the rebook quality-check destination, so the two
            // selections do not overwrite each other.
            get =>
                int.TryParse(Preferences.Get(articlelist_qc_selectedstoreid, ""), out int id)
                ? id
                : default(int?);
            set => Preferences.Set(articlelist_qc_selectedstoreid, value?.ToString());
        }
        #endregion

        #region StoreIn
        public static int? StoreIn_SelectedStoreId
        {
            // Store-in selection, parsed like the other ids, with its own key distinct from the
            // rebook "_si" destination.
            get =>
                int.TryParse(Preferences.Get(storein_selectedstoreid, ""), out int id)
                ? id
                : default(int?);
            set => Preferences.Set(storein_selectedstoreid, value?.ToString());
        }
        #endregion

    }
}
