/*
 * NotDefined is zero, so it is the default relation type.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Enum
{
    public enum RelationTypeV1 : ushort
    {
        NotDefined = 0,
        Customer = 1,
        Supplier = 2,
        Freighter = 3
    }
}
