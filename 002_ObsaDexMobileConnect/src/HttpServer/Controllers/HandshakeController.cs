/*
 * Handles the handshake POST behind the auth and request-log filters: it tells the server event
 * listener that the user scanned the code and answers 204 with no body.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace ObsaDex.MobileConnect.HttpServer.Controllers
{
    [HttpAuthFilter]
    [RequestLogFilter]
    public class HandshakeController : ApiController
    {
        private readonly IServerEventListener _serverEventListener;

        public HandshakeController(IServerEventListener serverEventListener)
        {
            _serverEventListener = serverEventListener;
        }

        public HttpResponseMessage Post()
        {
            _serverEventListener.UserScannedCode();
            return Request.CreateResponse(HttpStatusCode.NoContent);
        }
    }
}
