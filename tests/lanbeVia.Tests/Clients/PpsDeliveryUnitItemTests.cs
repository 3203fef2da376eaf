using BRATEDOR.PPS.Common.Client.Data;
using BRATEDOR.PPS.ServiceContract.Data;
using Xunit;

namespace lanbeVia.Tests.Clients
{
    public class PpsDeliveryUnitItemTests
    {
        /// <summary>
        /// A scanned element label (product key of plan and number) counts for the item of the
        /// delivery unit it names; a wetcast piece is named by its element id.
        /// </summary>
        [Theory]
        [InlineData(false, "202~DR-5~7", true)]
        [InlineData(false, "202~DR-5~1001", false)]
        [InlineData(true, "202~DR-5~1001", true)]
        [InlineData(false, "202~DR-6~7", false)]
        [InlineData(false, "101~1001", false)]
        public void ItemIsFoundByTheProductKeyOfItsElement(bool isWetcast, string code, bool found)
        {
            var item = new DeliveryUnitItem(new ElementV5 { Id = 1001, Nr = 7, DrawingNo = "DR-5", IsWetcast = isWetcast, Quantity = 1 });

            Assert.Equal(found, item.IsElectronicIdFound(code));
        }
    }
}
