/*
 * Holds the values the info endpoint reports: the app id, a changeable friendly name and image
 * limit, and a service id fetched from an IServiceIdProvider. That provider is a
 * FileServiceIdProvider unless one is passed in. The host name comes from a DNS lookup of the
 * local inter-network address on every call. The platform is always "win", and the
 * supported-application list holds only the app id.
 */
using System.Net;

namespace ObsaDex.MobileConnect.HttpServer
{
    public class ServerInfoProvider : IServerInfoProvider
    {
        private const string _platform = "win";

        private readonly string _appId;
        private readonly IServiceIdProvider _serviceIdProvider;
        public string FriendlyName { get; set; }
        public int MaxImageDimension { get; set; }

        public ServerInfoProvider(string appId, string friendlyName, int maxImageDimension)
        {
            _appId = appId;
            FriendlyName = friendlyName;
            MaxImageDimension = maxImageDimension;
            _serviceIdProvider = new FileServiceIdProvider();
        }

        /// <summary>
        /// Lets a different service id source replace the file-based one.
        /// </summary>
        public ServerInfoProvider(string appId, string friendlyName, int maxImageDimension, IServiceIdProvider serviceIdProvider)
        {
            _appId = appId;
            FriendlyName = friendlyName;
            MaxImageDimension = maxImageDimension;
            _serviceIdProvider = serviceIdProvider;
        }

        public string GetHostName()
        {
            return Dns.GetHostEntry(NetworkAdapter.GetInterNetworkAddress()).HostName;
        }

        public string GetServiceId()
        {
            return _serviceIdProvider.GetServiceId(_appId);
        }

        public string[] GetSupportedApplications()
        {
            return new[] {_appId};
        }

        public string GetPlatform()
        {
            return _platform;
        }

        public string GetApplicationId()
        {
            return _appId;
        }
    }
}
