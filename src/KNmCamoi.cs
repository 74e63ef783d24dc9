/*
 * Exposes to COM clients a proxy that forwards every operation to a WCF channel of
 * IAppServerService and turns failures into COMException. Set_Appserver must run first to build
 * the channel in com. ProgramLogin then logs in and keeps its input so InicializaServer can later
 * rebuild the channel and log in again. On a communication failure, and in some methods also a
 * timeout, several methods call InicializaServer and retry once; the others report the
 * session-expired message instead. Incoming COM variants are normalized into object arrays before
 * forwarding, and Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;
using KNmCamoiBD.ServiceReference;
using System.ServiceModel;

namespace KNmCamoiBD
{
    [ComVisible(true)]
    [GuidAttribute("2D928D6A-FCCB-43D3-A4B2-CD497ADAA2DB")]
    [ProgId("KNmCamoiBD.KNmCamoi")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmCamoi : IKNmCamoi, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel used by every operation. It is null until Set_Appserver runs, so an earlier call
        /// fails with NullReferenceException, which the generic catch turns into a COMException
        /// prefixed with that type name.
        /// </summary>
        private IAppServerService com;
        /// <summary>
        /// Input of the last ProgramLogin call. InicializaServer replays it to log in again on a
        /// rebuilt channel.
        /// </summary>
        private Object g_data_in;
        private Object g_data_out;
        /// <summary>
        /// Error text from a replayed login. InicializaServer throws it as a COMException when that
        /// login returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Host and port are kept so InicializaServer can rebuild the channel without the caller
        /// passing them again.
        /// </summary>
        private string g_host;
        private string g_port;

        /// <summary>
        /// Placed after the exception's type name when a call times out or, in the non-retrying
        /// methods, the connection fails, so the COM caller sees this text instead of the transport
        /// error.
        /// </summary>
        private string SessionExpiredMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Forwards a delta to the server. A null result becomes DBNull.Value, which COM interop
        /// marshals as a Null variant rather than an empty one.
        /// </summary>
        public Object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object results = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (results == null) { return DBNull.Value; }
                return results;
            }
            catch (System.ServiceModel.FaultException e)
            {
                // Server-side faults pass only their message, with no type-name prefix.
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // The channel is rebuilt and the login replayed before the single retry. If the
                // retry also fails, its exception leaves this method unwrapped, because sibling
                // catch clauses do not handle exceptions thrown inside a catch block.
                InicializaServer();
                object results = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (results == null) { return DBNull.Value; }
                return results;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object results = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (results == null) { return DBNull.Value; }
                return results;
            }
            catch (Exception ex)
            {
                // The type name and message are joined with no separator, for example
                // "System.InvalidCastException" followed directly by the message.
                throw new COMException(ex.GetType().FullName+ex.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM inputs before forwarding. A null CommandText becomes "". An object[]
        /// is sent as it is. Any other value is wrapped in a one-element array, so a DBNull becomes
        /// { "" } and 5 becomes { 5 }.
        /// </summary>
        public Object AS_GetRecords(string ProviderName, Int32 Count, out Int32 RecsOut, int Options, string CommandText, ref Object Params, ref object OwnerData)
        {
            if (CommandText    == null) { CommandText = ""; }
            if (Params         is DBNull) { Params = ""; }
            object[] arregloParams; 
            if (Params is object[]) {
               arregloParams = (object[])Params;
            }else {
               arregloParams = new Object[1]; 
               arregloParams[0]=Params; 
            }
            try
            {
                // arregloParams goes by ref, but whatever the server writes back is discarded,
                // because Params is reset to "" once the call returns.
                object results = com.AS_GetRecords( ProviderName,  Count, out  RecsOut,  Options, CommandText, ref arregloParams, ref  OwnerData);
                Params = "";
                return results;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object results = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arregloParams, ref OwnerData);
                Params = "";
                return results;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object results = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arregloParams, ref OwnerData);
                Params = "";
                return results;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName+e.Message);
            }
        }

        /// <summary>
        /// Sends Data as an object array. A DBNull becomes the one-element array { "" }. The cast
        /// runs outside the try, so a non-array value throws InvalidCastException directly instead
        /// of a COMException.
        /// </summary>
        public Object AS_DataRequest(string ProviderName, Object Data)
        {
            object[] arreglo;
            if (!(Data is DBNull)) {
               arreglo = (object[])Data;
            }
            else
            {
               arreglo = new Object[1];
               arreglo[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, arreglo);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // Only a communication failure is retried here; a timeout is reported as an
                // expired session.
                return com.AS_DataRequest(ProviderName, arreglo);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Retries once after a communication failure; a timeout is reported as an expired session.
        /// </summary>
        public Object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern: a single retry after a communication failure, and the session-expired
        /// message on timeout.
        /// </summary>
        public Object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref  OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row and OwnerData are forwarded unchanged. The retry and timeout handling match
        /// AS_GetParams.
        /// </summary>
        public Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName,Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never retries. A communication failure yields only its message, and a timeout yields the
        /// session-expired message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Builds a new channel on every call; the previous channel in com is aborted first.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // The old channel is aborted, not closed, and the new channel starts a new session,
            // since the contract requires sessions. Any earlier login is therefore lost until
            // ProgramLogin runs again.
            if (com != null) ((IClientChannel)com).Abort();
            com = new ServiceWrapper<IAppServerService>(host, port).Channel;
        }

        void InicializaServer()
        {
             // The channel must be rebuilt before the login, so the login lands on the session of
             // the new channel.
             Set_Appserver(g_host, g_port);
             // ProgramLogin returns 1 on a failed login and also when the server is still
             // unreachable, so both cases end here as a COMException carrying the error text. Any
             // other return value counts as success.
             if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1) throw new COMException(g_Txterror);
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Logs in on the current channel and returns the server's result code. Communication and
        /// timeout failures return 1 with the error text instead of throwing.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so even a failed login leaves this input
                // for InicializaServer to replay.
                g_data_in = p_data_in;
                // A non-array input throws InvalidCastException here, and the last catch turns it
                // into a COMException.
                object[] data_in = (object[])p_data_in;
                object[] data_out;
                int returnValue = com.ProgramLogin(data_in, out data_out, out p_txtError);
                p_data_out = data_out;
                return returnValue;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication and timeout failures return 1 with the error text instead of
                // throwing, so InicializaServer treats them as a failed login.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException te)
            {
                p_data_out = 0;
                p_txtError = te.Message;
                return 1;
            }
            catch (Exception e)
            {
                // Unlike most methods here, this omits the exception's type name and passes only
                // the message.
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// Sends the input array and returns the server's result code, with the output array in
        /// pDataOUT. A DBNull input becomes { "" }.
        /// </summary>
        public int Generic(object pDataIN, out Object pDataOUT)
        {
            object[] arregloIN;
            if (pDataIN is DBNull) {
                arregloIN    = new Object[1];
                arregloIN[0] = "";
            }
            else {
                arregloIN = (object[])pDataIN;
            }
            
            try
            {
                object[] arregloOUT;
                int returnValue = com.Generic(arregloIN, out arregloOUT);
       
                pDataOUT = arregloOUT;
                return returnValue;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// This method and the ones after it separate the type name from the text with two spaces,
        /// and none of them retry.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + SessionExpiredMessage);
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
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array argument surfaces as a COMException
                // that names InvalidCastException.
                object[] arrPrograma = (object[])pArrPrograma;
                object[] retorno;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out retorno);
                pDataOUT = retorno;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the server's integer result unchanged. A non-array input fails at the cast and
        /// is wrapped by the generic catch.
        /// </summary>
        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                object[] datain = (object[])pDataIN;
                return com.GenerarRMT(datain);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                object[] datain = (object[])pDataIN;
                com.AsignaEmpresa(datain);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Runs the request and passes the server's result code, output array and error text back
        /// to the caller.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out Object pDataOUT, out String pStError)
        {
            try
            {
                object[] datain = (object[])pDataIN;
                object[] dataout;
                int retorno = com.EjecutarSQL(datain, out dataout, out pStError);
                pDataOUT = dataout;
                return retorno;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // After the login is replayed, the input is cast again and the call retried once,
                // on a communication failure or a timeout.
                InicializaServer();
                object[] datain = (object[])pDataIN;
                object[] dataout;
                int retorno = com.EjecutarSQL(datain, out dataout, out pStError);
                pDataOUT = dataout;
                return retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] datain = (object[])pDataIN;
                object[] dataout;
                int retorno = com.EjecutarSQL(datain, out dataout, out pStError);
                pDataOUT = dataout;
                return retorno;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// A faulted channel is aborted, because WCF throws when Close is called on a faulted
        /// channel. Otherwise Close ends the session gracefully.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }

    }
}
