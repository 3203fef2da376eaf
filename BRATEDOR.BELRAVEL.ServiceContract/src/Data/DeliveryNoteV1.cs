/*
 * Declares a data contract with no members, so an instance serializes as an empty element.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class DeliveryNoteV1
    {
        public DeliveryNoteV1()
        {

        }
    }
}
