/*
 * One line of a delivery unit. It holds the article, a read-only Amount next to a settable
 * CurrentAmount with an IsAmountOk flag, and the item's current store position. It also has a
 * settable check operation state, sizes behind IsSizeValid, and a test of a scanned electronic id
 * string against the item.
 */
using BRATEDOR.Stockyard.Common.Enum;

namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IDeliveryUnitItem
    {
        int Id { get; }
        string Key { get; }
        DeliveryUnitItemState State { get; }

        IArticleInfo ArticleInfo { get; }

        double Amount { get; }
        double CurrentAmount { get; set; }
        string AmountUnit { get; }
        bool IsAmountOk { get; }

        ArticleProductState ArticleProductState { get; }

        IStorePosition CurrentPosition { get; }

        OperationState CheckOperationState { get; set; }
        
        bool IsElectronicIdFound(string electronicId);

        bool IsSizeValid { get; }
        double Length { get; }
        double Width { get; }
        double Height { get; }
    }
}
