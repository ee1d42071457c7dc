/*
 * Probes a remote server by opening a NEServerClient on the "BasicHttpBinding_INEServer" endpoint
 * at the given address and turning its bool reply into an int code. Both probes write an exception
 * message into the static g_lastError, which all instances share, and NECGetLastError hands that
 * message back.
 */
using System;
using System.ServiceModel;
using System.Threading;

namespace ServerMapManagerApplication
{
    [ServiceBehavior(UseSynchronizationContext=false)]
    public class NEClientServiceLite : INEClientServiceLite
    {
        // internal variable
        static string g_lastError = "";

        #region INEClientService Members

        public int NECHealthCheckServer(string serverIP, bool bIsOutputServer)
        {
            int retValue = 0;
            NEServerClient client = null;
            try
            {
                client = new NEServerClient("BasicHttpBinding_INEServer", serverIP);
                bool retStatus = client.NESServerHealthCheck(bIsOutputServer);
                // Codes: 0 means the call or Close threw, 1 means the server answered (for a
                // non-output server the reply is ignored), and 2 means an output server answered
                // false.
                if (bIsOutputServer)
                {
                    if (retStatus == false)
                    {
                        retValue = 2;
                    }
                    else
                    {
                        retValue = 1;
                    }
                }
                else
                {
                    retValue = 1;
                }
                // Close runs only after a reply has been read; if it throws, the catch turns a
                // good result into 0.
                client.Close();
            }
            catch (Exception ex)
            {
                retValue = 0;
                // A failed call leaves the client unusable, so it is aborted.
                if (client != null)
                    client.Abort();
                g_lastError = ex.Message;
            }
            return retValue;
        }
        public int NECHealthCheckServerLite(string serverIP)
        {
            int retValue = 0;
            NEServerClient client = null;
            try
            {
                client = new NEServerClient("BasicHttpBinding_INEServer", serverIP);
                bool retStatus = client.NESServerHealthCheckLite();
                // A false reply gives 0, as an exception does, but leaves g_lastError untouched,
                // so NECGetLastError may return an earlier message or "".
                if (retStatus == true)
                {
                    retValue = 1;
                }

                client.Close();
            }
            catch (Exception ex)
            {
                retValue = 0;
                if (client != null)
                    client.Abort();
                g_lastError = ex.Message;
            }
            return retValue;
        }
        public string NECGetLastError()
        {
            // The error is cleared once read, so a second call returns "" until the next failure.
            // Reading and clearing are one step, so an error set between them is not lost.
            return Interlocked.Exchange(ref g_lastError, "");
        }

        #endregion
    }
}
