// Part of the yard server stand-in: the HTTP side of the ASP.NET SignalR 2 protocol as the Microsoft.AspNet.SignalR.Client 2.4.2 client speaks it.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace YardServer.SignalR
{
    /// <summary>
    /// Serves one hub under a base path (the client's url + "signalr/"): negotiate, connect,
    /// reconnect and poll for the serverSentEvents and longPolling transports, start, send,
    /// ping and abort. WebSockets are not offered (TryWebSockets false), so the client's
    /// automatic transport starts with server sent events and falls back to long polling.
    /// The connection token is the connection id, so a client also reconnects after a restart.
    /// </summary>
    public static class SignalRServer
    {
        private static readonly TimeSpan KeepAlive = TimeSpan.FromSeconds(10);
        private static readonly TimeSpan ConnectionTimeout = TimeSpan.FromSeconds(110);

        public static void MapSignalR2(this IEndpointRouteBuilder app, string basePath, SignalRHub hub)
        {
            basePath = basePath.TrimEnd('/');
            app.Map(basePath + "/{action}", context => HandleAsync(context, hub, basePath));
        }

        private static async Task HandleAsync(HttpContext context, SignalRHub hub, string basePath)
        {
            var request = context.Request;
            string action = (string)request.RouteValues["action"];
            string transport = request.Query["transport"];
            string connectionId = request.Query["connectionToken"];

            if (action == "negotiate")
            {
                string unknownHub = HubNames(request.Query["connectionData"])
                    .FirstOrDefault(name => !string.Equals(name, hub.Name, StringComparison.OrdinalIgnoreCase));
                if (unknownHub != null)
                {
                    context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                    await context.Response.WriteAsync($"'{unknownHub}' Hub could not be resolved.");
                    return;
                }
                string id = Guid.NewGuid().ToString();
                string protocol = request.Query["clientProtocol"];
                await WriteJsonAsync(context, JsonSerializer.Serialize(new
                {
                    Url = request.PathBase + basePath,
                    ConnectionToken = id,
                    ConnectionId = id,
                    KeepAliveTimeout = 2 * KeepAlive.TotalSeconds,
                    DisconnectTimeout = SignalRHub.DisconnectTimeout.TotalSeconds,
                    ConnectionTimeout = ConnectionTimeout.TotalSeconds,
                    TryWebSockets = false,
                    ProtocolVersion = string.IsNullOrEmpty(protocol) ? "1.5" : protocol,
                    TransportConnectTimeout = 5.0,
                    LongPollDelay = 0.0,
                }));
                return;
            }
            if (action == "ping")
            {
                await WriteJsonAsync(context, "{\"Response\":\"pong\"}");
                return;
            }
            if (string.IsNullOrEmpty(connectionId))
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }

            switch (action)
            {
                case "connect":
                case "reconnect":
                case "poll":
                    var connection = hub.GetOrAdd(connectionId);
                    if (transport == "serverSentEvents")
                        await StreamEventsAsync(context, connection, action == "connect");
                    else if (transport == "longPolling")
                        await PollAsync(context, connection, action == "connect");
                    else
                        context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    break;
                case "start":
                    hub.GetOrAdd(connectionId).Touch();
                    await WriteJsonAsync(context, "{\"Response\":\"started\"}");
                    break;
                case "send":
                    hub.GetOrAdd(connectionId).Touch();
                    // The client posts "data=..." url encoded but without a form content type.
                    string body = await new StreamReader(request.Body).ReadToEndAsync();
                    await WriteJsonAsync(context, Invoke(hub, connectionId, QueryHelpers.ParseQuery(body)["data"]));
                    break;
                case "abort":
                    hub.Remove(connectionId);
                    break;
                default:
                    context.Response.StatusCode = StatusCodes.Status404NotFound;
                    break;
            }
        }

        /// <summary>
        /// Server sent events: "initialized", the init message {"S":1} on connect, then each batch
        /// of invocations as it comes and a keep alive {} when nothing came for a while. The stream
        /// stays open until the client goes, aborts, or opens another receiving request.
        /// </summary>
        private static async Task StreamEventsAsync(HttpContext context, SignalRConnection connection, bool initialize)
        {
            context.Response.ContentType = "text/event-stream";
            context.Response.Headers.CacheControl = "no-cache";
            var requestToken = connection.BeginRequest(context.RequestAborted, ServerStopping(context));
            try
            {
                await WriteEventAsync(context, "initialized");
                if (initialize)
                    await WriteEventAsync(context, connection.TakeMessage(true, ",\"S\":1"));
                while (true)
                {
                    string message = connection.TakeMessage();
                    if (message != null)
                        await WriteEventAsync(context, message);
                    else if (!await connection.WaitAsync(KeepAlive, requestToken))
                        await WriteEventAsync(context, "{}");
                }
            }
            catch (OperationCanceledException)
            { }
            catch (IOException)
            { }
            finally
            {
                connection.EndRequest(requestToken);
            }
        }

        /// <summary>
        /// Long polling: connect answers the init message at once; a poll (or reconnect) answers
        /// as soon as invocations wait, else an empty message after the connection timeout. A poll
        /// of an aborted connection answers "D":1 (disconnected).
        /// </summary>
        private static async Task PollAsync(HttpContext context, SignalRConnection connection, bool initialize)
        {
            var requestToken = connection.BeginRequest(context.RequestAborted, ServerStopping(context));
            string message;
            try
            {
                message = initialize
                    ? connection.TakeMessage(true, ",\"S\":1")
                    : connection.TakeMessage() ??
                      (await connection.WaitAsync(ConnectionTimeout, requestToken) ? connection.TakeMessage() : null) ??
                      connection.TakeMessage(true);
            }
            catch (OperationCanceledException)
            {
                message = connection.TakeMessage(true, connection.IsRemoved ? ",\"D\":1" : "");
            }
            finally
            {
                connection.EndRequest(requestToken);
            }
            if (!context.RequestAborted.IsCancellationRequested)
                await WriteJsonAsync(context, message);
        }

        /// <summary>A hub method call {"H","M","A","I"} answered as {"I","R"} or {"I","E"}.</summary>
        private static string Invoke(SignalRHub hub, string connectionId, string data)
        {
            using (var document = JsonDocument.Parse(data))
            {
                var invocation = document.RootElement;
                string id = invocation.GetProperty("I").ToString();
                string method = invocation.GetProperty("M").GetString();
                string hubName = invocation.GetProperty("H").GetString();
                try
                {
                    if (!string.Equals(hubName, hub.Name, StringComparison.OrdinalIgnoreCase))
                        throw new InvalidOperationException($"'{hubName}' Hub could not be resolved.");
                    if (hub.Invoke == null)
                        throw new InvalidOperationException($"'{method}' method could not be resolved.");
                    var args = invocation.TryGetProperty("A", out var a)
                        ? a.EnumerateArray().Select(e => e.Clone()).ToArray()
                        : new JsonElement[0];
                    object result = hub.Invoke(connectionId, method, args);
                    return result == null
                        ? JsonSerializer.Serialize(new { I = id })
                        : JsonSerializer.Serialize(new { I = id, R = result });
                }
                catch (Exception ex)
                {
                    return JsonSerializer.Serialize(new { I = id, E = ex.Message });
                }
            }
        }

        private static string[] HubNames(string connectionData)
        {
            if (string.IsNullOrEmpty(connectionData))
                return new string[0];
            using (var document = JsonDocument.Parse(connectionData))
            {
                return document.RootElement.EnumerateArray()
                    .Select(h => (h.TryGetProperty("Name", out var n) || h.TryGetProperty("name", out n)) ? n.GetString() : null)
                    .ToArray();
            }
        }

        /// <summary>Open streams and polls end when the server stops, so it need not wait for them.</summary>
        private static CancellationToken ServerStopping(HttpContext context) =>
            context.RequestServices.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping;

        private static async Task WriteEventAsync(HttpContext context, string data)
        {
            await context.Response.WriteAsync("data: " + data + "\n\n");
            await context.Response.Body.FlushAsync();
        }

        private static Task WriteJsonAsync(HttpContext context, string json)
        {
            context.Response.ContentType = "application/json; charset=UTF-8";
            return context.Response.WriteAsync(json);
        }
    }
}
