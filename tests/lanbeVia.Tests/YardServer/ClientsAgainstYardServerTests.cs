/*
 * Runs the mobile client handler against a Yard loaded from sample-data.json, once for each of two
 * server types. Each test logs in with a wrong and then a right password on the same client, looks
 * up an article and a store position by key, and rebooks the article there. It then checks the
 * change in the Yard's own data.
 */
using System.Linq;
using System.Threading.Tasks;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Client;
using BRATEDOR.Stockyard.Common.Client.Enum;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using lanbeVia.Tests.Jobs;
using Xunit;

namespace lanbeVia.Tests.YardServer
{
    /// <summary>The project's own clients, through the handler, against the yard server stand-in with its sample data.</summary>
    public class ClientsAgainstYardServerTests
    {
        /// <summary>
        /// The handler is pointed at the loopback address and the Yard's port, with ServerType set
        /// before it is used.
        /// </summary>
        private static IMobileClientService Client(ClientServerType type, Yard yard)
        {
            var client = new MobileClientServiceHandler { ServerType = type };
            client.SetEndpointAddress("127.0.0.1", (ushort)yard.Port);
            return client;
        }

        [Fact]
        public async Task PpsLogsInLooksUpAndRebooksThePackage()
        {
            using var yard = new Yard("sample-data.json");
            var client = Client(ClientServerType.PPS1, yard);

            Assert.False(await client.InitiateSessionAsync("Meier", "wrong"));
            Assert.True(await client.InitiateSessionAsync("Meier", "1234"));
            var article = await client.GetArticleInfoAsync("202~DR-7~1");
            var destination = await client.GetStorePositionAsync("100~NORTH~A-01");

            Assert.Equal(RebookResult.Ok, await client.RebookAsync(article, destination, false, null, null));
            // Besides the result code, the rebook must have moved package 103 to LagerplatzId 11
            // in the Yard's data.
            Assert.Equal(11, yard.Data.Pps.Packages.Single(p => p.Id == 103).LagerplatzId);
        }

        [Fact]
        public async Task BelravelRebookIsAnsweredThroughTheHub()
        {
            using var yard = new Yard("sample-data.json");
            var client = Client(ClientServerType.BELRAVEL, yard);

            Assert.False(await client.InitiateSessionAsync("mueller", "wrong"));
            Assert.True(await client.InitiateSessionAsync("mueller", "1234"));
            var article = await client.GetArticleInfoAsync("101~A301");
            var destination = await client.GetStorePositionAsync("100~OUT~01");

            Assert.Equal(RebookResult.Ok, await client.RebookAsync(article, destination, false, null, null));
            // As in the PPS test, the effect is read from the Yard's data: package 201 must now
            // have StorePos_Id 4.
            Assert.Equal(4, yard.Data.Belravel.StorePackages.Single(p => p.Package.PackageId == 201).StorePos_Id);
        }
    }
}
