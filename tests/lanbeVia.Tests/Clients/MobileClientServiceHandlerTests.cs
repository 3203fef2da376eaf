/*
 * Checks how MobileClientServiceHandler dispatches by ClientServerType. With no back-end chosen it
 * shows every function, but its calls fail or throw. Setting ServerType creates a back-end that
 * must then be given its endpoint. Each scan-routing method returns the action that the chosen
 * back-end picks for a parsed electronic id. Each test builds a fresh handler and sets ServerType
 * in its initializer before any other call. The Flags helper flattens the ten visibility switches
 * in one fixed order, so a whole menu can be compared as an array.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Client;
using BRATEDOR.Stockyard.Common.Client.Enum;
using BRATEDOR.Stockyard.Common.Communication;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using Xunit;

namespace lanbeVia.Tests.Clients
{
    public class MobileClientServiceHandlerTests
    {
        /// <summary>
        /// The order of these ten switches is fixed, and the expected array in
        /// Pps4ShowsItsFixedMenu depends on it, so reordering or adding a switch means rewriting
        /// that array too.
        /// </summary>
        private static bool[] Flags(IFunctionsVisibility v) => new[]
        {
            v.Rebook, v.RebookKeepCarrier, v.StoreOverview, v.CheckDeliveryUnits, v.ViewDeliveryUnits,
            v.DeliveryUnitsTransports, v.Transports, v.CheckPosition, v.ArticleQualityCheck, v.StoreIn
        };

        [Fact]
        public async Task WithoutBackEndEverythingIsShownButNothingWorks()
        {
            // No ServerType is set, so the handler stays at Undefined and none of the calls below
            // reaches a back-end.
            var handler = new MobileClientServiceHandler();
            // The address is given, but with no back-end to take it, IsEndpointAddressValid still
            // reads false below.
            handler.SetEndpointAddress("localhost", 1);

            Assert.Equal(ClientServerType.Undefined, handler.ServerType);
            // Undefined reports every function as visible, so the menu is never empty before a
            // type is chosen; Assert.True serves as the check for each element.
            Assert.All(Flags(await handler.GetFunctionsVisibilityAsync()), Assert.True);
            Assert.False(handler.IsEndpointAddressValid);
            // Without a back-end, starting a session returns false instead of throwing.
            Assert.False(await handler.InitiateSessionAsync("Meier", "1234"));
            Assert.Equal(NotifConnectionState.Deactivated, handler.NotifConnectionState);
            // Assert.Same compares by reference, so the not-found result must be the shared
            // NotFound instance, not an equal copy.
            Assert.Same(ArticleSearchResult.NotFound, await handler.GetArticleSearchResultAsync("A"));
            // An empty list of articles gives an empty result rather than an error.
            Assert.Empty(await handler.GetDeliveryUnitsByArticlesAsync(Array.Empty<IArticleInfo>()));
            // Unlike the queries above, a rebook with no back-end throws NotImplementedException,
            // and it throws that before any complaint about the null arguments.
            await Assert.ThrowsAsync<NotImplementedException>(() => handler.RebookAsync(null, null, false, null, null, null));
        }

        [Theory]
        [InlineData(ClientServerType.PPS1, true)]
        [InlineData(ClientServerType.BELRAVEL, true)]
        [InlineData(ClientServerType.PPS4, false)]
        public void SwitchingBackEndDropsTheOldOneAndItsAddress(ClientServerType serverType, bool takesAddress)
        {
            // ServerType is set before the address, because the address goes to the back-end that
            // the type creates.
            var handler = new MobileClientServiceHandler { ServerType = serverType };
            handler.SetEndpointAddress("localhost", 1);
            // PPS1 and BELRAVEL accept the address; PPS4 does not, so its flag stays false all
            // through this test.
            Assert.Equal(takesAddress, handler.IsEndpointAddressValid);

            handler.ServerType = serverType;            // same type: the back-end is kept
            Assert.Equal(takesAddress, handler.IsEndpointAddressValid);

            // Passing through Undefined discards the back-end and its address together.
            handler.ServerType = ClientServerType.Undefined;
            handler.ServerType = serverType;            // a new back-end needs the address again
            Assert.False(handler.IsEndpointAddressValid);
        }

        [Fact]
        public async Task Pps4ShowsItsFixedMenu()
        {
            var handler = new MobileClientServiceHandler { ServerType = ClientServerType.PPS4 };

            // Read in Flags' order, Rebook, StoreOverview, CheckDeliveryUnits, ViewDeliveryUnits,
            // ArticleQualityCheck and StoreIn are on, while RebookKeepCarrier,
            // DeliveryUnitsTransports, Transports and CheckPosition are off.
            var expected = new[] { true, false, true, true, true, false, false, false, true, true };
            Assert.Equal(expected, Flags(handler.GetInitialFunctionsVisibility()));
            // The async read returns the same fixed menu, even though no address was ever set.
            Assert.Equal(expected, Flags(await handler.GetFunctionsVisibilityAsync()));
            // With no address set, the connection check reports false.
            Assert.False(await handler.IsConnectionValigAsync(true));
        }

        [Theory]
        [InlineData(ClientServerType.PPS1, "202~DR-5~1", MainActionByElectronicId.OpenRebook)]       // element
        [InlineData(ClientServerType.PPS1, "4006381333931", MainActionByElectronicId.OpenRebook)]    // external code
        [InlineData(ClientServerType.PPS1, "100~H1~01", MainActionByElectronicId.OpenRebook)]        // position
        [InlineData(ClientServerType.PPS1, "108~500", MainActionByElectronicId.ShowDeliveryUnitDetails)]
        [InlineData(ClientServerType.PPS1, "301~P1", MainActionByElectronicId.NoAction)]
        [InlineData(ClientServerType.BELRAVEL, "108~500", MainActionByElectronicId.OpenDeliveryUnitCheck)]
        [InlineData(ClientServerType.PPS4, "202~DR-5~1", MainActionByElectronicId.NoAction)]
        [InlineData(ClientServerType.Undefined, "108~500", MainActionByElectronicId.NoAction)]
        public void MainScanGoesToTheChosenBackEnd(ClientServerType serverType, string code, MainActionByElectronicId expected)
        {
            var handler = new MobileClientServiceHandler { ServerType = serverType };
            // TryParse must succeed so that the case tests routing rather than parsing; its out
            // value is the id type passed on together with the raw code.
            Assert.True(ElectronicId.TryParse(code, out var type));

            // The same code routes differently by back-end: in the cases above it shows details on
            // PPS1 but opens the check on BELRAVEL, and PPS4 and Undefined take no action.
            Assert.Equal(expected, handler.GetMainActionByElectronicId(type, code));
        }

        [Fact]
        public void PpsMainScanAcceptsElementsExternalCodesPositionsAndDeliveries()
        {
            var handler = new MobileClientServiceHandler { ServerType = ClientServerType.PPS1 };

            // ToArray keeps the sequence order, so the order of the four accepted types is part of
            // the expectation.
            Assert.Equal(
                new[] { ElectronicId.Type.ProductKey, ElectronicId.Type.ExternCode, ElectronicId.Type.StoragePositionKey, ElectronicId.Type.DeliveryUnitCode },
                handler.GetValidMainElectronicIds().ToArray());
            // A delivery unit item is found by the product key that the element label carries.
            Assert.Equal(new[] { ElectronicId.Type.ProductKey }, handler.GetValidArticleElectronicIdsForDUCheck());
        }

        [Theory]
        [InlineData(ClientServerType.PPS1, DeliveryUnitListViewType.View, "108~500", MainActionByElectronicId.ShowDeliveryUnitDetails)]
        [InlineData(ClientServerType.PPS1, DeliveryUnitListViewType.Check, "108~500", MainActionByElectronicId.OpenDeliveryUnitCheck)]
        [InlineData(ClientServerType.PPS1, DeliveryUnitListViewType.Transports, "108~500", MainActionByElectronicId.OpenDeliveryUnitTransports)]
        [InlineData(ClientServerType.PPS1, DeliveryUnitListViewType.Check, "202~DR-5~1", MainActionByElectronicId.NoAction)]
        [InlineData(ClientServerType.PPS4, DeliveryUnitListViewType.Check, "108~500", MainActionByElectronicId.NoAction)]
        public void DeliveryUnitListScanFollowsTheList(ClientServerType serverType, DeliveryUnitListViewType viewType, string code, MainActionByElectronicId expected)
        {
            var handler = new MobileClientServiceHandler { ServerType = serverType };
            Assert.True(ElectronicId.TryParse(code, out var type));

            // The view type decides the result: on PPS1 the same code shows details, opens the
            // check or opens transports, depending on which list is on screen.
            Assert.Equal(expected, handler.GetDeliveryUnitListActionByElectronicId(viewType, type, code));
        }

        [Theory]
        [InlineData(ClientServerType.PPS1, "100~H1~01", MultiRebookActionByElectronicId.SetDestination)]
        [InlineData(ClientServerType.PPS1, "103~C5", MultiRebookActionByElectronicId.SetDestination)]
        [InlineData(ClientServerType.PPS1, "202~DR-5~1", MultiRebookActionByElectronicId.NoAction)]
        [InlineData(ClientServerType.BELRAVEL, "103~C5", MultiRebookActionByElectronicId.SetDestination)]
        [InlineData(ClientServerType.PPS4, "100~H1~01", MultiRebookActionByElectronicId.NoAction)]
        [InlineData(ClientServerType.Undefined, "100~H1~01", MultiRebookActionByElectronicId.NoAction)]
        public void MultiRebookScanSetsTheDestination(ClientServerType serverType, string code, MultiRebookActionByElectronicId expected)
        {
            var handler = new MobileClientServiceHandler { ServerType = serverType };
            Assert.True(ElectronicId.TryParse(code, out var type));

            // ArticleListViewType.StoreIn is held fixed, so only the back-end and the code vary;
            // on PPS1 the first two codes set the destination and the element code does not.
            Assert.Equal(expected, handler.GetMultiRebookActionByElectronicId(ArticleListViewType.StoreIn, type, code));
        }
    }
}
