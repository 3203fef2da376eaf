/*
 * Session token built from a BenutzerV1. Equals compares UserName, Password and SessionId, while
 * GetHashCode uses SessionId alone; this stays consistent because equal tokens share a SessionId.
 */
namespace BRATEDOR.PPS.ServiceContract.Data
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public sealed class SessionTokenV1
    {
        /// <summary>
        /// A null benutzer throws NullReferenceException. Each call draws a fresh Guid, so two
        /// tokens built for the same user differ in SessionId and are not Equal.
        /// </summary>
        public SessionTokenV1(BenutzerV1 benutzer)
        {
            this.UserName = benutzer.Nachname;
            this.Password = string.Empty;
            this.SessionId = Guid.NewGuid().ToString();
            this.LagerId = benutzer.ID_Lager;
        }

        [DataMember]
        public string UserName { get; private set; }

        [DataMember]
        public string Password { get; private set; }

        [DataMember]
        public string SessionId { get; private set; }

        [DataMember]
        public int LagerId { get; private set; }

        /// <summary>
        /// Has no DataMember, so Timeout is not sent and reads as DateTime.MinValue after
        /// deserialization; Equals also ignores it and LagerId.
        /// </summary>
        public DateTime Timeout { get; set; }

        public override bool Equals(object obj)
        {
            var token = obj as SessionTokenV1;
            if (token == null)
            {
                return false;
            }

            return this.UserName == token.UserName && this.Password == token.Password && this.SessionId == token.SessionId;
        }

        public override int GetHashCode()
        {
            return this.SessionId.GetHashCode();
        }
    }
}
