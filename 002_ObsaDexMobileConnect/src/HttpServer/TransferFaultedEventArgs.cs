using System;

namespace ObsaDex.MobileConnect.HttpServer
{
    /// <summary>
    /// The file for a transfer could not be created at FilePath.
    /// </summary>
    public class TransferFaultedEventArgs : EventArgs
    {
        public TransferFaultedEventArgs(Exception exception, string transferId, string filePath)
        {
            Exception = exception;
            TransferId = transferId;
            FilePath = filePath;
        }

        public Exception Exception { get; }
        public string TransferId { get; }
        public string FilePath { get; }
    }
}
