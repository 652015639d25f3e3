// Plain stand-in for the Kactus EcRubro application server (a host these machines lack):
// it serves IKEcRubroWCF from the library over net.tcp, computing each answer from the call and its session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;

using KEcRubroBD.ServiceReference;

namespace KEcRubroWCF
{
    // With exception details Mono's host passes a thrown FaultException's message on to the client.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class EcRubroServer : IKEcRubroWCF
    {
        // Midas data packets by provider name, shared by all sessions.
        private static readonly Dictionary<string, byte[]> packets = new Dictionary<string, byte[]>();
        private object user;
        private object company;

        public static ServiceHost Start(int port)
        {
            ServiceHost host = new ServiceHost(typeof(EcRubroServer));
            host.AddServiceEndpoint(typeof(IKEcRubroWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/IKEcRubroWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("EcRubro stand-in listening on net.tcp://localhost:" + args[0] + "/IKEcRubroWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        private void Call(string operation, object input)
        {
            Console.WriteLine(operation + " " + input);
            if (user == null) throw new FaultException(operation + ": la sesion no ha ingresado (ProgramLogin)");
        }

        private static byte[] Packet(string provider)
        {
            byte[] packet;
            return packets.TryGetValue(provider, out packet) ? packet : new byte[0];
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName);
            lock (packets) packets[ProviderName] = Packet(ProviderName).Concat((byte[])Delta).ToArray();
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName);
            byte[] packet;
            lock (packets) packet = Packet(ProviderName);
            // RecsOut is set to the packet's length in bytes, while Delphi's
            // IAppServer.AS_GetRecords reports the number of records fetched there.
            RecsOut = packet.Length;
            return packet;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName);
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames", "");
            lock (packets) return string.Join(",", packets.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName);
            lock (packets) return ProviderName + " " + Packet(ProviderName).Length;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName + " " + CommandText);
            lock (packets) packets[ProviderName] = new byte[0];
            Params = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            object code = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] : null;
            Console.WriteLine("ProgramLogin " + code);
            pDataOUT = null;
            pStError = null;
            if (string.IsNullOrEmpty(code as string))
            {
                pStError = "Usuario no informado";
                return 1;
            }
            user = code;
            pDataOUT = new object[] { user };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", pDataIN.Length);
            pDataOUT = new object[] { user, company }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor", "");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
            Console.WriteLine(user + " salio del programa " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma.Length);
            string folder = Path.GetDirectoryName(typeof(EcRubroServer).Assembly.Location);
            pDataOUT = pArrPrograma.Select(code => (object)Path.Combine(folder, code + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", pDataIN.Length);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", pDataIN[0]);
            company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", string.Join("; ", pDataIN));
            pDataOUT = pDataIN.Select(sql => (object)(company + ": " + sql)).ToArray();
            pStError = pDataIN.Any(sql => string.IsNullOrEmpty(sql as string)) ? "Sentencia SQL vacia" : null;
            return pStError == null ? 0 : 1;
        }
    }
}
