/*
 * Tests the BELRAVEL client's MobileClientService and data wrappers: which job a scanned code
 * opens, the delivery-unit list filters built from BELRAVELSettings, and how state numbers from
 * the wire become client states. The filter tests change the static BELRAVELSettings in place and
 * read the result back through the service. The state tests build wrappers straight from contract
 * DTOs and reuse the Du helper of the filter tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.BELRAVEL.Common.Client.Data;
using BRATEDOR.BELRAVEL.Common.Client.Enum;
using BRATEDOR.BELRAVEL.Common.Client.Services;
using BRATEDOR.BELRAVEL.Common.Client.Settings;
using BRATEDOR.BELRAVEL.ServiceContract.Data;
using BRATEDOR.BELRAVEL.ServiceContract.Enum;
using BRATEDOR.BELRAVEL.ServiceContract.Tools;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using Xunit;

namespace lanbeVia.Tests.Belravel
{
    using DeliveryUnit = BRATEDOR.BELRAVEL.Common.Client.Data.DeliveryUnit;
    using Transport = BRATEDOR.BELRAVEL.Common.Client.Data.Transport;

    public class BelravelScanAndEndpointTests
    {
        private readonly MobileClientService _service = new MobileClientService();

        /// <summary>
        /// Each row pairs a code with the action it must open; the trailing comments name the kind
        /// of code. "301~P1" parses to a type, yet gives NoAction.
        /// </summary>
        [Theory]
        [InlineData("101~A17", MainActionByElectronicId.OpenRebook)]                // article
        [InlineData("4006381333931", MainActionByElectronicId.OpenRebook)]          // external voucher
        [InlineData("103~C5", MainActionByElectronicId.OpenRebook)]                 // carrier position
        [InlineData("108~L4711", MainActionByElectronicId.OpenDeliveryUnitCheck)]   // transport (delivery unit)
        [InlineData("301~P1", MainActionByElectronicId.NoAction)]                   // production pallet
        public void MainScanOpensTheMatchingJobAndOnlyThoseIdsAreOffered(string code, MainActionByElectronicId expected)
        {
            // Every row's code must parse, so a bad code fails here before the service is asked.
            Assert.True(ElectronicId.TryParse(code, out var type));

            Assert.Equal(expected, _service.GetMainActionByElectronicId(type, code));
            // Ties the two service answers together: a type is offered as a main scan exactly when
            // it leads to an action, so "301~P1" gives NoAction and is not offered.
            Assert.Equal(expected != MainActionByElectronicId.NoAction, _service.GetValidMainElectronicIds().Contains(type));
        }

        [Theory]
        [InlineData(DeliveryUnitListViewType.View, MainActionByElectronicId.ShowDeliveryUnitDetails)]
        [InlineData(DeliveryUnitListViewType.Check, MainActionByElectronicId.OpenDeliveryUnitCheck)]
        [InlineData(DeliveryUnitListViewType.Transports, MainActionByElectronicId.OpenDeliveryUnitTransports)]
        public void DeliveryUnitScanInAListFollowsTheList(DeliveryUnitListViewType viewType, MainActionByElectronicId expected)
        {
            // A delivery-unit code opens a job that depends on which list is shown, while an
            // article code opens the rebook job in each of the three lists.
            Assert.Equal(expected, _service.GetDeliveryUnitListActionByElectronicId(viewType, ElectronicId.Type.DeliveryUnitCode, "108~L4711"));
            Assert.Equal(MainActionByElectronicId.OpenRebook, _service.GetDeliveryUnitListActionByElectronicId(viewType, ElectronicId.Type.ArticleCode, "101~A17"));
        }

        [Fact]
        public void EndpointAddressesAreBuiltFromServerNameAndPort()
        {
            // MobileHttp gives the full SOAP address; MobileHttpSignalR with false gives the base
            // ending in a slash.
            Assert.Equal("http://localhost:8733/obreRia-BELRAVEL/mobile", EndpointAddressTool.GetEndpointAddress(ConnectionType.MobileHttp, "localhost", 8733));
            // The hub client appends "signalr" to this base.
            Assert.Equal("http://localhost:8733/obreRia-BELRAVEL/", EndpointAddressTool.GetEndpointAddress(ConnectionType.MobileHttpSignalR, "localhost", 8733, false));

            Assert.True(MobileClientService.IsServerNameAndPortIsValid("localhost", 8733));
            // A server name of only a space is rejected, and so is port 0.
            Assert.False(MobileClientService.IsServerNameAndPortIsValid(" ", 8733));
            Assert.False(MobileClientService.IsServerNameAndPortIsValid("localhost", 0));
        }
    }

    public class BelravelDeliveryUnitListFilterTests
    {
        static BelravelDeliveryUnitListFilterTests()
        {
            // The static constructor runs before the first test of this class, pointing
            // LANBEVIA_PREFERENCES at a new file name in the temp folder; the GUID makes the name
            // differ on each run.
            Environment.SetEnvironmentVariable("LANBEVIA_PREFERENCES", Path.Combine(Path.GetTempPath(), $"lanbeVia-belravel-{Guid.NewGuid():N}.json"));
        }

        private readonly MobileClientService _service = new MobileClientService();

        /// <summary>
        /// Only state, action state and loading time vary; the rest is fixed (Id 17, number "L17",
        /// code "108~L17"). Being internal static, BelravelStateMappingTests uses it as well.
        /// </summary>
        internal static DeliveryUnit Du(ushort state, ushort actionState, DateTime loadingTime)
            => new DeliveryUnit(new DeliveryUnitV1(17, "L17", 1, 3, 7, loadingTime, 0, state, 0, "", actionState, "108~L17", "", "", null), null);

        [Fact]
        public void CheckListKeepsTheTickedStatesUntilAllIsChosen()
        {
            // The settings object is changed in place; the filter fetched below is built from
            // these values.
            var settings = BELRAVELSettings.DUListForCheck;
            settings.Type = DeliveryUnitList.FilterType.ByState;
            settings.IsFiltered = true;
            settings.MinActionState = 0;
            settings.MaxActionState = 2;
            settings.StateList = new ushort[] { 350, 500 };

            var filter = (DeliveryUnitListFilter)_service.GetDeliveryUnitListFilter(DeliveryUnitListViewType.Check);

            Assert.Equal(new ushort[] { 350, 500 }, filter.StateList);
            Assert.Equal((ushort)2, filter.MaxActionState);
            // Traced against the settings: 500 is in {350, 500} and action state 2 is within 0..2,
            // so it passes; 410 is not in the list; action state 4 is above the maximum 2.
            Assert.True(filter.IsInFilter(Du(500, 2, DateTime.Today)));
            Assert.False(filter.IsInFilter(Du(410, 2, DateTime.Today)));
            Assert.False(filter.IsInFilter(Du(500, 4, DateTime.Today)));

            // Two choices: the first (the ticked states) is selected and the second is not; saving
            // the second as selected turns IsFiltered off in the settings.
            var choices = filter.GetFilterList().ToArray();
            Assert.Equal(new[] { true, false }, choices.Select(f => f.IsSelected));
            choices[1].SaveAsSelected();

            Assert.False(settings.IsFiltered);
            var all = (DeliveryUnitListFilter)_service.GetDeliveryUnitListFilter(DeliveryUnitListViewType.Check);
            // With filtering off, the new filter has no state list and takes state 410 with action
            // state 4, which the first filter refused.
            Assert.Null(all.StateList);
            Assert.True(all.IsInFilter(Du(410, 4, DateTime.Today)));
        }

        [Fact]
        public void DeliveryDateListPagesByDay()
        {
            // DUListForTransport is also changed by the last test of this class; each of the two
            // sets Type before using it.
            BELRAVELSettings.DUListForTransport.Type = DeliveryUnitList.FilterType.DeliveryDate;

            var today = (DeliveryUnitListFilter)_service.GetDeliveryUnitListFilter(DeliveryUnitListViewType.Transports);
            // CreateNext gives the following day's page of the list.
            var tomorrow = (DeliveryUnitListFilter)today.CreateNext();

            Assert.Equal(DateTime.Today, today.MinLoadingTime);
            // Today's window ends before tomorrow's begins, so the two pages never overlap; a unit
            // loading at 07:00 tomorrow falls only into tomorrow's page.
            Assert.True(today.MaxLoadingTime < tomorrow.MinLoadingTime);
            Assert.Equal(DateTime.Today.AddDays(1), tomorrow.MinLoadingTime);
            Assert.Null(today.StateList);
            Assert.True(tomorrow.IsInFilter(Du(500, 0, DateTime.Today.AddDays(1).AddHours(7))));
            Assert.False(today.IsInFilter(Du(500, 0, DateTime.Today.AddDays(1).AddHours(7))));
        }

        [Fact]
        public void ChangedSettingsAreNoticedForTheListThatUsesThem()
        {
            BELRAVELSettings.DUListForTransport.Type = DeliveryUnitList.FilterType.ByState;
            // Fetching the filters first gives the service a state to compare later settings
            // against; right after fetching, nothing counts as changed.
            _service.GetDeliveryUnitListFilter(DeliveryUnitListViewType.Transports);
            _service.GetDeliveryUnitListFilter(DeliveryUnitListViewType.View);
            Assert.False(_service.IsDeliveryUnitListFilterChanged(DeliveryUnitListViewType.Transports));

            // Only the transports list's settings are changed, so only that list reports a change;
            // the view list reads other settings.
            BELRAVELSettings.DUListForTransport.StateList = new ushort[] { 310 };

            Assert.True(_service.IsDeliveryUnitListFilterChanged(DeliveryUnitListViewType.Transports));
            Assert.False(_service.IsDeliveryUnitListFilterChanged(DeliveryUnitListViewType.View));
        }
    }

    public class BelravelStateMappingTests
    {
        /// <summary>
        /// The position lookup always yields null, so the transports and commissions built below
        /// have no store position.
        /// </summary>
        private static readonly Func<int, Task<IStorePosition>> NoPosition = id => Task.FromResult<IStorePosition>(null);

        [Fact]
        public void StateCrossesTheWireAsNumberAndKeepsUnknownValues()
        {
            // A DataContractSerializer round trip through a memory stream, with state 777, which
            // the client does not know.
            var serializer = new DataContractSerializer(typeof(DeliveryUnitV1));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, new DeliveryUnitV1(17, "L17", 1, 3, 7, DateTime.Today, 0, 777, 0, "", 2, "108~L17", "", "", null));
            stream.Position = 0;

            var du = new DeliveryUnit((DeliveryUnitV1)serializer.ReadObject(stream), null);

            // The unknown 777 is kept as its number and shown as "?777?", while the known 500 from
            // Du shows as "Loaded".
            Assert.Equal(777, du.State.OriginalValue);
            Assert.Equal("?777?", du.State.ValueText);
            Assert.Equal(2, du.ActionState.OriginalValue);
            Assert.Equal("Loaded", BelravelDeliveryUnitListFilterTests.Du(500, 0, DateTime.Today).State.ValueText);
        }

        [Fact]
        public void DeliveryUnitItemIsCheckedOnlyInCheckedStateAndFoundByEitherArticleCode()
        {
            // The article carries two codes, "101~A5" and "4006381333931"; the item is found by
            // either and not by "101~A6".
            var article = new ArticleV1(5, 1, "A5", 1, "SN5", "Slab", "Slab 5", "", 0, 0, 0, "101~A5", "4006381333931", 55, "P55");
            var loaded = new DeliveryUnitItem(new DeliveryUnitPosItemV1(new DeliveryUnitPosV1(9, "L17", 1, 5, 1, "pc", (ushort)DeliveryUnitPosStateV1.Loaded), article, 3), null);
            var checkedItem = new DeliveryUnitItem(new DeliveryUnitPosItemV1(new DeliveryUnitPosV1(9, "L17", 1, 5, 1, "pc", (ushort)DeliveryUnitPosStateV1.Checked), article, 3), null);

            // Of the two position states, only Checked makes the item checked; Loaded does not.
            Assert.False(loaded.State.IsChecked);
            Assert.True(checkedItem.State.IsChecked);
            Assert.True(loaded.IsElectronicIdFound("101~A5"));
            Assert.True(loaded.IsElectronicIdFound("4006381333931"));
            Assert.False(loaded.IsElectronicIdFound("101~A6"));
        }

        [Fact]
        public void StatesSentOnAcceptAndDoneMoveTransportsAndCommissionsOn()
        {
            // The local helpers vary only the state number; every other field of the DTO is fixed.
            Transport TransportIn(ushort state) => new Transport(new TransportV1(4, 815, 55, 4711, 1, 0, 0, 0, 2, 0, 0, 0, state, 1), NoPosition);
            StoreCommiss CommissIn(ushort state) => new StoreCommiss(new StoreCommissV1(3, 55, 4711, 1, 0, 0, 0, 2, 0, 0, 0, 1, 100, DateTime.Now, DateTime.Now, DateTime.Now, state, 1, 1, 1, 1, "L17"), NoPosition);

            // For a transport, Received is before in progress; TransportInProgress is past in
            // progress but not done; TransportDone is no longer less than done.
            Assert.True(TransportIn((ushort)TransportStateV1.Received).State.IsLessInProgress);
            var accepted = TransportIn((ushort)StoreCommissTransportState.TransportInProgress).State;
            Assert.False(accepted.IsLessInProgress);
            Assert.True(accepted.IsLessDone);
            Assert.False(TransportIn((ushort)StoreCommissTransportState.TransportDone).State.IsLessDone);

            // For a commission, TspCalculated is before in progress, TransportDone counts as in
            // progress but not done, and Printed counts as done.
            Assert.True(CommissIn((ushort)StoreCommissStateV1.TspCalculated).State.IsLessInProgress);
            var acceptedCommiss = CommissIn((ushort)StoreCommissTransportState.TransportDone).State;
            Assert.False(acceptedCommiss.IsLessInProgress);
            Assert.True(acceptedCommiss.IsLessDone);
            Assert.False(CommissIn((ushort)StoreCommissTransportState.Printed).State.IsLessDone);
        }
    }
}
