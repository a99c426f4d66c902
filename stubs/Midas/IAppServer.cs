// Stand-in for the MIDAS IAppServer interface of the outside type library that legacy clients
// call; that library can't be had here. It holds the seven members that KNmParab implements.
namespace Midas
{
    public interface IAppServer
    {
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        object AS_DataRequest(string ProviderName, object Data);
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        object AS_GetParams(string ProviderName, ref object OwnerData);
        object AS_GetProviderNames();
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData);
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
    }
}
