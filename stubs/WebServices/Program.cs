// ServiceHost.exe: a small loopback host for the replacement web services of this folder
// (Debian's xsp4 does not start on the Mono in use). Usage: mono ServiceHost.exe <port> <dataFile>
using System;
using System.IO;
using System.Threading;
using System.Web.Hosting;

namespace ServiceHost
{
    /// <summary>
    /// Starts the ASP.NET application of this folder in its own application domain, whose root is
    /// the folder of ServiceHost.exe (the .asmx files and web.config sit beside it), and serves it
    /// on http://127.0.0.1:&lt;port&gt;/ until the process is killed.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: mono ServiceHost.exe <port> <dataFile>");
                return 2;
            }
            string dataFile = Path.GetFullPath(args[1]);
            if (!File.Exists(dataFile))
            {
                Console.Error.WriteLine("data file not found: {0}", dataFile);
                return 2;
            }

            string root = AppDomain.CurrentDomain.BaseDirectory;
            ListenerHost host = (ListenerHost)ApplicationHost.CreateApplicationHost(typeof(ListenerHost), "/", root);
            string prefix = host.Start(port, dataFile);

            Console.WriteLine("listening on {0}", prefix);
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
