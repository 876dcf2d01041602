namespace Escolar.WebForms.PopUp
{
    public partial class PopUpAuditoriaSelrinorDet
    {
        protected global::DevExpress.Web.ASPxGridView grdDetalhe;

        protected global::DevExpress.Web.ASPxButton btnVoltar;
    }
}
