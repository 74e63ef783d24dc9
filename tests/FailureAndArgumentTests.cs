/*
 * Tests what KNmCamoi does when the server drops a session, how it reshapes loose arguments into
 * the contract's types, and how server faults reach the caller. Restart drops every session, after
 * which AS_GetRecords, AS_ApplyUpdates and EjecutarSQL still succeed. That success shows they
 * reconnect and replay the login, while the other calls fail with COMException.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmCamoiBD.Tests
{
    public class FailureAndArgumentTests : StandInTests
    {
        /// <summary>
        /// The text that the tests expect to find in the COMException from calls that are not
        /// retried.
        /// </summary>
        private const string SessionExpired = "El tiempo de inactividad ha sido superado";

        /// <summary>A logged-in KNmCamoi whose session the server has since dropped.</summary>
        private KNmCamoi Dropped()
        {
            // Connect logs in as ana, and Restart then leaves this instance holding a session the
            // server has forgotten.
            var camoi = Connect();
            Restart();
            return camoi;
        }

        [Fact]
        public void RetryingCallsReconnectAndReplayTheLogin()
        {
            int count;
            object dataOut, parameters = "p", owner = "owner";
            string error;
            // The server rejects calls from a session that has not logged in, so this result can
            // only come after a reconnect that replayed the login.
            Assert.Equal("{\"Clientes\", \"cmd\", {\"p\"}}", Dropped().AS_GetRecords("Clientes", -1, out count, 0, "cmd", ref parameters, ref owner));
            Assert.Equal("delta", Dropped().AS_ApplyUpdates("Clientes", "delta", 0, out count, ref owner));
            // Each line uses a fresh Dropped instance, so every call is the first one after its
            // own drop.
            Assert.Equal(0, Dropped().EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        }

        /// <summary>Mono reports a dropped net.tcp session as a timeout, which AS_DataRequest does not retry.</summary>
        [Fact]
        public void CallsWithoutRetryReportTheDroppedConnection()
        {
            object dataOut, parameters = "p", owner = "owner";
            Assert.Contains(SessionExpired, Assert.Throws<COMException>(() => Dropped().AS_DataRequest("Clientes", new object[] { "key" })).Message);
            Assert.Contains(SessionExpired, Assert.Throws<COMException>(() => Dropped().Generic(new object[] { "a" }, out dataOut)).Message);
            Assert.Contains(SessionExpired, Assert.Throws<COMException>(() => Dropped().BuscarFechaServidor()).Message);
            // For AS_Execute only the exception type is checked, not the message.
            Assert.Throws<COMException>(() => Dropped().AS_Execute("Clientes", "cmd", ref parameters, ref owner));
        }

        [Fact]
        public void ARejectedReplayedLoginReachesTheCaller()
        {
            var camoi = Connect();
            object dataOut, parameters = "p", owner = "owner";
            string error;
            // The server rejects the empty user, yet the later reconnect still replays this same
            // login.
            Assert.Equal(1, camoi.ProgramLogin(new object[] { "", "secret" }, out dataOut, out error));
            Restart();
            int recsOut;
            // The replayed login fails again, and its error text becomes the exception message
            // unchanged.
            var e = Assert.Throws<COMException>(() => camoi.AS_GetRecords("Clientes", -1, out recsOut, 0, "cmd", ref parameters, ref owner));
            Assert.Equal("User is empty", e.Message);
        }

        [Fact]
        public void ArgumentsAreWrappedForTheContract()
        {
            var camoi = Connect();
            int recsOut, errorCount;
            object dataOut, owner = "owner", parameters = DBNull.Value;
            // A null CommandText arrives as an empty string, and a DBNull parameter arrives as a
            // one-element array holding an empty string.
            Assert.Equal("{\"Clientes\", \"\", {\"\"}}", camoi.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref parameters, ref owner));
            Assert.Equal("", parameters);
            parameters = 5;
            // A single value that is not an array is wrapped in a one-element array, so RecsOut is
            // 1.
            Assert.Equal("{\"Clientes\", \"\", {5}}", camoi.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref parameters, ref owner));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parameters);
            // AS_DataRequest and Generic turn DBNull into { "" } in the same way.
            Assert.Equal("{\"\"}", camoi.AS_DataRequest("Clientes", DBNull.Value));
            camoi.Generic(DBNull.Value, out dataOut);
            Assert.Equal(new object[] { "" }, dataOut);
            // A null Delta comes back as DBNull.Value.
            Assert.Equal(DBNull.Value, camoi.AS_ApplyUpdates("Clientes", null, 0, out errorCount, ref owner));
        }

        [Fact]
        public void ServerFaultsReachTheCallerAsComExceptions()
        {
            int recsOut;
            object parameters = "p", owner = "owner";
            // With no login, the server's FaultException message becomes the COMException message
            // word for word.
            var e = Assert.Throws<COMException>(() => Connect(null).AS_GetRecords("Clientes", -1, out recsOut, 0, "cmd", ref parameters, ref owner));
            Assert.Equal("AS_GetRecords: the session has not logged in", e.Message);
        }
    }
}
