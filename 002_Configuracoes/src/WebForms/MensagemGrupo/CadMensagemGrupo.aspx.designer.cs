namespace Configuracoes.WebForms.MensagemGrupo
{
    public partial class CadMensagemGrupo
    {
        protected global::DevExpress.Web.ASPxPageControl pcPainel;

        protected global::System.Web.UI.WebControls.Label lblCodigo;

        protected global::Utils.Controls.TextBoxUtils txtCodigo;

        protected global::System.Web.UI.WebControls.Label lblDescricao;

        protected global::Utils.Controls.TextBoxUtils txtDescricao;

        protected global::System.Web.UI.WebControls.Label lblSituacao;

        protected global::Utils.Controls.RadioButtonListUtils rbSituacao;

        protected global::System.Web.UI.WebControls.Label lblTipo;

        protected global::Utils.Controls.DropDownListUtils ddlTipoDestinatário;

        protected global::System.Web.UI.WebControls.Label lblnome;

        protected global::System.Web.UI.WebControls.TextBox txtNome;

        protected global::DevExpress.Web.ASPxButton btnPesquisar;

        protected global::DevExpress.Web.ASPxButton btnMarcar;

        protected global::DevExpress.Web.ASPxButton btnDesmarcar;

        protected global::DevExpress.Web.ASPxGridView grdConsulta;

        protected global::DevExpress.Web.ASPxButton btnAdicionar;

        protected global::DevExpress.Web.ASPxGridView grdDestinatario;

        protected global::DevExpress.Web.ASPxButton btnRemover;

        protected global::DevExpress.Web.ASPxPopupControl popUp;

        protected global::System.Web.UI.WebControls.Button btnGeraPostBack;

        protected global::DevExpress.Web.ASPxButton btnSalvarNovo;

        protected global::DevExpress.Web.ASPxButton btnSalvarFechar;

        protected global::DevExpress.Web.ASPxButton btnHistorico;

        protected global::DevExpress.Web.ASPxButton btnFechar;
    }
}
