/*
 * Exposes a WCF session to a remote application server as a COM object: each call is forwarded to
 * the channel, and COM variants are converted to the object arrays the contract expects.
 * Set_Appserver builds the channel and records host and port, ProgramLogin records the login
 * input, and InicializaServer replays both to rebuild a session. Some methods catch communication
 * or timeout failures, reconnect through InicializaServer and repeat the call once. The others
 * turn those failures into a COMException carrying the fixed text in Message. Service faults
 * become a COMException with the fault message.
 */
namespace AppServerBridge
{
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;




    /// <summary>
    /// COM entry point for the legacy client. Set_Appserver must be called first: until then
    /// channel is null, and every forwarded call ends in the final catch as a COMException that
    /// names NullReferenceException. Call ProgramLogin next, because a later reconnect replays the
    /// input it stores.
    /// </summary>
    [ComVisible(true),
    Guid("C2AB1052-F84B-4803-96FF-D4218DA47717"),
    ProgId("KCoAcmejBD.KCoAcmej"),
    ClassInterface(ClassInterfaceType.AutoDual)]
    public class AppServerClient : IAppServerFacade, Midas.IAppServer, IDisposable
    {

        /// <summary>
        /// Replaced by each Set_Appserver call, including the one made during a reconnect, which
        /// aborts the channel it replaces. Dispose closes the current channel.
        /// </summary>
        ServiceReference.IAppServerWcf channel;
        /// <summary>
        /// Login input kept by ProgramLogin and passed again by InicializaServer on each reconnect.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Receive the output and error text of a replayed login. Only g_Txterror is read, as the
        /// message of the COMException thrown when the replay returns 1.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Endpoint recorded by Set_Appserver and reused by InicializaServer. Both stay null until
        /// the first Set_Appserver call.
        /// </summary>
        string g_host;
        string g_port;


        public AppServerClient()
        {
        }

   
        
        /// <summary>
        /// Forwards a delta to the server, reconnecting once and repeating the call on a
        /// communication or timeout failure. The repeated call is outside any try. A second failure
        /// therefore reaches the COM caller as the raw .NET exception, and a failed login replay
        /// reaches it as the COMException from InicializaServer.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object ret = "";
            // FaultException derives from CommunicationException, so its catch must come first. C#
            // rejects the reverse order, and service faults would otherwise also trigger a
            // reconnect.
            try
            {
                ret = channel.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, which COM receives as a null variant rather
                // than an empty one.
                if (ret == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return ret;
                }
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                // Rebuilds the channel and replays the stored login before the retry. ErrorCount
                // and OwnerData are then set by the retry alone.
                InicializaServer();
                ret = channel.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ret == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return ret;
                }
            }
            catch (System.TimeoutException SE)
            {
                InicializaServer();
                ret = channel.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ret == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return ret;
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }


        /// <summary>
        /// Normalizes the COM arguments into the array shape the contract needs, then forwards the
        /// request with the same single reconnect-and-retry as AS_ApplyUpdates.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            // Examples: DBNull becomes "" and is then wrapped as {""}, a scalar 5 becomes {5}, and
            // an object[] {1, 2} is sent as it is.
            if (Params == DBNull.Value)
            {
                Params = "";
            }
            object[] Params2;
            if (!(Params is DBNull) && (Params is object[]))
            {
                Params2 = (object[])Params;
            }
            else
            {
                Params2 = new object[1];
                Params2[0] = Params;
            }

