using System;

namespace BRATEDOR.BELRAVEL.ServiceContract.Tools
{
    public static class EndpointAddressTool
    {
        /// <summary>
        /// Builds the address with the client-side form, so for MobileHttpSignalR the host is
        /// hostName; the server-side "+" host is no valid Uri.
        /// </summary>
        public static Uri GetEndpointUriAddress(ConnectionType protocol, string hostName, int port)
        {
            return new Uri(GetEndpointAddress(protocol, hostName, port, false));
        }

        /// <summary>
        /// isServerSite only affects MobileHttpSignalR. The server side binds with the "+" wildcard
        /// host, and a client passes false to get a real host name.
        /// </summary>
        public static string GetEndpointAddress(ConnectionType protocol, string hostName, int port, bool isServerSite = true)
        {
            switch (protocol)
            {
                case ConnectionType.MobileHttp:
                    return $"http://{hostName}:{port}/obreRia-BELRAVEL/mobile";
                case ConnectionType.MobileHttpSignalR:
                    return $"http://{(isServerSite ? "+" : hostName)}:{port}/obreRia-BELRAVEL/";

                default:
                    // Every ConnectionType without a case here throws, so adding an enum value
                    // needs a matching case.
                    throw new NotImplementedException();

            }
        }
    }
}
