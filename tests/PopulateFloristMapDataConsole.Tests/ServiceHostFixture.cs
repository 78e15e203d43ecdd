// Test fixture: starts ServiceHost.exe (stubs/WebServices) on a free loopback port with the tests'
// own data file and points the console's address-service setting at it.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PopulateFloristMapDataConsole.Properties;
using Xunit;

namespace PopulateFloristMapDataConsole.Tests
{
    /// <summary>
    /// One service host for all tests of the "AddressService" collection; killed when they are done.
    /// </summary>
    public sealed class ServiceHostFixture : IDisposable
    {
        private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(90);

        private readonly Process _host;
        private readonly StringBuilder _hostErrors = new StringBuilder();

        public ServiceHostFixture()
        {
            string testFolder = Path.GetDirectoryName(new Uri(typeof(ServiceHostFixture).Assembly.CodeBase).LocalPath);
            string hostPath = FindServiceHost(testFolder);
            string dataFile = Path.Combine(testFolder, "TestData.xml");

            ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\"", hostPath, FreePort(), dataFile));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.WorkingDirectory = Path.GetDirectoryName(hostPath);
            _host = Process.Start(start);
            _host.ErrorDataReceived += (sender, e) => { lock (_hostErrors) { _hostErrors.AppendLine(e.Data); } };
            _host.BeginErrorReadLine();

            string prefix = WaitForListening();
            Settings.Default["PopulateFloristMapDataConsole_AddressWebAPI_AddressVerificationService"] = prefix + "AddressVerification.asmx";
        }

        public void Dispose()
        {
            try
            {
                if (!_host.HasExited)
                {
                    _host.Kill();
                    _host.WaitForExit(10000);
                }
            }
            finally
            {
                _host.Dispose();
            }
        }

        /// <summary>
        /// Reads the host's output until its "listening on &lt;prefix&gt;" line; returns the prefix.
        /// </summary>
        private string WaitForListening()
        {
            string prefix = null;
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = _host.StandardOutput.ReadLine()) != null)
                {
                    if (line.StartsWith("listening on ", StringComparison.Ordinal))
                    {
                        prefix = line.Substring("listening on ".Length).Trim();
                        return;
                    }
                }
            });
            reader.IsBackground = true;
            reader.Start();
            if (!reader.Join(StartTimeout) || prefix == null)
            {
                if (!_host.HasExited)
                    _host.Kill();
                lock (_hostErrors)
                {
                    throw new InvalidOperationException("ServiceHost did not start: " + _hostErrors);
                }
            }
            return prefix;
        }

        /// <summary>
        /// ServiceHost.exe in the output folder of stubs/WebServices, found from the test folder upwards.
        /// </summary>
        private static string FindServiceHost(string folder)
        {
            for (DirectoryInfo dir = new DirectoryInfo(folder); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "stubs", "WebServices", "bin", "Debug", "ServiceHost.exe");
                if (File.Exists(path))
                    return path;
            }
            throw new FileNotFoundException("ServiceHost.exe not found above " + folder);
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>
    /// The tests that talk to the address service share one host.
    /// </summary>
    [CollectionDefinition("AddressService")]
    public class AddressServiceCollection : ICollectionFixture<ServiceHostFixture>
    {
    }
}
