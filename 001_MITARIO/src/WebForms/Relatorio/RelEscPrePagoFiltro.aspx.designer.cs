namespace Escolar.WebForms.Relatorio
{
    public partial class RelEscPrePagoFiltro
    {
        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label lblAnoLetivo;

        protected global::Utils.Controls.TextBoxUtils txtAnoLetivo;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::Utils.Controls.TextBoxUtils txtMesLetivo;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::Utils.Controls.TextBoxUtils txtDiaIni;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::Utils.Controls.TextBoxUtils txtDiaFin;

        protected global::DevExpress.Web.ASPxPopupControl popUp;

        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl1;

        protected global::DevExpress.Web.ASPxButton btnGerar;
    }
}
