/*
 * Sealed element contract that carries every member of ElementV3, with the store position typed as
 * LagerplatzV4. It adds a rack number, a rack flag and five free text strings. Members are
 * serialized under their property names in default alphabetical order, so renaming or retyping one
 * breaks compatibility with existing peers. Unset strings arrive as null and unset numbers as 0.
 */
using System;
using System.Runtime.Serialization;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    [DataContract]
    public sealed class ElementV4
    {
        #region Properties

        [DataMember]
        public string DeliveryUnitItemKey { get; set; }

        [DataMember]
        public string ArticleProductInfoKey { get; set; }

        [DataMember]
        public string ArticleProductInfoDescription { get; set; }

        /// <summary>
        /// The position is typed LagerplatzV4 here, so it is not interchangeable with the
        /// LagerplatzV3 used by ElementV3.
        /// </summary>
        [DataMember]
        public LagerplatzV4 CurrentStorePosition { get; set; }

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

        /// <summary>
        /// RackNr and IsRack are independent members; nothing here keeps them consistent with each
        /// other.
        /// </summary>
        [DataMember]
        public string RackNr { get; set; }

        [DataMember]
        public bool IsRack { get; set; }

        [DataMember]
        public string Text1 { get; set; }

        [DataMember]
        public string Text2 { get; set; }

        [DataMember]
        public string Text3 { get; set; }

        [DataMember]
        public string Text4 { get; set; }

        /// <summary>
        /// The blank line below does not detach the attribute, so Text5 is still a data member.
        /// </summary>
        [DataMember]

        public string Text5 { get; set; }

        #endregion
    }
}
