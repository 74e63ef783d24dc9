// Stand-in for the application server that KNmCamoi forwards its calls to, which can't be had here.
// It serves the contract of src/ServiceReference/IAppServerService.cs on net.tcp, one service
// instance per session, and answers each call from what it was sent. Results typed object come back
// as text: Mono's WCF applies no ServiceKnownType to synchronous operations, so an object[] inside
// an object can't cross in either direction there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using KNmCamoiBD.ServiceReference;

namespace AppServer
{
    // Under Mono a FaultException's own message reaches the client only with exception details on.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerService
    {
        private string user;
        private readonly List<string> providers = new List<string>();

        /// <summary>Prints the call; every operation but ProgramLogin needs a logged-in session.</summary>
        private void Received(string operation, params object[] values)
        {
            Console.WriteLine(operation + " " + Show(values));
            if (user == null && operation != "ProgramLogin")
                throw new FaultException(operation + ": the session has not logged in");
        }

        private void Provider(string operation, string providerName, params object[] values)
        {
            Received(operation, new object[] { providerName }.Concat(values).ToArray());
            if (!providers.Contains(providerName)) providers.Add(providerName);
        }

        /// <summary>Writes a value as text, strings quoted and arrays in braces.</summary>
        private static string Show(object value)
        {
            var array = value as object[];
            if (array != null) return "{" + string.Join(", ", array.Select(Show)) + "}";
            return value is string ? "\"" + value + "\"" : Convert.ToString(value ?? "null", CultureInfo.InvariantCulture);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Received("ProgramLogin", pDataIN);
            string name = Convert.ToString(pDataIN[0]);
            pDataOUT = null;
            if (name == "")
            {
                pStError = "User is empty";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { name };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Provider("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            ErrorCount = 0;
            return Delta;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Provider("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            RecsOut = Params.Length;
            return Show(new object[] { ProviderName, CommandText, Params });
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Provider("AS_DataRequest", ProviderName, (object)Data);
            return Show(Data);
        }

        public object AS_GetProviderNames()
        {
            Received("AS_GetProviderNames");
            return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Provider("AS_GetParams", ProviderName, OwnerData);
            return Show(new object[] { ProviderName, OwnerData });
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Provider("AS_RowRequest", ProviderName, Row, RequestType);
            return Show(new object[] { Row, RequestType });
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Provider("AS_Execute", ProviderName, CommandText, Params);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Received("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Received("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Received("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Received("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)string.Format("{0}/{1}/{2}?{3}", pStTipUsua, pStCodUsua, p, pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Received("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Received("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Received("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = Convert.ToString(pDataIN[0]) == "" ? "The statement is empty" : "";
            return pStError == "" ? 0 : 1;
        }
    }

    public static class Program
    {
        /// <summary>Opens the service at the address that ServiceWrapper builds for localhost and port.</summary>
        public static ServiceHost Open(int port)
        {
            var host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/AppServerService");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Open(int.Parse(args[0]));
            Console.WriteLine("Application server stand-in on port " + args[0] + "; Enter or end of input stops it.");
            Console.ReadLine();
            host.Close();
        }
    }
}
