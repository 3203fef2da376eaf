/*
 * Data contract for a group record with an integer id, a name string and four further integer ids,
 * each serialized under its property name and defaulting to 0 or null.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    [DataContract]
    public class LagerplatzGruppeV1
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int ID_Lager { get; set; }

        [DataMember]
        public int ID_LagergruppenTyp { get; set; }

        [DataMember]
        public int ID_Darstellung { get; set; }

        [DataMember]
        public int ID_Terminal { get; set; }
    }
}
