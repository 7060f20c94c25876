// Stands in for the maker's server (library and cloud service), which can't be had here.
using System;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

namespace Rvolution.Server
{
    /// <summary>
    /// Usage: dotnet run --project stubs/Server -- [--https-port 443] [--http-port 8080] [--cert file.pem] [--address 127.0.0.1]
    /// Serves until stopped (Ctrl+C or SIGTERM).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var httpsPort = 443;
            var httpPort = 8080;
            var certificateFile = StandInServer.DefaultCertificateFile;
            var address = IPAddress.Loopback;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--https-port")
                    httpsPort = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                else if (args[i] == "--http-port")
                    httpPort = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                else if (args[i] == "--cert")
                    certificateFile = args[i + 1];
                else if (args[i] == "--address")
                    address = IPAddress.Parse(args[i + 1]);
                else
                {
                    Console.Error.WriteLine("usage: [--https-port 443] [--http-port 8080] [--cert file.pem] [--address 127.0.0.1]");
                    return 2;
                }
            }

            using var server = StandInServer.Start(State.Load(), httpsPort, httpPort, certificateFile, address);
            Console.WriteLine($"[server] https://{address}:{httpsPort}/api/1.2/ and http://{address}:{httpPort}/api/1.2/");
            Console.WriteLine($"[server] certificate written to {certificateFile}: start the client with SSL_CERT_FILE={certificateFile}");
            Console.WriteLine($"[server] internet check: http_proxy=http://{address}:{httpPort} no_proxy={address},localhost");
            using var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            // The web host takes SIGTERM for itself and waits for this method to end.
            using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, e => stop.Set());
            stop.Wait();
            return 0;
        }
    }
}
