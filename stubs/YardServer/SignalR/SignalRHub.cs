// Part of the yard server stand-in: one hub of the ASP.NET SignalR 2 server, its connections and the messages waiting for them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace YardServer.SignalR
{
    /// <summary>
    /// A hub that clients reach through <see cref="SignalRServer.MapSignalR2"/>. Broadcast sends a
    /// client method call to every connection; Invoke, when set, answers the hub methods clients call.
    /// </summary>
    public class SignalRHub
    {
        public SignalRHub(string name = "NotificationHub")
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>Answers a hub method call: (connectionId, method, arguments) to the result (null for none).</summary>
        public Func<string, string, JsonElement[], object> Invoke { get; set; }

        /// <summary>The connections started and not aborted or gone (no request for the disconnect timeout).</summary>
        public IReadOnlyCollection<string> ConnectionIds
        {
            get
            {
                RemoveGoneConnections();
                return _connections.Keys.ToList();
            }
        }

        /// <summary>Calls the client method (proxy.On name) with the arguments on every connection of the hub.</summary>
        public void Broadcast(string method, params object[] args)
        {
            string invocation = JsonSerializer.Serialize(new { H = Name, M = method, A = args ?? new object[0] });
            RemoveGoneConnections();
            foreach (var connection in _connections.Values)
                connection.Enqueue(invocation);
        }

        internal static readonly TimeSpan DisconnectTimeout = TimeSpan.FromSeconds(30);

        internal SignalRConnection GetOrAdd(string connectionId)
        {
            return _connections.GetOrAdd(connectionId, id => new SignalRConnection(id));
        }

        internal void Remove(string connectionId)
        {
            if (_connections.TryRemove(connectionId, out var connection))
            {
                connection.IsRemoved = true;
                connection.EndRequest();
            }
        }

        /// <summary>A connection without a running request for longer than the disconnect timeout is gone.</summary>
        private void RemoveGoneConnections()
        {
            foreach (var connection in _connections.Values.Where(c => c.IsGone(DisconnectTimeout)).ToList())
                Remove(connection.Id);
        }

        private readonly ConcurrentDictionary<string, SignalRConnection> _connections =
            new ConcurrentDictionary<string, SignalRConnection>();
    }

    /// <summary>
    /// One client connection: the invocations not yet delivered, the message id ("C") last handed
    /// out, and the one receiving request (SSE stream or long poll) that is running for it.
    /// </summary>
    internal class SignalRConnection
    {
        public SignalRConnection(string id)
        {
            Id = id;
        }

        public string Id { get; }

        /// <summary>Set once the connection is aborted or gone; a request still running for it ends.</summary>
        public bool IsRemoved { get; set; }

        public void Enqueue(string invocation)
        {
            lock (_lock)
            {
                _pending.Add(invocation);
                _signal.TrySetResult(true);
            }
        }

        /// <summary>
        /// Takes the waiting invocations as one message {"C":id,"M":[...]} with the extra members
        /// given (e.g. "S":1); null when none wait and an empty message is not asked for.
        /// </summary>
        public string TakeMessage(bool evenIfEmpty = false, string extraMembers = "")
        {
            lock (_lock)
            {
                if (_pending.Count == 0 && !evenIfEmpty)
                    return null;
                if (_pending.Count > 0)
                    _messageId++;
                string message = "{\"C\":\"" + _messageId + "\"" + extraMembers +
                                 ",\"M\":[" + string.Join(",", _pending) + "]}";
                _pending.Clear();
                _signal = NewSignal();
                return message;
            }
        }

        /// <summary>Waits until an invocation is queued or the time is up; false when nothing came.</summary>
        public async Task<bool> WaitAsync(TimeSpan timeout, CancellationToken token)
        {
            Task signal;
            lock (_lock)
            {
                if (_pending.Count > 0)
                    return true;
                signal = _signal.Task;
            }
            using (var delay = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                var completed = await Task.WhenAny(signal, Task.Delay(timeout, delay.Token));
                delay.Cancel();
                token.ThrowIfCancellationRequested();
                return completed == signal;
            }
        }

        /// <summary>Starts a receiving request, ended by the tokens given; the one running before it (if any) is ended.</summary>
        public CancellationToken BeginRequest(CancellationToken requestAborted, CancellationToken serverStopping)
        {
            lock (_lock)
            {
                _request?.Cancel();
                _request = CancellationTokenSource.CreateLinkedTokenSource(requestAborted, serverStopping);
                _lastSeen = DateTime.UtcNow;
                return _request.Token;
            }
        }

        public void EndRequest(CancellationToken request = default)
        {
            lock (_lock)
            {
                if (_request == null || (request.CanBeCanceled && _request.Token != request))
                    return;
                _request.Cancel();
                _request = null;
                _lastSeen = DateTime.UtcNow;
            }
        }

        public void Touch()
        {
            lock (_lock)
                _lastSeen = DateTime.UtcNow;
        }

        public bool IsGone(TimeSpan disconnectTimeout)
        {
            lock (_lock)
                return _request == null && DateTime.UtcNow - _lastSeen > disconnectTimeout;
        }

        private static TaskCompletionSource<bool> NewSignal() =>
            new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        private readonly object _lock = new object();
        private readonly List<string> _pending = new List<string>();
        private TaskCompletionSource<bool> _signal = NewSignal();
        private CancellationTokenSource _request;
        private DateTime _lastSeen = DateTime.UtcNow;
        private long _messageId;
    }
}
