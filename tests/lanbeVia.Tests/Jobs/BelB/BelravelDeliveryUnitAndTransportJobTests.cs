/*
 * Runs delivery unit checks, delivery unit lists, transports and hub updates against a yard server
 * loaded from bel-b.json, using one or two logged-in phone processes. Assertions read both the
 * printed rows and the server's state codes, so each step is shown to have reached the server.
 * Most steps use the screen that Do returns directly. Only changes made by another phone are
 * polled with Until, because they arrive through the hub at an unknown time.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace lanbeVia.Tests.Jobs.BelB
{
    /// <summary>
    /// BELRAVEL delivery unit check, delivery unit lists, transports and live updates through the
    /// phone and the yard server with Data/bel-b.json.
    /// </summary>
    public class BelravelDeliveryUnitAndTransportJobTests
    {
        /// <summary>
        /// Every test starts on the main page with the log-out button showing, which proves the
        /// login went through.
        /// </summary>
        private static Phone LoggedIn(Yard yard)
        {
            var phone = new Phone(Phone.Belravel(yard.Port), "Newland", "MT90");
            Assert.Contains("mueller - Log out", phone.LogIn("mueller", "1234"));
            return phone;
        }

        /// <summary>Shows the page again until it holds the text (a hub event arrives on its own time).</summary>
        private static string Until(Phone phone, string text)
        {
            // Shows the page up to 40 times, 250 ms apart (about 10 s). It returns Screen, which
            // the last Do updated, even on timeout, so the assertion prints what was last seen.
            for (int i = 0; i < 40 && !phone.Do("show").Contains(text); i++)
                Thread.Sleep(250);
            return phone.Screen;
        }

        /// <summary>
        /// Single throws if no position has this id, so a wrong id fails loudly instead of reading
        /// a default.
        /// </summary>
        private static ushort PosState(Yard yard, int id) => yard.Data.Belravel.DeliveryUnitPositions.Single(p => p.Id == id).State.UnderlyingValue;

        [Fact]
        public void CheckDeliveryUnitItemByItemResetRecheckAndSetChecked()
        {
            using var yard = new Yard("bel-b.json");
            using var phone = LoggedIn(yard);
            phone.Do("tap Check delivery units");
            // Opens the check page of the first unit in the list.
            phone.Do("tap #1 Check");

            // A single scan fills the item to 1 of 1; the row turns Checked, its Checked button is
            // disabled, and the server state becomes 300.
            Assert.Contains("Column C1 | ART-301 | [Button] Reset | [Button] Checked (disabled) | Qty | 1 | / | 1 | pc | H1-01 | Checked", phone.Do("scan 101~A301"));
            Assert.Equal(300, PosState(yard, 4011));
            // Reset brings the row back to 0 and Defined, and the server state back to 100.
            Assert.Contains("Qty | 0 | / | 1 | pc | H1-01 | Defined", phone.Do("tap #1 Reset"));
            Assert.Equal(100, PosState(yard, 4011));

            // The server sets the unit checked by itself with its last item.
            phone.Do("tap #1 Checked");
            phone.Do("tap #2 Checked");
            // Tapping Checked on each row marks it without a scan, and both positions end at 300.
            Assert.Equal(new ushort[] { 300, 300 }, new[] { PosState(yard, 4011), PosState(yard, 4012) });
            // On the list, the unit now reads Prepared for loading, with no action left.
            Assert.Contains("#1 DU-401 | Prepared for loading | No action", phone.Do("back"));

            // A recheck takes back the checks.
            Assert.Equal(2, phone.Do("tap #1 Recheck").Split('\n').Count(l => l.Contains("[Button] Reset (disabled)") && l.EndsWith("Defined")));
            Assert.Equal(new ushort[] { 100, 100 }, new[] { PosState(yard, 4011), PosState(yard, 4012) });
        }

        [Fact]
        public void DeliveryUnitCheck_RefusesAWrongIdTypeAndAnArticleOfAnotherUnit()
        {
            using var yard = new Yard("bel-b.json");
            using var phone = LoggedIn(yard);
            phone.Do("tap Check delivery units");
            phone.Do("tap #1 Check");

            // A position code is the wrong id type on this page, and an article from another unit
            // is refused with its name in the message.
            Assert.Contains("Code type not allowed here.", phone.Do("scan 100~H1~01"));
            Assert.Contains("Article ART-304 is not in this delivery unit.", phone.Do("scan 101~A304"));
            // Neither refused scan reaches the server's state: every position is still at 100.
            Assert.All(yard.Data.Belravel.DeliveryUnitPositions, p => Assert.Equal(100, p.State.UnderlyingValue));
        }

        [Fact]
        public void DeliveryUnitCheck_AnUnknownUnitIsNotReloadedWhenThePageAppearsAgain()
        {
            using var yard = new Yard("bel-b.json");
            using var phone = LoggedIn(yard);

            // The scan is made from the main page, for a unit that does not exist.
            Assert.Contains("Delivery unit not found.", phone.Do("scan 108~999"));
            phone.Do("tap Settings");
            var screen = phone.Do("back");
            // Returning from Settings keeps the message and does not attempt the load again, which
            // would show Error loading.
            Assert.Contains("Delivery unit not found.", screen);
            Assert.DoesNotContain("Error loading", screen);
        }

        [Fact]
        public void DeliveryUnitListsForCheckViewAndTransportsWithDetails()
        {
            using var yard = new Yard("bel-b.json");
            using var phone = LoggedIn(yard);

            var check = phone.Do("tap Check delivery units");
            Assert.Contains("#2 DU-402 | Prepared for loading | Load", check);
            // The default check filter hides DU-403; the All filter shows it as row 3.
            Assert.DoesNotContain("DU-403", check);
            Assert.Contains("#3 DU-403 | Stored | No action", phone.Do("pick filter All"));
            phone.Do("back");

            phone.Do("tap Delivery units");
            // Tapping row 2 of the plain list shows that unit's items.
            Assert.Contains("#1 Beam B1 | ART-304 | 01/002 | H1-02 | Amount | 1 | pc | Defined", phone.Do("tap #2"));
            phone.Do("back");
            // Scanning a unit code on the list opens that unit without tapping a row.
            Assert.Contains("DU-401", phone.Do("scan 108~DU-401"));
            Assert.Contains("#2 Column C2 | ART-303", phone.Screen);
            phone.Do("back");
            phone.Do("back");

            // The transports list uses its own filter, which also leaves DU-403 out.
            Assert.DoesNotContain("DU-403", phone.Do("tap Delivery unit transports"));
            var transports = phone.Do("tap #2");
            Assert.Contains("Transports of DU-402", transports);
            Assert.Contains("#1 ART-304 | FROM | H1-02 | TO | Loading 1", transports);
        }

        [Fact]
        public void DeliveryUnitList_AfterAFilterChangeInSettingsShowsEachUnitOnce()
        {
            using var yard = new Yard("bel-b.json");
            using var phone = LoggedIn(yard);

            phone.Do("tap Check delivery units");
            phone.Do("tap Settings");
            phone.Do("tap BELRAVEL");
            phone.Do("toggle Stored");
            // Changing the filter in Settings while the list is open reloads the list on return.
            var list = phone.Do("back");
            Assert.Contains("#3 DU-403", list);
            // Row 3 is DU-403 and there is no row 4, so the reload did not append the units a
            // second time.
            Assert.DoesNotContain("#4 ", list);
        }

        [Fact]
        public void TransportsByResourceAcceptCarryOutByRebookAndSetDone()
        {
            using var yard = new Yard("bel-b.json");
            using var phone = LoggedIn(yard);
            var data = yard.Data.Belravel;
            // These local helpers read the server's state codes for one transport or one store
            // commission by id.
            ushort Transport(int id) => data.Transports.Single(t => t.Id == id).State.UnderlyingValue;
            ushort StoreCommiss(int id) => data.StoreCommissions.Single(c => c.Id == id).State.UnderlyingValue;

            phone.Do("tap Transports");
            var crane = phone.Do("pick resource Crane 1");
            Assert.Contains("#1 ART-304 | FROM | H1-02 | TO | Loading 1", crane);
            Assert.Contains("#2 ART-303 | FROM | H1-01 | TO | Loading 1", crane);
            Assert.DoesNotContain("6002", crane);

            Assert.Contains("Accepted transport", phone.Do("tap #1 Accept"));
            // Accepting moves transport 701 to state 400 on the server and opens the accepted
            // transport page.
            Assert.Equal(400, Transport(701));
            phone.Do("scan 101~A304");
            Assert.Contains("TOAST Rebook: Rebook done.", phone.Do("scan 100~LOAD~01"));
            Assert.Equal(5, data.StorePackages.Single(p => p.Package.PackageId == 203).StorePos_Id);
            // One rebook moves package 203 to position 5, sets transport 701 to 600 and sets its
            // store commission 601 to 800.
            Assert.Equal((600, 800), (Transport(701), StoreCommiss(601)));

            // The finished transport leaves the list, so ART-303 moves up to row 1.
            Assert.Contains("#1 ART-303 | FROM | H1-01 | TO | Loading 1 | [Menu] Accept | [Menu] Done", phone.Screen);
            phone.Do("tap #1 Done");
            Assert.Equal(600, Transport(702));

            // A store commission without transport: accepted it is in progress, done it is ready.
            phone.Do("pick resource Forklift 2");
            phone.Do("tap #1 Accept");
            Assert.Equal(600, StoreCommiss(602));
            // Accept opens its own page, so Back is needed before Done can be tapped on the list.
            phone.Do("back");
            phone.Do("tap #1 Done");
            Assert.Equal(800, StoreCommiss(602));
        }

        [Fact]
        public void AcceptedTransport_RefusesAnArticleThatIsNotTheTransports()
        {
            using var yard = new Yard("bel-b.json");
            using var phone = LoggedIn(yard);
            phone.Do("tap Transports");
            phone.Do("pick resource Crane 1");
            phone.Do("tap #1 Accept");

            var screen = phone.Do("scan 101~A301");
            Assert.Contains("This article does not belong to the transport.", screen);
            Assert.Contains("[Button] Rebook (disabled)", phone.Do("scan 100~LOAD~01"));
            Assert.Equal(1, yard.Data.Belravel.StorePackages.Single(p => p.Package.PackageId == 201).StorePos_Id);
            // After the wrong article, Rebook stays disabled even with a destination scanned;
            // package 201 stays on position 1 and transport 701 stays at 400.
            Assert.Equal(400, yard.Data.Belravel.Transports.Single(t => t.Id == 701).State.UnderlyingValue);
        }

        [Fact]
        public void AcceptedTransport_ADeclinedForcedRebookLeavesThePageOpen()
        {
            using var yard = new Yard("bel-b.json");
            using var phone = LoggedIn(yard);
            phone.Do("tap Transports");
            phone.Do("pick resource Crane 1");
            phone.Do("tap #1 Accept");
            phone.Do("scan 101~A304");

            // H1-03 is locked: the server refuses; No declines forcing it.
            phone.Do("scan 100~H1~03");
            // Yes answers the first prompt so that the rebook is sent; the server's refusal then
            // brings up the force prompt.
            phone.Do("answer Yes");
            Assert.Contains("ALERT Rebook: Rebook not possible. Force it?", phone.Screen);
            var screen = phone.Do("answer No");
            Assert.Contains("== Accepted transport", screen);
            Assert.DoesNotContain("TOAST", screen);
            // Declining keeps the Accepted transport page open without a toast, and package 203
            // stays on position 2.
            Assert.Equal(2, yard.Data.Belravel.StorePackages.Single(p => p.Package.PackageId == 203).StorePos_Id);
        }

        [Fact]
        public void ChangesThroughOnePhoneReachTheOtherPhonesCheckListAndTransports()
        {
            using var yard = new Yard("bel-b.json");
            using var phoneA = LoggedIn(yard);
            // Both phones log in to the same server, so a change made through one can reach the
            // other through the hub.
            using var phoneB = LoggedIn(yard);
            phoneA.Do("tap Check delivery units");
            phoneA.Do("tap #1 Check");
            phoneB.Do("tap Check delivery units");
            phoneB.Do("tap #1 Check");

            phoneA.Do("scan 101~A301");
            // phoneB did nothing itself, so its row changes only through the hub; Until polls it.
            Assert.Contains("Column C1 | ART-301 | [Button] Reset | [Button] Checked (disabled) | Qty | 1 | / | 1 | pc | H1-01 | Checked", Until(phoneB, "Qty | 1"));

            phoneB.Do("back");
            phoneA.Do("scan 101~A303");
            // With phoneB back on the list, phoneA's scan of the last item completes the unit, and
            // phoneB's row changes to no action.
            Assert.Contains("#1 DU-401 | Prepared for loading | No action", Until(phoneB, "No action"));

            phoneA.Do("back");
            phoneA.Do("back");
            phoneB.Do("back");
            phoneA.Do("tap Transports");
            Assert.Contains("#1 ART-304 | FROM | H1-02 | TO | Loading 1 | [Menu] Accept | [Menu] Done", phoneB.Do("tap Transports"));
            phoneA.Do("tap #1 Accept");
            // Once phoneA accepts the transport, phoneB's Accept for it is shown disabled.
            Assert.Contains("#1 ART-304 | FROM | H1-02 | TO | Loading 1 | [Menu] Accept (disabled) | [Menu] Done", Until(phoneB, "Accept (disabled)"));
        }
    }
}
