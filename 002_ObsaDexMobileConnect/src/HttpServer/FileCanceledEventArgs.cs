using System;

namespace ObsaDex.MobileConnect.HttpServer
{
    /// <summary>
    /// A transfer stopped before its end; the partial file at FilePath is deleted.
    /// </summary>
    public class FileCanceledEventArgs : EventArgs
    {
        public FileCanceledEventArgs(string filePath, string transferId)
        {
            FilePath = filePath;
            TransferId = transferId;
        }

        public string FilePath { get; }
        public string TransferId { get; }
    }
}
