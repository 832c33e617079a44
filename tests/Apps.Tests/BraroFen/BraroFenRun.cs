using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Plugin.Permissions;
using SQLite;
using Xamarin.Forms.Platform.Android;

namespace Apps.Tests.BraroFen
{
    /// <summary>Runs BraroFen from its MainActivity with piped commands against one server stand-in on loopback.</summary>
    public static class BraroFenRun
    {
        /// <summary>The app's data folder for this test process (the app opens its databases once per process).</summary>
        static readonly string Data = Directory.CreateTempSubdirectory().FullName;
        static readonly StringBuilder log = new();
        static string host;

        /// <summary>What the server printed so far: requests, and what it "sent" by SMS or email.</summary>
        public static string ServerLog { get { lock (log) return log.ToString(); } }

        /// <summary>Whether the server printed part, waiting up to 5 s for its output.</summary>
        public static bool Logged(string part)
        {
            for (int i = 0; i < 50 && !ServerLog.Contains(part); i++) Thread.Sleep(100);
            return ServerLog.Contains(part);
        }

        public static string Host()
        {
            if (host != null) return host;
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            var dll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/BraroFenServer/bin/Debug/net10.0/BraroFenServer.dll"));
            var info = new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{port}") { RedirectStandardOutput = true, RedirectStandardInput = true };
            info.Environment["XDG_DATA_HOME"] = Data; // the server keeps its state beside the app's: fresh
            var server = Process.Start(info);
            server.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            server.BeginOutputReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
            for (var up = false; !up; Thread.Sleep(100))
                try { new TcpClient("127.0.0.1", port).Dispose(); up = true; } catch (SocketException) { if (server.HasExited) throw; }
            return host = $"http://127.0.0.1:{port}/";
        }

        /// <summary>A setup storing serial as the chosen institution: the app starts at MainPage (LOGIN is tap 1).</summary>
        public static Action As(string serial) => () => global::BraroFen.App.CurrentClientDatabase.SaveCurrentClientDetails(
            new global::BraroFen.CurrentClientDet { CurrentClientSerial = serial, CurrentClientVersion = "x", CurrentClientLogo = "creditunionlogo.png" });

        /// <summary>Runs the commands (one a line) from a fresh install (no local data), the app pointed at host (the server if null); returns the screen.</summary>
        public static string Run(string commands, string server = null) => Run(new StringReader(commands), server);

        /// <summary>As above, the commands read as the app takes them; setup runs just before the start, with the app's data in place.</summary>
        public static string Run(TextReader commands, string server = null, Action setup = null)
        {
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync().Wait(); // popups left by an earlier run
            ((System.Collections.IDictionary)typeof(PermissionsImplementation).GetField("answers", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(PermissionsImplementation.Current)).Clear(); // a fresh install has been granted nothing
            foreach (var f in Directory.GetFiles(Data, "*.db3"))
                using (var db = new SQLiteConnection(f))
                    foreach (var t in db.QueryScalars<string>("select name from sqlite_master where type = 'table'")) db.Execute($"delete from \"{t}\"");
            var names = new[] { "XDG_DATA_HOME", "BRAROFEN_HOST" };
            var before = Array.ConvertAll(names, Environment.GetEnvironmentVariable);
            var screen = new StringWriter();
            try
            {
                Environment.SetEnvironmentVariable(names[0], Data);
                Environment.SetEnvironmentVariable(names[1], server ?? Host());
                setup?.Invoke();
                Launcher.Run(typeof(global::BraroFen.DroidNORLERA.MainActivity).Assembly, commands, screen);
            }
            finally
            {
                for (var i = 0; i < names.Length; i++) Environment.SetEnvironmentVariable(names[i], before[i]);
            }
            return screen.ToString();
        }
    }
}
