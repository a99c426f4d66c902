namespace KNmParabBD.ServiceReference
{
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), ServiceContract(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmParabWCF", SessionMode=SessionMode.Required)]
    public interface IKNmParabWCF
    {
        [OperationContract(Action="http://kactus/IKNmParabWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmParabWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        [OperationContract(Action="http://kactus/IKNmParabWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmParabWCF/AS_ApplyUpdatesResponse"), ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmParabWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmParabWCF/AS_DataRequestResponse")]
        object AS_DataRequest(string ProviderName, object[] Data);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmParabWCF/AS_Execute", ReplyAction="http://kactus/IKNmParabWCF/AS_ExecuteResponse")]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKNmParabWCF/AS_GetParams", ReplyAction="http://kactus/IKNmParabWCF/AS_GetParamsResponse"), ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKNmParabWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmParabWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmParabWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmParabWCF/AS_GetRecordsResponse")]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmParabWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmParabWCF/AS_RowRequestResponse")]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKNmParabWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmParabWCF/AsignaEmpresaResponse"), ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmParabWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmParabWCF/BuscarPathProgramaArregloResponse")]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        [OperationContract(Action="http://kactus/IKNmParabWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmParabWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();
        [OperationContract(Action="http://kactus/IKNmParabWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmParabWCF/EjecutarSQLResponse"), ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        [OperationContract(Action="http://kactus/IKNmParabWCF/GenerarRMT", ReplyAction="http://kactus/IKNmParabWCF/GenerarRMTResponse"), ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        [OperationContract(Action="http://kactus/IKNmParabWCF/Generic", ReplyAction="http://kactus/IKNmParabWCF/GenericResponse"), ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmParabWCF/ProgramLogin", ReplyAction="http://kactus/IKNmParabWCF/ProgramLoginResponse")]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
