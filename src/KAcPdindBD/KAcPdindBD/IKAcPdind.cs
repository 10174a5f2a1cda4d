/*
 * COM-visible contract, implemented by KAcPdind, for reaching a remote service: Set_Appserver
 * picks the server and port, ProgramLogin signs in, and the other methods pass loosely typed
 * object arguments and results through.
 */
using System;
using System.Runtime.InteropServices;

namespace KAcPdindBD
{
    [ComVisible(true)]
    [GuidAttribute("B0384408-A62E-4669-AEF6-D831BE5FECDD")]
    public interface IKAcPdind
    {


        void Set_Appserver(string servidor, string puerto);




        /// <summary>
        /// In KAcPdind this returns 1, with p_txtError set, when the connection fails or times out.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
