/*
 * Unit tests for file-name filtering and for the request log's size rule. The log writer gets a
 * fake IFileSystem that records the calls that change files, and each test then checks that
 * record.
 */
using System.Collections.Generic;
using ObsaDex.MobileConnect.HttpServer;
using Xunit;

namespace ObsaDex.MobileConnect.Tests
{
    public class RulesTests
    {
        [Theory]
        [InlineData("photo.JPG", true)]
        [InlineData("photo.jpg.exe", false)]
        [InlineData("", false)]
        public void FileAllowList_TakesOnlyImageAndVideoTypes(string fileName, bool valid)
        {
            Assert.Equal(valid, new FileWhitelist().IsValid(fileName));
        }

        /// <summary>
        /// The limit is 10 MiB (10,485,760 bytes). A log of exactly that length is kept and one
        /// byte more is deleted; in both cases the entry is still appended last.
        /// </summary>
        [Theory]
        [InlineData(10 * 1024 * 1024, false)]
        [InlineData(10 * 1024 * 1024 + 1, true)]
        public void RequestLogWriter_DeletesALogThatHasGrownPastTheLimit(long length, bool deleted)
        {
            var fileSystem = new RecordingFileSystem { Length = length };

            new RequestLogWriter(new ServerInfoProvider("App", "Name", 1, null), fileSystem).Write("entry");

            Assert.Equal(deleted, fileSystem.Calls.Contains("DeleteFile"));
            Assert.Equal("AppendAllText", fileSystem.Calls[fileSystem.Calls.Count - 1]);
        }

        private class RecordingFileSystem : IFileSystem
        {
            public readonly List<string> Calls = new List<string>();
            public long Length;

            /// <summary>
            /// The directory and file always exist here, so CreateDirectory is never expected and
            /// the writer sees a log whose size is Length.
            /// </summary>
            public bool DirectoryExists(string directory) => true;
            public void CreateDirectory(string directory) => Calls.Add("CreateDirectory");
            public void AppendAllText(string fullPath, string text) => Calls.Add("AppendAllText");
            public long GetFileLength(string fullPath) => Length;
            public void DeleteFile(string fullPath) => Calls.Add("DeleteFile");
            public bool FileExists(string fullPath) => true;
        }
    }
}
