/*
 * Builds a client-side delivery unit item from any of five versions of a service element record,
 * and answers whether a scanned electronic id belongs to it. Each public constructor maps its
 * version's fields onto one private constructor, which stores the shared values and the version
 * number exposed through IVersionedData. The public constructor's body then sets Key and Amount,
 * whose rules differ by version and, for version 2, by the active client. Once built, the item
 * does not change, because every property is get-only.
 */
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.PPS.Common.Client.Enum;
using BRATEDOR.PPS.Common.Client.Services;
using BRATEDOR.PPS.ServiceContract.Data;
using BRATEDOR.PPS.ServiceContract.Enum;
using ElementV1 = BRATEDOR.PPS.ServiceContract.Data.ElementV1;
using ElementV2 = BRATEDOR.PPS.ServiceContract.Data.ElementV2;

namespace BRATEDOR.PPS.Common.Client.Data
{
    public class DeliveryUnitItem : DeliveryUnitItemBase, IVersionedData
    {
        #region Constructor

        /// <summary>
        /// Checked version 1 items get the fixed state code 61 instead of their status id and use
        /// the version 1 state handler. Later versions map Checked onto the check-state enum and
        /// use the version 2 handler.
        /// </summary>
        public DeliveryUnitItem(ElementV1 entity)
            : this(1, entity.ID, entity.ID_Status, entity.IsFT, entity.PlanNr, entity.Nr, new DeliveryUnitItemState(entity.Checked ? 61 : entity.ID_Status, DeliveryUnitItemStateHandler.DefaultStateHandlerV1),
                 new ArticleProductInfo(entity), entity.CurrentStorePosition != null ? new StorePosition(entity.CurrentStorePosition) : null,
                 entity.IsStack, entity.ID_Plan, entity.ID_LE, entity.Stapel)
        {
            // An FT item counts as one piece keyed by plan number and element id, so plan "P7" and
            // id 15 give "P7/15". Other items are keyed by plan, stack and number, such as
            // "P7/3/2", and take their quantity from Menge.
            if (IsFt)
            {
                this.Key = $"{entity.PlanNr}/{entity.ID}";
                this.Amount = 1;
            }
            else
            {
                this.Key = $"{entity.PlanNr}/{entity.Stapel}/{entity.Nr}";
                this.Amount = entity.Menge;
            }
        }

        public DeliveryUnitItem(ElementV2 entity)
            : this(2, entity.ID, entity.ID_Status, entity.IsFT, entity.PlanNr, entity.Nr, new DeliveryUnitItemState(entity.Checked ? (int)DeliveryUnitItemCheckState.Checked : (int)DeliveryUnitItemCheckState.Unechecked, DeliveryUnitItemStateHandler.DefaultStateHandlerV2),
                new ArticleProductInfo(entity), entity.CurrentStorePosition != null ? new StorePosition(entity.CurrentStorePosition) : null,
                entity.IsStack, entity.ID_Plan, entity.ID_LE, entity.Stapel)
        {
            this.Amount = IsFt ? 1 : entity.Menge;
            // For the Freeslot client the key uses the three-letter code and detail number instead
            // of the plan number. Non-FT items also drop the element number, so items with the
            // same code, detail and stack get the same key.
            if (MobileClientService.ActiveClient == PpsClient.Freeslot)
            {
                this.Key = IsFt ? $"{entity.ThreeLetterCode} - {entity.DetailNr}/{entity.ID}" : $"{entity.ThreeLetterCode} - {entity.DetailNr}/{entity.Stapel}";
            }
            else
            {
                this.Key = IsFt ? $"{entity.PlanNr}/{entity.ID}" : $"{entity.PlanNr}/{entity.Stapel}/{entity.Nr}";
            }
        }

        /// <summary>
        /// The record has no stack flag, plan id or plan LE, so false, 0 and 0 are passed. The key
        /// comes prebuilt from the service.
        /// </summary>
        public DeliveryUnitItem(BRATEDOR.PPS.ServiceContract.Data.ElementV3 entity)
            : this(3, entity.Id, entity.StateId, entity.IsWetcast, entity.DrawingNo, entity.Nr, new DeliveryUnitItemState(entity.Checked ? (int)DeliveryUnitItemCheckState.Checked : (int)DeliveryUnitItemCheckState.Unechecked, DeliveryUnitItemStateHandler.DefaultStateHandlerV2),
                new ArticleProductInfo(entity), entity.CurrentStorePosition != null ? new StorePosition(entity.CurrentStorePosition) : null, false, 0, 0, entity.StackId)
        {
            this.Key = entity.DeliveryUnitItemKey;
            this.Amount = IsFt ? 1 : entity.Quantity;
        }

