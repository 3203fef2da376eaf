/*
 * Three position states; no member is zero, so the default 0 is unnamed.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Enum
{
    public enum StorePosStateV1 : ushort
    {
        Available = 100,
        LockedAuto = 500,
        Locked = 900
    }
}
