/*
 * Carries a contact address as an immutable data contract. The constructor fills every field once,
 * and the private setters leave later writes only to the serializer, which reads and writes the
 * ten [DataMember] strings.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class AddressV1
    {
        /// <summary>
        /// Takes each value as given with no checks, so null or empty strings pass straight through
        /// to the wire. All ten parameters are strings, so the compiler cannot catch two swapped
        /// arguments, and argument order must match the property each one feeds.
        /// </summary>
        public AddressV1(string personInCharge, string addressTown, string addressStreet,
            string addressPCTown, string nation, string phone, string fax,
            string eMailAddress, string mobilePhone, string webURL)
        {
            PersonInCharge = personInCharge;
            AddressTown = addressTown;
            AddressStreet = addressStreet;
            AddressPCTown = addressPCTown;
            Nation = nation;
            Phone = phone;
            Fax = fax;
            EMailAddress = eMailAddress;
            MobilePhone = mobilePhone;
            WebURL = webURL;
        }

        [DataMember]
        public string PersonInCharge { get; private set; }
        [DataMember]
        public string AddressTown { get; private set; }
        [DataMember]
        public string AddressStreet { get; private set; }
        [DataMember]
        public string AddressPCTown { get; private set; }
        [DataMember]
        public string Nation { get; private set; }
        [DataMember]
        public string Phone { get; private set; }
        [DataMember]
        public string Fax { get; private set; }
        [DataMember]
        public string EMailAddress { get; private set; }
        [DataMember]
        public string MobilePhone { get; private set; }
        [DataMember]
        public string WebURL { get; private set; }
    }
}
