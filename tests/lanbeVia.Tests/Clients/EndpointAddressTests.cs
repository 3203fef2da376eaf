/*
 * Tests the PPS addresses that EndpointAddressTool builds, and that MobileClientServiceHandler,
 * once given an address, sends a feature request there at once. A bare TcpListener plays the
 * server: it reads the request line and headers and never answers, which is enough to see the path
 * and SOAP action the client chose.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BRATEDOR.PPS.ServiceContract.Tools;
using BRATEDOR.Stockyard.Common.Client;
using BRATEDOR.Stockyard.Common.Client.Enum;
using Xunit;

namespace lanbeVia.Tests.Clients
{
    public class EndpointAddressTests
    {
        /// <summary>
        /// With isServerSite true the host becomes "+" in place of the server name.
        /// </summary>
        [Theory]
        [InlineData(ConnectionType.MobileHttp, false, "http://yard:8733/obreRia-PPS/mobile")]
        [InlineData(ConnectionType.MobileHttpSignalR, false, "http://yard:8733/obreRia-PPS/")]   // the hub client appends "signalr"
        [InlineData(ConnectionType.MobileHttpSignalR, true, "http://+:8733/obreRia-PPS/")]
        public void PpsAddressesAreBuiltFromServerNameAndPort(ConnectionType type, bool isServerSite, string expected)
        {
            Assert.Equal(expected, EndpointAddressTool.GetEndpointAddress(type, "yard", 8733, isServerSite));
        }

        /// <summary>
        /// Setting the address makes the client ask the server for its features at once, at the
        /// address EndpointAddressTool builds.
        /// </summary>
        [Theory]
        [InlineData(ClientServerType.PPS1, "/obreRia-PPS/mobile", "\"http://tempuri.org/IMobileClientContract/GetAvailableFeatures\"")]
        [InlineData(ClientServerType.BELRAVEL, "/obreRia-BELRAVEL/mobile", "\"BRATEDOR.BELRAVEL.MobileServiceContract/IMobileClientContract/GetAvailableFeatures\"")]
        public async Task ClientAsksForFeaturesAtItsMobileAddress(ClientServerType serverType, string path, string soapAction)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint
            // below.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var handler = new MobileClientServiceHandler { ServerType = serverType };
                // No other call follows: setting the address alone must send the request the
                // listener waits for.
                handler.SetEndpointAddress("localhost", (ushort)((IPEndPoint)listener.LocalEndpoint).Port);

                // The 20-second token bounds the accept and every read, so a client that never
                // connects fails the test instead of hanging it.
                using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(20));
                using var client = await listener.AcceptTcpClientAsync(timeout.Token);
                var reader = new StreamReader(client.GetStream());
                var requestLine = await reader.ReadLineAsync(timeout.Token);
                string header, action = null;
                // Headers are read up to the blank line that ends them, or to the end of the
                // stream; the body is never read. The kept value still has its quotes, as the
                // expected strings do.
                while (!string.IsNullOrEmpty(header = await reader.ReadLineAsync(timeout.Token)))
                    if (header.StartsWith("SOAPAction:", StringComparison.OrdinalIgnoreCase))
                        action = header.Substring("SOAPAction:".Length).Trim();

                Assert.Equal($"POST {path} HTTP/1.1", requestLine);
                Assert.Equal(soapAction, action);
            }
            finally
            {
                // Stopping in finally frees the port even when an assert fails.
                listener.Stop();
            }
        }
    }
}
