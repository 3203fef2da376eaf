/*
 * Reports, for each of eight features, a server level and a minimum client level, along with a
 * flag saying whether notifications are active. Each FeatureLevelItem is an immutable pair of
 * ints. Disabled offers one shared item with both levels set to zero.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class FeatureLevelItem
    {
        public FeatureLevelItem(int serverLevel, int minimumClientLevel)
        {
            ServerLevel = serverLevel;
            MinimumClientLevel = minimumClientLevel;
        }

        [DataMember]
        public int ServerLevel { get; private set; }
        [DataMember]
        public int MinimumClientLevel { get; private set; }

        /// <summary>
        /// Being static, Disabled is not serialized. A deserialized item with levels 0 and 0 is a
        /// separate object, and since there is no Equals override, comparing it with Disabled
        /// checks references and gives false, so test the two levels instead.
        /// </summary>
        public static readonly FeatureLevelItem Disabled = new FeatureLevelItem(0, 0);
    }

    [DataContract]
    public sealed class FeatureLevels
    {
        /// <summary>
        /// All nine values are stored unchecked, so a null item is accepted here.
        /// </summary>
        public FeatureLevels(FeatureLevelItem mobileInfo, FeatureLevelItem articleInfo,
            FeatureLevelItem storePosition, FeatureLevelItem storeCommissTransport,
            FeatureLevelItem rebook, FeatureLevelItem storePackage, FeatureLevelItem deliveryUnit,
            FeatureLevelItem storeResource, bool notificationsActive)
        {
            MobileInfo = mobileInfo;
            ArticleInfo = articleInfo;
            StorePosition = storePosition;
            StoreCommissTransport = storeCommissTransport;
            Rebook = rebook;
            StorePackage = storePackage;
            DeliveryUnit = deliveryUnit;
            StoreResource = storeResource;
            NotificationsActive = notificationsActive;
        }

        [DataMember]
        public FeatureLevelItem MobileInfo { get; private set; }
        [DataMember]
        public FeatureLevelItem ArticleInfo { get; private set; }
        [DataMember]
        public FeatureLevelItem StorePosition { get; private set; }
        [DataMember]
        public FeatureLevelItem StoreCommissTransport { get; private set; }
        [DataMember]
        public FeatureLevelItem Rebook { get; private set; }
        [DataMember]
        public FeatureLevelItem StorePackage { get; private set; }
        [DataMember]
        public FeatureLevelItem DeliveryUnit { get; private set; }
        [DataMember]
        public FeatureLevelItem StoreResource { get; private set; }
        [DataMember]
        public bool NotificationsActive { get; private set; }
    }
}
