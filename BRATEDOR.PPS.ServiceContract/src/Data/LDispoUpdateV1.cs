/*
 * Carries a nullable IsChecked flag and a TrailerNumber string as a data contract, with no record
 * id among its members.
 */
namespace BRATEDOR.PPS.ServiceContract.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public class LDispoUpdateV1
    {
        [DataMember]
        public bool? IsChecked { get; set; }

        [DataMember]
        public string TrailerNumber { get; set; }
    }
}
