using System;

namespace ObsaDex.MobileConnect.HttpServer
{
    /// <summary>
    /// A transfer is about to be written; a listener may change where and under which name.
    /// </summary>
    public class TransferStartedEventArgs : EventArgs
    {
        public TransferStartedEventArgs(string transferId, string fileDirectoryPath, string fileName, string fileExtension)
        {
            TransferId = transferId;
            FileDirectoryPath = fileDirectoryPath;
            FileName = fileName;
            FileExtension = fileExtension;
        }

        public string TransferId { get; }
        public string FileDirectoryPath { get; set; }
        public string FileName { get; set; }
        public string FileExtension { get; set; }
    }
}
