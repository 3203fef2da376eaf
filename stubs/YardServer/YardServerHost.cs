// Part of the yard server stand-in: builds the web host answering at the addresses the PPS and BELRAVEL clients use.
using System;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using YardServer.Belravel;
using YardServer.Pps;
using YardServer.SignalR;
using YardServer.Soap;
using PpsContract = BRATEDOR.PPS.ServiceContract.Operation.IMobileClientContract;
using BelravelContract = BRATEDOR.BELRAVEL.ServiceContract.Operation.IMobileClientContract;

namespace YardServer
{
    /// <summary>
    /// The web host: SOAP at /obreRia-PPS/mobile and /obreRia-BELRAVEL/mobile, SignalR 2 (hub
    /// NotificationHub) at /obreRia-PPS/signalr and /obreRia-BELRAVEL/signalr. The PPS hub only takes
    /// connections; the BELRAVEL service sends its events through its hub.
    /// </summary>
    public static class YardServerHost
    {
        public static WebApplication Build(YardServerOptions options)
        {
            var data = YardData.Load(options.DataFile);

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, options.Port));

            builder.Services.AddSingleton(data);
            var app = builder.Build();
            var belravelHub = new SignalRHub();

            var pps = new SoapDispatcher<PpsContract>(new PpsMobileClientService(data.Pps, options.SessionTimeout));
            var belravel = new SoapDispatcher<BelravelContract>(new BelravelMobileClientService(data.Belravel, options.SessionTimeout, new HubServerNotifications(belravelHub)));
            app.MapPost("/obreRia-PPS/mobile", pps.HandleAsync);
            app.MapPost("/obreRia-BELRAVEL/mobile", belravel.HandleAsync);
            app.MapSignalR2("/obreRia-PPS/signalr", new SignalRHub());
            app.MapSignalR2("/obreRia-BELRAVEL/signalr", belravelHub);

            app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine($"YardServer listening on {GetAddress(app)}"));
            return app;
        }

        /// <summary>The address it listens on, e.g. http://127.0.0.1:5000 (with the port given 0, the one it got).</summary>
        public static string GetAddress(WebApplication app)
            => app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
    }

    public sealed class YardServerOptions
    {
        public const string Usage = "usage: YardServer <port> <data.json> [--session-timeout <seconds>]";

        public int Port { get; set; }
        public string DataFile { get; set; }
        public TimeSpan SessionTimeout { get; set; } = TimeSpan.FromMinutes(30);

        public static YardServerOptions Parse(string[] args)
        {
            var options = new YardServerOptions();
            if (args.Length < 2 || !int.TryParse(args[0], out var port) || port < 0 || port > 65535)
                throw new ArgumentException(Usage);
            options.Port = port;
            options.DataFile = args[1];
            for (var i = 2; i < args.Length; i++)
            {
                if (args[i] == "--session-timeout" && i + 1 < args.Length && int.TryParse(args[i + 1], out var seconds) && seconds > 0)
                    options.SessionTimeout = TimeSpan.FromSeconds(seconds);
                else
                    throw new ArgumentException(Usage);
                i++;
            }
            return options;
        }
    }
}
