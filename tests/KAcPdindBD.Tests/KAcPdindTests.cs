/*
 * Tests KAcPdind the way the Delphi client uses it, against the stub server hosted in-process on a
 * free loopback port. xUnit builds a new instance for each test, so each test gets its own host,
 * and Dispose aborts that host. Conectar logs in as "ana", and Escribir and Leer write and read
 * UTF-8 packets. Provider data sits in the server's static dictionary, which outlives every host
 * in the process, so tests use unique provider names, and ReiniciarServidor drops all sessions
 * while the data survives.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KAcPdindBD;
using Xunit;

namespace KAcPdindBD.Tests
{
    //Cada prueba usa KAcPdind como el cliente Delphi, contra el servidor de stubs/KAcPdindWCF en un puerto local.
    public class KAcPdindTests : IDisposable
    {
        private readonly int puerto;
        /// <summary>
        /// Not readonly because ReiniciarServidor replaces the host; puerto stays fixed, so each
        /// restart reopens at the same address.
        /// </summary>
        private ServiceHost servidor;

        public KAcPdindTests()
        {
            // Port 0 lets the system pick a free port; the listener is stopped so the host can
            // bind that port.
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            servidor = KAcPdindWCF.Program.AbrirServidor(puerto);
        }

        public void Dispose()
        {
            servidor.Abort();
        }

        private KAcPdind Conectar()
        {
            var kactus = new KAcPdind();
            kactus.Set_Appserver("localhost", puerto.ToString());
            object x_data_out;
            string x_txtError;
            // The stub answers a valid login with an array holding only the user name.
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "ana", "clave" }, out x_data_out, out x_txtError));
            Assert.Equal(new object[] { "ana" }, (object[])x_data_out);
            return kactus;
        }

        private static string Nuevo(string prefijo)
        {
            // Format "N" gives 32 hex digits with no hyphens; a fresh name starts empty, so counts
            // such as 1 or 2 records are exact.
            return prefijo + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// EscribePorProveedor expects the null the stub returns to arrive here as DBNull.Value.
        /// </summary>
        private static object Escribir(KAcPdind kactus, string proveedor, string texto)
        {
            object ownerData = null;
            int errores;
            var result = kactus.AS_ApplyUpdates(proveedor, Encoding.UTF8.GetBytes(texto), 0, out errores, ref ownerData);
            Assert.Equal(0, errores);
            return result;
        }

        private static string Leer(KAcPdind kactus, string proveedor, ref object parametros, out int registros)
        {
            object ownerData = null;
            // The result is every packet of the provider, concatenated and decoded as one string.
            return Encoding.UTF8.GetString((byte[])kactus.AS_GetRecords(proveedor, -1, out registros, 0, "", ref parametros, ref ownerData));
        }

        private static object[] Ejecutar(KAcPdind kactus, string sql)
        {
            object x_data_out;
            string x_error;
            // The stub's EjecutarSQL returns 0 with an empty error and sends back the user, the
            // company and the SQL text, in that order.
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { sql }, out x_data_out, out x_error));
            Assert.Equal("", x_error);
            return (object[])x_data_out;
        }

        [Fact]
        public void ConectaYEntra()
        {
            Conectar().Dispose();
        }

        [Fact]
        public void LeePorProveedor()
        {
            var kactus = Conectar();
            var proveedor = Nuevo("dspLee");
            Escribir(kactus, proveedor, "fila1");
            object ownerData = null;
            object parametros = new object[] { "p1" };
            int registros;

            // Names come as one comma-separated string that can include other tests' providers.
            Assert.Contains(proveedor, ((string)kactus.AS_GetProviderNames()).Split(','));
            Assert.Equal(1, kactus.AS_GetParams(proveedor, ref ownerData));
            Assert.Equal("fila1", Leer(kactus, proveedor, ref parametros, out registros));
            Assert.Equal(1, registros);
            // AS_GetParams gave the packet count (1); AS_RowRequest echoes the row and
            // AS_DataRequest counts the items of Data (2).
            Assert.Equal("fila", kactus.AS_RowRequest(proveedor, "fila", 0, ref ownerData));
            Assert.Equal(2, kactus.AS_DataRequest(proveedor, new object[] { "a", "b" }));
            kactus.Dispose();
        }

        [Fact]
        public void EscribePorProveedor()
        {
            var kactus = Conectar();
            var proveedor = Nuevo("dspEscribe");
            Assert.Equal(DBNull.Value, Escribir(kactus, proveedor, "uno"));
            Escribir(kactus, proveedor, "dos");
            object parametros = new object[0];
            int registros;
            // Packets join in write order: "uno" then "dos" reads as "unodos", with 2 records.
            Assert.Equal("unodos", Leer(kactus, proveedor, ref parametros, out registros));
            Assert.Equal(2, registros);

            object ownerData = null;
            // The stub copies the command text into OwnerData, which shows the call arrived.
            kactus.AS_Execute(proveedor, "DELETE FROM T", ref parametros, ref ownerData);
            Assert.Equal("DELETE FROM T", ownerData);
            kactus.Dispose();
        }

        [Fact]
        public void Generic()
        {
            var kactus = Conectar();
            object x_data_out;
            // Generic returns the item count and echoes the array, with 2 still an int after the
            // round trip.
            Assert.Equal(3, kactus.Generic(new object[] { "a", 2, "c" }, out x_data_out));
            Assert.Equal(new object[] { "a", 2, "c" }, (object[])x_data_out);
            kactus.Dispose();
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            var kactus = Conectar();
            var fecha = kactus.BuscarFechaServidor();
            Assert.InRange(fecha, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            kactus.Dispose();
        }

        [Fact]
        public void ActualizarSalidas()
        {
            var kactus = Conectar();
            kactus.ActualizarSalidas("NOM001");
            // The server's fault for an empty code reaches the client as a COMException carrying
            // its text.
            var exc = Assert.Throws<COMException>(() => kactus.ActualizarSalidas(""));
            Assert.Contains("codigo del programa", exc.Message);
            kactus.Dispose();
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            var kactus = Conectar();
            object x_data_out;
            kactus.BuscarPathProgramaArreglo(new object[] { "NOM001", "CON002" }, "", "U", "ana", out x_data_out);
            var rutas = (object[])x_data_out;
            Assert.Equal(2, rutas.Length);
            Assert.Contains("NOM001", (string)rutas[0]);
            Assert.Contains("CON002", (string)rutas[1]);
            kactus.Dispose();
        }

        [Fact]
        public void GenerarRMT()
        {
            var kactus = Conectar();
            Assert.Equal(3, kactus.GenerarRMT(new object[] { "a", "b", "c" }));
            kactus.Dispose();
        }

        [Fact]
        public void AsignaEmpresa()
        {
            var kactus = Conectar();
            kactus.AsignaEmpresa(new object[] { "EMP01" });
            // Item 1 of the EjecutarSQL answer is the session's company; without AsignaEmpresa it
            // is null.
            Assert.Equal("EMP01", Ejecutar(kactus, "SELECT 1")[1]);
            kactus.Dispose();
        }

        [Fact]
        public void EjecutarSQL()
        {
            var kactus = Conectar();
            Assert.Equal(new object[] { "ana", null, "SELECT 1" }, Ejecutar(kactus, "SELECT 1"));
            kactus.Dispose();
        }

        [Fact]
        public void DisposeLiberaElCanal()
        {
            var kactus = Conectar();
            kactus.Dispose();
            object x_data_out;
            Assert.Throws<COMException>(() => kactus.Generic(new object[] { "a" }, out x_data_out));
        }

        [Fact]
        public void SeReconectaYEntraDeNuevoCuandoCaeElServidor()
        {
            var kactus = Conectar();
            kactus.AsignaEmpresa(new object[] { "EMP01" });
            var proveedor = Nuevo("dspCaida");
            Escribir(kactus, proveedor, "uno");

            // The new session has no login, yet EjecutarSQL answers with "ana", so KAcPdind logged
            // in again; the company is null because it is not assigned again.
            ReiniciarServidor();
            Assert.Equal(new object[] { "ana", null, "SELECT 1" }, Ejecutar(kactus, "SELECT 1"));
            ReiniciarServidor();
            Assert.Equal(DBNull.Value, Escribir(kactus, proveedor, "dos"));
            ReiniciarServidor();
            object parametros = new object[0];
            int registros;
            // Both packets come back even though restarts fell between and after the writes,
            // because provider data is static.
            Assert.Equal("unodos", Leer(kactus, proveedor, ref parametros, out registros));

            ReiniciarServidor();
            object x_data_out;
            // After the fourth restart the test expects a COMException with this inactivity
            // message.
            var exc = Assert.Throws<COMException>(() => kactus.Generic(new object[] { "a" }, out x_data_out));
            Assert.Contains("El tiempo de inactividad ha sido superado", exc.Message);
            kactus.Dispose();
        }

        private void ReiniciarServidor()
        {
            // Abort drops every session, together with its user and company.
            servidor.Abort();
            servidor = KAcPdindWCF.Program.AbrirServidor(puerto);
        }

        [Fact]
        public void LosErroresDelServidorLleganComoCOMException()
        {
            var kactus = Conectar();
            object parametros = new object[0];
            int registros;
            // An unknown provider makes the server fault with a message naming it.
            var exc = Assert.Throws<COMException>(() => Leer(kactus, "dspNoExiste", ref parametros, out registros));
            Assert.Contains("dspNoExiste", exc.Message);

            object x_data_out;
            string x_txtError;
            // A refused login does not throw; it returns 1 with the reason in x_txtError.
            Assert.Equal(1, kactus.ProgramLogin(new object[] { "", "clave" }, out x_data_out, out x_txtError));
            Assert.Contains("usuario", x_txtError);

            ReiniciarServidor();
            // A login right after a restart is expected to be refused through the return code and
            // a nonempty error text.
            Assert.Equal(1, kactus.ProgramLogin(new object[] { "ana", "clave" }, out x_data_out, out x_txtError));
            Assert.NotEqual("", x_txtError);
            kactus.Dispose();
        }

        [Fact]
        public void ConvierteLasFormasDeEntradaDelCliente()
        {
            var kactus = Conectar();
            var proveedor = Nuevo("dspFormas");
            Escribir(kactus, proveedor, "uno");
            int registros;
            object parametros = DBNull.Value;
            // Both DBNull.Value and a plain string given as Params are expected to come back as
            // "".
            Assert.Equal("uno", Leer(kactus, proveedor, ref parametros, out registros));
            Assert.Equal("", parametros);
            parametros = "p1";
            Assert.Equal("uno", Leer(kactus, proveedor, ref parametros, out registros));
            Assert.Equal("", parametros);

            // DBNull.Value given as Data counts as one item; given to Generic, it comes back as {
            // "" }.
            Assert.Equal(1, kactus.AS_DataRequest(proveedor, DBNull.Value));
            object x_data_out;
            Assert.Equal(1, kactus.Generic(DBNull.Value, out x_data_out));
            Assert.Equal(new object[] { "" }, (object[])x_data_out);
            kactus.Dispose();
        }
    }
}
