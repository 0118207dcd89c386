/*
 * Stops a Web API call before its action runs. The filter resolves the signature check from the
 * global resolver and passes it the first Signature and Timestamp header values. Setting Response
 * in OnAuthorization ends the pipeline, so the client receives 401 and the action is skipped.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace ObsaDex.MobileConnect.HttpServer
{
    /// <summary>
    /// Answers 401 unless the request's Signature and Timestamp headers make a valid call
    /// signature.
    /// </summary>
    public class HttpAuthFilterAttribute : AuthorizationFilterAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            var request = actionContext.Request;
            var callSignature = GlobalDependencyResolver.Instance.Resolve<ICallSignature>();
            if (!callSignature.IsValid(GetHeader(request, "Signature"), GetHeader(request, "Timestamp")))
            {
                actionContext.Response = request.CreateResponse(HttpStatusCode.Unauthorized);
            }
        }

        private static string GetHeader(HttpRequestMessage request, string name)
        {
            // A missing header gives null. CallSignature then fails to parse the timestamp and
            // returns false.
            return request.Headers.TryGetValues(name, out var values) ? values.FirstOrDefault() : null;
        }
    }
}
