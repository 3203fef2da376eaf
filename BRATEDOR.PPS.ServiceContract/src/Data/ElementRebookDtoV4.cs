/*
 * Sealed data contract that holds the package id and IsFt flag of ElementRebookDtoV3 plus a
 * RackNumber string, which stays null when unset.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    [DataContract]
    public sealed class ElementRebookDtoV4
    {
        #region Properties

        [DataMember]
        public int PackageId { get; set; }

        [DataMember]
        public bool IsFt { get; set; }

        [DataMember]
        public string RackNumber { get; set; }

        #endregion
    }
}
