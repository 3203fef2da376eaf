/*
 * Sealed data contract that describes one element as a flat record: a nested LagerplatzV1 store
 * position, integer ids and counts, dimension and weight values, text fields and four dates. Every
 * member is marked for serialization without Name or Order, so each travels under its property
 * name in the serializer's default alphabetical order. Renaming a property therefore changes the
 * wire contract. No logic runs on these values; callers fill and read them directly.
 */
using System;
using System.Runtime.Serialization;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    [DataContract]
    public sealed class ElementV1
    {
        #region Properties

        /// <summary>
        /// This is a nested contract that stays null unless the sender fills it, so readers must
        /// check it before dereferencing.
        /// </summary>
        [DataMember]
        public LagerplatzV1 CurrentStorePosition { get; set; }

        [DataMember]
        public bool IsStack { get; set; }

        [DataMember]
        public bool Checked { get; set; }

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int PackageId { get; set; }

        [DataMember]
        public int ID_Lager { get; set; }

        [DataMember]
        public int ID_LagerPlatz { get; set; }

        [DataMember]
        public string Baustelle { get; set; }

        [DataMember]
        public string BauStrasse { get; set; }

        [DataMember]
        public string BauOrt { get; set; }

        [DataMember]
        public int ID_Plan { get; set; }

        [DataMember]
        public int ID_LE { get; set; }

        [DataMember]
        public int Anzahl { get; set; }

        [DataMember]
        public double Menge { get; set; }

        [DataMember]
        public int Nr { get; set; }

        [DataMember]
        public int Stapel { get; set; }

        [DataMember]
        public int Folge { get; set; }

        [DataMember]
        public int Ebene { get; set; }

        [DataMember]
        public double Flaeche { get; set; }

        [DataMember]
        public int LaengeS1 { get; set; }

        [DataMember]
        public int LaengeS2 { get; set; }

        [DataMember]
        public double Gewicht { get; set; }

        /// <summary>
        /// String members such as NC arrive as null when the sender does not supply them.
        /// </summary>
        [DataMember]
        public string NC { get; set; }

        [DataMember]
        public string DetailNr { get; set; }

        [DataMember]
        public double Volumen { get; set; }

        [DataMember]
        public double GewichtS1 { get; set; }

        /// <summary>
        /// The DateTime members are not nullable, so an unset date arrives as DateTime.MinValue
        /// rather than null.
        /// </summary>
        [DataMember]
        public DateTime Datum_P03 { get; set; }

        [DataMember]
        public DateTime Datum_P05 { get; set; }

        [DataMember]
        public DateTime Datum_P08 { get; set; }

        [DataMember]
        public DateTime Datum_P11 { get; set; }

        [DataMember]
        public int ID_Status { get; set; }

        [DataMember]
        public double FlaecheS1 { get; set; }

        [DataMember]
        public int HoeheS1 { get; set; }

        [DataMember]
        public int HoeheS2 { get; set; }

        [DataMember]
        public int BreiteS1 { get; set; }

        [DataMember]
        public int BreiteS2 { get; set; }

        [DataMember]
        public int Stufen { get; set; }

        [DataMember]
        public double GewichtS { get; set; }

        [DataMember]
        public double GewichtS2 { get; set; }

        [DataMember]
        public bool IsFT { get; set; }

        [DataMember]
        public string Auftrag { get; set; }

        [DataMember]
        public string PG_Bez { get; set; }

        [DataMember]
        public string PlanNr { get; set; }

        #endregion
    }
}
