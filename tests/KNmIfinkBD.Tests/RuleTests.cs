/*
 * Checks how KNmIfink converts arguments, how it reports a server fault, and what it does when the
 * server process dies. The server's printed log lines show exactly what arrived. Each
 * lost-connection test connects and logs in several clients first, then kills the server with
 * Stop. Depending on the test, the server is restarted with the same password, restarted with a
 * different one, or not restarted at all.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmIfinkBD.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Expected as the ending of each message when a call fails because the connection was lost
        /// and it is not retried.
        /// </summary>
        const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        static readonly object[] Input = { "a", 7 };

        [Fact]
        public void ComArguments_AreTurnedIntoTheContractsTypes()
        {
            using (StandInServer server = new StandInServer())
            {
                KNmIfink kactus = server.Connect();
                object parameters = DBNull.Value;
                object owner = null;
                int count;
                object output;

                kactus.AS_GetRecords("p", -1, out count, 0, null, ref parameters, ref owner);
                // The logged line shows a null CommandText arriving as "" and DBNull Params
                // arriving as a one-item array holding "".
                server.WaitFor("AS_GetRecords(\"p\", -1, 0, \"\", [\"\"], null)");
                parameters = "x";
                kactus.AS_GetRecords("q", -1, out count, 0, "c", ref parameters, ref owner);
                // A plain value in Params is wrapped in a one-item array, so "x" arrives as ["x"].
                server.WaitFor("AS_GetRecords(\"q\", -1, 0, \"c\", [\"x\"], null)");
                Assert.Equal("", parameters);

                kactus.AS_DataRequest("p", DBNull.Value);
                server.WaitFor("AS_DataRequest(\"p\", [\"\"])");
                // DBNull becomes the array {""}, so the server's echo gives Length 1 and that
                // array as output.
                Assert.Equal(1, kactus.Generic(DBNull.Value, out output));
                Assert.Equal(new object[] { "" }, output);
            }
        }

        [Fact]
        public void ServerFault_ReachesTheCallerAsComExceptionWithItsText()
        {
            using (StandInServer server = new StandInServer())
            {
                KNmIfink kactus = new KNmIfink();
                // There is no ProgramLogin here, so Check on the server throws a FaultException.
                // The COMException message is expected to be exactly the fault's text.
                kactus.Set_Appserver("localhost", server.Port);
                object output;

                COMException error = Assert.Throws<COMException>(() => kactus.Generic(Input, out output));
                Assert.Equal("Generic: la sesion no ha hecho ProgramLogin", error.Message);
            }
        }

        [Fact]
        public void LostConnection_IsRebuiltWithTheKeptLoginAndTheCallRetried_ButATimedOutWriteIsNotSentAgain()
        {
            using (StandInServer server = new StandInServer())
            {
                // Four clients, one per member under test, so each member makes the first call
                // after the drop on its own client.
                KNmIfink records = server.Connect(), progress = server.Connect(), sql = server.Connect(), apply = server.Connect();
                server.Stop();
                // The server is restarted with the same password, so a repeated login with the
                // client's stored credentials is accepted.
                server.Start(StandInServer.Password);
                object output, parameters = "", owner = null;
                string error;
                int count;

                // Reads are expected to succeed after the connection is rebuilt and the call is
                // retried.
                Assert.Equal("", records.AS_GetRecords("p", -1, out count, 0, "", ref parameters, ref owner));
                Assert.Equal(2, progress.Progreso(Input, out output, out error));
                Assert.Equal(Input, output);

                // Under Mono the first call after the drop times out: a timed-out write is reported, not sent again.
                Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => sql.EjecutarSQL(Input, out output, out error)).Message);
                // Like EjecutarSQL, AS_ApplyUpdates is expected to fail with the inactivity text
                // rather than run twice.
                Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => apply.AS_ApplyUpdates("p", "1;Ana", 0, out count, ref owner)).Message);
            }
        }

        [Fact]
        public void LostConnection_WithoutRetry_IsReportedAsEachMemberSays()
        {
            using (StandInServer server = new StandInServer())
            {
                KNmIfink generic = server.Connect(), procesar = server.Connect(), login = server.Connect(), execute = server.Connect();
                // The server is not restarted, so every member here fails and the test checks each
                // member's way of reporting it.
                server.Stop();
                object output, parameters = "x", owner = null;
                string error;

                Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => generic.Generic(Input, out output)).Message);
                // Procesar is expected to report the loss through its return value of 0, an output
                // of 0 and a non-empty error, without throwing.
                Assert.Equal(0, procesar.Procesar(Input, out output, out error));
                Assert.Equal(0, output);
                Assert.NotEmpty(error);
                // ProgramLogin also reports the loss through its out values: the return is 0,
                // output is 0 and error is not empty.
                Assert.Equal(0, login.ProgramLogin(new object[] { StandInServer.User, StandInServer.Password }, out output, out error));
                Assert.Equal(0, output);
                Assert.NotEmpty(error);
                Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => execute.AS_Execute("p", "c", ref parameters, ref owner)).Message);
            }
        }

        [Fact]
        public void LostConnection_WhoseRepeatedLoginIsRefused_RaisesTheRefusal()
        {
            using (StandInServer server = new StandInServer())
            {
                KNmIfink kactus = server.Connect();
                server.Stop();
                // The new server expects "otra", so the client's repeated login with the stored
                // password is refused.
                server.Start("otra");
                object output;
                string error;

                COMException refusal = Assert.Throws<COMException>(() => kactus.Progreso(Input, out output, out error));
                // The refusal is expected to reach the caller with the server's pStError text as
                // the exception message.
                Assert.Equal("Usuario o clave incorrectos", refusal.Message);
            }
        }
    }
}
