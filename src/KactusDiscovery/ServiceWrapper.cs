using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Creates the WCF client channel for the contract T on net.tcp://{host}:{port}/, the application server's
    /// host and port. The binding carries the transport session that the contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + host + ":" + port + "/");
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
