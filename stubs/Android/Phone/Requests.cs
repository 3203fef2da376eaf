// Part of the phone stand-in: counts the app's HTTP requests in flight, so that a screen is printed only once the server has answered.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;

namespace lanbeVia.Phone
{
    /// <summary>Long-lived SignalR requests (connect, poll) are not counted.</summary>
    class Requests : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int _inFlight;

        public static int InFlight => Volatile.Read(ref _inFlight);

        public static void Watch() => DiagnosticListener.AllListeners.Subscribe(new Requests());

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            var request = value.Value?.GetType().GetProperty("Request")?.GetValue(value.Value) as HttpRequestMessage;
            if (request == null || request.RequestUri.AbsolutePath.Contains("/signalr/connect") || request.RequestUri.AbsolutePath.Contains("/signalr/poll"))
                return;
            if (value.Key.EndsWith(".Start")) Interlocked.Increment(ref _inFlight);
            else if (value.Key.EndsWith(".Stop")) Interlocked.Decrement(ref _inFlight);
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
