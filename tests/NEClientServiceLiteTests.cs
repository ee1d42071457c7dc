/*
 * Calls NEClientServiceLite's health checks in-process against two NEServer hosts on free loopback
 * ports, one answering healthy and one not, and closes both hosts after each test.
 * NECHealthCheckServerLite returns 1 or 0. NECHealthCheckServer returns 2 for an output check on
 * an unhealthy host but 1 for a non-output check on it. NECGetLastError clears the error once it
 * is read.
 */
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using ServerMapManagerApplication;
using Xunit;

namespace RENMETO.Tests
{
    /// <summary>
    /// The hosted client service, called in-process, against the NE server stand-in on this machine.
    /// </summary>
    public class NEClientServiceLiteTests : System.IDisposable
    {
        readonly int healthyPort = FreePort();
        readonly int unhealthyPort = FreePort();
        readonly ServiceHost healthy;
        readonly ServiceHost unhealthy;
        readonly NEClientServiceLite service = new NEClientServiceLite();

        public NEClientServiceLiteTests()
        {
            healthy = NEServerStandIn.NEServer.Start(healthyPort, true);
            unhealthy = NEServerStandIn.NEServer.Start(unhealthyPort, false);
        }

        public void Dispose()
        {
            healthy.Close();
            unhealthy.Close();
        }

        static int FreePort()
        {
            // Port 0 lets the system choose a free port, which is read back and released for the
            // caller to use.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static string Url(int port, string service)
        {
            return "http://localhost:" + port + "/" + service + "/NEServerService.svc";
        }

        [Fact]
        public void AHealthyServerGivesOne()
        {
            // A healthy host gives 1 from both checks, on either service path.
            Assert.Equal(1, service.NECHealthCheckServerLite(Url(healthyPort, "KCSNEAdminService")));
            Assert.Equal(1, service.NECHealthCheckServer(Url(healthyPort, "KCSNEOutputService"), true));
        }

        [Fact]
        public void NoServerGivesZeroAndTheErrorOnce()
        {
            // A fresh free port has no listener, so the check returns 0 and records an error that
            // the first NECGetLastError returns and the second finds cleared.
            Assert.Equal(0, service.NECHealthCheckServerLite(Url(FreePort(), "KCSNEAdminService")));
            Assert.NotEqual("", service.NECGetLastError());
            Assert.Equal("", service.NECGetLastError());
        }

        [Fact]
        public void AnOutputServerThatIsNotHealthyGivesTwoACaptureServerOne()
        {
            // The same unhealthy host gives 2 as an output server, 1 when not checked as output,
            // and 0 through the lite check.
            Assert.Equal(2, service.NECHealthCheckServer(Url(unhealthyPort, "KCSNEOutputService"), true));
            Assert.Equal(1, service.NECHealthCheckServer(Url(unhealthyPort, "KCSNEAdminService"), false));
            Assert.Equal(0, service.NECHealthCheckServerLite(Url(unhealthyPort, "KCSNEAdminService")));
        }
    }
}
