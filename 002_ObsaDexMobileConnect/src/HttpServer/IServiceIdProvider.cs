/*
 * Maps an application id to its service id string.
 */
namespace ObsaDex.MobileConnect.HttpServer
{
    public interface IServiceIdProvider
    {
        string GetServiceId(string applicationId);
    }
}
