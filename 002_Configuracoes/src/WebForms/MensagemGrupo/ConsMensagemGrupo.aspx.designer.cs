namespace Configuracoes.WebForms.MensagemGrupo
{
    public partial class ConsMensagemGrupo
    {
        protected global::System.Web.UI.WebControls.TextBox txtCodigo;

        protected global::Utils.Controls.TextBoxUtils txtDescricao;

        protected global::System.Web.UI.WebControls.RadioButtonList rbSituacao;

        protected global::DevExpress.Web.ASPxButton btnPesquisar;

        protected global::DevExpress.Web.ASPxGridView grdConsulta;

        protected global::DevExpress.Web.ASPxButton btnIncluir;

        protected global::DevExpress.Web.ASPxButton btnAlterar;

        protected global::DevExpress.Web.ASPxButton btnExcluir;

        protected global::DevExpress.Web.ASPxButton btnVisualizar;
    }
}
