/*
 * Exposes a COM object that forwards each call from a COM client, including the provider calls of
 * the Midas IAppServer interface, to a sessionful WCF channel and turns service errors into
 * COMException. Set_Appserver must run first to build the channel and record host and port;
 * ProgramLogin then logs in and keeps its input. For several calls a CommunicationException, and
 * for a few also a TimeoutException, triggers InicializaServer, which rebuilds the channel,
 * replays the stored login and retries the call once. The other calls only wrap the error, adding
 * the exception type name and either the service message or the fixed inactivity text.
 */
namespace KNmParabBD
{
    using KactusDiscovery;
    using KNmParabBD.ServiceReference;
    using Midas;
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;

    /// <summary>
    /// AutoDual with a fixed ProgId and Guid lets COM clients create the object by name and call
    /// its members through early or late binding; IAppServer supplies the AS_ provider calls and
    /// IKNmParab the rest.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), ProgId("KNmParabBD.KNmParab"), Guid("B4B64E6A-45B0-47A0-AA4A-6A2F0544AB2E")]
    public class KNmParab : IAppServer, IKNmParab, IDisposable
    {
        /// <summary>
        /// Session channel created by Set_Appserver and replaced on every reconnect; the replaced
        /// channel is aborted.
        /// </summary>
        private IKNmParabWCF com;
        /// <summary>
        /// Login input kept by the latest ProgramLogin call, even when that call fails, so
        /// InicializaServer can replay the login on a new channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Out targets for the replayed login in InicializaServer; g_Txterror supplies the text of
        /// the COMException thrown when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Host and port from Set_Appserver, reused by InicializaServer to rebuild the
        /// channel.
        /// </summary>
        private string g_host;
        private string g_port;
        /// <summary>
        /// Fixed user-facing text about an exceeded inactivity period, used in place of the
        /// exception message for timeouts and, in some calls, communication failures.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Both communication failures and timeouts reconnect and retry once here. A null result is
        /// returned as DBNull.Value, so the COM caller receives a variant null rather than a null
        /// reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                return this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
            }
            catch (FaultException exception)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // ahead of the reconnect clause or service faults would trigger a reconnect
                // instead of surfacing their message.
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect and repeat the call once. An exception from the retry, or a
                // COMException from a failed re-login, leaves the method as it is, since the later
                // catch clauses of the same try do not see exceptions thrown inside a catch block.
                this.InicializaServer();
                return this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                return this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData) ?? DBNull.Value;
            }
            catch (Exception exception2)
            {
                // Any other exception type is reported as its full type name directly followed by
                // its message, with no separator.
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        /// <summary>
        /// A DBNull request is sent as a one-element array holding an empty string; any other value
        /// must be an object[]. Since the cast runs before the try, a different type reaches the
        /// caller as InvalidCastException rather than COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] objArray;
            if (Data is DBNull)
            {
                objArray = new object[1];
                objArray[0] = "";
            }
            else
            {
                objArray = (object[])Data;
            }
            try
            {
                return this.com.AS_DataRequest(ProviderName, objArray);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, objArray);
            }
            catch (TimeoutException exception2)
            {
                // A timeout is not retried here; the client gets the type name and the inactivity
                // text.
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        /// <summary>
        /// No path in this method reconnects: a communication failure becomes a COMException with
        /// the service message, a timeout one with the inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// Retries once after a communication failure only; OwnerData is passed by reference, so
        /// the value the service returns replaces the caller's.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        /// <summary>
        /// Normalizes the inputs before the call: a null CommandText becomes an empty string and
        /// Params is always sent as an array. For example, Params = 5 is sent as {5}, DBNull as
        /// {""}, and an object[] as itself.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object[] objArray;
            if (CommandText == null)
            {
                CommandText = "";
            }
            // DBNull is first turned into an empty string so the wrapping below sends {""} rather
            // than {DBNull}.
            if (Params is DBNull)
            {
                Params = "";
            }
            // A scalar parameter is wrapped into a one-element array; an existing object[] passes
            // through unchanged.
            if (Params is object[])
            {
                objArray = (object[])Params;
            }
            else
            {
                objArray = new object[1];
                objArray[0] = Params;
            }
            try
            {
                // Params is reset to an empty string after the call, so the caller never gets back
                // the array the service may have written into objArray.
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                Params = "";
                return result;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        /// <summary>
        /// Retries once after a communication failure; a timeout is reported with the inactivity
        /// text.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        /// <summary>
        /// Like AsignaEmpresa, BuscarPathProgramaArreglo, BuscarFechaServidor and GenerarRMT, this
        /// call never reconnects; communication failures and timeouts both give the type name, two
        /// spaces and the inactivity text.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // The cast is inside the try, so a non-array argument falls to the last clause and
                // surfaces as a COMException naming InvalidCastException.
                object[] pDatain = (object[])pDataIN;
                this.com.AsignaEmpresa(pDatain);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] arrPrograma = (object[])pArrPrograma;
                object[] objArray;
                // The service fills a local object[], which is then handed to the object-typed out
                // parameter for COM.
                this.com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out objArray);
                pDataOUT = objArray;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// Retries once after a communication failure or a timeout, recasting the input from
        /// pDataIN; the int result and pStError pass through from the service unchanged.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] pDatain;
            try
            {
                object[] pDataout;
                pDatain = (object[])pDataIN;
                int result = this.com.EjecutarSQL(pDatain, out pDataout, out pStError);
                pDataOUT = pDataout;
                return result;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                object[] data = (object[])pDataIN;
                // data serves as both the input array and the out target: the input is sent first,
                // then the reply replaces it and is returned in pDataOUT.
                int result = this.com.EjecutarSQL(data, out data, out pStError);
                pDataOUT = data;
                return result;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                object[] data = (object[])pDataIN;
                int result = this.com.EjecutarSQL(data, out data, out pStError);
                pDataOUT = data;
                return result;
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pDatain = (object[])pDataIN;
                return this.com.GenerarRMT(pDatain);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// A faulted WCF channel cannot be closed gracefully, since Close on it throws, so it is
        /// aborted; otherwise Close ends the session normally. Nothing happens if Set_Appserver was
        /// never called.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((IClientChannel) this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel) this.com).Abort();
                }
                else
                {
                    ((IClientChannel) this.com).Close();
                }
            }
        }

        /// <summary>
        /// As in AS_DataRequest, a DBNull input becomes {""} and the cast sits before the try; no
        /// failure is retried, and error texts join type name and message with no separator.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDatain;
            if (pDataIN is DBNull)
            {
                pDatain = new object[1];
                pDatain[0] = "";
            }
            else
            {
                pDatain = (object[])pDataIN;
            }
            try
            {
                object[] pDataout;
                int result = this.com.Generic(pDatain, out pDataout);
                pDataOUT = pDataout;
                return result;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// Rebuilds the channel from the stored host and port, then replays the last login input.
        /// Because ProgramLogin turns communication failures and timeouts into a return of 1, a
        /// reconnect that cannot reach the service ends here as a COMException with that error
        /// text, and the caller's retry never runs.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(this.g_host, this.g_port);
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
            {
                throw new COMException(this.g_Txterror);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so even a login that fails is what InicializaServer
                // later replays.
                this.g_data_in = p_data_in;
                object[] pDatain = (object[])p_data_in;
                object[] pDataout;
                int result = this.com.ProgramLogin(pDatain, out pDataout, out p_txtError);
                p_data_out = pDataout;
                return result;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // Communication failures and timeouts are not thrown here: the client gets 1, a
                // data value of 0 and the error text, the same as a failed login, which
                // InicializaServer throws.
                p_data_out = 0;
                p_txtError = exception2.Message;
                return 1;
            }
            catch (TimeoutException exception3)
            {
                p_data_out = 0;
                p_txtError = exception3.Message;
                return 1;
            }
            catch (Exception exception4)
            {
                // Unexpected exceptions are reported with their message only, without the type
                // name that the other methods add.
                throw new COMException(exception4.Message);
            }
        }

        /// <summary>
        /// Records host and port for later reconnects, aborts any existing channel without a
        /// graceful close, and opens a new one from the ServiceWrapper's Channel; InicializaServer
        /// follows it with a fresh ProgramLogin on the new channel.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            this.g_host = valueA;
            this.g_port = valueB;
            if (this.com != null)
            {
                ((IClientChannel) this.com).Abort();
            }
            this.com = new ServiceWrapper<IKNmParabWCF>(valueA, valueB).Channel;
        }
    }
}
