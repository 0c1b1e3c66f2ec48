// Stand-in for the application server behind IKactusWcfService, a host that can't be had here. It serves the
// contract on net.tcp://localhost:PORT/ and answers plainly from what it receives: a login against the user and
// password it was started with, providers kept in memory, and every other operation handing its input back.
// Under Mono an object-typed part of the contract carries only a plain value, not an object[], so a Delta is one
// row, and rows, data and provider names go back as one string, an item a line.
// Usage: AppServer.exe PORT USER PASSWORD
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmIfinkBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Service : IKactusWcfService
    {
        public static string User;
        public static string Password;
        static readonly Dictionary<string, List<object>> Providers = new Dictionary<string, List<object>>();

        bool loggedIn;

        static string Show(object value)
        {
            object[] array = value as object[];
            if (array != null)
                return "[" + string.Join(", ", array.Select(Show)) + "]";
            return value is string ? "\"" + value + "\"" : value == null ? "null" : value.ToString();
        }

        static void Log(string operation, params object[] inputs)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", inputs.Select(Show)) + ")");
        }

        void Check(string operation, params object[] inputs)
        {
            Log(operation, inputs);
            if (!loggedIn)
                throw new FaultException(operation + ": la sesion no ha hecho ProgramLogin");
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Check("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (Providers)
            {
                if (!Providers.ContainsKey(ProviderName))
                    Providers[ProviderName] = new List<object>();
                Providers[ProviderName].Add(Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Check("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object[] rows;
            lock (Providers)
            {
                List<object> list;
                rows = Providers.TryGetValue(ProviderName, out list) ? list.ToArray() : new object[0];
            }
            if (Count != -1)
                rows = rows.Take(Count).ToArray();
            RecsOut = rows.Length;
            return string.Join("\n", rows);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Check("AS_DataRequest", ProviderName, Data);
            return string.Join("\n", Data);
        }

        public object AS_GetProviderNames()
        {
            Check("AS_GetProviderNames");
            lock (Providers)
                return string.Join("\n", Providers.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Check("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Check("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Check("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = Params;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", (object)pDataIN);
            loggedIn = pDataIN != null && pDataIN.Length == 2 && Equals(pDataIN[0], User) && Equals(pDataIN[1], Password);
            pDataOUT = loggedIn ? new object[] { User } : null;
            pStError = loggedIn ? "" : "Usuario o clave incorrectos";
            return loggedIn ? 0 : 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Check("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Check("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Check("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Check("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Check("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Check("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Echo("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Echo("Procesar", pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Echo("Progreso", pDataIn, out pDataOut, out pStError);
        }

        int Echo(string operation, object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Check(operation, (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            Service.User = args[1];
            Service.Password = args[2];
            ServiceHost host = new ServiceHost(typeof(Service));
            host.AddServiceEndpoint(typeof(IKactusWcfService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + args[0] + "/");
            host.Open();
            Console.WriteLine("AppServer listening on net.tcp://localhost:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
