namespace ObsaDex.MobileConnect.HttpServer
{
    /// <summary>
    /// The routes are those of protocol version 1, and no older version is served.
    /// </summary>
    public class VersionProvider : IVersionProvider
    {
        private const int _current = 1;
        private const int _minimum = 1;

        public int GetCurrent()
        {
            return _current;
        }

        public int GetMinimum()
        {
            return _minimum;
        }
    }
}
