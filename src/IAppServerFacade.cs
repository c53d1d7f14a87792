/*
 * Declares the COM-visible connection, login and server procedure methods of AppServerClient under
 * a fixed interface GUID, without the AS_ provider calls the class also implements.
 */
namespace AppServerBridge
{
    using System;
    using System.Runtime.InteropServices;


    [ComVisible(true)]
    [Guid("616EB1F7-0C2B-4EEB-91F8-95CDD053242E")]
    public interface IAppServerFacade
    {
        /// <summary>
        /// Must be the first call on an instance, since every other member here forwards through
        /// the channel it creates.
        /// </summary>
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int EnviaCorreo(object pDataIn, out object pDataOut, out string pStError);
    }
}
