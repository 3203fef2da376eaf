/*
 * Carries ten boolean switches for functions as an immutable data contract. The values are set
 * once in the constructor, then read back or serialized through the private setters.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class FunctionsVisibility
    {
        /// <summary>
        /// With ten bool parameters in a row, the compiler cannot catch two swapped arguments.
        /// Named arguments at call sites, such as rebookKeepCarrier: true, keep each flag tied to
        /// its property.
        /// </summary>
        public FunctionsVisibility(bool rebook, bool rebookKeepCarrier, bool storeOverview,
            bool checkDeliveryUnits, bool viewDeliveryUnits, bool deliveryUnitsTransports,
            bool transports, bool checkPosition, bool articleQualityCheck, bool storeIn)
        {
            Rebook = rebook;
            RebookKeepCarrier = rebookKeepCarrier;
            StoreOverview = storeOverview;
            CheckDeliveryUnits = checkDeliveryUnits;
            ViewDeliveryUnits = viewDeliveryUnits;
            DeliveryUnitsTransports = deliveryUnitsTransports;
            Transports = transports;
            CheckPosition = checkPosition;
            ArticleQualityCheck = articleQualityCheck;
            StoreIn = storeIn;
        }

        /// <summary>
        /// Each property keeps its constructor value. RebookKeepCarrier is stored apart from
        /// Rebook, and nothing here makes one depend on the other.
        /// </summary>
        [DataMember]
        public bool Rebook { get; private set; }
        [DataMember]
        public bool RebookKeepCarrier { get; private set; }
        [DataMember]
        public bool StoreOverview { get; private set; }
        [DataMember]
        public bool CheckDeliveryUnits { get; private set; }
        [DataMember]
        public bool ViewDeliveryUnits { get; private set; }
        [DataMember]
        public bool DeliveryUnitsTransports { get; private set; }
        [DataMember]
        public bool Transports { get; private set; }
        [DataMember]
        public bool CheckPosition { get; private set; }
        [DataMember]
        public bool ArticleQualityCheck { get; private set; }
        [DataMember]
        public bool StoreIn { get; private set; }
    }
}
