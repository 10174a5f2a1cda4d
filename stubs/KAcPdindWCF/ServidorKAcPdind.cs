// Plain stand-in for the Kactus application server, which can't be had here:
// one instance per session; the data packets are kept in memory by provider name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KAcPdindBD.ServiceReference;

namespace KAcPdindWCF
{
    //Con IncludeExceptionDetailInFaults, Mono entrega al cliente el mensaje de cada FaultException.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKAcPdind : IKAcPdindWCF
    {
        private static readonly Dictionary<string, List<byte[]>> proveedores = new Dictionary<string, List<byte[]>>();

        private string usuario;
        private object empresa;

        private void ValidaLogin()
        {
            if (usuario == null)
                throw new FaultException("La sesion no ha hecho ProgramLogin");
        }

        private static List<byte[]> Registros(string ProviderName)
        {
            lock (proveedores)
            {
                List<byte[]> registros;
                if (!proveedores.TryGetValue(ProviderName, out registros))
                    throw new FaultException("No existe el proveedor " + ProviderName);
                return registros.ToList();
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidaLogin();
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName))
                    proveedores[ProviderName] = new List<byte[]>();
                proveedores[ProviderName].Add((byte[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ValidaLogin();
            var registros = Registros(ProviderName);
            RecsOut = registros.Count;
            return registros.SelectMany(r => r).ToArray();
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidaLogin();
            Registros(ProviderName);
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            ValidaLogin();
            lock (proveedores)
                return string.Join(",", proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ValidaLogin();
            return Registros(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidaLogin();
            Registros(ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidaLogin();
            Registros(ProviderName);
            OwnerData = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            var x_usuario = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            pDataOUT = new object[0];
            if (string.IsNullOrEmpty(x_usuario))
            {
                pStError = "No se indico el usuario";
                return 1;
            }
            usuario = x_usuario;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidaLogin();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            ValidaLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidaLogin();
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("No se indico el codigo del programa");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidaLogin();
            pDataOUT = pArrPrograma.Select(p => (object)("C:\\Kactus\\Programas\\" + p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidaLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidaLogin();
            empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidaLogin();
            pDataOUT = new object[] { usuario, empresa, pDataIN[0] };
            pStError = "";
            return 0;
        }
    }
}
