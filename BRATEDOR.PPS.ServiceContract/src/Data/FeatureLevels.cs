/*
 * Holds the feature levels that server and client exchange. Each FeatureLevelItem pairs a server
 * level with a minimum client level. FeatureLevels bundles nine such items with a notification
 * switch, a client id and a read-only list of ElementStateDto states. Values are set once through
 * the constructors and exposed with private setters, except StatusList, which any caller can
 * replace.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    [DataContract]
    public sealed class FeatureLevelItem
    {
        /// <summary>
        /// This shared instance has both levels set to 0; its setters are private, so code outside
        /// the class cannot change it through the public API.
        /// </summary>
        public static readonly FeatureLevelItem Disabled = new FeatureLevelItem(0, 0);

        /// <summary>
        /// Dient zur Kommunikation vom Client zum Server
        /// </summary>
        [DataMember]
        public int ServerLevel { get; private set; }

        /// <summary>
        /// Dient zur Kommunikation vom Server zum Client
        /// </summary>
        [DataMember]
        public int MinimumClientLevel { get; private set; }

        /// <summary>
        /// Stores both levels exactly as given, with no range check, so negative values are
        /// accepted.
        /// </summary>
        public FeatureLevelItem(int serverLevel, int minimumClientLevel)
        {
            ServerLevel = serverLevel;
            MinimumClientLevel = minimumClientLevel;
        }
    }

    [DataContract]
    public sealed class FeatureLevels
    {
        /// <summary>
        /// Parameters are positional: statusList comes before articleState, even though
        /// ArticleState is declared among the other items, so callers must keep this order when
        /// items are added.
        /// </summary>
        public FeatureLevels(
            FeatureLevelItem mobileInfo,
            FeatureLevelItem articleInfo,
            FeatureLevelItem storePosition,
            FeatureLevelItem storeCommiss,
            FeatureLevelItem rebook,
            FeatureLevelItem storePackage,
            FeatureLevelItem deliveryUnit,
            FeatureLevelItem deliveryUnitItem,
            bool notificationsActive,
            int clientId,
            ReadOnlyCollection<ElementStateDto> statusList,
            FeatureLevelItem articleState)
        {
            MobileInfo = mobileInfo;
            ArticleInfo = articleInfo;
            StorePosition = storePosition;
            StoreCommiss = storeCommiss;
            Rebook = rebook;
            StorePackage = storePackage;
            DeliveryUnit = deliveryUnit;
            DeliveryUnitItem = deliveryUnitItem;
            NotificationsActive = notificationsActive;
            ClientId = clientId;
            StatusList = statusList;
            ArticleState = articleState;
        }

        /// <summary>
        /// DataContractSerializer reads and writes members that have private setters, so these stay
        /// serializable while remaining read-only to other code.
        /// </summary>
        [DataMember]
        public FeatureLevelItem MobileInfo { get; private set; }

        [DataMember]
        public FeatureLevelItem ArticleInfo { get; private set; }

        [DataMember]
        public FeatureLevelItem StorePosition { get; private set; }

        [DataMember]
        public FeatureLevelItem StoreCommiss { get; private set; }

        [DataMember]
        public FeatureLevelItem Rebook { get; private set; }

        [DataMember]
        public FeatureLevelItem StorePackage { get; private set; }

        [DataMember]
        public FeatureLevelItem DeliveryUnit { get; private set; }

        [DataMember]
        public FeatureLevelItem DeliveryUnitItem { get; private set; }

        [DataMember]
        public FeatureLevelItem ArticleState { get; private set; }

        [DataMember]
        public bool NotificationsActive { get; private set; }

        [DataMember]
        public int ClientId { get; private set; }

        /// <summary>
        /// Unlike the other members, this has a public setter. The constructor stores the
        /// collection without a null check.
        /// </summary>
        [DataMember]
        public ReadOnlyCollection<ElementStateDto> StatusList { get; set; }
    }
}
