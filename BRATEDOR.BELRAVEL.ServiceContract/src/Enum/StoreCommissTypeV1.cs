/*
 * Uses uint, unlike the ushort state enums, matching the uint commissType argument of
 * StoreCommissV1.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Enum
{
    public enum StoreCommissTypeV1 : uint
    {
        StoreIn = 100,
        Precomiss = 200,
        Loading = 300,
        Deliver = 310,
        Necessary = 400,
        ManualStoreIn = 500,
        ManualLoading = 600,
        // +Version 2.4.0.3
        ManualMove = 700
    }
}
