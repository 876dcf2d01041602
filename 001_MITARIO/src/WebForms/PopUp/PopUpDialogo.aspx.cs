/*
 * Confirmation popup that shows a message and returns the user's answer to a function on the
 * parent window. The callback name read on first load is kept in view state so it survives the
 * button postback. Both buttons go through FechaPopup, which hides the popup and calls that
 * function with "s" or "n".
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DevExpress.Web;
using System.Text.RegularExpressions;
using Utils.Classes;

namespace Escolar.WebForms.PopUp
{
    public partial class PopUpDialogo : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            ((Escolar.Library.MasterPages.PopUp)Master).Titulo = "Confirmação";

            // On the button postback, FuncaoRetorno comes back from view state instead of the
            // request parameters.
            if (!IsPostBack)
            {
                FuncaoRetorno = Utilitarios.GetParametro<string>("CallBack", TypeCode.String);

                // HTML-encoding makes the message show as literal text.
                lblDialogo.Text = HttpUtility.HtmlEncode(Utilitarios.GetParametro<string>("Mensagem", TypeCode.String));
            }
        }

        private string FuncaoRetorno
        {
            get { return (string)Utilitarios.GetViewState(this.ViewState, "FuncaoRetorno", false); }
            set { Utilitarios.AddViewState(this.ViewState, "FuncaoRetorno", value); }
        }

        protected void btnCancelar_Click(object sender, EventArgs e)
        {
            FechaPopup("n");
        }

        protected void btnConfirmar_Click(object sender, EventArgs e)
        {
            FechaPopup("s");
        }

        public void FechaPopup(string resposta)
        {
            string script = string.Empty;

            // The callback name is kept only if it consists of letters, digits, _, $ and dots, as
            // in "tela.Confirma". Otherwise an empty string goes into the script.
            string funcao = Regex.IsMatch(FuncaoRetorno ?? string.Empty, @"^[A-Za-z0-9_$.]*$") ? FuncaoRetorno : string.Empty;

            script = @"
            function Retorno() { var retorno = {
                value: '" + resposta + @"'};
            window.parent.popUp.Hide();
            eval('window.parent." + funcao + @"(this, retorno);');
            }; 
            Retorno();";

            //Executa o Script
            ScriptManager.RegisterStartupScript(this, this.GetType(), "Retorno_" + ClientID, script, true);
        }
    }
}
