// Opens a page in the page's DevExpress popup on this response.
using System.Web.UI.WebControls;
using DevExpress.Web;

namespace Lib
{
    public static class PopUpModalDX
    {
        /// <summary>
        /// Height and width are in pixels.
        /// </summary>
        public static void CriarPopupModal(ASPxPopupControl popUp, int altura, int largura, bool modal, bool botaoFechar,
            PopupVerticalAlign alinhamento, string titulo, string url)
        {
            popUp.Height = Unit.Pixel(altura);
            popUp.Width = Unit.Pixel(largura);
            popUp.Modal = modal;
            popUp.ShowCloseButton = botaoFechar;
            popUp.PopupVerticalAlign = alinhamento;
            // Only the vertical alignment is a parameter; horizontally the popup is always centred
            // in the window.
            popUp.PopupHorizontalAlign = PopupHorizontalAlign.WindowCenter;
            popUp.HeaderText = titulo;
            popUp.ContentUrl = url;
            // Makes the popup open as soon as this response is rendered, with no client call
            // needed.
            popUp.ShowOnPageLoad = true;
        }
    }
}
