using System.ServiceModel;

namespace KactusDiscovery
{
    //Crea el canal net.tcp (con sesion y seguridad de transporte) hacia el servidor de aplicaciones Kactus:
    //valueA es el nombre del servidor y valueB su puerto TCP.
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            var direccion = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            var channelFactory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), direccion);
            Channel = channelFactory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
