namespace Configuracoes.WebForms.EscTurma
{
    public partial class ConsEscTurma
    {
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Utils.Controls.TextBoxUtils txtIdIntegracaoInst;
        protected global::System.Web.UI.WebControls.TextBox txtRazaoSocialInst;
        protected global::Utils.Controls.HoverImageButton btnLupa;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Utils.Controls.DropDownListUtils ddlNivelEnsino;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender2;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::Utils.Controls.DropDownListUtils ddlSerie;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender3;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.TextBox txtCodTurma;
        protected global::System.Web.UI.WebControls.HiddenField HiddenIdLocal;
        protected global::DevExpress.Web.ASPxButton btnPesquisar;
        protected global::DevExpress.Web.ASPxGridView grdConsulta;
        protected global::DevExpress.Web.ASPxButton btnIncluir;
        protected global::DevExpress.Web.ASPxButton btnAlterar;
        protected global::DevExpress.Web.ASPxButton btnExcluir;
        protected global::DevExpress.Web.ASPxButton btnVisualizar;
        protected global::System.Web.UI.WebControls.Button btnGeraPostBack;
        protected global::DevExpress.Web.ASPxPopupControl popUp;
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl1;
    }
}
