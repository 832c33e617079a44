using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using Xamarin.Forms.Platform.Android;

namespace Apps.Tests.MobileBanking
{
    /// <summary>Runs MobileBanking from its MainActivity with piped commands against the server stand-in on loopback.</summary>
    public static class MobileBankingRun
    {
        const string Key = "test-client-key";
        static readonly Dictionary<int, string> servers = new();

        /// <summary>Alice signs in on a new device, answering the security question she is asked.</summary>
        public const string Alice = "OK\ntype 1 alice\ntype 3 Sunrise#2024\ntap 7\ntype 1 {answer}\ntap 3\n";

        /// <summary>What the servers printed: the codes, temporary passwords and User IDs they deliver.</summary>
        public static readonly System.Text.StringBuilder Printed = new();

        /// <summary>The server stand-in, its sessions lasting the seed's time, or session seconds when given (none answering when negative).</summary>
        static string Server(int session)
        {
            if (session < 0) return "http://127.0.0.1:9";
            if (servers.TryGetValue(session, out var uri)) return uri;
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            var dll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/HomeBankingServer/bin/Debug/net10.0/HomeBankingServer.dll"));
            var info = new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{port}") { RedirectStandardOutput = true, RedirectStandardInput = true };
            info.Environment["HOMEBANKING_CLIENT_KEY"] = Key;
            info.Environment["XDG_DATA_HOME"] = Directory.CreateTempSubdirectory().FullName; // where it keeps its state: fresh
            if (session > 0)
            {
                var seed = Path.GetTempFileName();
                File.WriteAllText(seed, File.ReadAllText(Path.Combine(Path.GetDirectoryName(dll), "seed.json")).Replace("\"SessionSeconds\": 600", $"\"SessionSeconds\": {session}"));
                info.Environment["HOMEBANKING_SEED"] = seed;
            }
            var server = Process.Start(info);
            server.OutputDataReceived += (s, e) => { lock (Printed) Printed.AppendLine(e.Data); };
            server.BeginOutputReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
            for (var up = false; !up; Thread.Sleep(100))
                try { new TcpClient("127.0.0.1", port).Dispose(); up = true; } catch (SocketException) { if (server.HasExited) throw; }
            return servers[session] = $"http://127.0.0.1:{port}";
        }

        /// <summary>
        /// Runs the commands (one a line) on app data folder data (a fresh one if null) and returns the screen;
        /// "{totp}" is filled when read with the authenticator code of the last key shown, else bob's, "{answer}" with alice's answer to the last question shown, "{sent}" with the last code or temporary password a server delivered; "wait N" waits N seconds; step runs before each line is read.
        /// </summary>
        public static string Run(string commands, string data = null, int session = 0, Action step = null)
        {
            var names = new[] { "XDG_DATA_HOME", "HOMEBANKING_API_URI", "HOMEBANKING_TOKEN_URI", "HOMEBANKING_CLIENT_KEY" };
            var before = names.Select(Environment.GetEnvironmentVariable).ToArray();
            var fresh = data == null;
            data ??= Directory.CreateTempSubdirectory().FullName;
            var values = new[] { data, Server(session) + "/api/v1", Server(session), Key };
            var screen = new StringWriter();
            try
            {
                for (var i = 0; i < names.Length; i++) Environment.SetEnvironmentVariable(names[i], values[i]);
                Launcher.Run(typeof(global::MobileBanking.Droid.MainActivity).Assembly, new Script(commands, screen, step), screen);
            }
            finally
            {
                for (var i = 0; i < names.Length; i++) Environment.SetEnvironmentVariable(names[i], before[i]);
                if (fresh) Directory.Delete(data, true);
            }
            return screen.ToString();
        }

        class Script(string commands, StringWriter screen, Action step) : TextReader
        {
            readonly Queue<string> lines = new(commands.Split('\n'));

            public override string ReadLine()
            {
                step?.Invoke();
                if (lines.Count > 0 && lines.Peek().StartsWith("wait ")) Thread.Sleep(int.Parse(lines.Dequeue()[5..]) * 1000);
                if (lines.Count == 0) return null;
                var line = lines.Dequeue();
                return (line.Contains("{sent}") ? line.Replace("{sent}", Sent()) : line).Replace("{totp}", Totp(Regex.Matches(screen.ToString(), "secret=(\\w+)").LastOrDefault()?.Groups[1].Value ?? "JBSWY3DPEHPK3PXP"))
                    .Replace("{answer}", Regex.Matches(screen.ToString(), "(pet|car|street)[^\\n]*\\?").LastOrDefault()?.Groups[1].Value switch { "pet" => "Rex", "car" => "Ford", _ => "Maple" });
            }
        }

        /// <summary>The last code or temporary password a server delivered.</summary>
        static string Sent()
        {
            Thread.Sleep(300);
            lock (Printed) return Regex.Matches(Printed.ToString(), "(?:code for \\w+: |password for \\w+ is )(\\S+)").LastOrDefault()?.Groups[1].Value;
        }

        static string Totp(string key)
        {
            var bits = string.Concat(key.Select(c => Convert.ToString("ABCDEFGHIJKLMNOPQRSTUVWXYZ234567".IndexOf(c), 2).PadLeft(5, '0')));
            var k = Enumerable.Range(0, bits.Length / 8).Select(i => Convert.ToByte(bits.Substring(i * 8, 8), 2)).ToArray();
            var h = new HMACSHA1(k).ComputeHash(BitConverter.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30).Reverse().ToArray());
            return ((BinaryPrimitives.ReadInt32BigEndian(h.AsSpan(h[^1] & 15)) & 0x7fffffff) % 1000000).ToString("D6");
        }
    }
}
