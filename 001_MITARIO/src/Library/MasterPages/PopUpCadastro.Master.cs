/*
 * Master page for pop-up edit forms. A content page records the outcome of a save in Salvo, which
 * is kept in session under "registroSalvo". During pre-render the master registers the mask script
 * and turns that outcome into a timed alert inside the literal. It then clears the flag so each
 * outcome is shown once. AlertaTemporizado writes the styled alert div and a startup script that
 * hides it after a delay.
 */
using Escolar.Classes;
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Escolar.Library.MasterPages
{
    public class PopUpCadastro : System.Web.UI.MasterPage
    {
        private const String Modulo = "ES";

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Label lblTituloPagina;
        protected Literal ltrAlertaTemporario;
        protected ContentPlaceHolder ContentCampos;
        protected ContentPlaceHolder ContentToolBar;

        public string Titulo
        {
            get { return lblTituloPagina.Text; }
            set { this.lblTituloPagina.Text = value; }
        }

        public ScriptManager SCRIPTMANAGER
        {
            get { return ScriptManager1; }
            set { this.ScriptManager1 = value; }
        }

        public Literal LiteralControl
        {
            get { return (ltrAlertaTemporario); }
            set { ltrAlertaTemporario = value; }
        }

        /// <summary>
        /// Null means no outcome is pending. Because the value lives in session and not in view
        /// state, one set in a request is shown by the next pre-render of this master in the same
        /// session.
        /// </summary>
        public bool? Salvo
        {
            get
            {
                return ((bool?)this.Session["registroSalvo"]);
            }
            set
            {
                this.Session["registroSalvo"] = value;
            }
        }

        /// <summary>
        /// Same lazy session cache as in the search master: "/" at the server root, otherwise
        /// ApplicationPath plus a trailing slash.
        /// </summary>
        public string Pasta_ROOT
        {
            get
            {
                if (this.Session["PASTA_ROOT"] == null)
                {
                    this.Session.Add("PASTA_ROOT", "/");
                    if (this.Request.ApplicationPath.Length > 1)
                    {
                        this.Session.Add("PASTA_ROOT", this.Request.ApplicationPath + "/");
                    }
                }
                return (Convert.ToString(this.Session["PASTA_ROOT"]));
            }
            set
            {
                this.Session.Add("PASTA_ROOT", "/");
                if (this.Request.ApplicationPath.Length > 1)
                {
                    this.Session.Add("PASTA_ROOT", this.Request.ApplicationPath + "/");
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected override void OnPreRender(EventArgs e)
        {
            //Inseri a class MaskManagement ao Cliente       
            this.Page.ClientScript.RegisterClientScriptInclude(this.Page.GetType(), "MaskManagement", this.Pasta_ROOT + "Library/Javascripts/MaskManagement.js");

            // Runs in pre-render, so a Salvo set by the page's load or event handlers in this same
            // request is already visible here.
            MensagemStatusSalvar();
        }

        private void MensagemStatusSalvar()
        {
            // True shows the yellow success alert and false the dark red error alert. Null empties
            // the literal so an alert text kept from an earlier postback is not rendered again.
            if (this.Salvo != null)
            {
                if (this.Salvo == true)
                {
                    AlertaTemporizado(ltrAlertaTemporario, "Registro Salvo com Sucesso !", 3, true);
                }

                if (this.Salvo == false)
                {
                    AlertaTemporizado(ltrAlertaTemporario, "Ocorreu um Erro na Confirmação !", 3, false);
                }
            }
            else
            {
                this.ltrAlertaTemporario.Text = string.Empty;
            }

            // Resetting after display makes the alert one-shot. Without this, every later
            // pre-render in the session would repeat the message.
            this.Salvo = null;
        }

        /// <summary>
        /// Static, so any page can pass its own literal. The script key is fixed per page type, so
        /// a second call in the same request does not add a second timer.
        /// </summary>
        public static void AlertaTemporizado(Literal literal, string mensagem, int segundos, bool sucesso)
        {
            var sbEstilo = new StringBuilder();
            sbEstilo.Append("font-family: Tahoma; ");
            sbEstilo.Append("font-size: 11px; ");
            sbEstilo.Append("font-weight: bold; ");
            sbEstilo.Append("visibility: visible; ");
            sbEstilo.Append("height: 20px; ");
            sbEstilo.Append("padding-top: 5px; ");
            sbEstilo.Append("padding-right: 10px; ");
            sbEstilo.Append("padding-left: 10px; ");
            sbEstilo.Append("width: 170px; ");

            // Success gets a yellow background with the default text color, while failure gets
            // dark red with white text for contrast.
            if (sucesso)
            {
                sbEstilo.Append("background-color: #FFCC33;");
            }
            else
            {
                sbEstilo.Append("background-color: #990000; ");
                sbEstilo.Append("color: #ffffff; ");
            }

            // Argument {1} is the built style and {0} the message, which becomes the div's
            // content. The fixed id is what the hiding script looks up.
            var textoDivAlerta = string.Format("<div id='divAlertaTemporario' style='{1}'>{0}</div>", mensagem, sbEstilo.ToString());
            literal.Text = textoDivAlerta;

            // The segundos argument is in seconds but setTimeout expects milliseconds, so a value
            // of 3, as passed by MensagemStatusSalvar, becomes 3000.
            var scriptFecharMensagem = "function FecharDivAlerta() { document.getElementById('divAlertaTemporario').style.visibility = 'hidden'; } " + string.Format("window.setTimeout(FecharDivAlerta, {0});", segundos * 1000);
            // The true flag makes ASP.NET wrap the code in script tags. Startup scripts are
            // emitted at the end of the form, after the literal's div already exists.
            literal.Page.ClientScript.RegisterStartupScript(literal.Page.GetType(), "AlertaSalvoSucesso", scriptFecharMensagem, true);
        }
    }
}
