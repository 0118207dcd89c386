/*
 * Server contract the host application drives: listen on a port, close, read connection data and
 * the certificate key, change the advertised name and image limit, and subscribe to transfer, scan
 * and error events.
 */
using System;

namespace ObsaDex.MobileConnect.HttpServer
{
    public interface IConnectServer : IDisposable
    {
        string CertificatePublicKey { get; }
        void Listen(int port);
        void Close();
        string GetConnectionData();
        void SetFriendlyName(string friendlyName);
        void SetMaxImageDimension(int maxDimension);
        event EventHandler<FileCompleteEventArgs> FileComplete;
        event EventHandler<TransferProgressEventArgs> Progress;
        event EventHandler<FileCanceledEventArgs> FileCanceled;
        event EventHandler CodeScanned;
        event EventHandler<ServerErrorEventArgs> ServerError;
        event EventHandler<TransferStartedEventArgs> TransferStarted;
        event EventHandler<TransferFaultedEventArgs> TransferFaulted;
    }
}
