namespace ObsaDex.MobileConnect.HttpServer
{
    /// <summary>
    /// The resolver for what Web API creates itself, such as the filter attributes.
    /// </summary>
    public static class GlobalDependencyResolver
    {
        public static ICustomDependencyResolver Instance { get; set; }
    }
}