            object ret = "";
            try
            {
                ret = channel.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                // The caller always gets an empty string back in Params, not the values the
                // service wrote into Params2. OwnerData, by contrast, carries back whatever the
                // service returned.
                Params = "";

                return ret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                // Params2 was built before the try, so the retry sends the same array object
                // again.
                InicializaServer();
                ret = channel.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                Params = "";

                return ret;
            }
            catch (System.TimeoutException SE)
            {
                InicializaServer();
                ret = channel.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Only a communication failure gets a reconnect and retry here. A timeout becomes a
        /// COMException made of the exception's type name and the fixed text in Message.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Data2;
            // Any non-DBNull Data must already be an object[]. The cast runs before the try, so
            // other input surfaces as InvalidCastException rather than a COMException. DBNull is
            // sent as {""}.
            if (!(Data is DBNull))
            {
                Data2 = (object[])Data;
            }
            else
            {
                Data2 = new object[1];
                Data2[0] = "";
            }

            try
            {
                return channel.AS_DataRequest(ProviderName, Data2);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                InicializaServer();
                return channel.AS_DataRequest(ProviderName, Data2);
            }
            catch (System.TimeoutException SE)
            {
                throw new System.Runtime.InteropServices.COMException(SE.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same failure handling as AS_DataRequest: one reconnect and retry on a communication
        /// failure, and a COMException on timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return channel.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                InicializaServer();
                return channel.AS_GetProviderNames();
            }
            catch (System.TimeoutException SE)
            {
                throw new System.Runtime.InteropServices.COMException(SE.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same failure handling as AS_GetProviderNames. OwnerData passes by reference in both the
        /// first call and the retry.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return channel.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                InicializaServer();
                return channel.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException SE)
            {
                throw new System.Runtime.InteropServices.COMException(SE.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row is passed as given, without the array conversion AS_DataRequest applies. Failure
        /// handling matches AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return channel.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                InicializaServer();
                return channel.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException SE)
            {
                throw new System.Runtime.InteropServices.COMException(SE.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects. Every failure becomes a COMException: a communication failure carries
        /// its own message, and a timeout carries the type name plus the fixed text in Message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                channel.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.Message);
            }
            catch (System.TimeoutException SE)
            {
                throw new System.Runtime.InteropServices.COMException(SE.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }


        /// <summary>
        /// InicializaServer also calls this during a reconnect, so it must not call
        /// InicializaServer itself or the two would recurse. A communication or timeout failure
        /// does not throw: it returns 0, with p_data_out set to 0 and the failure text in
        /// p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast, so even input that fails the cast is what a
                // later reconnect replays.
                g_data_in = p_data_in; //Almanciado para reconexion.

                // A p_data_in that is not an object[] fails here and ends in the last catch, as a
                // COMException holding only the exception message.
                object[] p_data_in2 = (object[])p_data_in;
                object[] p_data_out2;

                int ret = channel.ProgramLogin(p_data_in2, out p_data_out2, out p_txtError);

                p_data_out = p_data_out2;

                return ret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                // Returning 0 rather than 1 means InicializaServer does not throw after a failed
                // replay, and the caller's retry then runs on the new channel.
                p_data_out = 0;
                p_txtError = CE.Message;
                return 0;
            }
            catch (System.TimeoutException SE)
            {
                p_data_out = 0;
                p_txtError = SE.Message;
                return 0;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }


        /// <summary>
        /// DBNull input is sent as {""}. Other input must be an object[], and since the cast is
        /// outside the try, a wrong type surfaces as InvalidCastException. This method never
        /// reconnects: communication and timeout failures both become a COMException of the type
        /// name plus the fixed text in Message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataIN2;
            if (pDataIN is DBNull)
            {
                pDataIN2 = new object[1];
                pDataIN2[0] = "";
            }
            else
            {
                pDataIN2 = (object[])pDataIN;
            }
            try
            {
                object[] pDataOUT2;
                int ret = channel.Generic(pDataIN2, out pDataOUT2);
                pDataOUT = pDataOUT2;
                return ret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.GetType().FullName + Message);
            }
            catch (System.TimeoutException SE)
            {
                throw new System.Runtime.InteropServices.COMException(SE.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }


        /// <summary>
        /// Returns the server's DateTime. Like ActualizarSalidas, BuscarPathProgramaArreglo,
        /// GenerarRMT, AsignaEmpresa and EnviaCorreo, it never reconnects, and it joins type name
        /// and message with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return channel.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException SE)
            {
                throw new System.Runtime.InteropServices.COMException(SE.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                channel.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException SE)
            {
                throw new System.Runtime.InteropServices.COMException(SE.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]. The array the service returns in pDataOUT2 is handed
        /// back to COM as pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pArrPrograma2 = (object[])pArrPrograma;
                object[] pDataOUT2;
                channel.BuscarPathProgramaArreglo(pArrPrograma2, pStParams, pStTipUsua, pStCodUsua, out pDataOUT2);
                pDataOUT = pDataOUT2;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException SE)
            {
                throw new System.Runtime.InteropServices.COMException(SE.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged. A non-array pDataIN fails the cast
        /// inside the try and becomes a COMException that starts with the exception type name.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pDataIN2 = (object[])pDataIN;
                return channel.GenerarRMT(pDataIN2);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException SE)
            {
                throw new System.Runtime.InteropServices.COMException(SE.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Works like GenerarRMT but returns no result. pDataIN must be an object[].
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pDataIN2 = (object[])pDataIN;
                channel.AsignaEmpresa(pDataIN2);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException SE)
            {
                throw new System.Runtime.InteropServices.COMException(SE.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }



        /// <summary>
        /// The one method of the facade's procedure calls that reconnects. On a communication or
        /// timeout failure it replays the login, casts pDataIN again and repeats the call once,
        /// outside any try, so a second failure reaches COM as the raw .NET exception.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataIN2 = (object[])pDataIN;
                object[] pDataOUT2;
                int ret = channel.EjecutarSQL(pDataIN2, out pDataOUT2, out pStError);
                pDataOUT = pDataOUT2;
                return ret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {

                InicializaServer();
                // The cast is repeated because the variables declared in the try block are out of
                // scope in the catch.
                object[] pDataIN2 = (object[])pDataIN;
                object[] pDataOUT2;
                int ret = channel.EjecutarSQL(pDataIN2, out pDataOUT2, out pStError);
                pDataOUT = pDataOUT2;
                return ret;
            }
            catch (System.TimeoutException SE)
            {
                InicializaServer();
                object[] pDataIN2 = (object[])pDataIN;
                object[] pDataOUT2;
                int ret = channel.EjecutarSQL(pDataIN2, out pDataOUT2, out pStError);
                pDataOUT = pDataOUT2;
                return ret;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        /// <summary>
        /// Fixed text used as the COMException message for timeout failures, and for communication
        /// failures in most of the methods that do not reconnect.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";






        /// <summary>
        /// Rebuilds the session: a new channel from the stored host and port, then the stored login
        /// input sent again. A login result of 1 throws a COMException with the server's error
        /// text, and any other value lets the caller go on to its retry. g_data_out and g_Txterror
        /// are overwritten on every call.
        /// </summary>
        private void InicializaServer()
        {

            // Set_Appserver aborts the old, failed channel and writes the same host and port back
            // into g_host and g_port.
            Set_Appserver(g_host, g_port);

            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
            
        }


        /// <summary>
        /// Stores the arguments for later reconnects and then replaces the channel. The previous
        /// channel is aborted, because Close on a channel whose server is gone throws or waits.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {

            g_host = host;
            g_port = port;     

            // The new wrapper is built before the old channel is touched, so if building it
            // throws, the previous channel stays in place.
            KactusDiscovery.ServiceWrapper<ServiceReference.IAppServerWcf> wc = new KactusDiscovery.ServiceWrapper<ServiceReference.IAppServerWcf>(host, port);

            if (channel != null)
            {
                ((IClientChannel)channel).Abort();
            }
            // The contract requires a session, so server state tied to the old channel is gone.
            // That is why InicializaServer replays the login after this call.
            channel = wc.Channel;
     

        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// pDataIn must be an object[]. Results come back through pDataOut and pStError, and
        /// failures never trigger a reconnect.
        /// </summary>
        public int EnviaCorreo(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pDataIn2 = (object[])pDataIn;
                object[] pDataOUT2;
                int ret = channel.EnviaCorreo(pDataIn2, out pDataOUT2, out pStError);
                pDataOut = pDataOUT2;
                return ret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch
                (System.ServiceModel.CommunicationException CE)
            {
                throw new System.Runtime.InteropServices.COMException(CE.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException SE)
            {
                throw new System.Runtime.InteropServices.COMException(SE.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Close on a faulted WCF channel throws, so a faulted channel is aborted instead. Before
        /// any Set_Appserver call, Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (channel != null)
            {
                if (((IClientChannel)channel).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)channel).Abort();
                }
                else
                {
                    ((IClientChannel)channel).Close();

                }
            }
        }
    }
}
