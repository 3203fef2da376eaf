/*
 * Sealed data contract that extends the ElementRebookDtoV4 members with a stack flag and three
 * integer ids, each serialized under its property name.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    [DataContract]
    public sealed class ElementRebookDtoV5
    {
        #region Properties

        [DataMember]
        public int PackageId { get; set; }

        [DataMember]
        public bool IsFt { get; set; }

        [DataMember]
        public string RackNumber { get; set; }

        [DataMember]
        public bool IsStack { get; set; }

        /// <summary>
        /// Integer members default to 0 when a sender omits them, so a received 0 cannot be told
        /// apart from a missing value.
        /// </summary>
        [DataMember]
        public int StackId { get; set; }
        [DataMember]
        public int DrawingId { get; set; }
        [DataMember]
        public int DrawingLe { get; set; }

        #endregion
    }
}
