/*
 * Shows a confirmation message in a popup and reports the answer to a named function on the parent
 * window. On the first request the callback name goes into ViewState and the HTML-encoded message
 * goes into the label. Either button calls FechaPopup with "s" or "n", which builds a startup
 * script that hides the parent popup and calls the callback with an object whose value is that
 * letter.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OracleClient;
using System.Text.RegularExpressions;
using Utils.Classes;

namespace Configuracoes.WebForms.PopUp
{
    public partial class PopUpDialogo : Page
    {
        /// <summary>
        /// Kept in ViewState, so the callback name survives the postback caused by either button.
        /// </summary>
        private String FuncaoRetorno
        {
            get { return (String)Utilitarios.GetViewState(this.ViewState, "FuncaoRetorno", false, null); }
            set { Utilitarios.AddViewState(this.ViewState, "FuncaoRetorno", value); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Library.MasterPages.PopUp)this.Master).Titulo = "Confirmação";

            if (!IsPostBack)
            {
                this.FuncaoRetorno = Utilitarios.GetParametro<string>("CallBack", TypeCode.String);
                this.lblDialogo.Text = HttpUtility.HtmlEncode(Utilitarios.GetParametro<string>("Mensagem", TypeCode.String));
            }
        }

        protected void btnCancelar_Click(object sender, EventArgs e)
        {
            this.FechaPopup("n");
        }

        protected void btnConfirmar_Click(object sender, EventArgs e)
        {
            this.FechaPopup("s");
        }
    
        public void FechaPopup(string resposta)
        {
            string strScript = string.Empty;

            string funcaoRetorno = this.FuncaoRetorno;
            // Only names made solely of letters, digits, underscore, dollar and dot are kept; a
            // null or any other value becomes empty. For example, "Tela.Confirma" passes and
            // "a();b" does not.
            if (funcaoRetorno == null || !Regex.IsMatch(funcaoRetorno, @"^[A-Za-z0-9_$.]+$"))
            {
                funcaoRetorno = string.Empty;
            }

            strScript = @"
            function Retorno() { var retorno = {
                value: '" + resposta + @"'};
            window.parent.popUp.Hide();
            eval('window.parent." + funcaoRetorno + @"(this, retorno);');
            }; 
            Retorno();";
            
            ScriptManager.RegisterStartupScript(this, this.GetType(), "Retorno_" + this.ClientID, strScript, true);
        }
    }
}
