/*
 * Has the same two data members as LDispoUpdateV1 but is a separate contract type, named after
 * this class.
 */
namespace BRATEDOR.PPS.ServiceContract.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public class LDispoUpdateV2
    {
        [DataMember]
        public bool? IsChecked { get; set; }

        [DataMember]
        public string TrailerNumber { get; set; }
    }
}
