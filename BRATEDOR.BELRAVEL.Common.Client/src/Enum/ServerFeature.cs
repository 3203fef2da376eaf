/*
 * Enumerates server features with explicit integer values from 0 to 7, so each number stays fixed
 * even if members are reordered.
 */
namespace BRATEDOR.BELRAVEL.Common.Client.Enum
{
    /// <summary>
    /// Serveranwendungen, welche verfügbar sind! 
    /// </summary>
    public enum ServerFeature
    {
        MobileInfo = 0,

        ArticleInfo = 1,

        StorePosition = 2,

        StoreCommissTransport = 3,

        Rebook = 4,

        StorePackage = 5,

        DeliveryUnit = 6,

        StoreResource = 7,
    }
}
