using System;

namespace ObsaDex.MobileConnect.HttpServer
{
    /// <summary>
    /// The server could not start listening.
    /// </summary>
    public class ServerErrorEventArgs : EventArgs
    {
        public ServerErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}
