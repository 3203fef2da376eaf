/*
 * Runs the app's simulated Phone against a local Yard server loaded from pps-a.json, then checks
 * the text screen the phone renders and, for settings, the preferences file it writes. Most tests
 * build a yard, open a phone on the yard's port, and send it text commands such as tap, type,
 * pick, toggle and scan through Do. Each command returns the new screen. Ports that nothing
 * listens on stand in for unreachable servers. The class shares the "PpsA" xUnit collection with
 * the start and session tests, so xUnit does not run them in parallel with each other.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using BRATEDOR.PPS.ServiceContract.Data;
using Xunit;

namespace lanbeVia.Tests.Jobs.PpsA
{
    /// <summary>PPS1 settings, main menu, store overview, hub state and error bar, and PPS4's fixed menu, through the phone and the yard server with Data/pps-a.json (the hub state also on BELRAVEL with bel-a.json).</summary>
    [Collection("PpsA")]
    public class PpsMenuSettingsAndStoreJobTests
    {
        /// <summary>
        /// Builds a phone for the yard's PPS1 port and logs in as Meier. Tests that scan codes pass
        /// the Newland MT90 device; the others keep the generic default.
        /// </summary>
        private static Phone LoggedIn(Yard yard, string manufacturer = "Generic", string model = "Phone")
        {
            var phone = new Phone(Phone.Pps1(yard.Port), manufacturer, model);
            // The login is checked here, so a failed login stops the test at once instead of
            // breaking a later step.
            Assert.Contains("Meier - Log out", phone.LogIn("Meier", "1234"));
            return phone;
        }

        /// <summary>A loopback port nothing listens on.</summary>
        private static int FreePort()
        {
            // Port 0 lets the operating system choose an unused loopback port. Stopping the
            // listener frees that port, so a phone pointed at it has nothing to connect to.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Reads and parses the preferences file again on each call, so the result shows what the
        /// phone has saved up to that point.
        /// </summary>
        private static JsonElement Preferences(Phone phone) => JsonDocument.Parse(File.ReadAllText(phone.PreferencesFile)).RootElement;

        [Fact]
        public void SettingsAreShownAndStoredInThePreferences()
        {
            using var yard = new Yard("pps-a.json");
            using var phone = new Phone(Phone.Pps1(yard.Port));
            phone.Do("tap Settings");

            // The settings page checks the address while it is open: an unused port gives
            // Disconnected, and the yard's own port then gives Connected.
            Assert.Contains("Disconnected", phone.Do("type port " + FreePort()));
            Assert.Contains("Connected", phone.Do("type port " + yard.Port));
            Assert.Contains("[Switch Rebook by positions] on", phone.Do("toggle Rebook by positions"));
            // A picker line shows its current choice, then the available choices in parentheses.
            Assert.Contains("[Picker ] Millimeter (Millimeter | Meter)", phone.Do("pick Length Millimeter"));
            phone.Do("pick Language German");
            var screen = phone.Do("pick type PPS4");
            // After switching to PPS4 the server port entry is empty, because PPS4 keeps its port
            // apart from pps1_serverport.
            Assert.Contains("[Entry Server port] \n", screen.Replace("\r", ""));

            var preferences = Preferences(phone);
            // ToString on the JsonElement compares the stored port as text, whether it was saved
            // as a number or as a string.
            Assert.Equal(yard.Port.ToString(), preferences.GetProperty("pps1_serverport").ToString());
            Assert.True(preferences.GetProperty("rebook_bypositionsenabled").GetBoolean());
            // The stored value is spelled "MilliMeter", unlike the displayed "Millimeter", and the
            // check compares it exactly.
            Assert.Equal("MilliMeter", preferences.GetProperty("length_value_format").GetString());
            // Picking German is stored as the culture code "de".
            Assert.Equal("de", preferences.GetProperty("language").GetString());
            Assert.Equal("PPS4", preferences.GetProperty("server_type").GetString());
        }

        [Fact]
        public void Settings_OpenWithTheSavedAddressChecked()
        {
            using var yard = new Yard("pps-a.json");
            using var phone = new Phone(Phone.Pps1(yard.Port));

            // Splitting the screen into lines makes Contains compare whole lines, so only a line
            // that is exactly "Connected" passes; "Disconnected" does not.
            Assert.Contains("Connected", phone.Do("tap Settings").Replace("\r", "").Split('\n'));
        }

        [Fact]
        public void Settings_TheLanguagePickerShowsTheStoredLanguage()
        {
            using var yard = new Yard("pps-a.json");
            // Pps1 returns preferences that can still be changed before the Phone is built from
            // them.
            var preferences = Phone.Pps1(yard.Port);
            preferences["language"] = "de";
            using var phone = new Phone(preferences);

            // With "de" stored, the language picker shows German under its own name.
            Assert.Contains("[Picker Language] Deutsch (Deutsch) (", phone.Do("tap Settings"));
        }

        [Fact]
        public void TheMenuFollowsTheServersFeatureLevelsAndAScannedArticleOpensRebook()
        {
            using var yard = new Yard("pps-a.json");
            // The server turns delivery units off (the contract's levels are set only by deserialising).
            typeof(FeatureLevels).GetProperty(nameof(FeatureLevels.DeliveryUnit)).SetValue(yard.Data.Pps.FeatureLevels, FeatureLevelItem.Disabled);
            // The feature level is changed before the phone exists, so the first menu it shows
            // already reflects it.
            using var phone = LoggedIn(yard, "Newland", "MT90");

            // Matching the newline confirms that Rebook carries no "(disabled)" suffix.
            Assert.Contains("[Button] Rebook\n", phone.Screen.Replace("\r", ""));
            Assert.Contains("[Button] Check delivery units (disabled)", phone.Screen);
            // On the main page, a scanned article code jumps straight to Rebook with that article
            // loaded.
            var screen = phone.Do("scan 202~DR-5~1");
            Assert.StartsWith("== Rebook", screen);
            Assert.Contains("W-1001", screen);
        }

        [Fact]
        public void AnUnknownCodeOpensRebookWithArticleNotFound()
        {
            using var yard = new Yard("pps-a.json");
            using var phone = LoggedIn(yard, "Newland", "MT90");

            // A code with the article prefix that matches no article in the data still opens
            // Rebook, but with a not-found message.
            var screen = phone.Do("scan 202~DR-9~9");
            Assert.StartsWith("== Rebook", screen);
            Assert.Contains("Article not found.", screen);
        }

        [Fact]
        public void StoreOverviewShowsStoresPositionsAndAPositionsPackages()
        {
            using var yard = new Yard("pps-a.json");
            using var phone = LoggedIn(yard);
            phone.Do("tap Store overview");

            // Picking a store lists its positions, numbered by row.
            var screen = phone.Do("pick store Yard North").Replace("\r", "");
            Assert.Contains("(Yard North | Yard South)", screen);
            Assert.Contains("#1 A-01 | #11\n#2 A-02 | #12\n", screen);
            // Searching for Beam keeps only the position that holds a beam and numbers it #1
            // again. Later taps use these renumbered rows.
            Assert.Contains("#1 A-02 | #12", phone.Do("type Search Beam"));
            screen = phone.Do("tap #1").Replace("\r", "");
            Assert.StartsWith("== Position A-02", screen);
            // A position's packages are grouped under the article's heading, and each element is
            // listed on its own row.
            Assert.Contains("-- Beam DR-7\n#1 B-1004", screen);
        }

        [Fact]
        public void SettingsShowTheHubConnectedWhenTheServerHasNotificationsActive()
        {
            using var yard = new Yard("pps-a.json");
            using var phone = new Phone(Phone.Pps1(yard.Port));
            // A second yard and phone on a separate port check the BELRAVEL server type next to
            // PPS1.
            using var belravelYard = new Yard("bel-a.json");
            using var belravelPhone = new Phone(Phone.Belravel(belravelYard.Port));

            // The hub mostly reaches Connected before the page appears (most often on BELRAVEL): the lamp shows it then.
            Assert.Contains("[Box YellowGreen]", phone.Do("tap Settings"));
            Assert.Contains("[Box YellowGreen]", belravelPhone.Do("tap Settings"));
        }

        [Fact]
        public void AnUnreachableServerShowsTheErrorBarAndItsDetails()
        {
            // No yard runs at all; the phone points at a port with no listener.
            using var phone = new Phone(Phone.Pps1(FreePort()));

            Assert.Contains("Disconnected", phone.Screen);
            // Tapping the error bar opens a page with the socket error behind it.
            var screen = phone.Do("tap Disconnected");
            Assert.StartsWith("== Error details", screen);
            Assert.Contains("Connection refused", screen);
        }

        [Fact]
        public void Pps4ShowsItsFixedMenuAndTalksToNoServer()
        {
            // The PPS1 and PPS4 ports are both unused, so any screen that needed a server could
            // only fail.
            var preferences = Phone.Pps1(FreePort());
            preferences["server_type"] = "PPS4";
            preferences["pps4_servername"] = "127.0.0.1";
            preferences["pps4_serverport"] = FreePort();
            using var phone = new Phone(preferences);

            Assert.Contains("[Button] Rebook (disabled)", phone.Screen);
            Assert.Contains("[Button] Store in (disabled)", phone.Screen);
            // No error bar appears, so the PPS4 fixed menu is built without trying to reach a
            // server.
            Assert.DoesNotContain("Disconnected", phone.Screen);
            // For PPS4 the settings page has no connection lamp box.
            Assert.DoesNotContain("[Box", phone.Do("tap Settings"));
        }
    }
}
