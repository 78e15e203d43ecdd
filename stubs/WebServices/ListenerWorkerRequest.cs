// Part of ServiceHost, the loopback host of the replacement web services: one request of the
// HttpListener as ASP.NET sees it (verb, headers and body in; status, headers and body out).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace ServiceHost
{
    /// <summary>
    /// A SimpleWorkerRequest that reads the verb, the headers and the body of an HttpListener
    /// request, and collects the response in memory until ASP.NET ends the request.
    /// </summary>
    public class ListenerWorkerRequest : SimpleWorkerRequest
    {
        private readonly HttpListenerContext _context;
        private readonly byte[] _body;
        private readonly MemoryStream _output = new MemoryStream();

        public ListenerWorkerRequest(HttpListenerContext context)
            : base(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), null)
        {
            _context = context;
            MemoryStream body = new MemoryStream();
            // The whole body is read here, so IsEntireEntityBodyIsPreloaded can report true and
            // ReadEntityBody can return 0, leaving ASP.NET to take every byte from
            // GetPreloadedEntityBody.
            context.Request.InputStream.CopyTo(body);
            _body = body.ToArray();
        }

        #region Request

        public override string GetHttpVerbName()
        {
            return _context.Request.HttpMethod;
        }

        public override string GetHttpVersion()
        {
            return "HTTP/" + _context.Request.ProtocolVersion;
        }

        public override string GetRawUrl()
        {
            return _context.Request.RawUrl;
        }

        public override string GetLocalAddress()
        {
            return _context.Request.LocalEndPoint.Address.ToString();
        }

        public override int GetLocalPort()
        {
            return _context.Request.LocalEndPoint.Port;
        }

        public override string GetRemoteAddress()
        {
            return _context.Request.RemoteEndPoint.Address.ToString();
        }

        public override int GetRemotePort()
        {
            return _context.Request.RemoteEndPoint.Port;
        }

        public override string GetKnownRequestHeader(int index)
        {
            return _context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return _context.Request.Headers[name];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            List<string[]> headers = new List<string[]>();
            foreach (string name in _context.Request.Headers.AllKeys)
            {
                if (GetKnownRequestHeaderIndex(name) < 0)
                {
                    headers.Add(new string[] { name, _context.Request.Headers[name] });
                }
            }
            return headers.ToArray();
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return _body;
        }

        public override int GetPreloadedEntityBodyLength()
        {
            return _body.Length;
        }

        public override int GetTotalEntityBodyLength()
        {
            return _body.Length;
        }

        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return true;
        }

        public override int ReadEntityBody(byte[] buffer, int size)
        {
            return 0;
        }

        #endregion

        #region Response

        public override bool HeadersSent()
        {
            return false;
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            _context.Response.StatusCode = statusCode;
            _context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            // The listener writes the length and the connection headers itself.
            if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
            {
                _context.Response.ContentType = value;
            }
            else if (!string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(name, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(name, "Connection", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(name, "Keep-Alive", StringComparison.OrdinalIgnoreCase))
            {
                _context.Response.AddHeader(name, value);
            }
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            _output.Write(data, 0, length);
        }

        /// <summary>
        /// Does nothing: the output stays in _output until EndOfRequest sets ContentLength64 from
        /// its length and writes it in one piece.
        /// </summary>
        public override void FlushResponse(bool finalFlush)
        {
        }

        public override void EndOfRequest()
        {
            try
            {
                _context.Response.ContentLength64 = _output.Length;
                _output.WriteTo(_context.Response.OutputStream);
            }
            finally
            {
                // Closing in finally ends the listener's response even when setting the length or
                // writing the body throws.
                _context.Response.Close();
            }
        }

        #endregion
    }
}
