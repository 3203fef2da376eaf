using BRATEDOR.Barcode.Definitions;
using System.Collections.Generic;

namespace BRATEDOR.BELRAVEL.Common.Client.Services
{
    public partial class MobileClientService
    {
        #region ElectronicIds
        /// <summary>
        /// An article is scanned by its own code or by an external one (a supplier's or
        /// voucher label), which the server matches against the article's ElectronicIdExtern.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForRebook()
            => new[]
                    {
                        ElectronicId.Type.ArticleCode,
                        ElectronicId.Type.ExternCode // ExternVouchId
                    };

        /// <summary>
        /// A position is scanned by its position key or, for a carrier, by the carrier code.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdsForRebook()
            => new[]
                    {
                        ElectronicId.Type.StoragePositionKey,
                        ElectronicId.Type.CarrierStoragePositionCode
                    };

        /// <summary>
        /// A delivery unit item is found by the same article codes as a rebook
        /// (DeliveryUnitItem.IsElectronicIdFound).
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForDUCheck()
            => GetValidArticleElectronicIdsForRebook();
        #endregion ElectronicIds
    }
}
