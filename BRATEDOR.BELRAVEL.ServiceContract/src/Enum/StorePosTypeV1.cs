/*
 * Position types step by 100 from Manual to Forklift; NotDefined is zero and so the default of a
 * StorePosTypeV1.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Enum
{
    public enum StorePosTypeV1 : ushort
    {
        NotDefined = 0,
        Manual = 100,
        Standard = 200,
        Precommiss = 300,
        Loading = 400,
        Buffer = 500,
        Resource = 600,
        Delivered = 700,
        // +Version 2.4.0.2
        Forklift = 800
    }
}
