/*
 * Sealed data contract with the same two members as ElementRebookDtoV2: an integer package id and
 * an IsFt flag.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    [DataContract]
    public sealed class ElementRebookDtoV3
    {
        #region Properties

        [DataMember]
        public int PackageId { get; set; }

        [DataMember]
        public bool IsFt { get; set; }

        #endregion
    }
}
