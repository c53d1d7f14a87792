namespace AppServerBridge.Tests
{
    using System;
    using System.Diagnostics;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using Xunit;


    /// <summary>
    /// Each test starts the stand-in server on a free port and goes through AppServerClient as the
    /// legacy client does.
    /// </summary>
    public class AppServerClientTests : IDisposable
    {
        /// <summary>
        /// Host process of the current test; Restart replaces it with a new one on the same port.
        /// </summary>
        Process server;
        string port;

        public AppServerClientTests()
        {
            // Binding to port 0 makes the system pick a free loopback port, which is released
            // again so the host can take it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Start();
        }

        void Start()
        {
            server = Process.Start(new ProcessStartInfo("mono", "AppServerHost.exe " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            });
            // Blocks until the host prints its first line, which it writes only after opening its
            // endpoint, so no test calls a server that isn't listening yet.
            server.StandardOutput.ReadLine();
        }

        /// <summary>
        /// A new host starts with an empty provider store and no sessions, which lets a test check
        /// what a client does after its connection is lost.
        /// </summary>
        void Restart()
        {
            Dispose();
            Start();
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
        }

        /// <summary>
        /// The login result is ignored, so Connect("") gives a client whose login the server
        /// refused with return code 1.
        /// </summary>
        AppServerClient Connect(string password)
        {
            AppServerClient client = new AppServerClient();
            client.Set_Appserver("localhost", port);
            object dataOut;
            string error;
            client.ProgramLogin(new object[] { "ana", password }, out dataOut, out error);
            return client;
        }

        [Fact]
        public void ProgramLogin_AcceptsOrRefuses()
        {
            AppServerClient client = new AppServerClient();
            client.Set_Appserver("localhost", port);
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            Assert.Equal(1, client.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
            Assert.Equal("El usuario y la contraseña son obligatorios", error);
            // Reads the private channel field so the test can check that calling Set_Appserver
            // again closes the previous channel.
            FieldInfo channel = typeof(AppServerClient).GetField("channel", BindingFlags.NonPublic | BindingFlags.Instance);
            ICommunicationObject replaced = (ICommunicationObject)channel.GetValue(client);
            client.Set_Appserver("localhost", port);
            Assert.Equal(CommunicationState.Closed, replaced.State);
        }

        [Fact]
        public void EjecutarSQL_RunsForTheCompany()
        {
            AppServerClient client = Connect("secreto");
            client.AsignaEmpresa(new object[] { "EMP01" });
            object dataOut;
            string error;
            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana", "EMP01", "SELECT 1" }, (object[])dataOut);
            Assert.Equal(1, client.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("La sentencia SQL está vacía", error);
        }

        [Fact]
        public void Providers_StoreAndReadRecords()
        {
            AppServerClient client = Connect("secreto");
            int count;
            object owner = null;
            object rows = new object[] { "fila1", "fila2" };
            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("Clientes", rows, 0, out count, ref owner));
            object param = "x";
            Assert.Equal(rows, client.AS_GetRecords("Clientes", -1, out count, 0, null, ref param, ref owner));
            Assert.Equal(2, count);
            Assert.Equal("", param);
            Assert.Contains("Clientes", (string)client.AS_GetProviderNames());
            // An unknown provider makes the server throw a FaultException, and the test expects a
            // COMException that carries the fault's text.
            COMException ex = Assert.Throws<COMException>(() => client.AS_GetRecords("Nadie", -1, out count, 0, null, ref param, ref owner));
            Assert.Contains("El proveedor Nadie no tiene datos", ex.Message);
        }

        [Fact]
        public void Providers_ExecuteAndRequests()
        {
            AppServerClient client = Connect("secreto");
            object owner = null;
            object param = new object[] { "p1", 2 };
            client.AS_Execute("Clientes", "UPDATE", ref param, ref owner);
            Assert.Equal(new object[] { "p1", 2 }, client.AS_GetParams("Clientes", ref owner));
            Assert.Equal(new object[] { "" }, client.AS_DataRequest("Clientes", DBNull.Value));
            Assert.Equal("fila", client.AS_RowRequest("Clientes", "fila", 0, ref owner));
        }

        [Fact]
        public void Utilities_ReachTheServer()
        {
            AppServerClient client = Connect("secreto");
            object dataOut;
            string error;
            Assert.Equal(2, client.Generic(new object[] { "a", "b" }, out dataOut));
            Assert.Equal(new object[] { "a", "b" }, (object[])dataOut);
            // Both processes read the same clock, so a one-minute window allows for call latency.
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            client.BuscarPathProgramaArreglo(new object[] { "NOM01" }, "-x", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "NOM01 -x" }, (object[])dataOut);
            Assert.Equal(3, client.GenerarRMT(new object[] { 1, 2, 3 }));
            Assert.Equal(0, client.EnviaCorreo(new object[] { "ana@example.com" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana@example.com" }, (object[])dataOut);
            Assert.Equal(1, client.EnviaCorreo(new object[] { "" }, out dataOut, out error));
            Assert.Equal("El destinatario del correo está vacío", error);
            client.ActualizarSalidas("NOM01");
        }

        [Fact]
        public void Reconnect_ReplaysLoginAndRetriesOnce()
        {
            AppServerClient client = Connect("secreto");
            AppServerClient executing = Connect("secreto");
            AppServerClient refused = Connect("");
            client.AsignaEmpresa(new object[] { "EMP01" });
            Restart();
            object dataOut;
            string error;
            // After the restart the new server session knows no user, yet the call succeeds as ana
            // with a null company: the test expects the client to log in again but not to send
            // AsignaEmpresa again.
            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana", null, "SELECT 1" }, (object[])dataOut);
            object owner = null;
            object param = "p";
            // Unlike EjecutarSQL above, the test expects AS_Execute through a client whose session
            // ended with the restart to fail with a COMException.
            Assert.Throws<COMException>(() => executing.AS_Execute("Clientes", "UPDATE", ref param, ref owner));
            // This client's repeated login is refused, so the test expects the login's error text
            // as the exception message.
            COMException ex = Assert.Throws<COMException>(() => refused.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal("El usuario y la contraseña son obligatorios", ex.Message);
        }

        [Fact]
        public void Errors_NameTheCause()
        {
            AppServerClient client = new AppServerClient();
            object dataOut;
            // With no Set_Appserver call there is no channel, and the test expects the exception's
            // type name in the COMException message.
            Assert.Contains("NullReferenceException", Assert.Throws<COMException>(() => client.Generic(DBNull.Value, out dataOut)).Message);
            client = Connect("secreto");
            client.Dispose();
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => client.Generic(DBNull.Value, out dataOut)).Message);
        }
    }
}
