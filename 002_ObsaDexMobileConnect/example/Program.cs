/*
 * Runs a connect server by hand. It reads a port and a certificate file from the command line and
 * passes the certificate's public key to the server. It registers a fresh identifier so that calls
 * signed with it pass the signature check, prints every server event, and listens until Enter is
 * pressed.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using ObsaDex.MobileConnect.HttpServer;

namespace ObsaDex.MobileConnect.Example
{
    /// <summary>
    /// Does the host app's part: starts the server on the port given, with the certificate bound
    /// to that port, and prints what a pairing code would carry and every event.
    /// Usage: MobileConnect.Example.exe PORT CERTIFICATE.cer
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // Both arguments are required: a missing or non-numeric port throws before the server
            // is built.
            var port = int.Parse(args[0]);
            var certificatePublicKey = new X509Certificate(args[1]).GetPublicKeyString();
            using (var server = new HttpConnectServer("Example", Environment.MachineName, certificatePublicKey, 2048))
            {
                var identifier = Guid.NewGuid().ToString();
                // The identifier is added after the server is constructed, into the repository the
                // resolver holds at that point. CallSignature accepts a Signature header only when
                // this repository verifies it.
                GlobalDependencyResolver.Instance.Resolve<IIdentifierRepository>().Add(identifier);

                // The handlers are attached before Listen, so events raised once listening starts
                // are printed.
                server.CodeScanned += (sender, e) => Console.WriteLine("CodeScanned");
                server.TransferStarted += (sender, e) => Console.WriteLine($"TransferStarted {e.TransferId} {e.FileDirectoryPath} {e.FileName}{e.FileExtension}");
                server.Progress += (sender, e) => Console.WriteLine($"Progress {e.TransferId} {e.OutputPath} {e.Progress:P0}");
                server.FileComplete += (sender, e) => Console.WriteLine($"FileComplete {e.TransferId} {e.FilePath}");
                server.FileCanceled += (sender, e) => Console.WriteLine($"FileCanceled {e.TransferId} {e.FilePath}");
                server.TransferFaulted += (sender, e) => Console.WriteLine($"TransferFaulted {e.TransferId} {e.FilePath} {e.Exception.Message}");
                server.ServerError += (sender, e) => Console.WriteLine($"ServerError {e.Exception.Message}");

                // A port already in use does not throw here. It is reported through the
                // ServerError handler above.
                server.Listen(port);
                Console.WriteLine($"Connection data: {server.GetConnectionData()}");
                Console.WriteLine($"Identifier: {identifier}");
                Console.WriteLine("Press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
