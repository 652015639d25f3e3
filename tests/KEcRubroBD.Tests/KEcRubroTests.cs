/*
 * Runs KEcRubro against an EcRubroServer host started inside the test process. xUnit builds a new
 * instance of this class for each test and disposes it afterwards, so every test gets its own host
 * and client. The constructor finds a free loopback port, starts the host on it and points the
 * client there. Most tests call Login first, because EcRubroServer faults any call on a session
 * that has not logged in. The dataOut and error fields take the out values of each call.
 * RestartHost drops every server session while the client keeps its own state, and the static
 * packets dictionary keeps what was applied.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;

using KEcRubroBD;
using KEcRubroWCF;
using Xunit;

namespace KEcRubroBD.Tests
{
    // Each test: the stand-in's host on a free port of this process, and KEcRubro joined to it as the client joins it.
    public class KEcRubroTests : IDisposable
    {
        /// <summary>
        /// Kept so that RestartHost reopens the host at the same address the client was given.
        /// </summary>
        private readonly int port;
        private ServiceHost host;
        private readonly KEcRubro server = new KEcRubro();
        private object dataOut;
        private string error;

        public KEcRubroTests()
        {
            // Binding port 0 makes the system pick a free port, which is read back from
            // LocalEndpoint; the listener is stopped so the host can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = EcRubroServer.Start(port);
            server.Set_Appserver("localhost", port.ToString());
        }

        public void Dispose()
        {
            // Abort returns without error on a host a test has already closed, and it does not
            // wait for open sessions.
            host.Abort();
        }

        private void Login()
        {
            // Fails the test unless the login answers 0; the server then keeps ADMIN as the
            // session user that later answers echo.
            Assert.Equal(0, server.ProgramLogin(new object[] { "ADMIN" }, out dataOut, out error));
        }

        private void RestartHost()
        {
            // The new host has no session with a user or a company, so the client's next call
            // finds its session gone.
            host.Close();
            host = EcRubroServer.Start(port);
        }

        [Fact]
        public void ProgramLoginKeepsTheUserAndRefusesAnEmptyOneOrALostServer()
        {
            Login();
            Assert.Equal(new object[] { "ADMIN" }, (object[])dataOut);
            // An empty user gives 1 and the server's message.
            Assert.Equal(1, server.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Usuario no informado", error);
            // With the host closed the login cannot reach the server, and KEcRubro reports that as
            // 1 with some error text rather than throwing.
            host.Close();
            Assert.Equal(1, server.ProgramLogin(new object[] { "ADMIN" }, out dataOut, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void GenericAnswersWithTheSessionAndItsItems()
        {
            Login();
            server.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal(2, server.Generic(new object[] { "a", "b" }, out dataOut));
            Assert.Equal(new object[] { "ADMIN", "EMP01", "a", "b" }, (object[])dataOut);
            // The count of 1 and the trailing "" show that DBNull.Value reaches the server as a
            // one-item array whose item comes back as an empty string.
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "ADMIN", "EMP01", "" }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidorReturnsTheServersDate()
        {
            Login();
            // Host and test share this machine's clock, so a minute either side covers the gap
            // between the two reads.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ServerFaultBeforeLoginComesBackAsComExceptionAndActualizarSalidasReachesTheServer()
        {
            // Without a login the server throws a FaultException naming ProgramLogin, and its
            // message comes back inside the COMException.
            COMException fault = Assert.Throws<COMException>(() => server.ActualizarSalidas("NM001"));
            Assert.Contains("ProgramLogin", fault.Message);
            Login();
            // After the login the same call must return without throwing.
            server.ActualizarSalidas("NM001");
        }

        [Fact]
        public void BuscarPathProgramaArregloGivesOnePathPerProgram()
        {
            Login();
            server.BuscarPathProgramaArreglo(new object[] { "NM001", "RH002" }, "", "U", "ADMIN", out dataOut);
            object[] paths = (object[])dataOut;
            Assert.Equal(2, paths.Length);
            // The server joins each code with its own assembly folder and ".exe", so only the end
            // of the path is checked; the order follows the input.
            Assert.EndsWith("RH002.exe", (string)paths[1]);
        }

        [Fact]
        public void GenerarRMTReturnsTheServersCount()
        {
            Login();
            Assert.Equal(3, server.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQLReturnsTheStatementsAndRefusesAnEmptyOne()
        {
            Login();
            server.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            // Each statement comes back prefixed with the company assigned to the session.
            Assert.Equal(new object[] { "EMP01: SELECT 1" }, (object[])dataOut);
            Assert.Equal(1, server.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Sentencia SQL vacia", error);
        }

        [Fact]
        public void MidasProvidersApplyAndReadBackPackets()
        {
            Login();
            int errors, records;
            object owner = null, parameters = DBNull.Value;
            // The server returns null here, which KEcRubro hands back as DBNull.Value.
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("dspTest", Encoding.UTF8.GetBytes("AB"), -1, out errors, ref owner));
            Assert.Equal(0, errors);
            // dspTest starts with no packet, so the read gives just the two applied bytes, and
            // records counts those bytes: 2.
            Assert.Equal(Encoding.UTF8.GetBytes("AB"), server.AS_GetRecords("dspTest", -1, out records, 0, null, ref parameters, ref owner));
            Assert.Equal(2, records);
            Assert.Contains("dspTest", ((string)server.AS_GetProviderNames()).Split(','));
            // The answer is the provider name and its packet length: "dspTest 2".
            Assert.Equal("dspTest 2", server.AS_GetParams("dspTest", ref owner));
            Assert.Equal("row", server.AS_RowRequest("dspTest", "row", 1, ref owner));
            // The server answers the item count: 2 for the array and 1 for DBNull.Value, as with
            // Generic.
            Assert.Equal(2, server.AS_DataRequest("dspTest", new object[] { "a", "b" }));
            Assert.Equal(1, server.AS_DataRequest("dspTest", DBNull.Value));
            // AS_Execute empties the provider's packet and returns the command text through
            // Params, so the next read gives an empty array.
            server.AS_Execute("dspTest", "DELETE", ref parameters, ref owner);
            Assert.Equal("DELETE", parameters);
            Assert.Empty((byte[])server.AS_GetRecords("dspTest", -1, out records, 0, "", ref parameters, ref owner));
        }

        [Fact]
        public void DisposeClosesTheConnection()
        {
            Login();
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }

        // Under Mono a lost session shows as a TimeoutException: the calls that reconnect on it log in again.
        [Fact]
        public void LostSessionLogsInAgainWhereTheCallReconnects()
        {
            Login();
            server.AsignaEmpresa(new object[] { "EMP01" });
            // EjecutarSQL still answers 0 after the restart, so it logged in again with the user
            // the client kept, but the company was not assigned again: the prefix is empty.
            RestartHost();
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { ": SELECT 1" }, (object[])dataOut);

            int errors, records;
            object owner = null, parameters = "";
            RestartHost();
            // Each restart loses the session again; these calls succeed, and the byte applied
            // survives in the server's static dictionary for the read after the next restart.
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("dspLost", new byte[] { 7 }, -1, out errors, ref owner));
            RestartHost();
            Assert.Equal(new byte[] { 7 }, server.AS_GetRecords("dspLost", -1, out records, 0, "", ref parameters, ref owner));

            RestartHost();
            // Generic does not reconnect, so the lost session reaches the test as a COMException
            // carrying that message.
            COMException lost = Assert.Throws<COMException>(() => server.Generic(new object[] { "a" }, out dataOut));
            Assert.Contains("El tiempo de inactividad", lost.Message);
        }
    }
}
