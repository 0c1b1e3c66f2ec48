using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace KNmIfinkBD.Tests
{
    /// <summary>
    /// Runs the stand-in application server (stubs/AppServer) as its own process on a free localhost port and
    /// keeps the lines it prints.
    /// </summary>
    sealed class StandInServer : IDisposable
    {
        public const string User = "ana";
        public const string Password = "secreto";

        public readonly string Port;
        readonly List<string> lines = new List<string>();
        Process process;

        public StandInServer()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Start(Password);
        }

        public void Start(string password)
        {
            lines.Clear();
            ProcessStartInfo start = new ProcessStartInfo("mono", "AppServer.exe " + Port + " " + User + " " + password)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            process = Process.Start(start);
            process.OutputDataReceived += (sender, e) => { lock (lines) if (e.Data != null) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            WaitFor("AppServer listening on net.tcp://localhost:" + Port + "/");
        }

        /// <summary>Waits until the server has printed the line, and fails when it does not within ten seconds.</summary>
        public void WaitFor(string line)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (lines)
                    if (lines.Contains(line))
                        return;
                Thread.Sleep(100);
            }
            lock (lines)
                throw new TimeoutException("The stand-in server did not print: " + line + "\n" + string.Join("\n", lines));
        }

        /// <summary>Creates KNmIfink as a COM caller would, points it at this server and logs in.</summary>
        public KNmIfink Connect()
        {
            KNmIfink kactus = new KNmIfink();
            kactus.Set_Appserver("localhost", Port);
            object output;
            string error;
            kactus.ProgramLogin(new object[] { User, Password }, out output, out error);
            return kactus;
        }

        public void Stop()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
