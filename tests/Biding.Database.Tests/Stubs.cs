using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Biding.Database.Tests
{
    /// <summary>
    /// Starts the stand-ins of stubs/ on 127.0.0.1 once per run and points the library's settings
    /// at them. The library reads some settings once per process, so every test shares them.
    /// </summary>
    public static class Stubs
    {
        private static readonly string StubsDir = Path.GetFullPath(Path.Combine(SourceDir(), "../../stubs"));
        private static readonly List<Process> processes = new List<Process>();
        private static readonly Lazy<string> http = new Lazy<string>(StartHttp);
        private static readonly Lazy<string> smtp = new Lazy<string>(StartSmtp);
        private static readonly Lazy<string> ftp = new Lazy<string>(StartFtp);

        static Stubs()
        {
            AppDomain.CurrentDomain.ProcessExit += (_, _) => processes.ForEach(p => { try { p.Kill(true); } catch { } });
        }

        /// <summary>The partner API, tag servers and country list: answers from files written here.</summary>
        public static string HttpDataDir => http.Value;

        /// <summary>Every request the HTTP stand-in received, one JSON line each.</summary>
        public static string[] HttpRequests() =>
            File.Exists(Path.Combine(HttpDataDir, "requests.jsonl")) ? File.ReadAllLines(Path.Combine(HttpDataDir, "requests.jsonl")) : new string[0];

        /// <summary>The mails received by the SMTP stand-in land in MailDir/new.</summary>
        public static string MailDir => smtp.Value;

        /// <summary>The FTP stand-in's root; uploads land in FtpRoot/www.</summary>
        public static string FtpRoot => ftp.Value;

        public static int FtpPort { get; private set; }

        /// <summary>A static web server over a new folder, as a site's own server (for ads.txt).</summary>
        public static (string domain, string dir) SiteServer()
        {
            var dir = NewDir("site");
            int port = FreePort();
            Start("/usr/bin/python3", $"-m http.server --bind 127.0.0.1 {port} --directory {dir}", port);
            return ($"127.0.0.1:{port}", dir);
        }

        private static string StartHttp()
        {
            var dir = NewDir("http");
            int port = FreePort();
            Start("/usr/bin/python3", $"{StubsDir}/http_stub.py {port} {dir}", port);
            Environment.SetEnvironmentVariable("GARRAVO_API_URL", $"http://127.0.0.1:{port}/REST/");
            Environment.SetEnvironmentVariable("TAG_SERVERS_URL", $"http://127.0.0.1:{port}/");
            Environment.SetEnvironmentVariable("COUNTRIES_URL", $"http://127.0.0.1:{port}/rest/v2/all");
            return dir;
        }

        private static string StartSmtp()
        {
            var dir = NewDir("mail");
            int port = FreePort();
            Start("/bin/sh", $"{StubsDir}/smtp_stub.sh {port} {dir}", port);
            Environment.SetEnvironmentVariable("SMTP_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("SMTP_PORT", port.ToString());
            return dir;
        }

        private static string StartFtp()
        {
            var dir = NewDir("ftp");
            Directory.CreateDirectory(Path.Combine(dir, "www"));
            FtpPort = FreePort();
            Start("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {FtpPort} -w -d {dir} -u sellers -P sellers", FtpPort);
            // The host's FTPPublicSiteSettings instance, pointed at the stand-in.
            var settings = (Biding.Database.Tools.FTPPublicSiteSettings)TestDatabase.Provider.GetService(typeof(Biding.Database.Tools.FTPPublicSiteSettings));
            settings.Url = $"ftp://127.0.0.1:{FtpPort}";
            settings.Login = "sellers";
            settings.Password = "sellers";
            return dir;
        }

        private static string NewDir(string name)
        {
            var dir = Path.Combine(Path.GetTempPath(), "biding-stubs-" + Guid.NewGuid().ToString("N").Substring(0, 8), name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string SourceDir([System.Runtime.CompilerServices.CallerFilePath] string path = "") => Path.GetDirectoryName(path);

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Starts a stand-in and waits until its port answers.</summary>
        private static void Start(string program, string arguments, int port)
        {
            var process = Process.Start(new ProcessStartInfo(program, arguments) { RedirectStandardOutput = true, RedirectStandardError = true });
            processes.Add(process);
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using var client = new TcpClient();
                    client.Connect(IPAddress.Loopback, port);
                    return;
                }
                catch (SocketException)
                {
                    if (process.HasExited)
                    {
                        throw new Exception($"{program} {arguments} stopped: {process.StandardError.ReadToEnd()}");
                    }
                    Thread.Sleep(100);
                }
            }
            throw new Exception($"{program} {arguments} did not answer on port {port}");
        }
    }
}
