/*
 * States step by 100 from Predefined to Deleted; these are the codes StoreCommissV1 wraps in its
 * State member.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Enum
{
    public enum StoreCommissStateV1 : ushort
    {
        Predefined = 100,
        Defined = 200,
        RdyForTsp = 300,
        TspRequested = 400,
        TspCalculated = 500,
        InProgress = 600,
        Cancelled = 700,
        Ready = 800,
        Deleted = 900
    }
}
