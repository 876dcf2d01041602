/*
 * Shows the pre-registration report in the web report viewer, built from the table that another
 * page stored in Session["RELESCPRECADASTRO_DADOS"]. Without that table the viewer gets no report.
 * The viewer's cache events keep each rendered document in the session under a new GUID key and
 * restore it from there.
 */
using System;
using System.IO;
using DevExpress.XtraReports.Web;
using Escolar.Classes.Relatorio;

namespace Escolar.WebForms.Relatorio
{
    //Formulário de Cadastro do Relatório em Formato HTML
    public partial class VisualizaRelPreCadastro : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {            
            if (Session["RELESCPRECADASTRO_DADOS"] != null)
            {
                RelEscPreCadastro rep = new RelEscPreCadastro((Escolar.Classes.EscPreCadastro.DsESCPRECADASTRO.ESCPRECADASTRO_RELDataTable)Session["RELESCPRECADASTRO_DADOS"]);
                rv.Report = rep;
            }
        }
        protected void rv_CacheReportDocument(object sender, CacheReportDocumentEventArgs e)
        {
            // A fresh GUID per document means two cached documents never share a session key.
            e.Key = Guid.NewGuid().ToString();
            Page.Session[e.Key] = e.SaveDocumentToMemoryStream();
        }
        protected void rv_RestoreReportDocumentFromCache(object sender, RestoreReportDocumentFromCacheEventArgs e)
        {
            Stream stream = Page.Session[e.Key] as Stream;
            // An unknown key, or a value that is not a Stream, leaves the document unrestored.
            if (stream != null)
                e.RestoreDocumentFromStream(stream);
        }
    }
}
