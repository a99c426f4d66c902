/*
 * Runs KNmParab's calls over a real net.tcp channel to the in-process AppServer and checks two
 * things: the values the server computes, and how the client reshapes inputs, nulls and failures.
 * Every call except ProgramLogin needs LoginAs first, because the server faults any other call on
 * a session with no user. ReopenHost replaces the host on the same port, which drops every server
 * session; the lost-session cases come from this. Provider packets sit in a static dictionary that
 * every host in the process shares.
 */
namespace KNmParabBD.Tests
{
    using KNmParabServer;
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using Xunit;

    /// <summary>
    /// Drives KNmParab as a client does, against the stand-in server opened in-process. xunit runs
    /// the tests of one class in order, and each test has its own host on a free loopback port.
    /// </summary>
    public class KNmParabTests : IDisposable
    {
        private readonly string port;
        private ServiceHost host;
        private readonly KNmParab client = new KNmParab();

        public KNmParabTests()
        {
            // Binding port 0 makes the system assign an unused loopback port, which is read and
            // released so AppServer.Open can bind that number.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            this.host = AppServer.Open(this.port);
            this.client.Set_Appserver("localhost", this.port);
        }

        public void Dispose()
        {
            // The client is disposed before the host; Abort then drops the host without waiting
            // for its sessions to close gracefully.
            this.client.Dispose();
            this.host.Abort();
        }

        private int Login(string user, out object dataOut, out string error)
        {
            return this.client.ProgramLogin(new object[] { user }, out dataOut, out error);
        }

        private void LoginAs(string user, object company)
        {
            object dataOut;
            string error;
            Assert.Equal(0, this.Login(user, out dataOut, out error));
            this.client.AsignaEmpresa(new object[] { company });
        }

        private void ReopenHost()
        {
            // The new host has no logged-in sessions, while the client still holds its old
            // channel, so the client's next call meets a lost session; the static packet store is
            // not reset.
            this.host.Close();
            this.host = AppServer.Open(this.port);
        }

