using System;
using System.IO;

namespace ObsaDex.MobileConnect.HttpServer
{
    /// <summary>
    /// Write-only stream that passes each write on to the inner stream and then reports the
    /// fraction of TotalSize written so far through Progress.
    /// </summary>
    public class ProgressStream : Stream
    {
        private readonly Stream _innerStream;
        private readonly string _outputPath;
        private readonly string _transferId;
        private long _written;

        /// <summary>
        /// Called after each write with the output path, the fraction written and the transfer ID.
        /// </summary>
        public Action<string, float, string> Progress;

        public ProgressStream(Stream innerStream, string outputPath, string transferId)
        {
            _innerStream = innerStream;
            _outputPath = outputPath;
            _transferId = transferId;
        }

        public long TotalSize { get; set; }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get => _written;
            set => throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _innerStream.Write(buffer, offset, count);
            _written += count;
            Progress?.Invoke(_outputPath, (float)_written / TotalSize, _transferId);
        }

        public override void Flush()
        {
            _innerStream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _innerStream.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
