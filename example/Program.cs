// Does the part of a COM client program, as there is no COM here: creates KNmIfink (COM callers create it by
// its ProgId, KNmIfinkBD.KNmIfink), connects, logs in and asks the server for its date and provider names.
// Usage: Example.exe HOST PORT USER PASSWORD
using System;
using KNmIfinkBD;

static class Program
{
    static void Main(string[] args)
    {
        KNmIfink kactus = new KNmIfink();
        kactus.Set_Appserver(args[0], args[1]);

        object output;
        string error;
        int result = kactus.ProgramLogin(new object[] { args[2], args[3] }, out output, out error);
        object[] user = output as object[];
        Console.WriteLine("ProgramLogin: " + result + " " + (user != null ? string.Join(", ", user) : error));
        if (result == 0)
        {
            Console.WriteLine("BuscarFechaServidor: " + kactus.BuscarFechaServidor());
            Console.WriteLine("AS_GetProviderNames: " + kactus.AS_GetProviderNames());
        }
        kactus.Dispose();
    }
}
