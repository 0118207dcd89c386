using System;
using System.IO;
using System.Threading.Tasks;

namespace ObsaDex.MobileConnect.HttpServer
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Copies exactly length bytes in chunks of at most bufferSize; the task fails with an
        /// EndOfStreamException when the source ends first.
        /// </summary>
        public static async Task CopyStreamAsync(this Stream source, Stream destination, long length, int bufferSize)
        {
            var buffer = new byte[bufferSize];
            var remaining = length;
            while (remaining > 0)
            {
                var read = await source.ReadAsync(buffer, 0, (int)Math.Min(bufferSize, remaining));
                if (read == 0)
                {
                    throw new EndOfStreamException($"The stream ended {remaining} bytes before its length of {length}.");
                }

                await destination.WriteAsync(buffer, 0, read);
                remaining -= read;
            }
        }
    }
}
