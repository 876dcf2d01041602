/*
 * Prepares the ASP.NET application at startup by statically initializing the DevExpress web
 * document viewer and report designer, then wiring the logger service to a callback that routes
 * its exceptions and messages into this class.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using DevExpress.XtraReports.Web;
using DevExpress.XtraReports.Web.ClientControls;

namespace Escolar
{
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            // Application_Start runs once, before the first request is handled.
            ASPxWebDocumentViewer.StaticInitialize();
            ASPxReportDesigner.StaticInitialize();
            // The lambda forwards each exception and message the logger receives to
            // ProcessException on this instance.
            LoggerService.Initialize((ex, message) => ProcessException(ex, message));
        }

        protected void Session_Start(object sender, EventArgs e)
        {
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {
        }

        protected void Application_Error(object sender, EventArgs e)
        {
        }

        protected void Session_End(object sender, EventArgs e)
        {
        }

        protected void Application_End(object sender, EventArgs e)
        {
        }

        private void ProcessException(Exception ex, string message)
        {
        }
    }
}
