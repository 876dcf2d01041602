namespace Configuracoes.WebForms.PopUp
{
    public partial class PopUpCadEnderecoEletronico
    {
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::Utils.Controls.RadioButtonListUtils rbTipo;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::Utils.Controls.TextBoxUtils txtDescricao;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Utils.Controls.RadioButtonListUtils rbPrincipal;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Utils.Controls.RadioButtonListUtils rbSituacao;
        protected global::DevExpress.Web.ASPxButton btnSalvarNovo;
        protected global::DevExpress.Web.ASPxButton btnSalvarFechar;
        protected global::DevExpress.Web.ASPxButton btnFechar;
    }
}
