// Plain stand-in for the Kactus application server, which can't be had here:
// it hosts ServidorKAcPdind on net.tcp://localhost:<port>/IKAcPdindWCF.
using System;
using System.ServiceModel;
using System.Threading;
using KAcPdindBD.ServiceReference;

namespace KAcPdindWCF
{
    public static class Program
    {
        public static ServiceHost AbrirServidor(int puerto)
        {
            var host = new ServiceHost(typeof(ServidorKAcPdind));
            host.AddServiceEndpoint(typeof(IKAcPdindWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/IKAcPdindWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8090;
            var host = AbrirServidor(puerto);
            Console.WriteLine("KAcPdindWCF escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
