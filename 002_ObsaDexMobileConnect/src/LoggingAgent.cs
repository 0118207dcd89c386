using System.Collections.Concurrent;
using System.Threading;

namespace ObsaDex.MobileConnect
{
    /// <summary>
    /// Queues the entries and writes them in order on one background loop, so a request never
    /// waits for the log file. Stop writes what is queued, then ends the loop.
    /// </summary>
    public class LoggingAgent : ILoggingAgent
    {
        private readonly ITaskFactory _taskFactory;
        private readonly IRequestLogWriter _writer;
        private readonly BlockingCollection<string> _entries = new BlockingCollection<string>();
        private readonly ManualResetEventSlim _loopEnded = new ManualResetEventSlim(true);

        public LoggingAgent(ITaskFactory taskFactory, IRequestLogWriter writer)
        {
            _taskFactory = taskFactory;
            _writer = writer;
        }

        public void Start()
        {
            _loopEnded.Reset();
            _taskFactory.StartNew(WriteEntries);
        }

        public void Stop()
        {
            lock (_entries)
            {
                _entries.CompleteAdding();
            }

            _loopEnded.Wait();
        }

        public void Log(string data)
        {
            lock (_entries)
            {
                // Entries that come after Stop are dropped.
                if (!_entries.IsAddingCompleted)
                {
                    _entries.Add(data);
                }
            }
        }

        public void Dispose()
        {
            Stop();
            _entries.Dispose();
            _loopEnded.Dispose();
        }

        private void WriteEntries()
        {
            try
            {
                foreach (var entry in _entries.GetConsumingEnumerable())
                {
                    _writer.Write(entry);
                }
            }
            finally
            {
                _loopEnded.Set();
            }
        }
    }
}
