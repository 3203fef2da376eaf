/*
 * Carries four properties of one record, two integer ids and two name strings, each marked as a
 * data member for transfer across the service.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    public class BenutzerV1
    {
        #region Properties

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int ID_Lager { get; set; }

        [DataMember]
        public string Nachname { get; set; }

        [DataMember]
        public string Vorname { get; set; }

        #endregion
    }
}
