namespace Configuracoes.WebForms.Cartao
{
    public partial class ConfirmPreCadastro
    {
        protected global::System.Web.UI.WebControls.Label lblCodigoProtocolo;
        protected global::Utils.Controls.TextBoxUtils txtProtocolo;
        protected global::DevExpress.Web.ASPxButton btnExibir;
        protected global::System.Web.UI.WebControls.Panel pnlPreCadastro;
        protected global::System.Web.UI.WebControls.Label lblNome;
        protected global::Utils.Controls.TextBoxUtils txtNome;
        protected global::System.Web.UI.WebControls.Label lblSexo;
        protected global::Utils.Controls.RadioButtonListUtils rbSexo;
        protected global::System.Web.UI.WebControls.Label lblDataNasc;
        protected global::Utils.Controls.TextBoxUtils txtDataNasc;
        protected global::System.Web.UI.WebControls.Label Label18;
        protected global::Utils.Controls.TextBoxUtils txtRGNumero;
        protected global::System.Web.UI.WebControls.Label Label20;
        protected global::Utils.Controls.DropDownListUtils ddlRGOrgao;
        protected global::System.Web.UI.WebControls.Label Label19;
        protected global::Utils.Controls.TextBoxUtils txtRGUF;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::Utils.Controls.TextBoxUtils txtCPF;
        protected global::System.Web.UI.WebControls.Label lblNomeMae;
        protected global::Utils.Controls.TextBoxUtils txtNomeMae;
        protected global::System.Web.UI.WebControls.Label Label10;
        protected global::Utils.Controls.TextBoxUtils txtNomePai;
        protected global::System.Web.UI.WebControls.Label lblMunicipio;
        protected global::Utils.Controls.DropDownListUtils ddlMunicipio;
        protected global::System.Web.UI.WebControls.Label lblLogradouro;
        protected global::Utils.Controls.TextBoxUtils txtLogradouro;
        protected global::System.Web.UI.WebControls.Label lblNumero;
        protected global::Utils.Controls.TextBoxUtils txtNumero;
        protected global::System.Web.UI.WebControls.Label lblBairro;
        protected global::Utils.Controls.TextBoxUtils txtBairro;
        protected global::System.Web.UI.WebControls.Label lblComplemento;
        protected global::Utils.Controls.TextBoxUtils txtComplemento;
        protected global::System.Web.UI.WebControls.Label lblCEP;
        protected global::Utils.Controls.TextBoxUtils txtCEP;
        protected global::System.Web.UI.WebControls.Label lblFone1;
        protected global::Utils.Controls.TextBoxUtils txtFone1;
        protected global::System.Web.UI.WebControls.Label lblFone2;
        protected global::Utils.Controls.TextBoxUtils txtFone2;
        protected global::System.Web.UI.WebControls.Label Label22;
        protected global::Utils.Controls.TextBoxUtils txtEmail;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Utils.Controls.TextBoxUtils txtLocalRet;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Utils.Controls.TextBoxUtils txtCodCartao;
        protected global::System.Web.UI.WebControls.Label lblNome0;
        protected global::Utils.Controls.RadioButtonListUtils rbVia;
        protected global::System.Web.UI.WebControls.Label lblCodUsuario;
        protected global::Utils.Controls.TextBoxUtils txtCodUsuario;
        protected global::DevExpress.Web.ASPxButton btnConfirmar;
        protected global::DevExpress.Web.ASPxButton btnCancelar;
    }
}
