/*
 * Runs KNmIfink against the AppServer process that StandInServer starts, one server process per
 * test, killed when the using block ends. Each test logs in through Connect, calls members and
 * checks that the caller gets back what the server produces. AS_ApplyUpdates stores a row,
 * AS_GetRecords reads rows joined by "\n", and the other operations hand their input back or
 * return its length. Void members return nothing to check, so those tests wait for the line the
 * server prints when the call arrives.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmIfinkBD.Tests
{
    public class JobTests
    {
        /// <summary>
        /// Two items, so every member whose server side returns pDataIN.Length is expected to give
        /// 2.
        /// </summary>
        static readonly object[] Input = { "a", 7 };

        [Fact]
        public void BuscarFechaServidor_ReturnsServerDate_AndDisposeClosesTheChannel()
        {
            using (StandInServer server = new StandInServer())
            {
                KNmIfink kactus = server.Connect();

                // The server answers with its own DateTime.Now, and both processes run on this
                // machine, so a one-minute window either way is enough.
                Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
                kactus.Dispose();
                // After Dispose the client is expected to fail on any further call, and the
                // failure must reach the caller as a COMException.
                Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
            }
        }

        [Fact]
        public void AppServerMembers_StoreAndReadRowsAndBringTheServersAnswerBack()
        {
            using (StandInServer server = new StandInServer())
            {
                Midas.IAppServer kactus = server.Connect();
                object owner = "o";
                object parameters = DBNull.Value;
                int count;

                // The server returns null from AS_ApplyUpdates, and the caller is expected to see
                // DBNull.Value in its place.
                Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("clientes", "1;Ana", 0, out count, ref owner));
                Assert.Equal(0, count);
                kactus.AS_ApplyUpdates("clientes", "2;Luis", 0, out count, ref owner);
                // A Count of -1 skips the Take step on the server, so both stored deltas come
                // back, joined by "\n", with RecsOut equal to 2.
                Assert.Equal("1;Ana\n2;Luis", kactus.AS_GetRecords("clientes", -1, out count, 0, "", ref parameters, ref owner));
                Assert.Equal(2, count);
                Assert.Equal("clientes", kactus.AS_GetProviderNames());

                Assert.Equal("o", kactus.AS_GetParams("clientes", ref owner));
                // The server prints each call before answering, and the output is read
                // asynchronously, so WaitFor polls until the logged arguments show that owner "o"
                // arrived.
                server.WaitFor("AS_GetParams(\"clientes\", \"o\")");
                Assert.Equal("1;Ana", kactus.AS_RowRequest("clientes", "1;Ana", 1, ref owner));
                server.WaitFor("AS_RowRequest(\"clientes\", \"1;Ana\", 1, \"o\")");
                // The object[] {"a", 7} reaches the server as its items, and the server joins them
                // with "\n", giving "a\n7".
                Assert.Equal("a\n7", kactus.AS_DataRequest("clientes", Input));
                parameters = "x";
                kactus.AS_Execute("clientes", "borrar", ref parameters, ref owner);
                // The server copies Params into OwnerData, so the ref owner comes back as "x".
                Assert.Equal("x", owner);
            }
        }

        [Fact]
        public void DataMembers_ReturnTheServersCountAndOutput()
        {
            using (StandInServer server = new StandInServer())
            {
                KNmIfink kactus = server.Connect();
                object output;
                string error;

                Assert.Equal(2, kactus.Generic(Input, out output));
                Assert.Equal(Input, output);
                Assert.Equal(2, kactus.EjecutarSQL(Input, out output, out error));
                Assert.Equal(Input, output);
                Assert.Equal(2, kactus.Procesar(Input, out output, out error));
                Assert.Equal(Input, output);
                Assert.Equal(2, kactus.Progreso(Input, out output, out error));
                Assert.Equal(Input, output);
            }
        }

        [Fact]
        public void ProgramMembers_ReachTheServer()
        {
            using (StandInServer server = new StandInServer())
            {
                KNmIfink kactus = server.Connect();
                object output;

                // ActualizarSalidas returns nothing, so the printed call is the only sign that it
                // reached the server.
                kactus.ActualizarSalidas("NOM01");
                server.WaitFor("ActualizarSalidas(\"NOM01\")");
                kactus.AsignaEmpresa(Input);
                server.WaitFor("AsignaEmpresa([\"a\", 7])");
                Assert.Equal(2, kactus.GenerarRMT(Input));
                kactus.BuscarPathProgramaArreglo(Input, "p", "A", "ana", out output);
                Assert.Equal(Input, output);
            }
        }
    }
}
