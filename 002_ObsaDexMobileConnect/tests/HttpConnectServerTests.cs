/*
 * Exercises the connect server over real HTTPS through a shared ServerFixture. The fixture
 * supplies the running server, a client, a paired identifier, the application ID, the port and the
 * data folder. Most tests build signed requests through the fixture, send them synchronously with
 * Send, and check the status, body, written files or raised events. Because all tests share one
 * server, each test detaches in finally the handlers it attached and deletes the files it wrote,
 * so later tests see neither.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ObsaDex.MobileConnect.HttpServer;
using Xunit;

namespace ObsaDex.MobileConnect.Tests
{
    /// <summary>
    /// Each route and the rules behind it, through the server over HTTPS at 127.0.0.1.
    /// </summary>
    public class HttpConnectServerTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _fixture;

        public HttpConnectServerTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void Version_AnswersWithoutSignature()
        {
            // This request carries no Signature or Timestamp headers, so the version route must
            // answer outside the auth filter.
            var response = _fixture.Client.GetAsync("version").Result;

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The JSON mirrors VersionProvider, whose current and minimum versions are both 1.
            Assert.Equal("{\"Current\":1,\"Minimum\":1}", response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void Info_ReportsTheChangedFriendlyName()
        {
            // The rename persists on the shared server; no other test in this class checks the
            // friendly name.
            _fixture.Server.SetFriendlyName("Renamed");

            var response = Send(_fixture.SignedRequest(HttpMethod.Get, "v1/info"));

            var body = response.Content.ReadAsStringAsync().Result;
            // The service ID file sits in the data folder under the application ID with no
            // extension, beside the .log file that RequestLogWriter appends to.
            var serviceId = File.ReadAllText(Path.Combine(_fixture.DataFolder, $"SOLVOFENConnect_{_fixture.AppId}"));
            Assert.Contains("\"FriendlyName\":\"Renamed\"", body);
            Assert.Contains($"\"ServiceId\":\"{serviceId}\"", body);
            Assert.Contains($"\"SupportedApplications\":[\"{_fixture.AppId}\"]", body);
            Assert.Contains("\"Platform\":\"win\"", body);
        }

        [Fact]
        public void Handshake_RaisesCodeScanned()
        {
            var scanned = 0;
            // The handler is removed in finally, so a failed assertion does not leave it counting
            // later handshakes.
            EventHandler handler = (sender, e) => scanned++;
            _fixture.Server.CodeScanned += handler;
            try
            {
                var request = _fixture.SignedRequest(HttpMethod.Post, "v1/handshake");
                request.Content = new StringContent(string.Empty);

                // 204 No Content is expected for a handshake with an empty body.
                Assert.Equal(HttpStatusCode.NoContent, Send(request).StatusCode);
            }
            finally
            {
                _fixture.Server.CodeScanned -= handler;
            }

            // Checked right after Send returns, so the event must already have been raised, and
            // exactly once.
            Assert.Equal(1, scanned);
        }

        [Fact]
        public void Upload_WritesTheFileUnderItsNameAndNumbersAClash()
        {
            // The GUID keeps this test's files apart from others in the temp folder; the space
            // makes escaping necessary.
            var name = "photo " + Guid.NewGuid().ToString("N");
            // (byte)i wraps every 256 values, so the 300000 bytes differ along the file and a
            // misplaced chunk would fail the byte comparison.
            var body = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();
            var started = new List<TransferStartedEventArgs>();
            var progress = new List<TransferProgressEventArgs>();
            var complete = new List<FileCompleteEventArgs>();
            EventHandler<TransferStartedEventArgs> onStarted = (sender, e) => started.Add(e);
            EventHandler<TransferProgressEventArgs> onProgress = (sender, e) => progress.Add(e);
            EventHandler<FileCompleteEventArgs> onComplete = (sender, e) => complete.Add(e);
            _fixture.Server.TransferStarted += onStarted;
            _fixture.Server.Progress += onProgress;
            _fixture.Server.FileComplete += onComplete;
            // The upload lands in the temp folder under its own name. A second upload with the
            // same name gets " (2)" before the extension instead of overwriting.
            var first = Path.Combine(Path.GetTempPath(), name + ".jpg");
            var second = Path.Combine(Path.GetTempPath(), name + " (2).jpg");
            try
            {
                // The name is sent percent-escaped. TransferStarted reports it unescaped, split
                // into FileName without the extension and FileExtension.
                Assert.Equal(HttpStatusCode.OK, Upload(Uri.EscapeDataString(name + ".jpg"), body).StatusCode);
                Assert.Equal(HttpStatusCode.OK, Upload(Uri.EscapeDataString(name + ".jpg"), body).StatusCode);

                Assert.Equal(name, started[0].FileName);
                Assert.Equal(".jpg", started[0].FileExtension);
                Assert.Equal(new[] { first, second }, complete.Select(e => e.FilePath));
                // Each completion carries the same transfer ID as its start event, in the same
                // order.
                Assert.Equal(started.Select(e => e.TransferId), complete.Select(e => e.TransferId));
                // The last report is written/TotalSize = 300000/300000 = 1.
                Assert.Equal(1f, progress.Last().Progress);
                Assert.Equal(body, File.ReadAllBytes(first));
                Assert.Equal(body, File.ReadAllBytes(second));
            }
            finally
            {
                _fixture.Server.TransferStarted -= onStarted;
                _fixture.Server.Progress -= onProgress;
                _fixture.Server.FileComplete -= onComplete;
                File.Delete(first);
                File.Delete(second);
            }
        }

        [Fact]
        public void Upload_OfARefusedType_Is415()
        {
            Assert.Equal(HttpStatusCode.UnsupportedMediaType, Upload("setup.exe", new byte[10]).StatusCode);
        }

        /// <summary>
        /// With null, no headers are sent; "unknown" was never added to the repository. "paired"
        /// uses the real identifier with a timestamp 600 seconds old, beyond CallSignature's
        /// 300-second window.
        /// </summary>
        [Theory]
        [InlineData(null, 0)]
        [InlineData("unknown", 0)]
        [InlineData("paired", -600)]
        public void Request_WithoutAValidSignature_Is401(string signature, int secondsFromNow)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "v1/info");
            if (signature != null)
            {
                request.Headers.Add("Signature", signature == "paired" ? _fixture.Identifier : signature);
                request.Headers.Add("Timestamp", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + secondsFromNow).ToString());
            }

            Assert.Equal(HttpStatusCode.Unauthorized, Send(request).StatusCode);
        }

        [Fact]
        public void BrokenUpload_RaisesFileCanceledAndLeavesNoFile()
        {
            var name = Guid.NewGuid().ToString("N") + ".png";
            var canceled = new ManualResetEventSlim();
            FileCanceledEventArgs canceledArgs = null;
            EventHandler<FileCanceledEventArgs> handler = (sender, e) =>
            {
                canceledArgs = e;
                canceled.Set();
            };
            _fixture.Server.FileCanceled += handler;
            try
            {
                // Raw TLS lets the test declare a Content-Length of 100000, send only 5000 body
                // bytes, and then close the connection.
                using (var tcp = new TcpClient("127.0.0.1", _fixture.Port))
                using (var tls = new SslStream(tcp.GetStream(), false, (sender, certificate, chain, errors) => true))
                {
                    tls.AuthenticateAsClient("localhost");
                    // Routes live under /solvofen, which the fixture client adds itself to its
                    // relative paths.
                    var head = "POST /solvofen/v1/files HTTP/1.1\r\nHost: 127.0.0.1\r\n" +
                               $"Signature: {_fixture.Identifier}\r\nTimestamp: {DateTimeOffset.UtcNow.ToUnixTimeSeconds()}\r\n" +
                               "Content-Type: application/octet-stream\r\n" +
                               $"Content-Disposition: attachment; filename={name}\r\nContent-Length: 100000\r\n\r\n";
                    tls.Write(Encoding.ASCII.GetBytes(head));
                    tls.Write(new byte[5000]);
                    tls.Flush();
                }

                // The server notices the closed connection asynchronously, so the test waits up to
                // 20 seconds for FileCanceled.
                Assert.True(canceled.Wait(TimeSpan.FromSeconds(20)));
            }
            finally
            {
                _fixture.Server.FileCanceled -= handler;
            }

            // The partial file was created in the temp folder under the attachment name.
            Assert.Equal(Path.Combine(Path.GetTempPath(), name), canceledArgs.FilePath);
            // The listener is told before the partial file is deleted.
            Assert.True(SpinWait.SpinUntil(() => !File.Exists(canceledArgs.FilePath), 5000));
        }

        [Fact]
        public void Listen_OnAPortInUse_RaisesServerError()
        {
            // Port 0 lets the OS choose a free port, which stays taken while the second server
            // tries to listen on it.
            var taken = new TcpListener(IPAddress.Any, 0);
            taken.Start();
            // The fixture's resolver is saved here and restored in finally, so the shared server
            // keeps resolving through it after the second server is built.
            var fixtureResolver = GlobalDependencyResolver.Instance;
            ServerErrorEventArgs error = null;
            try
            {
                using (var server = new HttpConnectServer(_fixture.AppId, "Second", "public key", 1024, false))
                {
                    server.ServerError += (sender, e) => error = e;
                    server.Listen(((IPEndPoint)taken.LocalEndpoint).Port);
                }
            }
            finally
            {
                GlobalDependencyResolver.Instance = fixtureResolver;
                taken.Stop();
            }

            // Listen does not throw: the bind failure arrives as a SocketException through
            // ServerError.
            Assert.IsType<SocketException>(error.Exception);
        }

        [Fact]
        public void RequestThroughTheLogFilter_IsWrittenToTheLogFile()
        {
            // The log entry may be written after the response returns, so the file is polled for
            // up to 10 seconds below.
            Send(_fixture.SignedRequest(HttpMethod.Get, "v1/info"));

            var log = Path.Combine(_fixture.DataFolder, $"SOLVOFENConnect_{_fixture.AppId}.log");
            // RequestLogFilterAttribute writes the method, the full URI and the status, and
            // HttpStatusCode.OK formats as "OK".
            var expected = $"GET https://127.0.0.1:{_fixture.Port}/solvofen/v1/info OK";
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!(File.Exists(log) && ReadShared(log).Contains(expected)) && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(100);
            }

            Assert.Contains(expected, ReadShared(log));
        }

        private HttpResponseMessage Send(HttpRequestMessage request)
        {
            // .Result blocks until the response arrives. An error status comes back as a response,
            // not as an exception.
            return _fixture.Client.SendAsync(request).Result;
        }

        private HttpResponseMessage Upload(string fileName, byte[] body)
        {
            var request = _fixture.SignedRequest(HttpMethod.Post, "v1/files");
            request.Content = new ByteArrayContent(body);
            request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            // The server takes the file name and extension from the Content-Disposition filename
            // only.
            request.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = fileName };
            return Send(request);
        }

        private static string ReadShared(string path)
        {
            // FileShare.ReadWrite lets the log be read while the server may still be appending to
            // it.
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
