// Plain stand-in for the application server, which can't be had here: each answer is computed from
// the call's input and the session, and no SQL runs because there is no database behind it.
namespace AppServerBridge.AppServerHost
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using AppServerBridge.KactusDiscovery;
    using AppServerBridge.ServiceReference;


    /// <summary>
    /// One instance per session keeps its user and company; the provider store is shared.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IAppServerWcf
    {
        static Dictionary<string, object> providerData = new Dictionary<string, object>();
        static Dictionary<string, object> providerParams = new Dictionary<string, object>();
        string user;
        string company;

        /// <summary>
        /// Hosts the service on the port given as the only argument until the process is ended.
        /// </summary>
        static void Main(string[] args)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer));
            KnownTypesBehavior.Apply(host.AddServiceEndpoint(typeof(IAppServerWcf), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + args[0] + "/IAppServerWcf").Contract);
            host.Open();
            Console.WriteLine("Servidor escuchando en el puerto " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        void Log(string operation)
        {
            Console.WriteLine(operation + " " + user);
        }

        static string First(object[] values)
        {
            return values != null && values.Length > 0 ? values[0] as string : null;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates");
            lock (providerData)
            {
                providerData[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords");
            object data;
            lock (providerData)
            {
                if (!providerData.TryGetValue(ProviderName, out data))
                {
                    throw new FaultException("El proveedor " + ProviderName + " no tiene datos");
                }
            }
            RecsOut = data is object[] ? ((object[])data).Length : 1;
            Params = new object[] { CommandText };
            return data;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest");
            return Data;
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            lock (providerData)
            {
                return string.Join(",", providerData.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams");
            object result;
            lock (providerParams)
            {
                providerParams.TryGetValue(ProviderName, out result);
            }
            return result;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest");
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute");
            lock (providerParams)
            {
                providerParams[ProviderName] = Params;
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string login = First(pDataIN);
            string password = pDataIN != null && pDataIN.Length > 1 ? pDataIN[1] as string : null;
            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password))
            {
                Log("ProgramLogin");
                pDataOUT = new object[0];
                pStError = "El usuario y la contraseña son obligatorios";
                return 1;
            }
            user = login;
            Log("ProgramLogin");
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic");
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo");
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
            {
                pDataOUT[i] = pArrPrograma[i] + " " + pStParams;
            }
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT");
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            company = First(pDataIN);
            Log("AsignaEmpresa");
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL");
            string statement = First(pDataIN);
            if (string.IsNullOrEmpty(statement))
            {
                pDataOUT = new object[0];
                pStError = "La sentencia SQL está vacía";
                return 1;
            }
            pDataOUT = new object[] { user, company, statement };
            pStError = "";
            return 0;
        }

        public int EnviaCorreo(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Log("EnviaCorreo");
            string recipient = First(pDataIn);
            if (string.IsNullOrEmpty(recipient))
            {
                pDataOut = new object[0];
                pStError = "El destinatario del correo está vacío";
                return 1;
            }
            pDataOut = new object[] { recipient };
            pStError = "";
            return 0;
        }
    }
}