        public DeliveryUnitItem(BRATEDOR.PPS.ServiceContract.Data.ElementV4 entity)
            : this(4, entity.Id, entity.StateId, entity.IsWetcast, entity.DrawingNo, entity.Nr, new DeliveryUnitItemState(entity.Checked ? (int)DeliveryUnitItemCheckState.Checked : (int)DeliveryUnitItemCheckState.Unechecked, DeliveryUnitItemStateHandler.DefaultStateHandlerV2),
                new ArticleProductInfo(entity), entity.CurrentStorePosition != null ? new StorePosition(entity.CurrentStorePosition) : null, false, 0, 0, entity.StackId)
        {
            this.Key = entity.DeliveryUnitItemKey;
            this.Amount = IsFt ? 1 : entity.Quantity;
        }

        /// <summary>
        /// Version 5 carries the stack flag, drawing id and drawing LE again and passes them
        /// through as IsStack, PlanId and PlanLe.
        /// </summary>
        public DeliveryUnitItem(BRATEDOR.PPS.ServiceContract.Data.ElementV5 entity)
            : this(5, entity.Id, entity.StateId, entity.IsWetcast, entity.DrawingNo, entity.Nr, new DeliveryUnitItemState(entity.Checked ? (int)DeliveryUnitItemCheckState.Checked : (int)DeliveryUnitItemCheckState.Unechecked, DeliveryUnitItemStateHandler.DefaultStateHandlerV2),
                new ArticleProductInfo(entity), entity.CurrentStorePosition != null ? new StorePosition(entity.CurrentStorePosition) : null, entity.IsStack, entity.DrawingId, entity.DrawingLe, entity.StackId)
        {
            this.Key = entity.DeliveryUnitItemKey;
            this.Amount = IsFt ? 1 : entity.Quantity;
        }

        /// <summary>
        /// Takes every shared value except Key and Amount, which each public constructor assigns
        /// afterwards in its own body.
        /// </summary>
        private DeliveryUnitItem(int version, int id, int statusId, bool isFt, string planNr, int prodNr, DeliveryUnitItemState state, ArticleProductInfo articleInfo, IStorePosition currentPosition, bool isStack, int planId, int planLe,
            int stackId)
        {
            this.Version = version;
            this.Id = id;
            this.StatusId = statusId;
            this.IsFt = isFt;
            this.PlanNr = planNr;
            this.ProdNr = prodNr;
            this.State = state;
            this.InnerArticleInfo = articleInfo;
            this.CurrentPosition = currentPosition;
            this.IsStack = isStack;
            this.PlanId = planId;
            this.PlanLe = planLe;
            this.StackId = stackId;
        }
        #endregion constructor

        #region IVersionedData
        private int Version { get; }
        /// <summary>
        /// The version stays off the public surface and can only be read through the IVersionedData
        /// interface.
        /// </summary>
        int IVersionedData.Version => this.Version;
        #endregion

        #region IDeliveryUnitItem Members

        public override int Id { get; }
        public override string Key { get; }

        public override DeliveryUnitItemState State { get; }

        protected ArticleProductInfo InnerArticleInfo { get; }

        public override IArticleInfo ArticleInfo => InnerArticleInfo;

        public override double Amount { get; }

        public override string AmountUnit { get; }

        /// <summary>
        /// Delegates to the wrapped article info, so the product state reflects whatever that
        /// object reports.
        /// </summary>
        public override ArticleProductState ArticleProductState => InnerArticleInfo.State;

        public override IStorePosition CurrentPosition { get; }

        #endregion

        public int StatusId { get; }
        public bool IsFt { get; }

        internal string PlanNr { get; }
        internal int ProdNr { get; }
        public bool IsStack { get; }
        public int PlanId{ get; }
        public int PlanLe { get; }
        public int StackId { get; }

        public override bool IsElectronicIdFound(string electronicId)
        {
            // An id that does not parse as a product key matches no item.
            if (!Barcode.Definitions.ElectronicId.TryParseProductKey(electronicId, out string planNo, out string drawingNo))
            {
                return false;
            }

            // uint.Parse throws FormatException or OverflowException if the drawing part is not a
            // non-negative 32-bit number. The comparisons below promote int and uint to long, so a
            // negative Id or ProdNr never matches.
            var parsedDrawingNo = uint.Parse(drawingNo);
            // FT items are matched by element id, others by production number. For example, plan
            // "P7" with drawing "15" matches an FT item with Id 15, or a non-FT item with ProdNr
            // 15, as long as its PlanNr is "P7".
            if (IsFt)
            {
                return PlanNr == planNo && Id == parsedDrawingNo;
            }
            return PlanNr == planNo && ProdNr == parsedDrawingNo;
        }
    }
}
