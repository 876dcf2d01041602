namespace Configuracoes.WebForms.MensagemAnexo
{
    public partial class CadMensagemAnexo
    {
        protected global::DevExpress.Web.ASPxFileManager ASPxFileManager1;

        protected global::DevExpress.Web.ASPxButton btnVoltar;
    }
}
