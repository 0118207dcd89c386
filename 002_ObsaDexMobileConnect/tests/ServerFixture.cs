/*
 * Starts a live HTTPS server for integration tests and tears it down again. The constructor picks
 * a free loopback port, makes a self-signed certificate in the temp folder, binds it to that port
 * with external tools and starts the server with retries. It then registers a pairing identifier
 * and builds an HttpClient aimed at the server. SignedRequest stamps requests with that identifier
 * and the current time. Dispose undoes each step and deletes the files named after AppId that the
 * server leaves in DataFolder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using ObsaDex.MobileConnect.HttpServer;

namespace ObsaDex.MobileConnect.Tests
{
    /// <summary>
    /// One HttpConnectServer over HTTPS on a free port, with a certificate bound to that port by
    /// Mono's makecert and httpcfg, and one pairing identifier.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// Unique per fixture, so the certificate files and the server's data and log files never
        /// clash between runs.
        /// </summary>
        public readonly string AppId = "Tests" + Guid.NewGuid().ToString("N");
        public readonly string Identifier = Guid.NewGuid().ToString();
        public readonly int Port;
        public readonly HttpConnectServer Server;
        public readonly HttpClient Client;
        private readonly string _certificate;

        public ServerFixture()
        {
            // Binding to port 0 makes the OS pick a free port. It is released at once so the
            // server can take it, though another process could grab it in between.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            _certificate = Path.Combine(Path.GetTempPath(), AppId);
            Run("makecert", $"-r -n CN=localhost -sv {_certificate}.pvk {_certificate}.cer");
            Run("httpcfg", $"-add -port {Port} -cert {_certificate}.cer -pvk {_certificate}.pvk");

            // Mono's WCF now and then loses the first accept of a cold process
            // (NullReferenceException in HttpSelfHostServer.BeginAcceptChannel); a second start works.
            for (var attempt = 1; ; attempt++)
            {
                // A fresh instance is built on each attempt. The filter lets the third failure
                // propagate.
                Server = new HttpConnectServer(AppId, "Tests", "public key", 1024);
                try
                {
                    Server.Listen(Port);
                    break;
                }
                catch (AggregateException e) when (attempt < 3 && e.InnerException is NullReferenceException)
                {
                    Server.Dispose();
                }
            }

            GlobalDependencyResolver.Instance.Resolve<IIdentifierRepository>().Add(Identifier);
            // Accepts any certificate, because makecert -r produced a self-signed one that no
            // chain would validate.
            var handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) => true };
            // The trailing slash makes relative routes resolve under /solvofen/. Without it, the
            // last segment would be replaced.
            Client = new HttpClient(handler) { BaseAddress = new Uri($"https://127.0.0.1:{Port}/solvofen/") };
        }

        public string DataFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"ObsaDex\SOLVOFENConnect");

        public HttpRequestMessage SignedRequest(HttpMethod method, string route)
        {
            var request = new HttpRequestMessage(method, route);
            request.Headers.Add("Signature", Identifier);
            // Unix time in whole seconds, taken when the request is built, not when it is sent.
            request.Headers.Add("Timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
            return request;
        }

        public void Dispose()
        {
            Client.Dispose();
            Server.Dispose();
            // Removes the port binding only after the server has stopped.
            Run("httpcfg", $"-del -port {Port}");
            File.Delete(_certificate + ".cer");
            File.Delete(_certificate + ".pvk");
            File.Delete(Path.Combine(DataFolder, $"SOLVOFENConnect_{AppId}"));
            File.Delete(Path.Combine(DataFolder, $"SOLVOFENConnect_{AppId}.log"));
        }

        private static void Run(string program, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Draining stdout before WaitForExit keeps a full output pipe from blocking the
                // child and deadlocking the wait.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException($"{program} {arguments} exited with {process.ExitCode}");
                }
            }
        }
    }
}
