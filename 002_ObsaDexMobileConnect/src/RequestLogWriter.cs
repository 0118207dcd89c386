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

        private readonly IFileSystem _fileSystem;
        private readonly string _directory;
        private readonly string _logPath;

        public RequestLogWriter(IServerInfoProvider serverInfoProvider, IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
            _directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"ObsaDex\SOLVOFENConnect");
            _logPath = Path.Combine(_directory, $"SOLVOFENConnect_{serverInfoProvider.GetApplicationId()}.log");
        }

        public void Write(string dataToLog)
        {
            if (!_fileSystem.DirectoryExists(_directory))
            {
                _fileSystem.CreateDirectory(_directory);
            }

            if (_fileSystem.FileExists(_logPath) && _fileSystem.GetFileLength(_logPath) > _maximumLogSize)
            {
                _fileSystem.DeleteFile(_logPath);
            }

            _fileSystem.AppendAllText(_logPath, $"{DateTime.Now:o} {dataToLog}{Environment.NewLine}");
        }
    }
}
