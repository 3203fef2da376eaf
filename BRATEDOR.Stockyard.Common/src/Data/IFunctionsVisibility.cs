/*
 * Read-only flags for which app functions are shown, one flag per function. The functions include
 * rebook, store overview, delivery unit check and view, transports, position check, quality check
 * and store-in.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IFunctionsVisibility
    {
        bool Rebook { get; }
        bool RebookKeepCarrier { get; }
        bool StoreOverview { get; }
        bool CheckDeliveryUnits { get; }
        bool ViewDeliveryUnits { get; }
        bool DeliveryUnitsTransports { get; }
        bool Transports { get; }
        bool CheckPosition { get; }

        bool ArticleQualityCheck { get; }
        bool StoreIn { get; }
    }
}
