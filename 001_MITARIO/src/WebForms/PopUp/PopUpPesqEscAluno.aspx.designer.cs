namespace Escolar.WebForms.PopUp
{
    public partial class PopUpPesqEscAluno
    {
        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.TextBox txtCodigoUsuario;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::Utils.Controls.TextBoxUtils txtCodCartao;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.TextBox txtNomeAluno;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::Utils.Controls.TextBoxUtils txtDataNasc;

        protected global::System.Web.UI.WebControls.CheckBox chkEscola;

        protected global::DevExpress.Web.ASPxButton btnPesquisar;

        protected global::DevExpress.Web.ASPxGridView grdConsulta;

        protected global::DevExpress.Web.ASPxButton btnSelecionar;

        protected global::DevExpress.Web.ASPxButton btnVoltar;
    }
}
