/*
 * Exposes a remote WCF service to COM clients. The service methods take COM-friendly object
 * arguments, convert them where needed to the object[] shapes the service contract expects,
 * forward the call over one shared channel, and turn WCF failures into COMException. Set_Appserver
 * must run first to build the channel and record host and port, and ProgramLogin then records the
 * login input. Those stored values let InicializaServer rebuild the channel and log in again after
 * a CommunicationException in some methods, after which the call is retried once. Whether a
 * failure leads to a retry, a zero return or a thrown COMException differs from method to method.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KNmIfinkBD
{
    /// <summary>
    /// COM contract with a fixed GUID. Arguments are typed object so COM Variants can be passed,
    /// and the implementation casts them to object[] before forwarding, so callers must pass arrays
    /// where the service expects them.
    /// </summary>
    [ComVisible(true)]
    [Guid("3CAF3FB2-58D0-4214-9F47-E195AA75BD50")]
    public interface IKNmIfink
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
    }
    /// <summary>
    /// AutoDual exposes the class members to both early- and late-bound COM clients under the
    /// ProgId. The class also implements Midas.IAppServer through the AS_ methods, and it holds one
    /// channel that every call shares.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("9C32041B-82D6-4184-A641-1601BD136D73")]
    [ProgId("KNmIfinkBD.KNmIfink")]
    public class KNmIfink:IKNmIfink,Midas.IAppServer,IDisposable
    {

        #region Atributos

        /// <summary>
        /// Channel used by every forwarded call. It stays null until Set_Appserver runs, and it is
        /// replaced on each later Set_Appserver, including the one done by InicializaServer.
        /// </summary>
        private ServiceReference.IKactusWcfService com;

        /// <summary>
        /// Last input given to ProgramLogin, kept so InicializaServer can log in again with the
        /// same data.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Output and error text from a reconnect login are written to these two fields; only the
        /// error text is read, and only when that login returns 1.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Host and port from the last Set_Appserver, reused by InicializaServer to rebuild the
        /// channel.
        /// </summary>
        string g_host;
        string g_port;

        #endregion

        #region Contructor

        /// <summary>
        /// A public parameterless constructor lets COM create the object. No channel exists until
        /// Set_Appserver is called.
        /// </summary>
        public KNmIfink()
        {

        }

        #endregion

        #region Metodos

        #region MetodosComunes

        /// <summary>
        /// Text appended to the exception type name when a call times out or loses its connection.
        /// There is no separator in the AS_ methods and two spaces in the others, for example
        /// "System.TimeoutException  " followed by this text.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Reconnects by replaying the stored host, port and login input. A return of 1 from
        /// ProgramLogin is treated as a failed login and raised as COMException. A transport
        /// failure during that login returns 0 from ProgramLogin instead of throwing, so the
        /// caller's retry still goes ahead on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);

            int res = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (res == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Stores host and port before building the channel, so a later InicializaServer reconnects
        /// to the same endpoint.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_host = valueA;
            g_port = valueB;

            // The channel being replaced is aborted, so a faulted one does not stay open.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKactusWcfService>(valueA, valueB).Channel;
        }


        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A faulted channel is aborted rather than closed, because WCF's Close on a faulted
        /// channel throws.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                ((IClientChannel)com).Abort();
                else
                ((IClientChannel)com).Close();
            }
        }
        #endregion

        #region Metodos no usado

        /// <summary>
        /// FaultException comes before CommunicationException because it derives from it;
        /// TimeoutException is not a CommunicationException and needs its own catch. The same order
        /// holds in every method below.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {

            try
            {
                object s = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, so the COM caller receives a null
                // Variant instead of an empty one.
                if (s == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return s;
                }
            }
            catch (FaultException ex)
            {
                // A fault raised by the service carries its own message, so it is passed on
                // without the exception type name.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {

                // Reconnects once and repeats the call. An exception from this retry is not caught
                // by the sibling catch blocks, so it reaches the caller as the raw WCF exception
                // rather than as COMException.
                InicializaServer();

                object s = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (s == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return s;
                }
            }
            catch (TimeoutException ex)
            {
                // The server may still apply the delta, so a timeout is reported, not sent again.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Unlike most methods here, this one reconnects and retries on a timeout as well as on a
        /// communication failure.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            // Params is normalized to an array. For example, DBNull becomes {""}, the scalar 5
            // becomes {5}, and an existing object[] is passed as is.
            if (Params is DBNull)
                Params = "";

            object[] p;
            if (Params is object[])
            {
                p = (object[])Params;
            }
            else
            {
                p = new object[1];
                p[0] = Params;
            }

            try
            {
                object s = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                // On success the caller's Params is reset to "". Whatever the service wrote back
                // into p is not copied back to the caller.
                Params = "";

                return s;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                object s = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                Params = "";

                return s;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                object s = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                Params = "";

                return s;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] data;
            // Any value that is not DBNull is cast to object[]. This cast runs outside the try, so
            // a non-array throws InvalidCastException rather than COMException.
            if (!(Data is DBNull))
            {
                data = (object[])Data;
            }
            else
            {
                // DBNull is replaced by a one-element array holding "", so the service always
                // receives an array.
                data = new object[1];
                data[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, data);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, data);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as the other AS_ calls: a communication failure leads to one reconnect and
        /// retry, and a timeout is reported with the inactivity message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other AS_ calls, a communication failure here does not reconnect. Its message
        /// is raised directly as COMException.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
        #endregion

        #region Métodos que usará la aplicación
        /// <summary>
        /// The input is stored before the call, so a later reconnect replays it even if this login
        /// fails.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] p2;

                // The cast sits inside the try, so a non-array input ends in the general catch and
                // becomes COMException carrying only the message.
                int i = com.ProgramLogin((object[])p_data_in, out p2, out p_txtError);

                p_data_out = p2;
                return i;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Transport failures are reported through the out values instead of being thrown:
                // the return is 0, the output is a boxed 0 and the error text holds the exception
                // message.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }

        }

        /// <summary>
        /// DBNull input becomes {""}. Any other value is cast to object[] before the try, so a
        /// non-array throws InvalidCastException unwrapped.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] data;
            if (pDataIN is DBNull)
            {
                data = new object[1];
                data[0] = "";
            }
            else
                data = (object[])pDataIN;

            try
            {
                object[] data2;
                int i = com.Generic(data, out data2);
                pDataOUT = data2;

                return i;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // No reconnect is tried here. Both transport failures are raised as the type name
                // followed by the inactivity message.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }


        }

        /// <summary>
        /// Returns the DateTime produced by the service's BuscarFechaServidor. Every failure is
        /// raised as COMException.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Passes the code straight to the service. Failures are raised as COMException with no
        /// reconnect.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] data2;
                // The service's output array is copied to pDataOUT only when the call succeeds.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out data2);
                pDataOUT = data2;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // A non-array pDataIN fails the cast inside the try and is raised as COMException
                // with the type name.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Forwards the input array to the service and returns nothing. All failures are
                // raised as COMException with no retry.
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] data2;
                // On success the service's array and error text are handed back through the out
                // parameters, and its integer result is returned.
                int i = com.EjecutarSQL((object[])pDataIN, out data2, out pStError);
                pDataOUT = data2;
                return i;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The reconnect rebuilds the channel and logs in again before the SQL request is
                // sent a second time.
                InicializaServer();

                object[] data2;
                int i = com.EjecutarSQL((object[])pDataIN, out data2, out pStError);
                pDataOUT = data2;
                return i;
            }
            catch (TimeoutException ex)
            {
                // The server may still run the SQL, so a timeout is reported, not sent again.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Transport failures do not reconnect here. They return 0 with a boxed 0 output and the
        /// exception message as the error text, the same as ProgramLogin.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] data2;
                int i = com.Procesar((object[])pDataIn, out data2, out pStError);
                pDataOut = data2;
                return i;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Both communication failures and timeouts reconnect and retry once. A failure during the
        /// retry escapes as the raw exception.
        /// </summary>
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] data2;
                int i = com.Progreso((object[])pDataIn, out data2, out pStError);
                pDataOut = data2;
                return i;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                object[] data2;
                int i = com.Progreso((object[])pDataIn, out data2, out pStError);
                pDataOut = data2;
                return i;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                object[] data2;
                int i = com.Progreso((object[])pDataIn, out data2, out pStError);
                pDataOut = data2;
                return i;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #endregion

    }
}
