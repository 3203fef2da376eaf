/*
 * Member-for-member the same contract as LagerplatzGruppeV1, under its own type name, which by
 * default is also its data contract name. Only the doc comment on ID is added.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    [DataContract]
    public class LagerplatzGruppeV2
    {
        /// <summary>
        /// Lagergruppen id
        /// </summary>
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
