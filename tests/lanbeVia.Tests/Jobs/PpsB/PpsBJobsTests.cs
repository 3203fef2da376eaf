/*
 * Runs the PPS1 jobs (rebook, quality check, store in, and delivery unit checking and listing)
 * from the phone against a yard with pps-b.json. After the phone's commands, the tests also read
 * yard.Data, which the yard server changes as it handles requests, so they can check where
 * packages are and what state elements and deliveries are in. Helpers look up a package's position
 * id or an element by id with Single, and move every delivery to today. The class is outside the
 * "PpsA" collection.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace lanbeVia.Tests.Jobs.PpsB
{
    /// <summary>
    /// PPS1 rebook, quality check, store in, delivery unit check and list, run
    /// from the phone's start against the yard server with pps-b.json.
    /// </summary>
    public class PpsBJobsTests
    {
        /// <summary>
        /// A Newland MT90 device is used so that the "scan" commands in these tests have a scanner
        /// to come from.
        /// </summary>
        private static Phone LoggedIn(Yard yard)
        {
            var phone = new Phone(Phone.Pps1(yard.Port), "Newland", "MT90");
            phone.LogIn("Meier", "1234");
            return phone;
        }

        /// <summary>
        /// Single throws if no package, or more than one, has this id, so a data file mistake fails
        /// the test at this point.
        /// </summary>
        private static int PositionOfPackage(Yard yard, int packageId) => yard.Data.Pps.Packages.Single(p => p.Id == packageId).LagerplatzId;

        private static BRATEDOR.PPS.ServiceContract.Data.ElementV5 Element(Yard yard, int id) => yard.Data.Pps.Elements.Single(e => e.Element.Id == id).Element;

        /// <summary>
        /// Sets every delivery's date to today before the phone starts, so the delivery unit pages,
        /// which work by day, show these units on the current day.
        /// </summary>
        private static void DeliveriesToday(Yard yard)
        {
            foreach (var delivery in yard.Data.Pps.Deliveries)
                delivery.Delivery.DeliveryDate = DateTime.Today;
        }

        [Fact]
        public void RebookFoundArticleToSearchedPosition_AsksOnConflictThenForces()
        {
            using var yard = new Yard("pps-b.json");
            using var phone = LoggedIn(yard);

            phone.Do("tap Rebook");
            Assert.Contains("#1 Wall panel 1", phone.Do("type Search Wall"));
            Assert.Contains("W-1001", phone.Do("tap #1"));
            phone.Do("tap Search position");
            // Position search is per store: picking Yard North lists its positions, including
            // A-03.
            Assert.Contains("A-03", phone.Do("pick store Yard North"));
            // A-03 is 4 m long, the wall panels 6 m: the server refuses until the move is forced.
            Assert.Contains("ALERT Rebook: Rebook not possible. Force it? [Yes] [No]", phone.Do("tap #3"));
            // While the question is still open, package 101 has not moved from position 11.
            Assert.Equal(11, PositionOfPackage(yard, 101));

            Assert.DoesNotContain("Rebook failed", phone.Do("answer Yes"));
            // The forced rebook puts package 101 at position 13, the id the data gives A-03.
            Assert.Equal(13, PositionOfPackage(yard, 101));
        }

        [Fact]
        public void Rebook_ConflictAnsweredNo_MovesNothing()
        {
            using var yard = new Yard("pps-b.json");
            using var phone = LoggedIn(yard);

            phone.Do("tap Rebook");
            phone.Do("scan 202~DR-7~1");
            // Scanning the article, then the too-short A-03 position, raises the same force
            // question as choosing them by search.
            Assert.Contains("ALERT", phone.Do("scan 100~NORTH~A-03"));

            var screen = phone.Do("answer No");
            Assert.DoesNotContain("B-1004", screen);
            Assert.DoesNotContain("Rebook failed", screen);
            // Answering No leaves package 103 at position 12, and the screen names no element of
            // it as moved.
            Assert.Equal(12, PositionOfPackage(yard, 103));
        }

        [Fact]
        public void Rebook_WithoutPositionPickerOrSearch_IsNotLeftLoading()
        {
            using var yard = new Yard("pps-b.json");
            var settings = Phone.Pps1(yard.Port);
            // With position search turned off, the Rebook page must finish loading without
            // offering a position picker.
            settings["rebook_allowstorepositionsearch"] = false;
            using var phone = new Phone(settings, "Newland", "MT90");
            phone.LogIn("Meier", "1234");

            var screen = phone.Do("tap Rebook");
            Assert.StartsWith("== Rebook", screen);
            Assert.DoesNotContain("Loading data", screen);
        }

        [Fact]
        public void Rebook_UnknownDestination_IsNotFoundAndCannotBeSent()
        {
            using var yard = new Yard("pps-b.json");
            using var phone = LoggedIn(yard);

            phone.Do("tap Rebook");
            phone.Do("scan 202~DR-7~1");
            // Z-99 is not a position in the data, so the destination stays empty and sending is
            // blocked.
            var screen = phone.Do("scan 100~NORTH~Z-99");

            Assert.Contains("Position not found.", screen);
            Assert.Contains("[Button] Rebook (disabled)", screen);
            Assert.Equal(12, PositionOfPackage(yard, 103));
        }

        [Fact]
        public void QualityCheck_FilterSearchHoldResetScrap()
        {
            using var yard = new Yard("pps-b.json");
            using var phone = LoggedIn(yard);

            phone.Do("tap Quality check");
            phone.Do("pick store Yard North");
            var list = phone.Do("tap All positions");
            Assert.Contains("#1 Wall panel 2", list);
            Assert.Contains("#2 Slab", list);

            // The search filters by text, so only the slab row is left and it becomes #1.
            Assert.DoesNotContain("Wall panel", phone.Do("type Search Slab"));
            // Resetting element 1003's check sets server state 5, which the list shows as IN.
            Assert.Contains("| IN |", phone.Do("tap #1 Reset quality check"));
            Assert.Equal(5, Element(yard, 1003).StateId);

            // Typing an empty search restores the full list: #1 is wall panel 2 (1002) and #2 is
            // the slab (1003).
            phone.Do("type Search");
            Assert.Contains("| QC |", phone.Do("tap #1 Set quality check hold"));
            Assert.Contains("| FH |", phone.Do("tap #2 Set fabrication hold"));
            // Scrapping works on an element already under fabrication hold, and the last state
            // shown is SC.
            Assert.Contains("| SC |", phone.Do("tap #2 Scrap"));
            // The server's own state ids: QC hold 3, scrapped 9.
            Assert.Equal(3, Element(yard, 1002).StateId);
            Assert.Equal(9, Element(yard, 1003).StateId);
        }

        [Fact]
        public void QualityCheck_AllAndTheCountFollowTheListWhenASearchIsCleared()
        {
            using var yard = new Yard("pps-b.json");
            using var phone = LoggedIn(yard);

            phone.Do("tap Quality check");
            phone.Do("pick store Yard North");
            phone.Do("tap All positions");
            phone.Do("type Search Slab");
            // The line after "All" is its checkbox and the next line is the selection count. With
            // only one row visible, checking that row also checks All.
            Assert.Contains("All\n[Check ] on\n1\n", phone.Do("toggle S-1003").Replace("\r", ""));

            // Clearing the search brings back rows that are not selected, so All turns off while
            // the count stays at 1.
            Assert.Contains("All\n[Check ] off\n1\n", phone.Do("type Search").Replace("\r", ""));
        }

        [Fact]
        public void StoreIn_RebooksSelectedRackByItsRackNumber()
        {
            using var yard = new Yard("pps-b.json");
            using var phone = LoggedIn(yard);

            phone.Do("tap Store in");
            phone.Do("pick store Yard South");
            // Tapping a Yard South rack opens its contents. Toggling R-17 and tapping Rebook then
            // takes the selection to the rebook page, where a destination is scanned.
            Assert.Contains("Rack with stairs", phone.Do("tap #1"));
            phone.Do("toggle R-17");
            phone.Do("tap Rebook");
            phone.Do("scan 100~NORTH~A-01");

            Assert.Contains("TOAST Rebook: Rebook done.", phone.Do("tap Rebook"));
            // Package 104, the selected rack, now sits at position 11 (A-01).
            Assert.Equal(11, PositionOfPackage(yard, 104));
        }

        [Fact]
        public void CheckDeliveryUnitItemByItem_ThenRecheck()
        {
            using var yard = new Yard("pps-b.json");
            DeliveriesToday(yard);
            using var phone = LoggedIn(yard);

            phone.Do("tap Check delivery units");
            phone.Do("tap #1 Check");
            // Each scanned element counts toward its row's quantity and marks the row Checked.
            Assert.Contains("Qty | 1 | / | 1 | IN | A-01 | Checked", phone.Do("scan 202~DR-5~1"));
            // An element that belongs to another delivery unit is refused with a message, and the
            // count does not change.
            Assert.Contains("is not in this delivery unit", phone.Do("scan 202~DR-7~1"));
            phone.Do("scan 202~DR-5~2");
            // Checked flags are written to the server data, not just shown on the phone.
            Assert.True(Element(yard, 1001).Checked && Element(yard, 1002).Checked);

            phone.Do("back");
            Assert.Contains("#1 Wall panel 1", phone.Do("tap #1 Recheck"));
            // Recheck lists the unit's elements again, and Reset clears an element's checked flag
            // on the server.
            Assert.Contains("Unchecked", phone.Do("tap #1 Reset"));
            Assert.False(Element(yard, 1001).Checked);
        }

        [Fact]
        public void SetDeliveryUnitChecked_NeedsTrailerNumber()
        {
            // The PPS client CompFrc (4) sets a delivery unit checked, with a trailer number it needs.
            var compFrcData = Path.Combine(Path.GetTempPath(), "pps-b-compfrc-" + Guid.NewGuid().ToString("N") + ".json");
            // The client id is switched by exact text replacement in a temporary copy of the data
            // file, so the spacing after "ClientId" must match the file.
            File.WriteAllText(compFrcData, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Jobs", "Data", "pps-b.json")).Replace("\"ClientId\": 7", "\"ClientId\": 4"));
            using var yard = new Yard(compFrcData);
            // The copy is no longer needed once the Yard has been built from it.
            File.Delete(compFrcData);
            DeliveriesToday(yard);
            using var phone = LoggedIn(yard);

            phone.Do("tap Check delivery units");
            phone.Do("tap #1 Check");
            phone.Do("tap #1 Checked");
            // Checking one element (#1) is not enough: with #2 also checked, Set checked still
            // waits for a trailer number.
            Assert.Contains("[Button] Set checked (disabled)", phone.Do("tap #2 Checked"));

            phone.Do("type Trailer TR-12");
            var screen = phone.Do("tap Set checked");
            Assert.Contains("TOAST Check TA500: Delivery unit checked.", screen);
            // Once the unit is set checked, it is listed as Loaded.
            Assert.Contains("#1 TA500 | Loaded", screen);
            // Delivery 500 is the unit shown as TA500. Its trailer number comes from the typed
            // entry.
            var delivery = yard.Data.Pps.Deliveries.Single(d => d.Delivery.Id == 500).Delivery;
            Assert.Equal("TR-12", delivery.TrailerNumber);
        }

        [Fact]
        public void DeliveryUnitList_ByDayAndDetails()
        {
            using var yard = new Yard("pps-b.json");
            DeliveriesToday(yard);
            using var phone = LoggedIn(yard);

            var list = phone.Do("tap Delivery units");
            Assert.Contains("#1 TA500 | Open", list);
            Assert.Contains("#2 TA501 | Loaded", list);
            // Swiping to the previous day shows no TA50x units, since all deliveries were moved to
            // today. Swiping right returns to today.
            Assert.DoesNotContain("TA50", phone.Do("swipe left"));
            Assert.Contains("TA501", phone.Do("swipe right"));

            var details = phone.Do("tap #2");
            Assert.Contains("== Delivery unit details", details);
            Assert.Contains("#1 Beam | B-1004 | #12 | A-02", details);
        }
    }
}
