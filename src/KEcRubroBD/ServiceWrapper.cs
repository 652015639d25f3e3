using System.ServiceModel;

namespace KactusDiscovery
{
    // Connects the client to its application server at net.tcp://{host}:{port}/{T}.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            // No transport security: the server's binding must use SecurityMode.None too.
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name));
            Channel = factory.CreateChannel();
        }
    }
}
