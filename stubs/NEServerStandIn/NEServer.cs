// STAND-IN: not the Network Edition server, which can't be had here. A small console program
// that serves, over BasicHttpBinding on 127.0.0.1, only the two health checks that the Server
// Map Manager calls, at the Admin and Output paths that the map's entries point at. It answers
// healthy, or not healthy with --unhealthy. It serves no licence service.
// Usage: mono NEServerStandIn.exe PORT [--unhealthy]
using System;
using System.ServiceModel;
using System.Threading;

namespace NEServerStandIn
{
    [ServiceContract(Name = "INEServer", Namespace = "http://Velneto.KCSNetworkEdition")]
    public interface INEServer
    {
        [OperationContract(Action = "http://Velneto.KCSNetworkEdition/INEServer/NESServerHealthCheck", ReplyAction = "http://Velneto.KCSNetworkEdition/INEServer/NESServerHealthCheckResponse")]
        bool NESServerHealthCheck(bool bIsOutputServer);

        [OperationContract(Action = "http://Velneto.KCSNetworkEdition/INEServer/NESServerHealthCheckLite", ReplyAction = "http://Velneto.KCSNetworkEdition/INEServer/NESServerHealthCheckLiteResponse")]
        bool NESServerHealthCheckLite();
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class NEServer : INEServer
    {
        private readonly bool healthy;

        public NEServer(bool healthy)
        {
            this.healthy = healthy;
        }

        public bool NESServerHealthCheck(bool bIsOutputServer)
        {
            return healthy;
        }

        public bool NESServerHealthCheckLite()
        {
            return healthy;
        }

        public static ServiceHost Start(int port, bool healthy)
        {
            ServiceHost host = new ServiceHost(new NEServer(healthy), new Uri("http://127.0.0.1:" + port + "/"));
            host.AddServiceEndpoint(typeof(INEServer), new BasicHttpBinding(), "KCSNEAdminService/NEServerService.svc");
            host.AddServiceEndpoint(typeof(INEServer), new BasicHttpBinding(), "KCSNEOutputService/NEServerService.svc");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            bool healthy = Array.IndexOf(args, "--unhealthy") < 0;
            Start(int.Parse(args[0]), healthy);
            Console.WriteLine("NE server stand-in on 127.0.0.1:{0}, answering {1}", args[0], healthy ? "healthy" : "not healthy");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
