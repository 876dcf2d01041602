namespace Configuracoes.WebForms.EscLocal
{
    public partial class ConsEscLocal
    {
        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.TextBox txtCodigoInt;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.TextBox txtRazaoSocial;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.TextBox txtNomeFantasia;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::Utils.Controls.TextBoxUtils txtCNPJ;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.RadioButtonList rbSit;

        protected global::DevExpress.Web.ASPxButton btnPesquisar;

        protected global::DevExpress.Web.ASPxGridView grdConsulta;

        protected global::DevExpress.Web.ASPxButton btnIncluir;

        protected global::DevExpress.Web.ASPxButton btnAlterar;

        protected global::DevExpress.Web.ASPxButton btnExcluir;

        protected global::DevExpress.Web.ASPxButton btnVisualizar;

        protected global::DevExpress.Web.ASPxButton btnRelUsuario;
    }
}
