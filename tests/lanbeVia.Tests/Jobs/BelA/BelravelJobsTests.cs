/*
 * Drives a phone process and an in-process yard server, loaded per test from bel-a.json, through
 * BELRAVEL jobs, and checks both the printed screens and the server's data afterwards. Each test
 * owns its Yard and Phone through using declarations, so the phone quits and the server stops even
 * when an assertion fails. The app works asynchronously, so Until repeats "show" until a screen
 * condition holds, and PositionOf polls the server for a package's position. A single immediate
 * read would race with the app's background work.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using YardServer;

namespace lanbeVia.Tests.Jobs.BelA
{
    /// <summary>
    /// BELRAVEL log in and session, settings, menu, rebook, position rebook, position check and store
    /// overview through the phone and the yard server stand-in, with
    /// the data of Jobs/Data/bel-a.json.
    /// </summary>
    public class BelravelJobsTests
    {
        /// <summary>
        /// Yard resolves this name under the Jobs/Data folder of the test output directory.
        /// </summary>
        private const string DataFile = "bel-a.json";

        /// <summary>
        /// Builds BELRAVEL preferences for the yard's port, applies each given pair over them,
        /// starts the phone and logs in. The login is awaited with Until, because the result can
        /// appear on a later screen than the one the password step returns.
        /// </summary>
        private static Phone LoggedInPhone(Yard yard, params (string Key, object Value)[] preferences)
        {
            var settings = Phone.Belravel(yard.Port);
            // Each pair overrides a default or adds a key; for example,
            // ("rebook_bypositionsenabled", true) turns position rebooking on.
            foreach (var (key, value) in preferences) settings[key] = value;
            var phone = new Phone(settings, "Newland", "MT90");
            phone.Do("tap Log in");
            phone.Do("type User mueller");
            // Asserting the log-out button proves the login succeeded before any step of the test
            // runs.
            Assert.Contains("mueller - Log out", Until(phone, "type Password 1234", "mueller - Log out"));
            return phone;
        }

        /// <summary>Does the command, then looks again until the screen shows the text (the app may still be at work).</summary>
        private static string Until(Phone phone, string command, string expected) => Until(phone, command, screen => screen.Contains(expected));

        /// <summary>
        /// Polls at most 30 more times, 500 ms apart (about 15 s), then returns the last screen
        /// whether it matched or not, so a timeout shows up as a failed Contains that prints the
        /// screen.
        /// </summary>
        private static string Until(Phone phone, string command, Func<string, bool> done)
        {
            var screen = phone.Do(command);
            // The condition is tested on the command's own screen first, so an immediate match
            // costs no sleep.
            for (int i = 0; i < 30 && !done(screen); i++)
            {
                Thread.Sleep(500);
                // "show" only reprints the current page, so polling never repeats the command
                // itself.
                screen = phone.Do("show");
            }
            return screen;
        }

        /// <summary>Waits until the package lies on the position (the rebook is done after its answer).</summary>
        private static int PositionOf(Yard yard, uint packageId, int expected)
        {
            // Polls the server's data up to 40 times, 250 ms apart (about 10 s), and returns the
            // last value read, so an Equal assertion reports the actual position on timeout.
            int position = 0;
            // The assignment inside the condition rereads the package on every round; Single
            // throws if the id is absent or appears twice.
            for (int i = 0; i < 40 && (position = yard.Data.Belravel.StorePackages.Single(p => p.Package.PackageId == packageId).StorePos_Id) != expected; i++)
                Thread.Sleep(250);
            return position;
        }

        [Fact]
        public void LogInKeepTheSessionLogOutAndLoseTheSession()
        {
            // The session timeout is 10 s so that the 12 s wait below outlasts it.
            using var yard = new Yard(DataFile, TimeSpan.FromSeconds(10));
            using var phone = LoggedInPhone(yard);

            // a page that validates the session stays open while the server keeps it
            Assert.Contains("== Rebook", Until(phone, "tap Rebook", "== Rebook"));
            // Going back to the main page still shows the log-out button, so the session held
            // while Rebook was open.
            Assert.Contains("mueller - Log out", Until(phone, "back", "== obreRia"));

            var screen = phone.Do("tap mueller - Log out");
            Assert.DoesNotContain("mueller", screen);
            Assert.Contains("[Button] Log in", screen);

            phone.Do("tap Log in");
            phone.Do("type User mueller");
            Until(phone, "type Password 1234", "mueller - Log out");
            // Sleeping past the yard's 10 s timeout, with no calls made, lets the server drop the
            // session while the phone still shows the user as logged in.
            Thread.Sleep(TimeSpan.FromSeconds(12));

            // the server has dropped the session: the login is asked again and the page stays
            Assert.Contains("[Button] Cancel", Until(phone, "tap Rebook", "[Button] Cancel"));
            phone.Do("type User mueller");
            // After logging in again, the Rebook page opens rather than the main page.
            Assert.Contains("== Rebook", Until(phone, "type Password 1234", "== Rebook"));
        }

        [Fact]
        public void SettingsWithTheBelravelDeliveryUnitListFilters()
        {
            using var yard = new Yard(DataFile);
            // This test never logs in: Settings is reachable before login, and the connection is
            // made once the port is typed.
            using var phone = new Phone(Phone.Belravel(yard.Port), "Newland", "MT90");

            phone.Do("tap Settings");
            Assert.Contains("Connected", Until(phone, "type port " + yard.Port, "Connected"));

            var screen = phone.Do("tap BELRAVEL");
            // defaults: units to check from "precommissioned" on, for transports from "prepared for precommissioning" on
            var check = screen.Substring(0, screen.IndexOf("-- Delivery units for transports"));
            var transport = screen.Substring(check.Length);
            Assert.Contains("[Picker Filter type] By state", check);
            Assert.Contains("[Check ] off | Stored", check);
            Assert.Contains("[Check ] off | Prepared for precommissioning", check);
            Assert.Contains("[Check ] on | Precommissioned", check);
            Assert.Contains("[Check ] on | Released for restoring", check);
            Assert.Contains("[Check ] on | Prepared for precommissioning", transport);
            Assert.Contains("[Check ] off | Done", transport);

            phone.Do("toggle Stored");
            screen = phone.Do("pick Filter type By delivery date");
            // After Stored is toggled on, switching the filter type to delivery date leaves the
            // state boxes visible but disabled, and Stored stays on.
            Assert.Contains("[Check ] on (disabled) | Stored", screen);

            // The app writes the changed settings back to the file the phone was started with, so
            // the file shows what was saved.
            var preferences = File.ReadAllText(phone.PreferencesFile);
            // The check filter's states are saved as one comma-separated string, here including
            // the toggled Stored. The untouched transport filter writes no keys at all.
            Assert.Contains("\"belravel_DUListForCheck_StateList\": \"200,350,410,450,500,600,700\"", preferences);
            Assert.Contains("\"belravel_DUListForCheck_Type\": \"DeliveryDate\"", preferences);
            Assert.DoesNotContain("belravel_DUListForTransport_", preferences);
        }

        [Fact]
        public void MenuByTheServerAndScanToStartAJob()
        {
            using var yard = new Yard(DataFile);
            using var phone = LoggedInPhone(yard);

            // the server hides transports (FunctionsVisibility in bel-a.json)
            var screen = phone.Screen;
            Assert.Contains("[Button] Rebook", screen);
            Assert.Contains("[Button] Check position", screen);
            Assert.DoesNotContain("[Button] Transports", screen);
            Assert.DoesNotContain("[Button] Delivery unit transports", screen);

            // a package code is no id the main page takes
            screen = phone.Do("scan 102~P201");
            // A refused scan only shows a message; the main page stays open.
            Assert.Contains("Code type not allowed here.", screen);
            Assert.Contains("== obreRia", screen);

            // Scanning an allowed id on the main page opens Rebook with the article already
            // loaded, with no menu tap needed.
            screen = Until(phone, "scan 101~A301", "ART-301");
            Assert.Contains("== Rebook", screen);
            Assert.Contains("Column C1", screen);
        }

        [Fact]
        public void RebookAnArticleWithItsCarrierToASearchedPosition()
        {
            using var yard = new Yard(DataFile);
            using var phone = LoggedInPhone(yard);

            Until(phone, "tap Rebook with carrier", "== Rebook with carrier");
            var screen = Until(phone, "scan 101~A304", "Beam B1");
            // Removing \r lets the assertion hold with either line ending, and the trailing \n
            // proves the picker offers exactly these two stores.
            Assert.Contains("[Picker Select store]  (Hall 1 | Outdoor)\n", screen.Replace("\r", ""));
            Until(phone, "tap Search position", "[Button] Cancel");
            Assert.Contains("#1 OUT-01 | Pallet 204", Until(phone, "pick store Outdoor", "OUT-01"));

            // the chosen position is the destination; the rebook goes out at once and comes back through the hub
            phone.Do("tap #1");
            // PositionOf waits for the move on the server, because the rebook answer comes back
            // through the hub after the tap has returned.
            Assert.Equal(4, PositionOf(yard, 203, 4));
            // on its answer the page clears for the next article
            screen = Until(phone, "show", shown => !shown.Contains("Beam B1"));
            Assert.DoesNotContain("Beam B1", screen);
            Assert.DoesNotContain("Rebook failed", screen);
        }

        [Fact]
        public void ARefusedRebookAsksThenForces()
        {
            using var yard = new Yard(DataFile);
            using var phone = LoggedInPhone(yard);

            Until(phone, "tap Rebook", "== Rebook");
            Until(phone, "scan 101~A305", "Slab S1");
            // H1-03 is locked: the server refuses
            Assert.Contains("ALERT Rebook: Rebook not possible. Force it?", Until(phone, "scan 100~H1~03", "ALERT"));
            // The refusal changes nothing yet: package 204 is still on position 4 while the prompt
            // is open.
            Assert.Equal(4, yard.Data.Belravel.StorePackages.Single(p => p.Package.PackageId == 204).StorePos_Id);

            phone.Do("answer Yes");
            // Answering Yes forces the rebook onto locked H1-03, which is position 3.
            Assert.Equal(3, PositionOf(yard, 204, 3));
        }

        [Fact]
        public void NoRebookAnswerThroughTheHubFailsAfterTheTimeout()
        {
            using var yard = new Yard(DataFile);
            // without notifications the phone starts no hub, so no ResponseRebook reaches it
            Dto.Set(yard.Data.Belravel.FeatureLevels, "NotificationsActive", false);
            using var phone = LoggedInPhone(yard);

            Until(phone, "tap Rebook", "== Rebook");
            Until(phone, "scan 101~A305", "Slab S1");
            // The failure text has to appear within Until's window of roughly 15 s for this test
            // to pass.
            var screen = Until(phone, "scan 100~H1~02", "Rebook failed.");
            Assert.Contains("Rebook failed.", screen);
            // the article and destination stay for another try
            Assert.Contains("Slab S1", screen);
            Assert.Contains("H1-02", screen);
        }

        [Fact]
        public void RebookAWholePositionOntoAnother()
        {
            using var yard = new Yard(DataFile);
            using var phone = LoggedInPhone(yard, ("rebook_bypositionsenabled", true));

            Until(phone, "tap Rebook", "== Rebook");
            Assert.Contains("H1-01", Until(phone, "scan 100~H1~01", "H1-01"));
            phone.Do("scan 100~OUT~01");

            // Each PositionOf call waits separately; the three package ids are all expected on
            // position 4 once the position rebook is done.
            Assert.Equal(4, PositionOf(yard, 201, 4));
            Assert.Equal(4, PositionOf(yard, 202, 4));
            Assert.Equal(4, PositionOf(yard, 204, 4));
        }

        [Fact]
        public void CheckAnArticlesPositionAndCorrectIt()
        {
            using var yard = new Yard(DataFile);
            using var phone = LoggedInPhone(yard);

            Until(phone, "tap Check position", "== Check position");
            var screen = Until(phone, "scan 101~A303", "H1-01");
            // Scanning the article first shows the position where it is currently recorded.
            Assert.Contains("Current position", screen);

            // the article stands elsewhere than where it was found: rebook it there
            Assert.Contains("The destination differs from the planned one", Until(phone, "scan 100~H1~02", "ALERT"));
            phone.Do("answer Yes");
            Assert.Equal(2, PositionOf(yard, 202, 2));
            // Only package 202, which holds ART-303, moves to position 2; package 201, on the same
            // position H1-01, stays on 1.
            Assert.Equal(1, yard.Data.Belravel.StorePackages.Single(p => p.Package.PackageId == 201).StorePos_Id);
        }

        [Fact]
        public void StoreOverviewAndPositionDetails()
        {
            using var yard = new Yard(DataFile);
            using var phone = LoggedInPhone(yard);

            Until(phone, "tap Store overview", "== Store overview");
            // Waiting for H1-03 makes sure the list is filled up to its third row before the first
            // two rows are checked.
            var screen = Until(phone, "pick store Hall 1", "H1-03");
            Assert.Contains("#1 H1-01", screen);
            Assert.Contains("#2 H1-02", screen);

            // The position details group each article under its pallet.
            screen = Until(phone, "tap #1", "== Position H1-01");
            Assert.Contains("-- Pallet 201", screen);
            Assert.Contains("ART-301", screen);
            Assert.Contains("CAR-302", screen);
            Assert.Contains("-- Pallet 202", screen);
            Assert.Contains("ART-303", screen);
        }
    }
}
