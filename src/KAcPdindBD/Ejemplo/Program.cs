/*
 * Runs the same calls a Delphi client makes on KAcPdind and prints each result. Main connects to
 * the given host and port, logs in, assigns the company, then calls the seven AS_ methods on
 * "dspEjemplo" and the other Kactus methods, passing the last argument as text or as UTF-8 bytes.
 * It exits with 1 when the login is refused or a COMException is thrown, and with 0 otherwise; the
 * object is disposed on every path.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using KAcPdindBD;

namespace Ejemplo
{
    //Hace lo que hace el cliente Delphi con el objeto COM KAcPdindBD.KAcPdind:
    //Ejemplo.exe <host> <puerto> <usuario> <clave> <empresa> <texto>
    public static class Program
    {
        /// <summary>
        /// Byte arrays print as UTF-8 text and object arrays as items joined by ", ", so the login
        /// result { "ana" } prints "ProgramLogin: ana".
        /// </summary>
        private static void Imprime(string llamada, object valor)
        {
            if (valor is byte[])
                valor = Encoding.UTF8.GetString((byte[])valor);
            else if (valor is object[])
                valor = string.Join(", ", (object[])valor);
            Console.WriteLine(llamada + ": " + valor);
        }

        public static int Main(string[] args)
        {
            var kactus = new KAcPdind();
            try
            {
                kactus.Set_Appserver(args[0], args[1]);
                object x_data_out;
                string x_txtError;
                // A nonzero return means the login was refused, with the reason in x_txtError; the
                // finally block still disposes.
                if (kactus.ProgramLogin(new object[] { args[2], args[3] }, out x_data_out, out x_txtError) != 0)
                {
                    Console.WriteLine(x_txtError);
                    return 1;
                }
                Imprime("ProgramLogin", x_data_out);
                kactus.AsignaEmpresa(new object[] { args[4] });

                var texto = args[5];
                var paquete = Encoding.UTF8.GetBytes(texto);
                const string proveedor = "dspEjemplo";
                // ownerData goes by ref to each provider call, so each call starts from what the
                // previous one left; it is printed only after AS_Execute, which returns nothing
                // else.
                object ownerData = null;
                object parametros = DBNull.Value;
                int cantidad;

                // cantidad first gets the error count here, then AS_GetRecords overwrites it with
                // the record count that is printed.
                Imprime("AS_ApplyUpdates", kactus.AS_ApplyUpdates(proveedor, paquete, 0, out cantidad, ref ownerData));
                Imprime("AS_GetRecords", kactus.AS_GetRecords(proveedor, -1, out cantidad, 0, texto, ref parametros, ref ownerData));
                Imprime("AS_GetRecords RecsOut", cantidad);
                Imprime("AS_DataRequest", kactus.AS_DataRequest(proveedor, new object[] { texto }));
                Imprime("AS_GetProviderNames", kactus.AS_GetProviderNames());
                Imprime("AS_GetParams", kactus.AS_GetParams(proveedor, ref ownerData));
                Imprime("AS_RowRequest", kactus.AS_RowRequest(proveedor, paquete, 0, ref ownerData));
                kactus.AS_Execute(proveedor, texto, ref parametros, ref ownerData);
                Imprime("AS_Execute OwnerData", ownerData);

                Imprime("Generic", kactus.Generic(new object[] { texto }, out x_data_out));
                Imprime("Generic pDataOUT", x_data_out);
                Imprime("BuscarFechaServidor", kactus.BuscarFechaServidor());
                kactus.ActualizarSalidas(texto);
                // ActualizarSalidas returns nothing, so this prints the code that was sent.
                Imprime("ActualizarSalidas", texto);
                kactus.BuscarPathProgramaArreglo(new object[] { texto }, "", "", args[2], out x_data_out);
                Imprime("BuscarPathProgramaArreglo", x_data_out);
                Imprime("GenerarRMT", kactus.GenerarRMT(new object[] { texto }));
                Imprime("EjecutarSQL", kactus.EjecutarSQL(new object[] { texto }, out x_data_out, out x_txtError));
                Imprime("EjecutarSQL pDataOUT", x_data_out);
                return 0;
            }
            catch (COMException exc)
            {
                Console.WriteLine(exc.Message);
                return 1;
            }
            finally
            {
                kactus.Dispose();
            }
        }
    }
}
