/*
 * Delivery unit states ascend in listing order from Defined 100 to Deleted 1100; Done is 999 and
 * Deleted the only value above it.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Enum
{
    public enum DeliveryUnitStateV1 : ushort
    {
        Defined = 100,

        Stored = 200,

        PreparedForPrecommissioning = 310,
        Precommissioning = 320,
        Precommissioned = 350,

        PreparedForLoading = 410,
        Loading = 450,
        Loaded = 500,
        PrepareForRestoring = 600,
        ReleasedForRestoring = 700,

        Done = 999,
        
        Deleted = 1100
    }
}
