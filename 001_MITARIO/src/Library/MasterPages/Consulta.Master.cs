/*
 * Master page for search screens, laying out filter, grid and toolbar placeholders beneath a menu
 * user control. On load it fills a label with the logged-in user and the teaching institution,
 * both taken from session. Before rendering it registers the MaskManagement script, whose URL is
 * built from the application root cached in session by Pasta_ROOT.
 */
using ControleAcesso.Classes.Menu;
using ControleAcesso.Classes.Usuario;
using Escolar.Classes;
using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Escolar.Library.MasterPages
{
    public class Consulta : System.Web.UI.MasterPage
    {
        private const String Modulo = "ES";

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Escolar.Library.UserControls.UCMenuDevExpress UCMenuDevExpress1;
        protected Label lblTituloPagina;
        protected ContentPlaceHolder ContentFiltros;
        protected ContentPlaceHolder ContentGrid;
        protected ContentPlaceHolder ContentToolBar;
        protected Label lblInfLogin;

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

        public string Pasta_ROOT
        {
            get
            {
                // Computed once per session and reused. HttpSessionState.Add overwrites an
                // existing key, so the second Add replaces the "/" default. For example, an
                // ApplicationPath of "/Escolar" yields "/Escolar/", while a site at the server
                // root, whose ApplicationPath is "/" with length 1, keeps "/".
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
            // Recomputes the root from the current application path, so it rebuilds the same value
            // the getter would cache.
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
            // Both values are read from session at every load, so the label reflects the current
            // login even on postbacks.
            this.lblInfLogin.Text = "Usuário Logado: " + SessionsRep.GetSession(this.Page, Sessoes.NomeUsuario_Logado).ToString() + " - Instituição de Ensino: " + SessionsRep.GetSession(this.Page, Sessoes.NomeLocalEsc_Logado).ToString();
        }

        /// <summary>
        /// Registration is keyed by page type and "MaskManagement", so the script include is
        /// written once per page however many times this runs.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            //Inseri a class MaskManagement ao Cliente       
            this.Page.ClientScript.RegisterClientScriptInclude(this.Page.GetType(), "MaskManagement", this.Pasta_ROOT + "Library/Javascripts/MaskManagement.js");
        }
    }
}
