/*
 * Hosts the HTTPS self-hosted Web API used by mobile clients and turns controller callbacks into
 * .NET events. The constructor fills a CustomDependencyContainer with the server itself, the info,
 * version, allow-list, identifier and signature services, and a logging agent, then publishes the
 * container as GlobalDependencyResolver.Instance. Listen builds the configuration, installs
 * CustomControllerActivator over that container, maps four routes and opens the host. Controllers
 * then call the listener methods here, and each method raises one event. Close expects Listen to
 * have run; Dispose closes the host and stops and disposes the logging agent.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using System.Web.Http.SelfHost;
using ObsaDex.MobileConnect.HttpServer.Controllers;

namespace ObsaDex.MobileConnect.HttpServer
{
    public class HttpConnectServer : IConnectServer, IFileTransferListener, IServerEventListener
    {
        /// <summary>
        /// Makes Dispose do its work only once.
        /// </summary>
        private bool _disposed;
        private HttpSelfHostServer _selfHostServer;
        private HttpSelfHostConfiguration _selfHostConfiguration;
        private readonly CustomDependencyContainer _dependencyContainer;
        private readonly ILoggingAgent _requestLoggingAgent;
        /// <summary>
        /// Set by Listen and read by GetConnectionData, so the connection data shows the last port
        /// passed to Listen (0 before any Listen).
        /// </summary>
        private int _port;
        private readonly IServerInfoProvider _serverInfoProvider;
        /// <summary>
        /// Kept so the exact delegate that was added can be removed later; a new lambda would not
        /// match it.
        /// </summary>
        private EventHandler<UnobservedTaskExceptionEventArgs> _unobservedTaskExceptionHandler;

        public string CertificatePublicKey { get; }

        public event EventHandler<FileCompleteEventArgs> FileComplete;
        public event EventHandler<TransferProgressEventArgs> Progress;
        public event EventHandler<FileCanceledEventArgs> FileCanceled;
        public event EventHandler CodeScanned;
        public event EventHandler<ServerErrorEventArgs> ServerError;
        public event EventHandler<TransferStartedEventArgs> TransferStarted;
        public event EventHandler<TransferFaultedEventArgs> TransferFaulted;

        public HttpConnectServer(string appId, string friendlyName, string certificatePublicKey,
            int maxImageDimension, bool enableLogging = true)
        {
            _dependencyContainer = new CustomDependencyContainer();
            // Each new server replaces the process-wide instance, so the most recently constructed
            // server's container is the one it returns.
            GlobalDependencyResolver.Instance = _dependencyContainer;
            // The server registers itself as IServerEventListener and, below, as
            // IFileTransferListener, so callbacks from controllers raise this instance's events.
            _dependencyContainer.RegisterInstance<IServerEventListener>(this);
            _serverInfoProvider = new ServerInfoProvider(appId, friendlyName, maxImageDimension);
            // The type argument is inferred from the field's declared type IServerInfoProvider,
            // which is the type InfoController resolves.
            _dependencyContainer.RegisterInstance(_serverInfoProvider);
            _dependencyContainer.RegisterInstance<IVersionProvider>(new VersionProvider());
            _dependencyContainer.RegisterInstance<IFileTransferListener>(this);
            _dependencyContainer.RegisterInstance<IFileAllowList>(new FileWhitelist());
            _dependencyContainer.RegisterInstance<IIdentifierRepository>(new IdentifierRepository());
            _dependencyContainer.RegisterInstance<ICallSignature>(new CallSignature());
            CertificatePublicKey = certificatePublicKey;

            // With logging on, a LoggingAgent starts right away in the constructor. Otherwise a
            // NullLoggingAgent is used, so an ILoggingAgent is registered in both cases.
            if (enableLogging)
            {
                _requestLoggingAgent = new LoggingAgent(new TaskFactory(), new RequestLogWriter(_serverInfoProvider, new FileSystem()));
                _requestLoggingAgent.Start();
            }
            else
            {
                _requestLoggingAgent = new NullLoggingAgent();
            }
            _dependencyContainer.RegisterInstance(_requestLoggingAgent);
        }

        public string GetConnectionData()
        {
            var ip = NetworkAdapter.GetInterNetworkAddress();
            return $"{ip}:{_port}";
        }

        public void SetFriendlyName(string friendlyName)
        {
            // Takes effect on the next info request, because InfoController reads the provider on
            // every call.
            _serverInfoProvider.FriendlyName = friendlyName;
        }

        public void SetMaxImageDimension(int maxDimension)
        {
            _serverInfoProvider.MaxImageDimension = maxDimension;
        }

        public void Listen(int port)
        {
            _port = port;
            string url = $"https://{IPAddress.Any}:{_port}/solvofen";
            _selfHostConfiguration = new HttpSelfHostConfiguration(url);
            // Controllers get their constructor arguments from this server's container through the
            // custom activator.
            _selfHostConfiguration.Services.Replace(typeof(IHttpControllerActivator),
                new CustomControllerActivator(_dependencyContainer));
            RegisterRouteForController<FileTransferController>("File Transfer API", "v1/files");
            RegisterRouteForController<InfoController>("Information API", "v1/info");
            RegisterRouteForController<HandshakeController>("Handshake API", "v1/handshake");
            RegisterRouteForController<VersionController>("Version API", "version");
            // Allows at most five concurrent requests. Unlimited message size and Streamed
            // transfer mode let FileTransferController read large uploads as a stream rather than
            // a buffered body.
            _selfHostConfiguration.MaxConcurrentRequests = 5;
            _selfHostConfiguration.MaxReceivedMessageSize = long.MaxValue;
            _selfHostConfiguration.TransferMode = TransferMode.Streamed;

            _selfHostServer = new HttpSelfHostServer(_selfHostConfiguration);

            // The process-wide handler is swapped on each Listen and removed on Close.
            TaskScheduler.UnobservedTaskException -= _unobservedTaskExceptionHandler;
            // Marks each unobserved task exception as observed so it is not escalated. It logs the
            // exception unless the exception two InnerException levels down is an
            // HttpListenerException.
            _unobservedTaskExceptionHandler = (sender, args) =>
            {
                args.SetObserved();
                if (!(args.Exception.InnerException.InnerException is HttpListenerException))
                {
                    _requestLoggingAgent.Log(args.Exception.ToString());
                }
            };
            TaskScheduler.UnobservedTaskException += _unobservedTaskExceptionHandler;

            try
            {
                // Blocks until the host is open. Failures arrive wrapped in AggregateException:
                // the four listed inner types are reported through ServerError and Listen returns
                // normally, while any other failure propagates.
                _selfHostServer.OpenAsync().Wait();
            }
            catch (AggregateException e) when (e.InnerException is AddressAccessDeniedException ||
                                               e.InnerException is AddressAlreadyInUseException ||
                                               e.InnerException is SocketException ||
                                               e.InnerException is InvalidOperationException)
            {
                ServerException(e.InnerException);
            }
        }

        private void RegisterRouteForController<T>(string routeName, string route) where T : ApiController
        {
            // Each route's default controller is T's name with "Controller" removed, e.g.
            // FileTransferController becomes "FileTransfer". The route templates contain no
            // {controller} segment, so each URL reaches exactly one controller.
            _selfHostConfiguration.Routes.MapHttpRoute(
                routeName, route,
                new {controller = typeof(T).Name.Replace("Controller", string.Empty)});
        }

        public void Close()
        {
            // Unhooks the task-exception handler, blocks until the host closes, then stops the
            // logging agent. It needs a prior Listen for _selfHostServer to exist.
            TaskScheduler.UnobservedTaskException -= _unobservedTaskExceptionHandler;
            _selfHostServer.CloseAsync().Wait();
            _requestLoggingAgent.Stop();
        }

        public void SetProgress(string outputPath, float progress, string transferId)
        {
            // These listener methods each raise one event on the thread that made the callback;
            // with no subscribers, the null-conditional call does nothing.
            Progress?.Invoke(this, new TransferProgressEventArgs(outputPath, progress, transferId));
        }

        public void FileWrittenTo(string path, string transferId)
        {
            FileComplete?.Invoke(this, new FileCompleteEventArgs(path, transferId));
        }

        public void Canceled(string path, string transferId)
        {
            FileCanceled?.Invoke(this, new FileCanceledEventArgs(path, transferId));
        }

        public void UserScannedCode()
        {
            CodeScanned?.Invoke(this, EventArgs.Empty);
        }

        public void ServerException(Exception exception)
        {
            ServerError?.Invoke(this, new ServerErrorEventArgs(exception));
        }
        
        public void TransferHasStarted(TransferStartedEventArgs eventArgs)
        {
            TransferStarted?.Invoke(this, eventArgs);
        }

        public void TransferWasFaulted(TransferFaultedEventArgs eventArgs)
        {
            TransferFaulted?.Invoke(this, eventArgs);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes and disposes the host only if Listen created it, then disposes the configuration
        /// and stops and disposes the logging agent. Calls after the first do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_selfHostServer != null)
                    {
                        Close();
                        _selfHostServer.Dispose();
                        _selfHostServer = null;
                    }

                    if (_selfHostConfiguration != null)
                    {
                        _selfHostConfiguration.Dispose();
                        _selfHostConfiguration = null;
                    }

                    _requestLoggingAgent?.Stop();
                    _requestLoggingAgent?.Dispose();
                }
                _disposed = true;
            }
        }
    }
}
