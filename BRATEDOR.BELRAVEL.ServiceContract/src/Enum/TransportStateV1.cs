/*
 * Transport states step by 100 from Defined to Deleted; TransportV1 wraps these codes in its State
 * member.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Enum
{
    public enum TransportStateV1 : ushort
    {
        Defined = 100,
        SentToComProc = 200,
        Received = 300,
        InProgress = 400,
        Cancelled = 500,
        Ready = 600,
        Deleted = 700
    }
}
