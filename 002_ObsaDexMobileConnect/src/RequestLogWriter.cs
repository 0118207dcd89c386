using System;
using System.IO;
using ObsaDex.MobileConnect.HttpServer;

namespace ObsaDex.MobileConnect
{
    /// <summary>
    /// Appends each entry, with its time, to SOLVOFENConnect_{application ID}.log beside the
    /// service ID file; a log that has grown past the limit is deleted and started again.
    /// </summary>
    public class RequestLogWriter : IRequestLogWriter
    {
        private const long _maximumLogSize = 10 * 1024 * 1024;

        private readonly IServerInfoProvider _serverInfoProvider;
        private readonly IFileSystem _fileSystem;

        public RequestLogWriter(IServerInfoProvider serverInfoProvider, IFileSystem fileSystem)
        {
            _serverInfoProvider = serverInfoProvider;
            _fileSystem = fileSystem;
        }

        public void Write(string dataToLog)
        {
            string directory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            directory = Path.Combine(directory, @"ObsaDex\SOLVOFENConnect");
            if (!_fileSystem.DirectoryExists(directory))
            {
                _fileSystem.CreateDirectory(directory);
            }

            var logPath = Path.Combine(directory, $"SOLVOFENConnect_{_serverInfoProvider.GetApplicationId()}.log");
            if (_fileSystem.FileExists(logPath) && _fileSystem.GetFileLength(logPath) > _maximumLogSize)
            {
                _fileSystem.DeleteFile(logPath);
            }

            _fileSystem.AppendAllText(logPath, $"{DateTime.Now:o} {dataToLog}{Environment.NewLine}");
        }
    }
}
