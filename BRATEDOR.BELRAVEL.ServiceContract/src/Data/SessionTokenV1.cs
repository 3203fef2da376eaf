/*
 * Identifies a user session as an immutable data contract and gives it value equality over user
 * id, user name and session id.
 */
using System;
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class SessionTokenV1
    {
        public SessionTokenV1(uint userId, string userName, string sessionId)
        {
            UserId = userId;
            UserName = userName;
            SessionId = sessionId;
        }

        [DataMember]
        public uint UserId { get; private set; }
        [DataMember]
        public string UserName { get; private set; }
        [DataMember]
        public string SessionId { get; private set; }

        #region IEquatable
        public override bool Equals(object obj)
        {
            var other = obj as SessionTokenV1;
            if(other == null)
            {
                return false;
            }
            return UserId == other.UserId
                && UserName == other.UserName
                && SessionId == other.SessionId;
        }

        public override int GetHashCode()
        {
            // Hashing SessionId alone stays consistent with Equals, because tokens equal on all
            // three members share a SessionId. A null SessionId hashes to 0, and tokens that
            // differ only in their user land in the same bucket.
            return SessionId?.GetHashCode() ?? 0;
        }
        #endregion
    }
}
