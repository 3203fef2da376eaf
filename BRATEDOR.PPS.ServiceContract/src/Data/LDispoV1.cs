/*
 * Flat serializable record of sixteen public get/set data members: five ints, nine strings and two
 * DateTime values, all of which the serializer writes and reads. No DataMember sets a Name, so
 * each property name is also its wire name, and renaming a property changes the contract the other
 * side sees.
 */
namespace BRATEDOR.PPS.ServiceContract.Data
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class LDispoV1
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
        /// DateTime is a value type, so an unset date is sent as DateTime.MinValue rather than left
        /// out.
        /// </summary>
        [DataMember]
        public DateTime DatumLief { get; set; }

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
