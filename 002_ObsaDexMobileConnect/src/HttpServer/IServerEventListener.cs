/*
 * Receives handshake scans and start-up errors from the HTTP server.
 */
using System;

namespace ObsaDex.MobileConnect.HttpServer
{
    public interface IServerEventListener
    {
        void UserScannedCode();
        void ServerException(Exception exception);
    }
}
