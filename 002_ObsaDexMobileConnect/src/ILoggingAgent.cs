/*
 * Disposable log sink with explicit start and stop; HttpConnectServer starts it at construction.
 */
using System;

namespace ObsaDex.MobileConnect
{
    public interface ILoggingAgent : IDisposable
    {
        void Start();
        void Stop();
        void Log(string data);
    }
}
