using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using YardServer;

namespace lanbeVia.Tests.Jobs
{
    /// <summary>The yard server stand-in on a free loopback port, with the data of a file under tests/lanbeVia.Tests/Jobs/Data.</summary>
    public sealed class Yard : IDisposable
    {
        private readonly WebApplication _app;

        /// <param name="sessionTimeout">how long a session lasts without calls (the server's --session-timeout); default 30 minutes</param>
        public Yard(string dataFile, TimeSpan? sessionTimeout = null)
        {
            var options = new YardServerOptions { Port = 0, DataFile = Path.Combine(AppContext.BaseDirectory, "Jobs", "Data", dataFile) };
            if (sessionTimeout != null) options.SessionTimeout = sessionTimeout.Value;
            _app = YardServerHost.Build(options);
            _app.StartAsync().GetAwaiter().GetResult();
            Port = new Uri(YardServerHost.GetAddress(_app)).Port;
        }

        public int Port { get; }

        /// <summary>The server's data, as the calls have changed it.</summary>
        public YardData Data => _app.Services.GetRequiredService<YardData>();

        public void Dispose() => _app.StopAsync().GetAwaiter().GetResult();
    }

    /// <summary>The phone stand-in (stubs/Android/Phone) in its own process, started as the README says, driven by its commands.</summary>
    public sealed class Phone : IDisposable
    {
        private readonly Process _process;

        /// <param name="preferences">the app's settings the phone starts with (AppSettings' keys)</param>
        public Phone(IDictionary<string, object> preferences, string manufacturer = "Generic", string model = "Phone")
        {
            PreferencesFile = Path.Combine(Path.GetTempPath(), "lanbeVia-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(PreferencesFile, JsonSerializer.Serialize(preferences));
            var start = new ProcessStartInfo("dotnet", "\"" + PhoneDll + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            start.Environment["LANBEVIA_PREFERENCES"] = PreferencesFile;
            start.Environment["LANBEVIA_DEVICE_MANUFACTURER"] = manufacturer;
            start.Environment["LANBEVIA_DEVICE_MODEL"] = model;
            _process = Process.Start(start);
            _process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (Errors) Errors.AppendLine(e.Data); };
            _process.BeginErrorReadLine();
            Screen = Read();
        }

        public string PreferencesFile { get; }

        /// <summary>What the phone printed last: the current page.</summary>
        public string Screen { get; private set; }

        public StringBuilder Errors { get; } = new StringBuilder();

        /// <summary>PPS1 on this machine's yard server, port as given.</summary>
        public static Dictionary<string, object> Pps1(int port) => new Dictionary<string, object>
        {
            ["firstStart"] = false, ["server_type"] = "PPS1", ["pps1_servername"] = "127.0.0.1", ["pps1_serverport"] = port,
        };

        /// <summary>BELRAVEL on this machine's yard server, port as given.</summary>
        public static Dictionary<string, object> Belravel(int port) => new Dictionary<string, object>
        {
            ["firstStart"] = false, ["server_type"] = "BELRAVEL", ["belravel_servername"] = "127.0.0.1", ["belravel_serverport"] = port,
        };

        /// <summary>Logs in through the login page; returns the page shown after it.</summary>
        public string LogIn(string user, string password)
        {
            Do("tap Log in");
            Do("type User " + user);
            return Do("type Password " + password);
        }

        /// <summary>Sends one command and returns the page the phone then shows.</summary>
        public string Do(string command)
        {
            _process.StandardInput.WriteLine(command);
            _process.StandardInput.Flush();
            return Screen = Read();
        }

        private string Read()
        {
            var text = new StringBuilder();
            var reading = Task.Run(() =>
            {
                string line;
                while ((line = _process.StandardOutput.ReadLine()) != null && line != "--")
                    text.AppendLine(line);
                return line != null;
            });
            if (!reading.Wait(TimeSpan.FromSeconds(60)) || !reading.Result)
                throw new InvalidOperationException("the phone stopped answering:\n" + text + Errors);
            return text.ToString();
        }

        private static string PhoneDll
        {
            get
            {
                // The test's own output folder, e.g. bin/Debug/net10.0/, below the phone's project.
                var testDir = new DirectoryInfo(AppContext.BaseDirectory);
                var root = testDir;
                while (!File.Exists(Path.Combine(root.FullName, "lanbeVia.sln"))) root = root.Parent;
                var output = Path.GetRelativePath(Path.Combine(root.FullName, "tests", "lanbeVia.Tests"), testDir.FullName);
                return Path.Combine(root.FullName, "stubs", "Android", "Phone", output, "Phone.dll");
            }
        }

        public void Dispose()
        {
            try
            {
                _process.StandardInput.WriteLine("quit");
                if (!_process.WaitForExit(5000)) _process.Kill(true);
            }
            catch (InvalidOperationException) { }
            File.Delete(PreferencesFile);
        }
    }
}
