/*
 * Builds each Web API controller by hand so it can receive constructor dependencies. Create
 * compares the descriptor's controller type with four known controllers. On a match it calls a
 * factory method, which pulls that controller's constructor arguments from the resolver given to
 * the activator. Any other controller type throws InvalidOperationException, and no instance is
 * created.
 */
using System;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;

namespace ObsaDex.MobileConnect.HttpServer.Controllers
{
    public class CustomControllerActivator : IHttpControllerActivator
    {
        /// <summary>
        /// Read at every Create call, so each controller is wrapped around whatever instances the
        /// resolver returns at that moment.
        /// </summary>
        private readonly ICustomDependencyResolver _dependencyResolver;

        public CustomControllerActivator(ICustomDependencyResolver dependencyResolver)
        {
            _dependencyResolver = dependencyResolver;
        }

        /// <summary>
        /// Matching uses controllerDescriptor.ControllerType; the controllerType parameter is not
        /// read. Adding a controller needs both a branch here and a factory method. Without them, a
        /// request routed to that controller ends in the exception below.
        /// </summary>
        public IHttpController Create(HttpRequestMessage request, HttpControllerDescriptor controllerDescriptor, Type controllerType)
        {
            if(controllerDescriptor.ControllerType == typeof(FileTransferController))
            {
                return CreateFileTransferController();
            }
            if(controllerDescriptor.ControllerType == typeof(HandshakeController))
            {
                return CreateHandshakeController();
            }
            if(controllerDescriptor.ControllerType == typeof(InfoController))
            {
                return CreateInfoController();
            }
            if(controllerDescriptor.ControllerType == typeof(VersionController))
            {
                return CreateVersionController();
            }
            throw new InvalidOperationException($"Cannot create a controller for type {controllerDescriptor.ControllerType.FullName}. Ensure this controller and its dependencies are registered with the CustomDependencyContainer instance.");
        }

        private FileTransferController CreateFileTransferController()
        {
            var fileTransferListener = _dependencyResolver.Resolve<IFileTransferListener>();
            IFileAllowList fileAllowList = _dependencyResolver.Resolve<IFileAllowList>();
            return new FileTransferController(fileTransferListener, fileAllowList);
        }

        private HandshakeController CreateHandshakeController()
        {
            return new HandshakeController(_dependencyResolver.Resolve<IServerEventListener>());
        }

        private InfoController CreateInfoController()
        {
            return new InfoController(_dependencyResolver.Resolve<IServerInfoProvider>());
        }

        private VersionController CreateVersionController()
        {
            return new VersionController(_dependencyResolver.Resolve<IVersionProvider>());
        }
    }
}
