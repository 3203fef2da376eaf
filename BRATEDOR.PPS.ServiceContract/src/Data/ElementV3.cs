/*
 * Sealed element contract with English member names and a LagerplatzV3 store position. It keeps
 * fewer size and weight fields than ElementV2 (one length, height, width, weight, area and volume)
 * and has production and delivery start and end dates. It adds keys and a description for a
 * delivery unit item and article product info. Each member serializes under its own name.
 */
using System;
using System.Runtime.Serialization;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    [DataContract]
    public sealed class ElementV3
    {
        #region Properties

        [DataMember]
        public string DeliveryUnitItemKey { get; set; }

        [DataMember]
        public string ArticleProductInfoKey { get; set; }

        [DataMember]
        public string ArticleProductInfoDescription { get; set; }

        /// <summary>
        /// The nested position is a LagerplatzV3 and is null unless the sender sets it.
        /// </summary>
        [DataMember]
        public LagerplatzV3 CurrentStorePosition { get; set; }

        [DataMember]
        public bool IsStack { get; set; }

        [DataMember]
        public bool Checked { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string DetailNr { get; set; }

        [DataMember]
        public string OrderNo { get; set; }

        [DataMember]
        public string DrawingNo { get; set; }

        [DataMember]
        public string ThreeLetterCode { get; set; }

        [DataMember]
        public int PackageId { get; set; }

        [DataMember]
        public int StateId { get; set; }

        [DataMember]
        public int StockId { get; set; }

        [DataMember]
        public int StockpositionId { get; set; }

        [DataMember]
        public double Quantity { get; set; }

        [DataMember]
        public int Nr { get; set; }

        [DataMember]
        public int StackId { get; set; }

        [DataMember]
        public int Length { get; set; }

        [DataMember]
        public double Weigth { get; set; }

        [DataMember]
        public double Area { get; set; }

        [DataMember]
        public int Height { get; set; }

        [DataMember]
        public int Width { get; set; }

        [DataMember]
        public double Volume { get; set; }

        /// <summary>
        /// The four DateTime members are non-nullable, so unknown dates arrive as
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime ProductionStart { get; set; }

        [DataMember]
        public DateTime ProductionEnd { get; set; }

        [DataMember]
        public DateTime DeliveryStart { get; set; }

        [DataMember]
        public DateTime DeliveryEnd { get; set; }

        [DataMember]
        public bool IsWetcast { get; set; }

        [DataMember]
        public string ProductionKindDescription { get; set; }

        #endregion
    }
}
