using System;

namespace ObsaDex.MobileConnect.HttpServer
{
    /// <summary>
    /// Progress is the fraction of the file written so far, from 0 to 1.
    /// </summary>
    public class TransferProgressEventArgs : EventArgs
    {
        public TransferProgressEventArgs(string outputPath, float progress, string transferId)
        {
            OutputPath = outputPath;
            Progress = progress;
            TransferId = transferId;
        }

        public string OutputPath { get; }
        public float Progress { get; }
        public string TransferId { get; }
    }
}
