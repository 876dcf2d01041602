namespace Configuracoes.WebForms.EscLocal
{
    public partial class CadEscLocalUsuario
    {
        protected global::System.Web.UI.WebControls.Label Label6;

        protected global::Utils.Controls.DropDownListUtils ddlUsuario;

        protected global::DevExpress.Web.ASPxButton btnAddUsuario;

        protected global::DevExpress.Web.ASPxGridView grdItem;

        protected global::DevExpress.Web.ASPxButton btnExcluir;

        protected global::DevExpress.Web.ASPxPopupControl popUp;

        protected global::DevExpress.Web.ASPxButton btnSalvarFechar;

        protected global::DevExpress.Web.ASPxButton btnHistorico;

        protected global::DevExpress.Web.ASPxButton btnFechar;
    }
}
