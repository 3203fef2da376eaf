/*
 * Server connection states, starting with whether the endpoint address is valid.
 */
namespace BRATEDOR.Stockyard.Common.Communication
{
    public enum ServerConnectionState
    {
        EndPointAddressNotValid,
        EndPointAddressValid,
        Connecting,
        Connected,
        Disconnected
    }
}
