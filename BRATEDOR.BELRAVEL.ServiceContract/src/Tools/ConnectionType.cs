/*
 * MobileHttp is zero and so the default connection type.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Tools
{
    public enum ConnectionType
    {
        MobileHttp = 0,
        MobileHttpSignalR = 1
    }
}
