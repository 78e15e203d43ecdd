// Replacement of the address-verification web service, written from the programs' calls: lets
// /AddressVerification.asmx answer both XML namespaces that the programs' proxies use.
using System;
using System.Web;

namespace ServiceHost.Address
{
    /// <summary>
    /// The console's proxy calls the address service in the namespace
    /// http://calvolor.com/webservices/, the delivery program's proxy in
    /// http://services.example/webservices/. A call to AddressVerification.asmx whose SOAPAction
    /// is in the second namespace is handed to AddressVerificationExample.asmx, the same service
    /// in that namespace.
    /// </summary>
    public class AddressNamespaceModule : IHttpModule
    {
        private const string ExampleNamespace = "http://services.example/webservices/";

        public void Init(HttpApplication application)
        {
            application.BeginRequest += new EventHandler(OnBeginRequest);
        }

        public void Dispose()
        {
        }

        private void OnBeginRequest(object sender, EventArgs e)
        {
            HttpContext context = ((HttpApplication)sender).Context;
            string action = context.Request.Headers["SOAPAction"];
            if (string.Equals(context.Request.FilePath, "/AddressVerification.asmx", StringComparison.OrdinalIgnoreCase)
                && action != null && action.Trim('"').StartsWith(ExampleNamespace, StringComparison.Ordinal))
            {
                context.RewritePath("~/AddressVerificationExample.asmx");
            }
        }
    }
}
