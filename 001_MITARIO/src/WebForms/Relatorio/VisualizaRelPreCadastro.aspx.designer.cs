namespace Escolar.WebForms.Relatorio
{
    public partial class VisualizaRelPreCadastro
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::DevExpress.XtraReports.Web.ReportToolbar ReportToolbar1;

        protected global::DevExpress.XtraReports.Web.ReportViewer rv;
    }
}
