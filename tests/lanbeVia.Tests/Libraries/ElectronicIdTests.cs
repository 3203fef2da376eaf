using BRATEDOR.Barcode.Definitions;
using Xunit;

namespace lanbeVia.Tests.Libraries
{
    public class ElectronicIdTests
    {
        [Fact]
        public void StoragePositionKeyIsBuiltAndParsedBack()
        {
            var id = ElectronicId.GetForStoragePositionKey("L1", "A-03");

            Assert.Equal(ElectronicId.Type.StoragePositionKey, ElectronicId.GetTypeOfElectronicId(id));
            Assert.True(ElectronicId.TryParseStoragePositionKey(id, out var storageName, out var positionName));
            Assert.Equal(("L1", "A-03"), (storageName, positionName));
            Assert.True(ElectronicId.IsStoragePosition(id));
        }

        [Theory]
        [InlineData("100~L1~A~B")]   // a position key has exactly two parts
        [InlineData("202~P1")]       // a product key lacks its product name
        [InlineData("203~P1~W2~ ")]  // a product part key with a blank part number
        [InlineData("102~")]         // a bare prefix carries no code
        public void MalformedIdIsRefused(string id)
        {
            Assert.False(ElectronicId.TryParse(id, out _));
        }

        [Theory]
        [InlineData("4006381333931")]
        [InlineData("999~X")]
        [InlineData("10")]
        public void UnknownCodeIsAcceptedAsExternCode(string id)
        {
            Assert.True(ElectronicId.TryParse(id, out var type));
            Assert.Equal(ElectronicId.Type.ExternCode, type);
        }
    }
}