        [Fact]
        public void ProgramLoginReturnsTheUser()
        {
            object dataOut;
            string error;
            Assert.Equal(0, this.Login("ana", out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal("", error);
            // After the reopen, ProgramLogin is expected to return code 1 with a nonempty error
            // rather than retry; the server itself returns 1 only when the user name is missing.
            this.ReopenHost();
            Assert.Equal(1, this.Login("ana", out dataOut, out error));
            Assert.NotEqual("", error);
        }

        [Fact]
        public void EjecutarSQLRunsForTheChosenCompany()
        {
            this.LoginAs("ana", "EMP01");
            object dataOut;
            string error;
            Assert.Equal(2, this.client.EjecutarSQL(new object[] { "select 1", "select 2" }, out dataOut, out error));
            // The server puts the session's company ahead of the statements and returns the
            // statement count: two statements under EMP01 give { "EMP01", "select 1", "select 2" }
            // and 2.
            Assert.Equal(new object[] { "EMP01", "select 1", "select 2" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void ServerJobsAnswerThroughTheChannel()
        {
            this.LoginAs("ana", "EMP01");
            Assert.InRange(this.client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            object dataOut;
            this.client.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "", "A", "ana", out dataOut);
            // Each path is company/user/program: EMP01, ana and P1 give EMP01/ana/P1; pStParams
            // and pStTipUsua play no part in the server's answer.
            Assert.Equal(new object[] { "EMP01/ana/P1", "EMP01/ana/P2" }, dataOut);
            Assert.Equal(3, this.client.GenerarRMT(new object[] { 1, 2, 3 }));
            Assert.Equal(2, this.client.Generic(new object[] { "a", 7 }, out dataOut));
            Assert.Equal(new object[] { "a", 7 }, dataOut);
            this.client.ActualizarSalidas("P1");
        }

        [Fact]
        public void ProviderPacketsRoundTrip()
        {
            this.LoginAs("ana", "EMP01");
            byte[] packet = { 1, 2, 3 };
            object owner = null;
            int errors;
            // The server returns null here, yet the client is expected to hand back DBNull.Value.
            Assert.Equal(DBNull.Value, this.client.AS_ApplyUpdates("clientes", packet, 0, out errors, ref owner));
            // Contains rather than Equal, because the packet store is static and shared across
            // hosts, so names from other tests may also be listed.
            Assert.Contains("clientes", ((string)this.client.AS_GetProviderNames()).Split(','));
            object parameters = new object[] { 1 };
            int records;
            // OwnerData comes back as "select|1", the command text plus the number of parameters,
            // and the stored packet is returned with a record count of 1.
            Assert.Equal(packet, this.client.AS_GetRecords("clientes", -1, out records, 0, "select", ref parameters, ref owner));
            Assert.Equal(1, records);
            Assert.Equal("row", this.client.AS_RowRequest("clientes", "row", 4, ref owner));
            Assert.Equal(4, owner);
            Assert.Equal("dato", this.client.AS_DataRequest("clientes", new object[] { "dato" }));
            Assert.Equal("clientes", this.client.AS_GetParams("clientes", ref owner));
            this.client.AS_Execute("clientes", "delete", ref parameters, ref owner);
            Assert.Equal("delete", owner);
            // AS_Execute removed the packet, so the same lookup now yields null and zero records.
            Assert.Null(this.client.AS_GetRecords("clientes", -1, out records, 0, "select", ref parameters, ref owner));
            Assert.Equal(0, records);
        }

        [Fact]
        public void LostSessionReconnectsLogsInAgainAndRetries()
        {
            this.LoginAs("ana", "EMP01");
            // Reads the client's private field com by reflection, to check afterwards what
            // happened to the channel of the lost session.
            IClientChannel lost = (IClientChannel)typeof(KNmParab).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.client);
            this.ReopenHost();
            object dataOut;
            string error;
            Assert.Equal(1, this.client.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            // A count of 1 shows the statement ran on a new session. The leading null is that
            // session's company: the retry is expected to log in again but not to reassign the
            // company.
            Assert.Equal(new object[] { null, "select 1" }, dataOut);
            Assert.Equal(CommunicationState.Closed, lost.State);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            this.LoginAs("ana", "EMP01");
            this.client.Dispose();
            // Once the client is disposed, a call is expected to fail with a COMException.
            Assert.Throws<COMException>(() => this.client.BuscarFechaServidor());
        }

        [Fact]
        public void EmptyUserIsRefused()
        {
            object dataOut;
            string error;
            Assert.Equal(1, this.Login("", out dataOut, out error));
            Assert.Equal("Se requiere un usuario", error);
        }

        [Fact]
        public void ServerFaultBecomesCOMExceptionWithItsText()
        {
            // No login precedes this call, so the server's LoggedIn throws a FaultException; the
            // client is expected to rethrow it as a COMException that keeps the fault's text.
            COMException exception = Assert.Throws<COMException>(() => this.client.GenerarRMT(new object[] { 1 }));
            Assert.Contains("ProgramLogin", exception.Message);
        }

        [Fact]
        public void InputThatIsNotAnArrayIsReported()
        {
            this.LoginAs("ana", "EMP01");
            COMException exception = Assert.Throws<COMException>(() => this.client.AsignaEmpresa("x"));
            // The contract needs object[], and a plain string is expected to fail the cast,
            // reported as a COMException whose message begins with the exception's type name.
            Assert.StartsWith("System.InvalidCastException", exception.Message);
        }

        [Fact]
        public void InputIsShapedForTheContract()
        {
            this.LoginAs("ana", "EMP01");
            object dataOut;
            // The server returns Data[0], so getting "" back shows the client sent DBNull.Value as
            // { "" }; Generic below confirms the same shape with a count of 1.
            Assert.Equal("", this.client.AS_DataRequest("p", DBNull.Value));
            Assert.Equal(1, this.client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
            object owner = null;
            int records;
            object parameters = DBNull.Value;
            this.client.AS_GetRecords("p", -1, out records, 0, null, ref parameters, ref owner);
            // A null CommandText shows as empty before the bar, and DBNull params reached the
            // server as one element; after the call the ref argument holds "" rather than
            // DBNull.Value.
            Assert.Equal("|1", owner);
            Assert.Equal("", parameters);
            // A scalar is wrapped into a one-element array (c|1), while an array is passed with
            // its own length (c|2).
            parameters = 5;
            this.client.AS_GetRecords("p", -1, out records, 0, "c", ref parameters, ref owner);
            Assert.Equal("c|1", owner);
            parameters = new object[] { 1, 2 };
            this.client.AS_GetRecords("p", -1, out records, 0, "c", ref parameters, ref owner);
            Assert.Equal("c|2", owner);
        }

        [Fact]
        public void LostSessionWithoutRetryReportsInactivity()
        {
            this.LoginAs("ana", "EMP01");
            this.ReopenHost();
            // Unlike EjecutarSQL in the retry test, this call is expected to report the lost
            // session with the inactivity message instead of retrying.
            COMException exception = Assert.Throws<COMException>(() => this.client.BuscarFechaServidor());
            Assert.Contains("El tiempo de inactividad ha sido superado", exception.Message);
        }
    }
}
