/*
 * Answers GET with the current and minimum version numbers from IVersionProvider. Unlike the other
 * controllers, it carries no auth or request-log filter attribute.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace ObsaDex.MobileConnect.HttpServer.Controllers
{
    public class VersionController : ApiController
    {
        private readonly IVersionProvider _versionProvider;

        public VersionController(IVersionProvider versionProvider)
        {
            _versionProvider = versionProvider;
        }

        public HttpResponseMessage Get()
        {
            var model = new VersionResponseModel
            {
                Current = _versionProvider.GetCurrent(),
                Minimum = _versionProvider.GetMinimum()
            };

            return Request.CreateResponse(HttpStatusCode.OK, model);
        }
    }
    
    /// <summary>
    /// Both values are plain ints passed through exactly as the provider returns them.
    /// </summary>
    public class VersionResponseModel
    {
        public int Current { get; set; }
        public int Minimum { get; set; }
    }
}
