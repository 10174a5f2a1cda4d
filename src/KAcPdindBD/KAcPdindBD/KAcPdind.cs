/*
 * Exposes a WCF service to COM clients through the class KAcPdind: each method turns COM variants
 * into the object arrays the service contract expects, forwards the call over the channel held in
 * com, and rethrows failures as COMException. Set_Appserver must run first, since it builds that
 * channel and records the server and port. ProgramLogin keeps its input so that, after a
 * communication failure or timeout, some methods can rebuild the channel, repeat the login through
 * InicializaServer and retry the call once. Methods without a retry report those failures with the
 * inactivity text held in Message.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;
using System.ServiceModel;

namespace KAcPdindBD
{
    /// <summary>
    /// The ProgId and class GUID let COM clients create this object by name, and AutoDual exposes
    /// its public members through a dual class interface.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KAcPdindBD.KAcPdind")]
    [GuidAttribute("A0D6B38F-5D46-498E-8C5F-FA712324851F")]
    public class KAcPdind : IKAcPdind, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Proxy channel to the service; it is null until Set_Appserver runs, so any earlier call
        /// fails, and it is replaced on every reconnect.
        /// </summary>
        private ServiceReference.IKAcPdindWCF com;

        //Si se cae el servidor se inicializa el server
        //y se vuelve a pasar el login para poder seguir trabajando con la aplicacion.
        private object g_data_in;
        /// <summary>
        /// These receive the replayed login's output and error text; only g_Txterror is read, to
        /// build the exception when the replay fails.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Last server and port given to Set_Appserver, reused by InicializaServer to rebuild the
        /// channel.
        /// </summary>
        private string g_servidor;
        private string g_puerto;
        /// <summary>
        /// Inactivity notice appended to the exception type name when a communication failure or
        /// timeout is reported instead of retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Rebuilds the channel from the saved server and port, then repeats the last login with
        /// its saved input. ProgramLogin returns 1 on its own communication or timeout failure, so
        /// a failed replay ends here as a COMException with that error text rather than another
        /// retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        //---------------------------------------------------------------------------------------------

        #region Implementación Interface Midas.IAppServer.

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result;
            try
            {
                // A null result is returned as DBNull.Value, so the COM caller receives a null
                // variant instead of a null reference.
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return System.DBNull.Value;
                }
                return result;
            }
            catch (FaultException exc)
            {
                // FaultException derives from CommunicationException, so its catch must come
                // first; service faults are reported with their message and are not retried.
                throw new COMException(exc.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect, log in again and retry once; an exception thrown by the retry leaves
                // this method without COMException wrapping.
                InicializaServer();
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return System.DBNull.Value;
                }
                return result;
            }
            catch (TimeoutException)
            {
                // TimeoutException is not a CommunicationException, so it needs its own catch;
                // here it gets the same reconnect and single retry.
                InicializaServer();
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return System.DBNull.Value;
                }
                return result;
            }
            catch (Exception exc)
            {
                // Anything else, including a call made while com is still null, is rethrown with
                // the type name directly followed by the message, with no separator.
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
                // The contract takes a string and a ref object[], so COM nulls are normalised
                // first: a null CommandText becomes an empty string, and so does a DBNull Params.
                if (CommandText == null)
                    CommandText = "";

                if (Params is DBNull)
                    Params = "";

                // Any non-array Params is wrapped in a one-element array; for example Params = 5
                // gives {5}, and DBNull gives {""}.
                object[] x_params;
                if (Params is object[])
                    x_params = (object[])Params;
                else
                {
                    x_params = new object[1];
                    x_params[0] = Params;
                }

                object result;
                try
                {
                    result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref x_params, ref OwnerData);
                    // Params is reset to an empty string after the call, so whatever the service
                    // writes back into x_params is never handed to the caller.
                    Params = "";
                    return result;
                }
                catch (FaultException fexc)
                {
                    throw new COMException(fexc.Message);
                }
                catch (CommunicationException)
                {
                    // Reconnects and retries once with the same x_params; the timeout branch below
                    // does the same.
                    InicializaServer();
                    result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref x_params, ref OwnerData);
                    Params = "";
                    return result;
                }
                catch (TimeoutException)
                {
                    InicializaServer();
                    result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref x_params, ref OwnerData);
                    Params = "";
                    return result;
                }
                catch (Exception exc)
                {
                    throw new COMException(exc.GetType().FullName + exc.Message);
                }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] x_Data=null;

            // A non-DBNull Data is cast to object[] before the try, so a value of another type
            // reaches the caller as InvalidCastException, not COMException; DBNull is sent as
            // {""}.
            if (!(Data is DBNull))
                x_Data = (object[])Data;
            else
            {
                x_Data = new object[1];
                x_Data[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, x_Data);
            }
            catch (FaultException fexc)
            {
                throw new COMException(fexc.Message);
            }
            catch (CommunicationException)
            {
                // Only communication failures are retried here; a timeout is reported with the
                // inactivity notice instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, x_Data);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }


        /// <summary>
        /// AS_GetProviderNames, AS_GetParams and AS_RowRequest share one rule: a single reconnect
        /// and retry after a communication failure, none after a timeout.
        /// </summary>
        public object AS_GetProviderNames( )
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException fexc)
            {
                throw new COMException(fexc.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fexc)
            {
                throw new COMException(fexc.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fexc)
            {
                throw new COMException(fexc.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// AS_Execute retries in no branch.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fexc)
            {
                throw new COMException(fexc.Message);
            }
            catch (CommunicationException comException)
            {
                // A communication failure is rethrown with its own message, not with the
                // inactivity notice.
                throw new COMException(comException.Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }
        #endregion

        #region Implementación Interface IKAcPdind

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is saved before the cast, so InicializaServer replays exactly what the
                // client last sent, even if this call then fails.
                g_data_in = p_data_in;
                object[] z_p_data_in = (object[])p_data_in;
                object[] z_p_data_out;
                var result = com.ProgramLogin(z_p_data_in, out z_p_data_out, out p_txtError);
                p_data_out = z_p_data_out;
                return result;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException exc)
            {
                // Connection failures and timeouts are not thrown: the caller gets 1, a boxed 0 in
                // p_data_out and the exception text, which is the result InicializaServer tests
                // for.
                p_data_out = 0;
                p_txtError = exc.Message;
                return 1;
            }
            catch (TimeoutException exc)
            {
                p_data_out = 0;
                p_txtError = exc.Message;
                return 1;
            }
            catch (Exception exc)
            {
                throw new COMException(exc.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] x_pDataIn;
            // A DBNull input is sent as {""}; any other non-array value fails the cast outside the
            // try and reaches the caller as InvalidCastException.
            if (pDataIN is DBNull)
            {
                x_pDataIn = new object[1];
                x_pDataIn[0] = "";
            }
            else x_pDataIn = (object[])pDataIN;
            try
            {
                object[] o_pDataOUT;
                var result = com.Generic(x_pDataIn, out o_pDataOUT);
                pDataOUT = o_pDataOUT;
                return result;
            }
            catch (FaultException fexc)
            {
                throw new COMException(fexc.Message);
            }
            catch (CommunicationException comException)
            {
                // Generic never retries; communication failures and timeouts both end as the type
                // name followed by the inactivity notice.
                throw new COMException(comException.GetType().FullName + Message);
            }
            catch (TimeoutException t_exc)
            {
                throw new COMException(t_exc.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }

        }


        /// <summary>
        /// Returns the date and time reported by the service, with no retry on failure.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fexc)
            {
                throw new COMException(fexc.Message);
            }
            catch (CommunicationException comException)
            {
                // From here to the end of the class, messages put two spaces between the exception
                // type name and the text.
                throw new COMException(comException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException t_exc)
            {
                throw new COMException(t_exc.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }




        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fexc)
            {
                throw new COMException(fexc.Message);
            }
            catch (CommunicationException comException)
            {
                throw new COMException(comException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException t_exc)
            {
                throw new COMException(t_exc.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast sits inside the try, so a non-array argument comes back as a
                // COMException naming InvalidCastException; GenerarRMT, AsignaEmpresa and
                // EjecutarSQL behave the same way.
                object[] z_pArrPrograma = (object[])pArrPrograma;
                object[] o_pDataOUT;
                com.BuscarPathProgramaArreglo(z_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out o_pDataOUT);
                pDataOUT = o_pDataOUT;
            }
            catch (FaultException fexc)
            {
                throw new COMException(fexc.Message);
            }
            catch (CommunicationException comException)
            {
                throw new COMException(comException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException t_exc)
            {
                throw new COMException(t_exc.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged; failures are never retried.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] z_pDataIN = (object[])pDataIN;
                return com.GenerarRMT(z_pDataIN);
            }
            catch (FaultException fexc)
            {
                throw new COMException(fexc.Message);
            }
            catch (CommunicationException comException)
            {
                throw new COMException(comException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException t_exc)
            {
                throw new COMException(t_exc.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        /// <summary>
        /// Like GenerarRMT, but it returns nothing.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] z_pDataIN = (object[])pDataIN;
                com.AsignaEmpresa(z_pDataIN);
            }
            catch (FaultException fexc)
            {
                throw new COMException(fexc.Message);
            }
            catch (CommunicationException comException)
            {
                throw new COMException(comException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException t_exc)
            {
                throw new COMException(t_exc.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] z_pDataIN = (object[])pDataIN;
                object[] o_pdataOUT;
                // The service's output array is passed back as the COM out value, and the error
                // text goes straight into pStError.
                int result = com.EjecutarSQL(z_pDataIN, out o_pdataOUT, out pStError);
                pDataOUT = o_pdataOUT;
                return result;
            }
            catch (FaultException fexc)
            {
                throw new COMException(fexc.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect, log in again and retry once; the cast and locals are repeated because
                // those declared in the try are out of scope in a catch.
                InicializaServer();
                object[] z_pDataIN = (object[])pDataIN;
                object[] o_pdataOUT;
                int result = com.EjecutarSQL(z_pDataIN, out o_pdataOUT, out pStError);
                pDataOUT = o_pdataOUT;
                return result;
            }
            catch (TimeoutException)
            {
                // Timeouts get the same single retry as communication failures.
                InicializaServer();
                object[] z_pDataIN = (object[])pDataIN;
                object[] o_pdataOUT;
                int result = com.EjecutarSQL(z_pDataIN, out o_pdataOUT, out pStError);
                pDataOUT = o_pdataOUT;
                return result;
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }



        #endregion Implementación Interface IKAcPdind

        public void Set_Appserver(string servidor, string puerto)
        {
            // Saves the server and port for InicializaServer, then replaces com with the channel
            // from a new ServiceWrapper, which every other method calls through.
            g_servidor = servidor;
            g_puerto = puerto;
            com = new ServiceWrapper<ServiceReference.IKAcPdindWCF>(servidor, puerto).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            // Nothing happens if Set_Appserver never ran, since com is still null.
            if (com != null)
            {
                // The proxy also implements IClientChannel; a faulted channel is aborted because
                // Close on a faulted WCF channel throws.
                var channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }
        }


    }
}
