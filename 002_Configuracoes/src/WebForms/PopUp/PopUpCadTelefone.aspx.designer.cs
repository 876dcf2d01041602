namespace Configuracoes.WebForms.PopUp
{
    public partial class PopUpCadTelefone
    {
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::Utils.Controls.RadioButtonListUtils rbTipo;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::Utils.Controls.RadioButtonListUtils rbMascara;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::Utils.Controls.TextBoxUtils txtTelefone;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::Utils.Controls.DropDownListUtils ddlEnderecoRel;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender4;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Utils.Controls.RadioButtonListUtils rbSituacao;
        protected global::DevExpress.Web.ASPxButton btnSalvarNovo;
        protected global::DevExpress.Web.ASPxButton btnSalvarFechar;
        protected global::DevExpress.Web.ASPxButton btnFechar;
    }
}
