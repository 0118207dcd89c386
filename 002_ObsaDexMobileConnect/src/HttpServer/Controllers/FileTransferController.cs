/*
 * Receives a single file upload sent as the raw request body and streams it into a file in the
 * temp folder. It reports each stage of the upload to IFileTransferListener. Post first checks the
 * Content-Disposition file name against the allow list and raises TransferHasStarted with the temp
 * directory and the split name. It then builds the target path from those event args and opens a
 * uniquely named FileStream. It copies the body through a ProgressStream whose progress reports go
 * to the listener. When the copy ends, the task outcome picks the HTTP status and either a
 * completion callback or a cancel with file deletion.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace ObsaDex.MobileConnect.HttpServer.Controllers
{
    [RequestLogFilter]
    [HttpAuthFilter]
    public class FileTransferController : ApiController
    {
        private readonly IFileTransferListener _fileTransferListener;
        private readonly IFileAllowList _fileAllowList;

        public FileTransferController(IFileTransferListener fileTransferListener, IFileAllowList fileAllowList)
        {
            _fileTransferListener = fileTransferListener;
            _fileAllowList = fileAllowList;
        }

        public async Task<HttpResponseMessage> Post()
        {
            var contentDisposition = Request.Content.Headers.ContentDisposition;
            // Needs a Content-Length header, because reading Value on a missing length throws
            // before any response is built.
            var contentLength = Request.Content.Headers.ContentLength.Value;

            // A missing header, a missing file name or a name rejected by the allow list gets 415,
            // with no listener call and no file.
            if(!IsValidDisposition(contentDisposition))
            {
                return Request.CreateResponse(HttpStatusCode.UnsupportedMediaType);
            }

            // URL-decoded before splitting, so "my%20photo.jpg" becomes "my photo.jpg", which
            // gives name "my photo" and extension ".jpg".
            string fileName = HttpUtility.UrlDecode(contentDisposition.FileName);
            // A new GUID string labels this upload in every listener callback that follows.
            var transferId = Guid.NewGuid().ToString();

            var filePath = Path.GetTempPath();
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);

            var fileExtension = Path.GetExtension(fileName);
            var transferStartedEventArgs = new TransferStartedEventArgs(transferId, filePath, fileNameWithoutExtension, fileExtension);
            _fileTransferListener.TransferHasStarted(transferStartedEventArgs);

            FileStream fileStream = null;
            // Built from the event args after the listener has seen them. The extension is
            // appended rather than combined because it already carries its dot, e.g. temp dir +
            // "photo" + ".jpg".
            string fullFilePath = Path.Combine(transferStartedEventArgs.FileDirectoryPath, transferStartedEventArgs.FileName) + transferStartedEventArgs.FileExtension;
            try
            {
                // Makes sure the target folder exists; an existing folder is left as is.
                Directory.CreateDirectory(transferStartedEventArgs.FileDirectoryPath);
                fileStream = CreateUniqueFileStream(transferStartedEventArgs, ref fullFilePath);
            }
            catch(Exception e) when(e is ArgumentException || e is DirectoryNotFoundException || e is PathTooLongException)
            {
                // Only argument and path errors are handled here: they are reported as faulted,
                // then canceled, and answered with 500. Other IOExceptions are retried inside
                // CreateUniqueFileStream, and any other exception type propagates out of Post.
                _fileTransferListener.TransferWasFaulted(new TransferFaultedEventArgs(e, transferId, fullFilePath));
                Cancel(fullFilePath, transferId);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

            var progressStream = new ProgressStream(fileStream, fullFilePath, transferId)
            {
                TotalSize = contentLength
            };
            // Routes ProgressStream's progress reports to the listener's SetProgress through the
            // Progress adapter below.
            progressStream.Progress += Progress;

            // The awaited continuation finishes before the using block ends, so the request stream
            // stays open for the whole copy.
            using(var contentStream = await Request.Content.ReadAsStreamAsync())
            {
                // Copies contentLength bytes in chunks of up to 1000000 bytes; Progress events
                // fire while it copies.
                return await contentStream.CopyStreamAsync(progressStream, contentLength, 1000000)
                .ContinueWith(copyTask =>
                {
                    // Runs first on every outcome, so the file handle is released before Cancel
                    // deletes the file or the listener is told it is complete. Clearing Progress
                    // detaches the handler.
                    progressStream.Close();
                    progressStream.Progress = null;
                    // A faulted copy only raises Canceled, not TransferWasFaulted, then deletes
                    // the partial file and answers 500.
                    if(copyTask.IsFaulted)
                    {
                        Cancel(fullFilePath, transferId);
                        return new HttpResponseMessage(HttpStatusCode.InternalServerError);
                    }

                    if(copyTask.Status == TaskStatus.RanToCompletion)
                    {
                        _fileTransferListener.FileWrittenTo(fullFilePath, transferId);
                        return new HttpResponseMessage(HttpStatusCode.OK);
                    }

                    // Only a canceled copy task reaches this line; it answers 400.
                    return new HttpResponseMessage(HttpStatusCode.BadRequest);
                });
            }
        }

        private bool IsValidDisposition(System.Net.Http.Headers.ContentDispositionHeaderValue disposition)
        {
            // The null checks run first, so the allow list is never given a null name.
            return disposition != null && disposition.FileName != null && _fileAllowList.IsValid(disposition.FileName);
        }

        private void Cancel(string filePath, string transferId)
        {
            // The listener is told first, then any file at the path is deleted. A path with no
            // file only raises the callback.
            _fileTransferListener.Canceled(filePath, transferId);
            //Delete the incoming file
            if(File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// Tries fullFilePath, then "name (2).ext", "name (3).ext" and so on until
        /// FileMode.CreateNew succeeds, and writes the chosen path back through ref. For example,
        /// if "photo.jpg" and "photo (2).jpg" exist, the stream opens "photo (3).jpg". The counter
        /// starts at 1, so the first suffix used is (2). The IOException catch covers a file
        /// created between the Exists check and CreateNew, because CreateNew throws when the file
        /// exists. Directory, drive and path-length errors escape to the caller instead of being
        /// retried.
        /// </summary>
        private static FileStream CreateUniqueFileStream(TransferStartedEventArgs transferStartedEventArgs, ref string fullFilePath)
        {
            int duplicates = 1;
            var extension = transferStartedEventArgs.FileExtension;
            var combinedFileName = Path.Combine(transferStartedEventArgs.FileDirectoryPath, transferStartedEventArgs.FileName);

            FileStream fileStream;
            do
            {
                try
                {
                    if(!File.Exists(fullFilePath))
                    {
                        fileStream = new FileStream(fullFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.None);
                    }
                    else
                    {
                        duplicates++;
                        fileStream = null;
                        fullFilePath = $"{combinedFileName} ({duplicates}){extension}";
                    }
                }
                //File exists, rename and attempt getting file stream again
                catch(IOException ex) when(!(ex is DirectoryNotFoundException || ex is DriveNotFoundException || ex is PathTooLongException))
                {
                    duplicates++;
                    fileStream = null;
                    fullFilePath = $"{combinedFileName} ({duplicates}){extension}";
                }
            } while(fileStream == null);

            return fileStream;
        }

        /// <summary>
        /// Adapts ProgressStream's Progress signature to the listener call.
        /// </summary>
        private void Progress(string outputPath, float progress, string transferId)
        {
            _fileTransferListener.SetProgress(outputPath, progress, transferId);
        }
    }
}
