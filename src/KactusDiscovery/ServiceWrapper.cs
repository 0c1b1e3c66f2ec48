using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Creates the WCF client channel for the contract T on net.tcp://{valueA}:{valueB}/, where valueA is the
    /// application server's host and valueB its port. The binding carries the transport session that the
    /// contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/");
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
