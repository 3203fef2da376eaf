using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

using BRATEDOR.BELRAVEL.Common.Client.Enum;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    /// <summary>
    /// One position of a delivery unit with its article and where that article is now.
    /// </summary>
    public class DeliveryUnitItem : DeliveryUnitItemBase, IVersionedData
    {
        #region Constructor ---------------------------------------

        /// <summary>
        /// Maps a service delivery unit position to a version 1 model; the current position is
        /// resolved by the caller from CurrentStorePos_Id and may be null.
        /// </summary>
        public DeliveryUnitItem(DeliveryUnitPosItemV1 source, IStorePosition currentPosition)
            : this(
                  1,
                  source.DeliveryUnitPos.Id,
                  source.DeliveryUnitPos.DeliveryUnitId, source.DeliveryUnitPos.DeliveryUnitPosId,
                  source.DeliveryUnitPos.State.UnderlyingValue,
                  new ArticleProductInfo(source.Article),
                  source.DeliveryUnitPos.Amount, source.DeliveryUnitPos.AmountUnit,
                  currentPosition)
        {
        }

        private DeliveryUnitItem(int version, int id,
                                 string deliveryUnitId, ushort deliveryUnitPosId,
                                 ushort state,
                                 ArticleProductInfo articleInfo,
                                 double amount, string amountUnit,
                                 IStorePosition currentPosition)
        {
            Version = version;
            Id = id;
            // The key is the delivery unit and the position number, for example "L17/3".
            Key = $"{deliveryUnitId}/{deliveryUnitPosId}";
            State = new DeliveryUnitItemState(state, DeliveryUnitItemStateHandler.DefaultV1);
            InnerArticleInfo = articleInfo;
            Amount = amount;
            AmountUnit = amountUnit;
            CurrentPosition = currentPosition;
        }

        #endregion ------------------------------------------------

        #region IVersionedData -------------------------------------

        private int Version { get; }

        int IVersionedData.Version => Version;

        #endregion ------------------------------------------------

        #region IDeliveryUnitItem Members --------------------------

        public override int Id { get; }

        public override string Key { get; }

        public override DeliveryUnitItemState State { get; }

        protected ArticleProductInfo InnerArticleInfo { get; }

        public override IArticleInfo ArticleInfo => InnerArticleInfo;

        public override double Amount { get; }

        public override string AmountUnit { get; }

        public override ArticleProductState ArticleProductState => InnerArticleInfo.State;

        public override IStorePosition CurrentPosition { get; }

        /// <summary>
        /// A scan belongs to this item when it is the article's own code or its external one.
        /// </summary>
        public override bool IsElectronicIdFound(string electronicId)
        {
            if (string.IsNullOrEmpty(electronicId))
                return false;

            return electronicId == InnerArticleInfo.ElectronicId ||
                   electronicId == InnerArticleInfo.ElectronicIdExtern;
        }

        #endregion ------------------------------------------------
    }
}
