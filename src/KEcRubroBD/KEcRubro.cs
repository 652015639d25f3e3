/*
 * Exposes the service operations to COM clients by forwarding each call to a WCF channel typed
 * IKEcRubroWCF. Each method adapts Variant-style arguments, turning DBNull into placeholder arrays
 * and casting object to object[], and turns WCF failures into COMException. Set_Appserver must run
 * first to create the channel. ProgramLogin records its input so InicializaServer can rebuild the
 * channel and replay the login. Several methods then retry once after a CommunicationException or
 * TimeoutException, while others only report the failure. Dispose closes the channel, or aborts it
 * when faulted.
 */
using System;

using System.Runtime.InteropServices;

using System.ServiceModel;

using KactusDiscovery;
using KEcRubroBD.ServiceReference;

namespace KEcRubroBD
{
	/// <summary>
	/// ProgId allows late-bound creation by name, and AutoDual also exposes the class members
	/// directly besides IKEcRubro.
	/// </summary>
	[ComVisible(true),
    Guid("C17955DB-7FCF-45CE-B4B0-8E8DAB39AFA9"),
    ProgId("KEcRubroBD.KEcRubro"),
	ClassInterface(ClassInterfaceType.AutoDual)]
    public class KEcRubro : IKEcRubro, Midas.IAppServer, IDisposable
    {
       #region IAppServer Members

         /// <summary>
         /// Channel to the service; it is null until Set_Appserver runs and is replaced on each
         /// reconnect. While it is null, calls fail with NullReferenceException, which the general
         /// catch clauses report as a COMException.
         /// </summary>
         private IKEcRubroWCF com;
         /// <summary>
         /// Last login input, kept so InicializaServer can replay the same ProgramLogin after
         /// rebuilding the channel.
         /// </summary>
         private object g_data_in;
         /// <summary>
         /// Receive the output and error text of the replayed login; g_Txterror becomes the
         /// COMException message when that login returns 1.
         /// </summary>
         private object g_data_out;
         private string g_Txterror;
         /// <summary>
         /// Host and port from the last Set_Appserver call, reused when the channel is rebuilt.
         /// </summary>
         private string g_host;
         private string g_port;
         /// <summary>
         /// Fixed text reported for communication or timeout failures that are not retried,
         /// appended to the exception type name.
         /// </summary>
         private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #region Execute
        /// <summary>
        /// Forwards the call to the service and retries once after a reconnect on
        /// CommunicationException or TimeoutException. A null result becomes DBNull.Value, which
        /// COM interop marshals as a null Variant.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object Data;
                Data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (Data == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return Data;
                }
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so its clause must come
                // first; service faults go back as COMException without a reconnect.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // This retry is not guarded by any catch clause, so a second failure reaches the
                // caller as the raw exception; InicializaServer itself throws COMException if the
                // replayed login returns 1.
                InicializaServer();

