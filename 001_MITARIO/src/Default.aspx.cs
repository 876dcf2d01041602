/*
 * Serves the home page for a logged-in user. On the first request it sets a default module
 * acronym, then does one of these: sends users without an authentication cookie to login, sends
 * users flagged for a password change to the password page, opens a modal popup for updating
 * school data, or shows an alert from the query string. After that it checks the user's inbox.
 * Messages are fetched once and kept in session through mensagemUsuario; VerificarMensagem shows
 * the inbox button when rows exist and opens the first message flagged EXIBIRPOPUP = 1. A client
 * function registered in OnPreRender clicks the hidden btnGeraPostBack, whose handler runs the
 * message check again on the server.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Utils.Classes;
using Configuracoes.Classes.Mensagem;
using Escolar.Classes;
using Lib;

namespace Escolar
{
    public class _Default : ConsultaBase
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ImageButton btnMensagem;
        protected Escolar.Library.UserControls.UCMenuDevExpress UCMenuDevExpress1;
        protected Label lblNomeLocal;
        protected Label lblAnoLetivo;
        protected Label lblNomeUsuario;
        protected ImageButton btnSimpleway;
        protected DevExpress.Web.ASPxPopupControl popUp;
        protected DevExpress.Web.PopupControlContentControl PopupControlContentControl1;
        protected Button btnGeraPostBack;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request runs the routing and the message check; postbacks go straight
            // to the header labels below.
            if (!IsPostBack)
            {
                // The module acronym is set to "ES" only when the session holds none, so a value
                // stored elsewhere is kept.
                if (SessionsRep.GetSession(this.Page, Sessoes.Sigla_Modulo) == null)
                    SessionsRep.AddSession(this.Page, Sessoes.Sigla_Modulo, "ES");

                // The branches exclude each other, and the first one that matches wins. A pending
                // password change therefore takes precedence over the data-update popup and the
                // query string alert. Response.Redirect with one argument ends the request, so
                // nothing after it runs on that path.
                if (!Seguranca.ObterCookieAutenticacao(this.Page))
                    Response.Redirect("~/Login/Login.aspx");
                else if (SessionsRep.GetSession(this.Page, Sessoes.AlteraSenha_Login).ToString() == "S")
                    Response.Redirect("~/WebForms/Senha/ManutencaoSenha.aspx");
                else if (SessionsRep.GetSession(this.Page, Sessoes.AlteraDadosEscLocal_Login).ToString() == "S")
                    PopUpModalDX.CriarPopupModal(popUp, 500, 765, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Atualização de Dados Cadastrais",
                        Utilitarios.Redirecionar("/WebForms/EscLocal/AtualizaEscLocal.aspx", AcoesPagina.Alterar, (Hashtable)null));
                else if (this.Request.QueryString["msg"] != null)
                    Utilitarios.Alerta(this.Page, this.Request.QueryString["msg"]);

                VerificarMensagem(IdUsuarioLogado, SiglaModulo);
            }

            #region [Menu]

            // The header labels are refilled from session on every request, postbacks included.
            this.lblNomeLocal.Text = "Instituição de Ensino: " + SessionsRep.GetSession(this.Page, Sessoes.NomeLocalEsc_Logado).ToString();
            this.lblNomeUsuario.Text  = "Usuário Logado: " + SessionsRep.GetSession(this.Page, Sessoes.NomeUsuario_Logado).ToString();
            this.lblAnoLetivo.Text = "Ano Letivo: " + SessionsRep.GetSession(this.Page, Sessoes.AnoLetivoVigente).ToString();
            
            ControleAcesso.Classes.Menu.DsMENU.CarregaMenuDataTable menu = new ControleAcesso.Classes.Menu.DsMENU.CarregaMenuDataTable();
            ControleAcesso.Classes.Menu.DsMENU.CarregaMenuDataTable menuEsc = (ControleAcesso.Classes.Menu.DsMENU.CarregaMenuDataTable)SessionsRep.GetSession(this.Page, Sessoes.Menu);

            #endregion
        }
        
        protected override void OnPreRender(EventArgs e)
        {
            // Builds a script that defines CallBackAtualizaForm, which clicks the hidden postback
            // button by its rendered ClientID. Any client code calling that function makes the
            // server rerun VerificarMensagem.
            StringBuilder callBackString = new StringBuilder();
            callBackString.Append("<script language='javascript'>" +
                "function CallBackAtualizaForm(sender) {");
            callBackString.Append("document.getElementById('" + this.btnGeraPostBack.ClientID + "').click();");
            callBackString.Append("};");
            callBackString.Append("</script>");

            // Registered under the key "CallBack" for this page type; the final false means the
            // string already carries its own script tags.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "CallBack", callBackString.ToString(), false);

            base.OnPreRender(e);
        }

        private void VerificarMensagem(decimal idUsuarioLogado, String siglaModulo)
        {
            try
            {
                MENSAGEM mensagem = new MENSAGEM();

                // The database is queried only when the session has no cached table. Later calls,
                // including those from btnGeraPostBack, reuse the stored rows.
                if (mensagemUsuario == null)
                {
                    mensagemUsuario = mensagem.GetMensagemDestUsuario(idUsuarioLogado, siglaModulo);
                }

                if (mensagemUsuario != null && mensagemUsuario.Rows.Count > 0)
                {
                    btnMensagem.Visible = true;

                    // Only the first row with EXIBIRPOPUP = 1 opens a popup; any other flagged
                    // rows stay in the inbox.
                    if (mensagemUsuario.Select("EXIBIRPOPUP = 1").Length > 0)
                    {
                        ChamaPopupMensagem(mensagemUsuario.Select("EXIBIRPOPUP = 1")[0]["IDMENSAGEM"].ToString());
                    }
                }
                else
                {
                    btnMensagem.Visible = false;
                }                
            }
            catch (Exception ex)
            {
                // Errors become a client alert anchored on btnMensagem instead of being
                // propagated, so the page still renders.
                Utils.Classes.Utilitarios.Alerta(btnMensagem, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Session-backed cache of the user's messages. The getter casts whatever is stored under
        /// Mensagem_Usuario, and null means not loaded yet.
        /// </summary>
        private DsMENSAGEM.MENSAGEMDataTable mensagemUsuario
        {
            get
            {
                return (DsMENSAGEM.MENSAGEMDataTable)SessionsRep.GetSession(this.Page, Sessoes.Mensagem_Usuario);
            }

            set
            {
                SessionsRep.AddSession(this.Page, Sessoes.Mensagem_Usuario, value);
            }
        }

        protected void btnMensagem_Click(object sender, ImageClickEventArgs e)
        {
            PopUpModalDX.CriarPopupModal(popUp, 650, 850, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Caixa de Entrada",
                Utilitarios.Redirecionar("/WebForms/MensagemUsuario/ConsMensagemUsuario.aspx", AcoesPagina.Consultar, (Hashtable)null));
        }

        private void ChamaPopupMensagem(string idMensagem)
        {
            try
            {
                PopUpModalDX.CriarPopupModal(popUp, 600, 800, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Visualizar Mensagem",
                Utilitarios.Redirecionar("/WebForms/PopUp/PopUpVisualizaMensagem.aspx", AcoesPagina.Consultar, "idMensagem", idMensagem));
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(btnMensagem, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        protected void btnGeraPostBack_Click(object sender, EventArgs e)
        {
            VerificarMensagem(IdUsuarioLogado, SiglaModulo);
        }
    }
}
