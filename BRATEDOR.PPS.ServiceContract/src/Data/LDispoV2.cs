/*
 * Same record as LDispoV1 plus a BemDriver string, for seventeen data members. No member sets an
 * Order, so DataContractSerializer sorts the members alphabetically. Where BemDriver sits in the
 * source therefore does not fix its place in the XML.
 */
namespace BRATEDOR.PPS.ServiceContract.Data
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class LDispoV2
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int ID_Status { get; set; }

        [DataMember]
        public int ID_Lager { get; set; }

        [DataMember]
        public string Auftrag { get; set; }

        /// <summary>
        /// DatumLief and DatumScann are non-nullable, so a message that omits them yields
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime DatumLief { get; set; }

        [DataMember]
        public string BemDriver { get; set; }

        [DataMember]
        public string Bem1 { get; set; }

        [DataMember]
        public string Bem2 { get; set; }

        [DataMember]
        public string LSNr { get; set; }

        [DataMember]
        public int BarcodeLS { get; set; }

        [DataMember]
        public string BemTermin { get; set; }

        [DataMember]
        public int Uhrzeit { get; set; }

        [DataMember]
        public DateTime DatumScann { get; set; }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public string Info { get; set; }

        [DataMember]
        public string Baustrasse { get; set; }

        [DataMember]
        public string Baustelle { get; set; }
    }
}
