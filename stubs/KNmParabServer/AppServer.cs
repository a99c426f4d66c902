// Stand-in for the application server behind IKNmParabWCF, which can't be had here. Each session
// keeps its user and company; the providers' data packets are kept for the whole server. Every
// answer is computed from what the call carries. Run: KNmParabServer [port], 8090 by default.
namespace KNmParabServer
{
    using KNmParabBD.ServiceReference;
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKNmParabWCF
    {
        private static readonly ConcurrentDictionary<string, object> packets = new ConcurrentDictionary<string, object>();
        private string user;
        private object company;

        public static ServiceHost Open(string port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKNmParabWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/IKNmParabWCF");
            host.Open();
            return host;
        }

        private static void Main(string[] args)
        {
            string port = (args.Length > 0) ? args[0] : "8090";
            Open(port);
            Console.WriteLine("Servidor escuchando en net.tcp://localhost:" + port + "/IKNmParabWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        private void LoggedIn()
        {
            if (this.user == null)
            {
                throw new FaultException("La sesion no ha ingresado: llame primero a ProgramLogin");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = ((pDataIN == null) || (pDataIN.Length == 0)) ? null : Convert.ToString(pDataIN[0]);
            if (string.IsNullOrEmpty(name))
            {
                pDataOUT = null;
                pStError = "Se requiere un usuario";
                return 1;
            }
            this.user = name;
            pDataOUT = new object[] { name };
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.LoggedIn();
            this.company = pDataIN[0];
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.LoggedIn();
            Console.WriteLine("ActualizarSalidas: usuario " + this.user + ", programa " + pStCodProg);
        }

        public DateTime BuscarFechaServidor()
        {
            this.LoggedIn();
            return DateTime.Now;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.LoggedIn();
            pDataOUT = pArrPrograma.Select(program => (object)(this.company + "/" + pStCodUsua + "/" + program)).ToArray();
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.LoggedIn();
            pDataOUT = new object[] { this.company }.Concat(pDataIN).ToArray();
            pStError = "";
            return pDataIN.Length;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.LoggedIn();
            return pDataIN.Length;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.LoggedIn();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.LoggedIn();
            packets[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetProviderNames()
        {
            this.LoggedIn();
            return string.Join(",", packets.Keys);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            this.LoggedIn();
            object packet;
            RecsOut = packets.TryGetValue(ProviderName, out packet) ? 1 : 0;
            OwnerData = CommandText + "|" + Params.Length;
            return packet;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            this.LoggedIn();
            OwnerData = RequestType;
            return Row;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.LoggedIn();
            return Data[0];
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.LoggedIn();
            return ProviderName;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.LoggedIn();
            object packet;
            packets.TryRemove(ProviderName, out packet);
            OwnerData = CommandText;
        }
    }
}
