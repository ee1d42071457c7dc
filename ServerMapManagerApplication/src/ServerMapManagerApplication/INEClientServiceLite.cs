/*
 * A WCF service contract for asking this application to health-check a server and for reading the
 * message of the last failed check.
 */
using System.ServiceModel;

namespace ServerMapManagerApplication
{
    [ServiceContract(Namespace = "http://Velneto.KCSNetworkEdition")]
    public interface INEClientServiceLite
    {
        [OperationContract]
        int NECHealthCheckServer(string serverIP, bool bIsOutputServer);

        [OperationContract]
        int NECHealthCheckServerLite(string serverIP);

        [OperationContract]
        string NECGetLastError();
    }
}
