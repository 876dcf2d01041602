namespace Configuracoes.WebForms.EscNivel
{
    public partial class CadEscNivel
    {
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::Utils.Controls.TextBoxUtils txtCodigo;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Utils.Controls.TextBoxUtils txtDescricao;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Utils.Controls.RadioButtonListUtils rbSituacao;
        protected global::DevExpress.Web.ASPxPopupControl popUp;
        protected global::DevExpress.Web.ASPxButton btnSalvarNovo;
        protected global::DevExpress.Web.ASPxButton btnSalvarFechar;
        protected global::DevExpress.Web.ASPxButton btnHistorico;
        protected global::DevExpress.Web.ASPxButton btnFechar;
    }
}
