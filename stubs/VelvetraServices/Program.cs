// Stand-in for the Velvetra services: starts the in-memory server on 127.0.0.1 (port: --port N, env VELVETRA_SERVICES_PORT, default 5080).
using System;
using System.Threading;

namespace VelvetraServices
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("VELVETRA_SERVICES_PORT");
            int i = Array.IndexOf(args, "--port");
            if (i >= 0 && i + 1 < args.Length)
                port = args[i + 1];

            using (var server = new ServicesServer { Log = Console.Out })
            {
                server.Start(string.IsNullOrEmpty(port) ? 5080 : int.Parse(port));
                Console.WriteLine("Velvetra services stand-in listening on " + server.BaseAddress);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
        }
    }
}
