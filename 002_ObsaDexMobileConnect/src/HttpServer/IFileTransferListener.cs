/*
 * Callbacks FileTransferController makes during an upload, each keyed by a per-transfer id string;
 * HttpConnectServer raises one event per callback.
 */
namespace ObsaDex.MobileConnect.HttpServer
{
    public interface IFileTransferListener
    {
        void SetProgress(string outputPath, float progress, string transferId);
        void FileWrittenTo(string path, string transferId);
        void Canceled(string path, string transferId);
        void TransferHasStarted(TransferStartedEventArgs eventArgs);
        void TransferWasFaulted(TransferFaultedEventArgs eventArgs);
    }
}
