/*
 * Names the two mobile connection modes: plain HTTP, or HTTP with SignalR.
 */
namespace BRATEDOR.PPS.ServiceContract.Tools
{
    public enum ConnectionType
    {
        MobileHttp,
        MobileHttpSignalR
    }
}
