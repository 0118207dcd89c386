/*
 * Answers GET behind the auth and request-log filters with a ServerInfoResponseModel filled from
 * IServerInfoProvider. ServerInfoResponseModel is the plain data object serialized into the
 * response body.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace ObsaDex.MobileConnect.HttpServer.Controllers
{
    [HttpAuthFilter]
    [RequestLogFilter]
    public class InfoController : ApiController
    {
        private readonly IServerInfoProvider _serverInfoProvider;

        public InfoController(IServerInfoProvider serverInfoProvider)
        {
            _serverInfoProvider = serverInfoProvider;
        }

        public HttpResponseMessage Get()
        {
            // Values are read on every request. Changes made through HttpConnectServer's
            // SetFriendlyName or SetMaxImageDimension show up on the next call, and GetHostName
            // does a DNS lookup each time.
            var model = new ServerInfoResponseModel
            {
                HostName = _serverInfoProvider.GetHostName(),
                ServiceId = _serverInfoProvider.GetServiceId(),
                FriendlyName = _serverInfoProvider.FriendlyName,
                SupportedApplications = _serverInfoProvider.GetSupportedApplications(),
                MaximumImageDimension = _serverInfoProvider.MaxImageDimension,
                Platform = _serverInfoProvider.GetPlatform()
            };


            return Request.CreateResponse(HttpStatusCode.OK, model);
        }
    }

    public class ServerInfoResponseModel
    {
        public string HostName { get; set; }
        public string ServiceId { get; set; }
        public string FriendlyName { get; set; }
        public string[] SupportedApplications { get; set; }
        public int MaximumImageDimension { get; set; }
        public string Platform { get; set; }
    }
}
