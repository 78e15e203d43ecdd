// Test fixture: starts ServiceHost.exe (stubs/WebServices) on a free loopback port with the tests'
// own data file, points the program's settings at it and sets the program up as its start does.
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CALBETEC.Mercury.Applications.AppDelivery;
using CALBETEC.Mercury.Common;
using Xunit;

namespace AppDelivery.Tests
{
    /// <summary>
    /// One service host for all tests of the "Services" collection; killed when they are done.
    /// </summary>
    public class ServiceHostFixture : IDisposable
    {
        private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(90);

        private readonly Process _host;
        private readonly StringBuilder _hostErrors = new StringBuilder();

        public ServiceHostFixture() : this("TestData.xml")
        {
        }

        /// <summary>
        /// Starts the host with another data file of the test folder.
        /// </summary>
        protected ServiceHostFixture(string dataFileName)
        {
            string testFolder = Path.GetDirectoryName(new Uri(typeof(ServiceHostFixture).Assembly.CodeBase).LocalPath);
            string hostPath = FindServiceHost(testFolder);
            string dataFile = Path.Combine(testFolder, dataFileName);
            int port = FreePort();

            ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\"", hostPath, port, dataFile));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.WorkingDirectory = Path.GetDirectoryName(hostPath);
            _host = Process.Start(start);
            _host.ErrorDataReceived += (sender, e) => { lock (_hostErrors) { _hostErrors.AppendLine(e.Data); } };
            _host.BeginErrorReadLine();

            try
            {
                string prefix = WaitForListening();
                PointSettingsAt(prefix);

                Common.Log = new Log("AppDelivery.Tests");
                Common.Initialize();
            }
            catch
            {
                // xunit does not dispose a fixture whose constructor failed.
                Dispose();
                throw;
            }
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
                lock (_hostErrors)
                {
                    throw new InvalidOperationException("ServiceHost did not start: " + _hostErrors);
                }
            }
            return prefix;
        }

        /// <summary>
        /// Writes the two service URLs into this test run's .config, which GeneralSystemConfiguration reads.
        /// </summary>
        private static void PointSettingsAt(string prefix)
        {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            SetAppSetting(config, "DeliveryWebServiceURL", prefix + "Delivery.asmx");
            SetAppSetting(config, "AddressVerificationWebServiceURL", prefix + "AddressVerification.asmx");
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");

            Assert.Equal(prefix + "Delivery.asmx", new GeneralSystemConfiguration().DeliveryWebServiceURL);
        }

        private static void SetAppSetting(Configuration config, string key, string value)
        {
            if (config.AppSettings.Settings[key] == null)
                config.AppSettings.Settings.Add(key, value);
            else
                config.AppSettings.Settings[key].Value = value;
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
    /// The tests that talk to the services share one host.
    /// </summary>
    [CollectionDefinition("Services")]
    public class ServicesCollection : ICollectionFixture<ServiceHostFixture>
    {
    }

    /// <summary>
    /// Receives what a worker hands to its AsynchronousCallback, on whatever thread the web call
    /// completes, and lets the test wait for it.
    /// </summary>
    internal sealed class WorkerReply
    {
        private readonly ManualResetEvent _received = new ManualResetEvent(false);

        internal bool Success;
        internal AsynchronousError Error;
        internal object[] Data;

        internal AsynchronousCallback Callback
        {
            get { return Receive; }
        }

        private void Receive(bool success, AsynchronousError error, params object[] data)
        {
            Success = success;
            Error = error;
            Data = data;
            _received.Set();
        }

        /// <summary>
        /// Waits for the worker's callback.
        /// </summary>
        internal WorkerReply Wait()
        {
            Assert.True(_received.WaitOne(TimeSpan.FromSeconds(60)), "The worker did not call back.");
            return this;
        }
    }
}