                object Data;
                Data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (Data == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return Data;
                }
            }
            catch (TimeoutException ex)
            {
                // TimeoutException is not a CommunicationException, so it needs its own reconnect
                // and retry.
                InicializaServer();
                object Data;
                Data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (Data == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return Data;
                }

            }
            catch (Exception ex)
            {
                // Any other exception, for example a NullReferenceException from a null channel,
                // is reported as its type name followed directly by its message.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalises the arguments before the call: a null CommandText becomes an empty string,
        /// and Params always reaches the service as an object[].
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            // A DBNull Params becomes an empty string here and is then wrapped below, so the
            // service receives {""}.
            if (Params is System.DBNull) { Params = ""; }

            object[] pObject;
            // An array is passed through as it is; any other value, for example the string "x", is
            // wrapped as the one-element array {"x"}.
            if (Params is System.Object[] && !(Params is System.DBNull))
            {
                pObject = (object[])Params;
            }
            else
            {
                pObject = new Object[1];
                pObject[0] = Params;
            }

            try
            {

                object Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pObject, ref OwnerData);
                // The ref array updated by the service stays in pObject and is dropped; the
                // caller's Params comes back as an empty string.
                Params = "";

                return Data;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Reconnect and replay the login, then repeat the call with the same normalised
                // arguments.
                InicializaServer();
                object Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pObject, ref OwnerData);
                Params = "";
                return Data;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                object Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pObject, ref OwnerData);
                Params = "";
                return Data;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// A DBNull Data is sent as {""}. Any other value is cast to object[] before the try, so a
        /// non-array raises InvalidCastException directly.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pObject;
            if (!(Data is System.DBNull)) { pObject = (object[])Data; }
            else
            {
                pObject = new object[1];
                pObject[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, pObject);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Only CommunicationException triggers a reconnect and retry here; a timeout is
                // reported with the fixed Message text.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pObject);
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
        /// Follows the same pattern as AS_DataRequest: one reconnect and retry on
        /// CommunicationException, and the fixed Message text on timeout.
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
            catch (CommunicationException ex)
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

        /// <summary>
        /// Passes OwnerData by ref so the service's changes reach the caller; the retry policy
        /// matches AS_GetProviderNames.
        /// </summary>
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
            catch (CommunicationException ex)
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

        /// <summary>
        /// Row is forwarded untouched; the retry policy matches AS_GetProviderNames.
        /// </summary>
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
            catch (CommunicationException ex)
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
        /// There is no retry at all: a communication failure is reported with its own message and a
        /// timeout with the fixed Message text.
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
        #endregion

        #region MetodosCompartidos
        /// <summary>
        /// Logs the program in on the current channel and returns the service's result code.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so even a failed login leaves the input that
                // InicializaServer will replay.
                g_data_in = p_data_in;
                // A non-array input throws InvalidCastException, which the last clause turns into
                // a COMException.
                object[] pDataIn = (object[])p_data_in;
                object[] pDataOut;
                int pReturn = com.ProgramLogin(pDataIn, out pDataOut, out p_txtError);
                p_data_out = pDataOut;
                return pReturn;


            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Connection and timeout failures do not throw. They return 1 with the exception
                // text, which InicializaServer relies on to detect a failed replay.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }


        /// <summary>
        /// A DBNull input is sent as {""}, and other values must be object[]; no failure here leads
        /// to a retry.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pData;
            if (pDataIN is DBNull)
            {
                pData = new object[1];
                pData[0] = "";
            }
            else
            {
                pData = (object[])pDataIN;
            }
            try
            {
                object[] pOut;
                int pReturn = com.Generic(pData, out pOut);
                pDataOUT = pOut;
                return pReturn;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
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
        #endregion

        #region GestionPrograma
        /// <summary>
        /// From here on, methods never retry. Communication and timeout failures are reported as
        /// the exception type name, two spaces and the fixed Message text.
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

        /// <summary>
        /// pDataOUT is assigned only when the call succeeds, since every failure path throws.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pData = (object[])pArrPrograma;
                object[] pOut;
                com.BuscarPathProgramaArreglo(pData, pStParams, pStTipUsua, pStCodUsua, out pOut);
                pDataOUT = pOut;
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
            #endregion

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pData = (object[])pDataIN;
                return com.GenerarRMT(pData);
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
                object[] pData = (object[])pDataIN;
                com.AsignaEmpresa(pData);
               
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
        /// Casts the input, forwards it and returns the service's code; like AS_ApplyUpdates, it
        /// reconnects and retries once on CommunicationException or TimeoutException.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] pOut;
            int pReturn;

            try
            {
                object[] pData = (object[])pDataIN;
                pReturn = com.EjecutarSQL(pData, out pOut, out pStError);
                pDataOUT = pOut;
                return pReturn;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // The retry casts pData again because the try-block local is out of scope here;
                // pStError comes from the second call.
                InicializaServer();
                object[] pData = (object[])pDataIN;
                pReturn = com.EjecutarSQL(pData, out pOut, out pStError);
                pDataOUT = pOut;
                return pReturn;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                object[] pData = (object[])pDataIN;
                pReturn = com.EjecutarSQL(pData, out pOut, out pStError);
                pDataOUT = pOut;
                return pReturn;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// COM activation by ProgId needs a public parameterless constructor; the channel is
        /// created later by Set_Appserver.
        /// </summary>
        public KEcRubro()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the stored host and port, then replays the stored login on it,
        /// because the contract requires a session (SessionMode.Required) and the new channel has
        /// its own. A return of 1 becomes a COMException with the login's error text, and a
        /// FaultException during the replay is thrown by ProgramLogin as a COMException.
        /// </summary>
        private void InicializaServer()
        {

            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Records host and port for later reconnects and replaces com with a new channel.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            com = new ServiceWrapper<IKEcRubroWCF>(host, port).Channel;
        }

        /// <summary>
        /// A faulted channel cannot be closed cleanly, so it is aborted; otherwise Close ends the
        /// session gracefully.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // The channel object also implements IClientChannel, which gives access to its
                // state.
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                    return;
                }
                channel.Close();
            }
        }


    }
}
