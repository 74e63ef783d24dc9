/*
 * Declares the COM-visible contract that KNmCamoi implements, so COM clients can set the server
 * address, log in and call the remote operations, passing data as object arrays through plain and
 * out parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmCamoiBD
{
    [ComVisible(true)]
    [Guid("F4F7DF65-6F09-48C6-9D72-A556FCCCA810")]
    public interface IKNmCamoi
    {
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime   BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        int  GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(object pDataIN, out Object pDataOUT, out String pStError);
    }
}
