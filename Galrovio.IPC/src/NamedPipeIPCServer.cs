/*
 * Hosts the WCF service type TService on local named pipes, one endpoint per service-contract
 * interface, addressed by the current process id so clients can find it by that id. The
 * constructor builds the host but does not open it, so Start must be called. When the host or a
 * channel listener faults, the handler aborts the host, builds a fresh one and opens it again.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;

namespace Braletor.Galrovio.IPC
{
    public class NamedPipeIPCServer<TService>
    {
        private ServiceHost Host { get; set; }
        private bool _channelListenerFaulted;
        private bool _hostFaulted;

        public NamedPipeIPCServer()
        {
            Create();
        }

        /// <summary>
        /// The timeout is in milliseconds, and the default is 30 seconds. The null check lets
        /// Create call this before any host exists.
        /// </summary>
        public void Close(long timeout = 30 * 1000)
        {
            Host?.Close(TimeSpan.FromMilliseconds(timeout));
        }

        public bool HasStarted()
        {
            // Opening also counts as started, so this is true while Start is still in progress.
            return Host.State == CommunicationState.Opened || Host.State == CommunicationState.Opening;
        }

        public void Start(long timeout = 30 * 1000)
        {
            Host.Open(TimeSpan.FromMilliseconds(timeout));
        }

        private void Create()
        {
            Close();
            var type = typeof(TService);
            Host = new ServiceHost(type);
            // Only interfaces that carry ServiceContract with a non-blank Namespace and Name get
            // an endpoint, and the rest are skipped silently.
            type.GetInterfaces().ToList().ForEach(service =>
            {
                var contract = service.GetCustomAttribute<ServiceContractAttribute>();
                if (null == contract)
                {
                    return;
                }

                var scheme = contract.Namespace;
                var path = contract.Name;
                if (string.IsNullOrWhiteSpace(scheme) || string.IsNullOrWhiteSpace(path))
                {
                    return;
                }

                Host.AddServiceEndpoint(
                    service,
                    new NetNamedPipeBinding(NetNamedPipeSecurityMode.None)
                    {
                        MaxReceivedMessageSize = 1024 * 1024,
                        MaxBufferSize = 1024 * 1024,
                        MaxBufferPoolSize = 10,
                    },
                    $"{Uri.UriSchemeNetPipe}{Uri.SchemeDelimiter}localhost/{scheme}/{path}/{Process.GetCurrentProcess().Id}");
            });
            Host.Faulted += Host_Faulted;

            foreach (var result in Host.ChannelDispatchers)
            {
                if (result is ChannelDispatcher dispatcher)
                {
                    if (dispatcher.Listener != null)
                    {
                        dispatcher.Listener.Faulted += ListenerOnFaulted;
                    }
                }
            }
        }


        private void Host_Faulted(object sender, EventArgs e)
        {
            try
            {
                // The flag stops a fault raised during the rebuild from starting a nested rebuild,
                // and any exception from the rebuild is swallowed.
                if (!_hostFaulted)
                {
                    _hostFaulted = true;
                    Host.Abort();
                    Create();
                    Start();
                    _hostFaulted = false;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void ListenerOnFaulted(object sender, EventArgs e)
        {
            try
            {
                if (!_channelListenerFaulted)
                {
                    _channelListenerFaulted = true;
                    Host.Abort();
                    Create();
                    Start();
                    _channelListenerFaulted = false;
                }
            }
            catch (Exception)
            {
                //ignored
            }
        }
    }
}
