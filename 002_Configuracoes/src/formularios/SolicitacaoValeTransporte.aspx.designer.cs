namespace Configuracoes.formularios
{
    public partial class SolicitacaoValeTransporte
    {
        protected global::DevExpress.Web.ASPxComboBox cmbGrupoEmpresas;
        protected global::DevExpress.Web.ASPxComboBox cmbEmpresa;
        protected global::DevExpress.Web.ASPxComboBox cmbTrajetoes;
        protected global::DevExpress.Web.ASPxComboBox cmbLinhaView;
        protected global::DevExpress.Web.ASPxComboBox cmbEstacao;
        protected global::DevExpress.Web.ASPxComboBox cmbVigencia;
        protected global::System.Web.UI.WebControls.HiddenField hfSomentezSelecao;
        protected global::System.Web.UI.WebControls.HiddenField hfAnoVigente;
        protected global::System.Web.UI.WebControls.HiddenField hfDataEmissaoAnterior;
        protected global::System.Web.UI.WebControls.HiddenField hfDataEmissaoAtual;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblEquilibrio;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblGasto;
        protected global::DevExpress.Web.ASPxGridView gvDados;
        protected global::System.Web.UI.WebControls.SqlDataSource sqdsDados;
    }
}
