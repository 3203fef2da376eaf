// Part of the yard server stand-in: the sessions it has given out, each ending after a time without calls.
using System;
using System.Collections.Generic;

namespace YardServer
{
    /// <summary>
    /// Session tokens handed out at login. A token is valid while it is one this server gave and its
    /// session has not run out; each use with a valid token starts the timeout again.
    /// </summary>
    public sealed class SessionStore<TToken> where TToken : class
    {
        private readonly Dictionary<string, (TToken Token, DateTime Expires)> _sessions = new Dictionary<string, (TToken, DateTime)>();
        private readonly Func<TToken, string> _getSessionId;
        private readonly TimeSpan _timeout;

        public SessionStore(Func<TToken, string> getSessionId, TimeSpan timeout)
        {
            _getSessionId = getSessionId;
            _timeout = timeout;
        }

        public TToken Add(TToken token)
        {
            _sessions[_getSessionId(token)] = (token, DateTime.UtcNow + _timeout);
            return token;
        }

        public bool KeepAlive(TToken token)
        {
            var sessionId = token == null ? null : _getSessionId(token);
            if (sessionId == null || !_sessions.TryGetValue(sessionId, out var session) || !session.Token.Equals(token))
                return false;
            if (session.Expires < DateTime.UtcNow)
            {
                _sessions.Remove(sessionId);
                return false;
            }
            _sessions[sessionId] = (session.Token, DateTime.UtcNow + _timeout);
            return true;
        }

        /// <summary>For the calls that need a session: a fault when the token is not valid (anymore).</summary>
        public void Validate(TToken token)
        {
            if (!KeepAlive(token))
                throw new InvalidOperationException("SessionTokenFaultV1: the session token is not valid anymore.");
        }
    }
}
