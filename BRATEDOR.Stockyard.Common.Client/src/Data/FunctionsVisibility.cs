/*
 * Holds ten menu function flags that are set once in the constructor and never change afterwards.
 * DefaultShowAll sets every flag to true.
 */
using BRATEDOR.Stockyard.Common.Data;

namespace BRATEDOR.Stockyard.Common.Client.Data
{
    /// <summary>
    /// Immutable visibility flags, used by the handler while no back-end is selected.
    /// </summary>
    public class FunctionsVisibility : IFunctionsVisibility
    {
        /// <summary>
        /// Every menu function is shown.
        /// </summary>
        public static readonly FunctionsVisibility DefaultShowAll = new FunctionsVisibility(
            rebook: true, rebookKeepCarrier: true,
            storeOverview: true, checkDeliveryUnits: true, viewDeliveryUnits: true, deliveryUnitsTransports: true, transports: true, checkPosition: true, articleQualityCheck: true, storeIn: true);

        /// <summary>
        /// Each parameter sets the property of the same name. Because all ten are positional bools,
        /// named arguments (as in DefaultShowAll) keep two flags from being swapped without any
        /// compiler warning.
        /// </summary>
        public FunctionsVisibility(bool rebook, bool rebookKeepCarrier,
            bool storeOverview, bool checkDeliveryUnits, bool viewDeliveryUnits, bool deliveryUnitsTransports, bool transports, bool checkPosition, bool articleQualityCheck, bool storeIn)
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

        public bool Rebook { get; }
        public bool RebookKeepCarrier { get; }
        public bool StoreOverview { get; }
        public bool CheckDeliveryUnits { get; }
        public bool ViewDeliveryUnits { get; }
        public bool DeliveryUnitsTransports { get; }
        public bool Transports { get; }
        public bool CheckPosition { get; }

        /// <summary>
        /// These two are set by the last two constructor parameters, after CheckPosition.
        /// </summary>
        public bool ArticleQualityCheck { get; }
        public bool StoreIn { get; }
    }
}
