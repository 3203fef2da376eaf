/*
 * Four position states spaced by 100; no member is zero.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Enum
{
    public enum DeliveryUnitPosStateV1 : ushort
    {
        Defined = 100,
        Loaded = 200,
        Checked = 300,
        Delivered = 400
    }
}
