/*
 * Names the selectable back-ends; Undefined, the zero value, selects none.
 */
namespace BRATEDOR.Stockyard.Common.Client.Enum
{
    public enum ClientServerType
    {
        Undefined,
        BELRAVEL,
        PPS1,
        PPS4
    }
}
