namespace Configuracoes.WebForms.PopUp
{
    public partial class PopUpVisualizaMensagem
    {
        protected global::DevExpress.Web.ASPxFileManager ASPxFileManager1;
        protected global::DevExpress.Web.ASPxHtmlEditor.ASPxHtmlEditor heMensagem;
        protected global::DevExpress.Web.ASPxButton btnConfirmar;
        protected global::DevExpress.Web.ASPxButton btnLembrar;
    }
}
