using System.Web.Http.Filters;

namespace ObsaDex.MobileConnect.HttpServer
{
    /// <summary>
    /// Logs one line per request: method, URI and the status of the answer.
    /// </summary>
    public class RequestLogFilterAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            var request = actionExecutedContext.Request;
            var status = actionExecutedContext.Response?.StatusCode;
            GlobalDependencyResolver.Instance.Resolve<ILoggingAgent>().Log($"{request.Method} {request.RequestUri} {status}");
        }
    }
}
