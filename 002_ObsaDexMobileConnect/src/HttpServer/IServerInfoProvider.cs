/*
 * Supplies the values InfoController reports; the name and image limit stay settable while the
 * server runs.
 */
namespace ObsaDex.MobileConnect.HttpServer
{
    public interface IServerInfoProvider
    {
        string FriendlyName { get; set; }
        int MaxImageDimension { get; set; }
        string GetHostName();
        string GetPlatform();
        string GetServiceId();
        string[] GetSupportedApplications();
        string GetApplicationId();
    }
}
