/*
 * Values are distinct bits; NoAction is zero, so it is the default.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Enum
{
    public enum DeliveryUnitActionStateV1 : ushort
    {
        NoAction = 0,
        Precommiss = 1,
        Load = 2,
        ManualCheck = 4
    }
}
