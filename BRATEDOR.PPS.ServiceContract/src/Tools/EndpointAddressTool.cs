/*
 * Builds service endpoint addresses from a connection type, host name and port, either as a string
 * or, for client use, wrapped in a Uri.
 */
using System;

namespace BRATEDOR.PPS.ServiceContract.Tools
{
    public static class EndpointAddressTool
    {
        /// <summary>
        /// Uses isServerSite of false, so a MobileHttpSignalR address gets the given host name.
        /// </summary>
        public static Uri GetEndpointUriAddress(ConnectionType protocol, string hostName, int port)
        {
            return new Uri(GetEndpointAddress(protocol, hostName, port, false));
        }

        public static string GetEndpointAddress(ConnectionType protocol, string hostName, int port,
            bool isServerSite = true)
        {
            switch (protocol)
            {
                // isServerSite is ignored here, and the path always ends in /mobile.
                case ConnectionType.MobileHttp:
                    return $"http://{hostName}:{port}/obreRia-PPS/mobile";
                case ConnectionType.MobileHttpSignalR:
                    // On the server side the host becomes +, the HttpListener strong wildcard that
                    // accepts any host name.
                    var usableHostName = isServerSite ? "+" : hostName;
                    return $"http://{usableHostName}:{port}/obreRia-PPS/";
                // Every other ConnectionType value throws NotImplementedException.
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
