/*
 * Checks each KNmCamoi operation against the AppServerService that StandInTests hosts in this
 * process. That server computes its answers from the arguments it receives, so each expected value
 * follows from the call's inputs. Calls that return nothing are checked through the lines the
 * server prints, which the constructor captures by redirecting Console output. xUnit builds a new
 * instance for each test, so each test gets fresh output and a fresh server.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmCamoiBD.Tests
{
    public class CallTests : StandInTests
    {
        /// <summary>
        /// Holds the server's printed lines, each one the operation name followed by its arguments
        /// in braces, with strings quoted.
        /// </summary>
        private readonly StringWriter serverOutput = new StringWriter();

        public CallTests()
        {
            // The server shares this process, so its Console.WriteLine calls land in serverOutput
            // from here on.
            Console.SetOut(serverOutput);
        }

        [Fact]
        public void LogsInAndReportsARejectedLogin()
        {
            // Passing null skips the login done by Connect, so these are the session's first
            // logins.
            var camoi = Connect(null);
            object dataOut;
            string error;
            Assert.Equal(0, camoi.ProgramLogin(new object[] { "ana", "secret" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal(1, camoi.ProgramLogin(new object[] { "", "secret" }, out dataOut, out error));
            Assert.Equal("User is empty", error);
            // After the restart the session is gone, and the test expects ProgramLogin to report
            // that as code 1 rather than throw.
            Restart();
            Assert.Equal(1, camoi.ProgramLogin(new object[] { "ana", "secret" }, out dataOut, out error));
        }

        [Fact]
        public void FetchesRecords()
        {
            int recsOut;
            object parameters = new object[] { "2024", 7 }, owner = "owner";
            object records = Connect().AS_GetRecords("Clientes", -1, out recsOut, 0, "SELECT * FROM CLIENTES", ref parameters, ref owner);
            // The server echoes the provider, the command and the parameter array as text, so the
            // expected value is built from the arguments.
            Assert.Equal("{\"Clientes\", \"SELECT * FROM CLIENTES\", {\"2024\", 7}}", records);
            // RecsOut is the server's count of parameters, here two.
            Assert.Equal(2, recsOut);
            // The ref parameters comes back as an empty string, not as the array that was sent.
            Assert.Equal("", parameters);
        }

        [Fact]
        public void AppliesUpdates()
        {
            int errorCount;
            object owner = "owner";
            // The server returns the Delta unchanged and reports no errors.
            Assert.Equal("ana;42", Connect().AS_ApplyUpdates("Clientes", "ana;42", 0, out errorCount, ref owner));
            Assert.Equal(0, errorCount);
        }

        [Fact]
        public void ServesTheOtherProviderCalls()
        {
            var camoi = Connect();
            object owner = "owner", parameters = "p1";
            Assert.Equal("{\"key\", 1}", camoi.AS_DataRequest("Clientes", new object[] { "key", 1 }));
            Assert.Equal("{\"Empleados\", \"owner\"}", camoi.AS_GetParams("Empleados", ref owner));
            Assert.Equal("{\"row 3\", 1}", camoi.AS_RowRequest("Empleados", "row 3", 1, ref owner));
            camoi.AS_Execute("Empleados", "UPDATE EMPLEADOS", ref parameters, ref owner);
            // AS_Execute returns nothing, so the test looks for its printed line instead.
            Assert.Contains("AS_Execute {\"Empleados\", \"UPDATE EMPLEADOS\", \"p1\"}", serverOutput.ToString());
            // Provider names are listed once each, in the order the session first used them:
            // Clientes from AS_DataRequest, then Empleados.
            Assert.Equal("Clientes,Empleados", camoi.AS_GetProviderNames());
        }

        [Fact]
        public void GivesTheServerDate()
        {
            // The server answers with its own DateTime.Now, and the one-minute margin on each side
            // covers the time the call takes.
            Assert.InRange(Connect().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ServesTheProgramAndCompanyCalls()
        {
            var camoi = Connect();
            object dataOut;
            camoi.ActualizarSalidas("NM001");
            camoi.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "modo=1", "A", "ana", out dataOut);
            // Each path is built as type/user/program?params, so NM001 becomes A/ana/NM001?modo=1.
            Assert.Equal(new object[] { "A/ana/NM001?modo=1", "A/ana/NM002?modo=1" }, dataOut);
            // GenerarRMT and Generic return the number of elements sent, here two and three.
            Assert.Equal(2, camoi.GenerarRMT(new object[] { "2024", "07" }));
            camoi.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal(3, camoi.Generic(new object[] { "a", "b", "c" }, out dataOut));
            Assert.Equal(new object[] { "a", "b", "c" }, dataOut);
            // ActualizarSalidas and AsignaEmpresa return nothing, so only the printed lines show
            // that they arrived.
            Assert.Contains("ActualizarSalidas {\"NM001\"}", serverOutput.ToString());
            Assert.Contains("AsignaEmpresa {\"EMP01\"}", serverOutput.ToString());
        }

        [Fact]
        public void ExecutesSql()
        {
            object dataOut;
            string error;
            var camoi = Connect();
            Assert.Equal(0, camoi.EjecutarSQL(new object[] { "DELETE FROM TEMPORAL" }, out dataOut, out error));
            Assert.Equal(new object[] { "DELETE FROM TEMPORAL" }, dataOut);
            // An empty statement makes the server return 1 with an error text, while any other
            // statement gives 0 and echoes the input.
            Assert.Equal(1, camoi.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("The statement is empty", error);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            var camoi = Connect();
            camoi.Dispose();
            // After Dispose, a call fails with a COMException whose message names
            // ObjectDisposedException.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => camoi.BuscarFechaServidor()).Message);
        }
    }
}
