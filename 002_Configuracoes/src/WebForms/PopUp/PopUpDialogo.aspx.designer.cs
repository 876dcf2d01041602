namespace Configuracoes.WebForms.PopUp
{
    public partial class PopUpDialogo
    {
        protected global::System.Web.UI.WebControls.Label lblDialogo;
        protected global::DevExpress.Web.ASPxButton btnConfirmar;
        protected global::DevExpress.Web.ASPxButton btnCancelar;
    }
}
