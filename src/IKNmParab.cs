/*
 * Declares the COM-visible interface, identified by a fixed Guid, that KNmParab implements for its
 * calls outside the provider interface. Array inputs and outputs are typed as object so COM
 * clients can pass variants, which the implementation casts to object[].
 */
namespace KNmParabBD
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("917964AA-7068-4BF9-8FD4-65ECEA4AFA73"), ComVisible(true)]
    public interface IKNmParab
    {
        void ActualizarSalidas(string pStCodProg);
        void AsignaEmpresa(object pDataIN);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        DateTime BuscarFechaServidor();
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int GenerarRMT(object pDataIN);
        int Generic(object pDataIN, out object pDataOUT);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        void Set_Appserver(string valueA, string valueB);
    }
}
