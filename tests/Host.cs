/*
 * Copies the control's assembly into tests/site/bin, starts start.sh under bash with two free
 * loopback ports and an APPLICATIONS list mapping / and /tests to their folders, then polls the
 * demo page until it answers. Tests share the Client, whose BaseAddress points at the chosen port.
 * Dispose ends the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace MenuNavigator.Tests
{
    // Runs start.sh on free loopback ports, serving the demo site at / and the tests' own site at /tests/.
    public class Host : IDisposable
    {
        /// <summary>
        /// Four levels above the test output directory, taken as the folder holding MenuDemo,
        /// tests/site and start.sh.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        public readonly HttpClient Client = new HttpClient();
        private readonly Process _process;

        public Host()
        {
            string site = Path.Combine(Root, "tests/site");
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            // Overwrites any copy left by an earlier run, so the site always runs the assembly
            // these tests were built against.
            File.Copy(typeof(global::MenuNavigator.MenuNavigator).Assembly.Location, Path.Combine(site, "bin/MenuNavigator.dll"), true);

            int port = FreePort();
            ProcessStartInfo info = new ProcessStartInfo("bash", Path.Combine(Root, "start.sh")) { UseShellExecute = false };
            info.EnvironmentVariables["PORT"] = port.ToString();
            info.EnvironmentVariables["FASTCGI_PORT"] = FreePort().ToString();
            info.EnvironmentVariables["APPLICATIONS"] = "/:" + Root + "/MenuDemo/src,/tests:" + site;
            _process = Process.Start(info);
            Client.BaseAddress = new Uri("http://127.0.0.1:" + port + "/");

            // Polls every 500 ms for up to three minutes; a refused connection surfaces from
            // Result as an AggregateException and is retried. It fails early if the process has
            // already exited.
            for (DateTime until = DateTime.Now.AddMinutes(3); ; Thread.Sleep(500))
            {
                try
                {
                    if (Client.GetAsync("MenuDemo.aspx").Result.IsSuccessStatusCode)
                        break;
                }
                catch (AggregateException) { }
                if (_process.HasExited || DateTime.Now > until)
                    throw new Exception("The host did not start.");
            }
        }

        private static int FreePort()
        {
            // Port 0 makes the OS choose an unused port; the listener is stopped so start.sh can
            // bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // Signals the bash process through kill, then waits up to ten seconds for it to exit.
            Process.Start("kill", _process.Id.ToString()).WaitForExit();
            _process.WaitForExit(10000);
        }
    }
}
