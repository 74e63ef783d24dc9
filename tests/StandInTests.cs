using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;

namespace KNmCamoiBD.Tests
{
    /// <summary>Hosts the stand-in application server on a free loopback port for each test.</summary>
    public abstract class StandInTests : IDisposable
    {
        private readonly int port;
        private ServiceHost host;

        protected StandInTests()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = AppServer.Program.Open(port);
        }

        /// <summary>A KNmCamoi connected to the stand-in, logged in when a user is given.</summary>
        protected KNmCamoi Connect(string user = "ana")
        {
            var camoi = new KNmCamoi();
            camoi.Set_Appserver("localhost", port.ToString());
            object dataOut;
            string error;
            if (user != null) camoi.ProgramLogin(new object[] { user, "secret" }, out dataOut, out error);
            return camoi;
        }

        /// <summary>Drops every session, as a restarted application server does.</summary>
        protected void Restart()
        {
            host.Abort();
            host = AppServer.Program.Open(port);
        }

        public void Dispose()
        {
            host.Abort();
        }
    }
}
