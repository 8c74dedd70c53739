/*
 * Builds a WCF client that reaches, over a local named pipe with no security, the server hosted in
 * the process whose id is given.
 */
using System;
using System.Reflection;
using System.ServiceModel;

namespace Braletor.Galrovio.IPC
{
    public class NamedPipeIPCClient<TService> : ClientBase<TService> where TService : class
    {
        private NamedPipeIPCClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
        {
        }

        public static NamedPipeIPCClient<TService> Create(int targetProcessId)
        {
            var contract = typeof(TService).GetCustomAttribute<ServiceContractAttribute>();
            // Without the attribute, or with a blank Namespace or Name, no address can be formed
            // and the caller gets null.
            if (null == contract)
            {
                return null;
            }

            var scheme = contract.Namespace;
            var path = contract.Name;

            if (string.IsNullOrWhiteSpace(scheme) || string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            return new NamedPipeIPCClient<TService>(
                new NetNamedPipeBinding(NetNamedPipeSecurityMode.None),
                new EndpointAddress(string.Format("{0}{1}localhost/{2}/{3}/{4}", Uri.UriSchemeNetPipe, Uri.SchemeDelimiter, scheme, path, targetProcessId)));
        }
    }
}
