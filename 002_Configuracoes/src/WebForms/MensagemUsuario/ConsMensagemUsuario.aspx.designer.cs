namespace Configuracoes.WebForms.MensagemUsuario
{
    public partial class ConsMensagemUsuario
    {
        protected global::DevExpress.Web.ASPxGridView grdConsulta;

        protected global::DevExpress.Web.ASPxPopupControl popUp;

        protected global::System.Web.UI.WebControls.Button btnGeraPostBack;

        protected global::DevExpress.Web.ASPxButton btnVisualizar;

        protected global::DevExpress.Web.ASPxButton btnVoltar;
    }
}
