namespace Configuracoes.WebForms.PopUp
{
    public partial class PopUpPesqEscLocal
    {
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.TextBox txtCodigoInt;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtRazaoSocial;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.TextBox txtNomeFantasia;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::Utils.Controls.TextBoxUtils txtCNPJ;
        protected global::DevExpress.Web.ASPxButton btnPesquisar;
        protected global::DevExpress.Web.ASPxGridView grdConsulta;
        protected global::DevExpress.Web.ASPxButton btnSelecionar;
        protected global::DevExpress.Web.ASPxButton btnVoltar;
    }
}
