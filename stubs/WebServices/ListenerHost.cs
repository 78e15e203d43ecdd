// Part of ServiceHost, the loopback host of the replacement web services: the HttpListener that
// runs inside the ASP.NET application domain and hands each request to HttpRuntime.
using System;
using System.Net;
using System.Threading;
using System.Web;

namespace ServiceHost
{
    /// <summary>
    /// Created in the hosted application domain by ApplicationHost.CreateApplicationHost. Listens
    /// on the loopback address only and processes each request through ListenerWorkerRequest.
    /// </summary>
    public class ListenerHost : MarshalByRefObject
    {
        private HttpListener _listener;

        /// <summary>
        /// Keeps the remote reference of the main domain alive for the life of the process.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Records the data file for the services, starts listening on 127.0.0.1:port and returns
        /// the prefix listened on.
        /// </summary>
        public string Start(int port, string dataFile)
        {
            ServiceData.FilePath = dataFile;

            string prefix = string.Format("http://127.0.0.1:{0}/", port);
            _listener = new HttpListener();
            _listener.Prefixes.Add(prefix);
            _listener.Start();

            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
            return prefix;
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context = _listener.GetContext();
                ThreadPool.QueueUserWorkItem(Process, context);
            }
        }

        private static void Process(object state)
        {
            HttpListenerContext context = (HttpListenerContext)state;
            try
            {
                HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context));
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                context.Response.StatusCode = 500;
                context.Response.Close();
            }
        }
    }
}
