/*
 * Resource states step in hundreds; Deleted jumps to 1000 and no member is zero.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Enum
{
    public enum ResourceStateV1 : ushort
    {
        Defined = 100,
        Active = 200,
        Inactive = 300,
        Defect = 400,
        Deleted = 1000
    }
}
