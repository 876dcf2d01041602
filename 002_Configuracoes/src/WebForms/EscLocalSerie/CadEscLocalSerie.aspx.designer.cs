namespace Configuracoes.WebForms.EscLocalSerie
{
    public partial class CadEscLocalSerie
    {
        protected global::System.Web.UI.WebControls.Label Label6;

        protected global::Utils.Controls.TextBoxUtils txtIdIntegracaoInst;

        protected global::Utils.Controls.TextBoxUtils txtRazaoSocialInst;

        protected global::Utils.Controls.HoverImageButton btnLupa;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::Utils.Controls.DropDownListUtils ddlNivelEnsino;

        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender1;

        protected global::System.Web.UI.WebControls.Label Label8;

        protected global::Utils.Controls.DropDownListUtils ddlModalidadeEnsino;

        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender2;

        protected global::System.Web.UI.WebControls.Label Label10;

        protected global::Utils.Controls.DropDownListUtils ddlSerie;

        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender4;

        protected global::System.Web.UI.WebControls.Label Label12;

        protected global::Utils.Controls.DropDownListUtils ddlTurno;

        protected global::AjaxControlToolkit.ListSearchExtender ddlTurno_ListSearchExtender;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::Utils.Controls.TextBoxUtils txtCodCurso;

        protected global::System.Web.UI.WebControls.Label Label11;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::Utils.Controls.TextBoxUtils txtNomeCurso;

        protected global::System.Web.UI.WebControls.Label Label7;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::Utils.Controls.RadioButtonListUtils rbAtvSab;

        protected global::System.Web.UI.WebControls.Label Label9;

        protected global::Utils.Controls.RadioButtonListUtils rbAtvDom;

        protected global::System.Web.UI.WebControls.Label Label13;

        protected global::Utils.Controls.RadioButtonListUtils rbAtvFer;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::Utils.Controls.RadioButtonListUtils rbSituacao;

        protected global::System.Web.UI.WebControls.HiddenField HiddenIdLocal;

        protected global::Utils.Controls.TextBoxUtils txtIdLocal;

        protected global::DevExpress.Web.ASPxPopupControl popUp;

        protected global::System.Web.UI.WebControls.Button btnGeraPostBack;

        protected global::DevExpress.Web.ASPxButton btnSalvarNovo;

        protected global::DevExpress.Web.ASPxButton btnSalvarFechar;

        protected global::DevExpress.Web.ASPxButton btnHistorico;

        protected global::DevExpress.Web.ASPxButton btnFechar;
    }
}
