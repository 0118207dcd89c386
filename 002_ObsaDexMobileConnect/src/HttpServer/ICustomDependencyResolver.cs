/*
 * Resolves an instance by type; CustomControllerActivator builds controllers through it.
 */
namespace ObsaDex.MobileConnect.HttpServer
{
    public interface ICustomDependencyResolver
    {
        T Resolve<T>();
    }
}
