using System.ServiceModel;

namespace KactusDiscovery
{
    //Crea el canal net.tcp (con sesion y seguridad de transporte) hacia el servidor de aplicaciones Kactus.
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string servidor, string puerto)
        {
            var direccion = new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name);
            var channelFactory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), direccion);
            Channel = channelFactory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
