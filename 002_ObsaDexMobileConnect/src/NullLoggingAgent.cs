namespace ObsaDex.MobileConnect
{
    /// <summary>
    /// Used when logging is off: every call does nothing.
    /// </summary>
    public class NullLoggingAgent : ILoggingAgent
    {
        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Log(string data)
        {
        }

        public void Dispose()
        {
        }
    }
}
