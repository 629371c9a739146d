// Stands in for the document gateway server: starts GatewayServer on 127.0.0.1 (see GatewayServer.cs).
using System;
using System.IO;
using System.Threading;

namespace dk.zenlalin.gateway.stub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GATEWAY_PORT") ?? "5080";
            string prefix = "http://127.0.0.1:" + port + "/";
            var server = new GatewayServer(prefix, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "networks.json"));
            server.Start();
            Console.WriteLine("Gateway stand-in listening on " + prefix + " (Ctrl+C stops it)");

            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
            stopped.WaitOne();
            server.Stop();
        }
    }
}
