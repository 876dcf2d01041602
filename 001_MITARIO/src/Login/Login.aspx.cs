/*
 * Login page that authenticates a user and fills the session with user, company, menu and school
 * data. It then either redirects or asks the user to pick a school. A first visit signs out,
 * clears the session and restores a remembered login from the __login cookie. btnLogar_Click calls
 * Logar, which runs the checks and fills the session; on success it saves the login cookie and the
 * authentication cookie. A user whose login already set a school is redirected. Otherwise a popup
 * lists schools and calls the CallBackEscLocal script registered in OnPreRender, which fills
 * hidden fields and clicks btnGeraPostBack; that handler stores the chosen school and redirects.
 */
using ControleAcesso.Classes.Menu;
using ControleAcesso.Classes.Usuario;
using DevExpress.Web;
using Escolar.Classes;
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utilitarios = Utils.Classes.Utilitarios;
using AcoesPagina = Utils.Classes.AcoesPagina;

namespace Escolar.Login
{
    public class Login : Utils.Classes.Base
    {
        /// <summary>
        /// Name of the cookie that remembers the last successful login for seven days.
        /// </summary>
        private const string LOGIN = "__login";

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.LinkButton lbManualOperacional;
        protected System.Web.UI.WebControls.Label lblLogin;
        protected System.Web.UI.WebControls.TextBox txtUsuario;
        protected System.Web.UI.WebControls.Label lblUsuario;
        protected System.Web.UI.WebControls.Label lblSenha;
        protected System.Web.UI.WebControls.TextBox txtSenha;
        protected System.Web.UI.WebControls.ImageButton btnLogar;
        protected System.Web.UI.WebControls.ImageButton LimparCookieLogin;
        protected System.Web.UI.WebControls.ImageButton RecuperarSenha;
        protected System.Web.UI.WebControls.HiddenField HiddenIdLocal;
        protected System.Web.UI.WebControls.HiddenField HiddenRazaoSocial;
        protected System.Web.UI.WebControls.HiddenField HiddenAnoLetivo;
        protected DevExpress.Web.ASPxPopupControl popUp;
        protected DevExpress.Web.PopupControlContentControl PopupControlContentControl1;
        protected System.Web.UI.WebControls.ImageButton ImageButton3;
        protected System.Web.UI.WebControls.Button btnGeraPostBack;

        /// <summary>
        /// When a remembered login is shown, the textbox is hidden and the label holds the value,
        /// so the login is read from whichever control is visible.
        /// </summary>
        public string LoginAtual
        {
            get
            {
                string valor = string.Empty;
                if (txtUsuario.Visible)
                {
                    valor = txtUsuario.Text;
                }
                else
                {
                    valor = lblUsuario.Text;
                }
                return valor;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //Caso não seja o Postback, chama os métodos.
            if (!IsPostBack)
            {
                // Only on the first request: resets the session and authentication, then shows
                // either the remembered login or an empty textbox.
                EstadoInicial();
                ConfigurarCookie(Request.Cookies[LOGIN]);
            }
            //Adiciona a ação do botão enter.
            Utilitarios.AddEnterActionTextBox(txtSenha, btnLogar);

            //Caso o login esteja preenchido, coloca o cursos no campo senha
            if (txtUsuario.Text != String.Empty)
            {
                // Runs on every request and overrides the focus set in ConfigurarCamposLogin.
                // ConfigurarCamposLogin also copies a remembered login into txtUsuario, so this
                // branch applies in that case too.
                txtSenha.Focus();
            }
            else
            {
                txtUsuario.Focus();
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Defines the client callback that the school popup calls by name
            // (CallBack=CallBackEscLocal). It copies e.text, e.value and e.anoletivo into the
            // hidden fields, then clicks the hidden button to post back to btnGeraPostBack_Click.
            var script = new StringBuilder();
            script.Append("<script language='javascript'>function CallBackEscLocal(sender, e) {");
            script.Append("if (e != null)");
            script.Append("{");
            // ClientID gives the rendered id that the script must look up.
            script.Append("document.getElementById('" + this.HiddenRazaoSocial.ClientID + "').value  = e.text;");
            script.Append("document.getElementById('" + this.HiddenIdLocal.ClientID + "').value  = e.value;");
            script.Append("document.getElementById('" + this.HiddenAnoLetivo.ClientID + "').value  = e.anoletivo;");
            script.Append("document.getElementById('" + this.btnGeraPostBack.ClientID + "').click();}};");
            script.Append("</script>");
            // Registered on every render, postbacks included, so the function exists when the
            // popup opened after login calls it.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "CallBack", script.ToString(), false);

            base.OnPreRender(e);
        }

        protected void LimparCookieLogin_Click(object sender, ImageClickEventArgs e)
        {
            // Forgets the remembered login: clears the session, expires the cookie and brings back
            // the editable textbox.
            EstadoInicial();
            ConfigurarCookie(null);
        }

        protected void RecuperarSenha_Click(object sender, ImageClickEventArgs e)
        {
            Lib.PopUpModalDX.CriarPopupModal(popUp, 170, 600, true, true, PopupVerticalAlign.WindowCenter, "Recuperação de Senha", Utilitarios.Redirecionar("/WebForms/Senha/RecuperacaoSenha.aspx", AcoesPagina.Consultar, null));
        }
        protected void btnLogar_Click(object sender, ImageClickEventArgs e)
        {
            // Logar returns 1 only when every check passed and the session has been filled. When
            // it returns 0, it has already shown the alert.
            if (Logar() > 0)
            {
                SessionsRep.AddSession(Page, Sessoes.DataHora_Logon, DateTime.Now);

                HttpCookie cookieLogin = null;
                if (Request.Cookies[LOGIN] != null)
                {
                    cookieLogin = Request.Cookies[LOGIN];
                }
                else
                {
                    cookieLogin = new HttpCookie(LOGIN);
                }
                // Stores the login just used, whether typed or taken from the label, and pushes
                // the cookie's expiry to seven days from now on each success.
                cookieLogin.Value = LoginAtual;
                cookieLogin.Expires = DateTime.Now.AddDays(7);

                Response.Cookies.Add(cookieLogin);
                // Forms authentication return URL: the ReturnUrl query value when present,
                // otherwise the configured default page.
                string url = FormsAuthentication.GetRedirectUrl(txtUsuario.Text, false);
                // Packs the user id, name, password-change flag, company and logon time into the
                // authentication cookie's data. It needs the session values set by Logar and the
                // logon time stored above.
                Utils.Classes.Seguranca.CriarCookieAutenticacao(this.Page, SessionsRep.GetSession(this.Page, Sessoes.LoginUsuario_Logado).ToString(), 80, "idModulo=ControleAcesso&idUsuario=" + base.IdUsuarioLogado.ToString() + "&NomeCompleto=" + base.NomeUsuarioLogado + "&AlteraSenha=" + SessionsRep.GetSession(this.Page, Sessoes.AlteraSenha_Login).ToString() + "&idEmpresa=" + base.IdEmpresaLogada.ToString() + "&nomeEmpresa=" + base.NomeEmpresaLogada + "&dataHoraLogon=" + SessionsRep.GetSession(this.Page, Sessoes.DataHora_Logon).ToString());

                // Caso o local escolar esteja preenchido, significa que o usuario continua para acessar a empresa.
                if (SessionsRep.GetSession(this.Page, Sessoes.IdLocalEsc_Logado) != null)
                {
                    // TipoAcesso 2 marks a login whose school came from the user's own record;
                    // btnGeraPostBack_Click ignores later school picks in this case.
                    Session["TipoAcesso"] = "2";
                    // Passing false to Redirect lets the request finish instead of aborting the
                    // thread.
                    Response.Redirect(url, false);
                }
                else
                {
                    // No school in the session, so the login is marked as awaiting a choice and
                    // the school picker opens; the picker calls back into CallBackEscLocal.
                    Session["TipoAcesso"] = "1";
                    Lib.PopUpModalDX.CriarPopupModal(popUp, 500, 950, true, true, PopupVerticalAlign.WindowCenter, "Selecione a instituição de ensino que deseja se logar", "../WebForms/PopUp/PopUpPesqEscLocal.aspx?CallBack=CallBackEscLocal");
                }
            }
        }

        /// <summary>
        /// A cookie fills the read-only label. Without one, any existing browser cookie is expired
        /// and the empty textbox is shown.
        /// </summary>
        private void ConfigurarCookie(HttpCookie cookie)
        {
            if (cookie != null)
            {
                this.ConfigurarCamposLogin(true, cookie.Value);
            }
            else
            {
                if (Request.Cookies[LOGIN] != null)
                {
                    // A cookie is removed by sending one with the same name and a past expiry,
                    // here one day before now.
                    HttpCookie deleteCookie = new HttpCookie(LOGIN);
                    deleteCookie.Expires = DateTime.Now.AddDays(-1);

                    Response.Cookies.Add(deleteCookie);
                }

                this.ConfigurarCamposLogin(false, string.Empty);
            }
        }

        /// <summary>
        /// Exactly one of the label and the textbox is visible. Both get the value, so LoginAtual
        /// and the focus check in Page_Load see it.
        /// </summary>
        private void ConfigurarCamposLogin(bool lblLoginVisivel, string valueLogin)
        {
            lblUsuario.Text = valueLogin;
            lblUsuario.Visible = lblLoginVisivel;

            txtUsuario.Text = valueLogin;
            txtUsuario.Visible = !lblLoginVisivel;

            if (!lblLoginVisivel)
                txtUsuario.Focus();
            else
                txtSenha.Focus();
        }
        /// <summary>
        /// Checks run in order: credentials match, the user is active, the user is linked to a
        /// company, then (unless TIPOACESSO is 1) a linked, active school, and finally at least one
        /// menu item. Each failure shows its own alert on txtUsuario and returns 0. Any exception
        /// also becomes an alert and returns 0.
        /// </summary>
        private int Logar()
        {
            string sSenha = txtSenha.Text;

            try
            {
                DsUSUARIO.USUARIODataTable dtUsuario = new DsUSUARIO.USUARIODataTable();
                USUARIO usuario = new USUARIO();

                dtUsuario = usuario.AutenticarUsuario(LoginAtual, sSenha);
                if (dtUsuario.Rows.Count > 0)
                {
                    if (dtUsuario[0].SITUACAO == 1)
                    {
                        DsUSUARIO.USUARIOEMPRESADataTable dtUsuarioEmpresa = new DsUSUARIO.USUARIOEMPRESADataTable();
                        // Only the first company row is used for the session and the menu.
                        dtUsuarioEmpresa = usuario.GetEmpresaByUsuario(dtUsuario[0].IDUSUARIO);
                        if (dtUsuarioEmpresa.Rows.Count > 0)
                        {
                            //Buscar informações Escolar Usuário
                            Configuracoes.Classes.EscLocalUsuario.ESCLOCALUSUARIO ensino = new Configuracoes.Classes.EscLocalUsuario.ESCLOCALUSUARIO();
                            Configuracoes.Classes.EscLocalUsuario.DsESCLOCALUSUARIO.ESCLOCALUSUARIO_CONSULTADataTable dtensino = new Configuracoes.Classes.EscLocalUsuario.DsESCLOCALUSUARIO.ESCLOCALUSUARIO_CONSULTADataTable();
                            // Both school checks below short-circuit when TIPOACESSO is 1, so such
                            // a user needs no school row. For other users, the first check
                            // guarantees a row before dtensino[0] is read, and only that first
                            // school's SITUACAO counts.
                            dtensino = ensino.GetEscLocalUsuario(null, dtUsuario[0].IDUSUARIO.ToString(), null);

                            //Verificar se o usuário esta relacionado a uma escola, caso não, o acesso  não é liberado.
                            if (dtUsuario[0].TIPOACESSO == 1 || dtensino.Rows.Count > 0)
                            {
                                //Só permitir acesso ao Usuário Local Esc Ativo
                                if (dtUsuario[0].TIPOACESSO == 1 || dtensino[0].SITUACAO == 1)
                                {
                                    DsMENU.CarregaMenuDataTable dtMenu = new DsMENU.CarregaMenuDataTable();
                                    // The menu is loaded before anything is stored, so a user with
                                    // no menu items is refused with the session untouched.
                                    dtMenu = usuario.GetItemAcessoByUsuario(dtUsuario[0].IDUSUARIO, dtUsuarioEmpresa[0].IDEMPRESA.ToString(), null);
                                    if (dtMenu.Rows.Count > 0)
                                    {
                                        SessionsRep.AddSession(this.Page, Sessoes.IdUsuario_Logado, Convert.ToInt32(dtUsuario[0].IDUSUARIO));
                                        SessionsRep.AddSession(this.Page, Sessoes.NomeUsuario_Logado, dtUsuario[0].NOMECOMPLETO);
                                        SessionsRep.AddSession(this.Page, Sessoes.LoginUsuario_Logado, dtUsuario[0].LOGIN);
                                        SessionsRep.AddSession(this.Page, Sessoes.IdEmpresa_Logado, Convert.ToInt32(dtUsuarioEmpresa[0].IDEMPRESA));
                                        SessionsRep.AddSession(this.Page, Sessoes.NomeEmpresa_Logado, dtUsuarioEmpresa[0].APELIDO);
                                        // Company group data goes under a plain session key,
                                        // alongside the SessionsRep entries.
                                        Session["Usuario"] = new ControleAcesso.Classes.Usuarios.UsuarioAutenticaoCookie { IDEMPRESA = dtUsuarioEmpresa[0].IDEMPRESA.ToString(), IDGRUPOEMPRESA = dtUsuarioEmpresa[0]["IDGRUPOEMPRESA"].ToString(), NOMEGRUPOEMPRESA = dtUsuarioEmpresa[0]["NOMEGRUPOEMPRESA"].ToString() };

                                        // The menu user control reuses this table and queries the
                                        // database only when this entry is empty.
                                        SessionsRep.AddSession(this.Page, Sessoes.Menu, dtMenu);

                                        //Caso o usuario seja um usuario padrão, alterar senha no próximo acesso verdade,)
                                        if (dtUsuario[0].ALTSENHAPRXLOGIN == 1)
                                        {
                                            // This S or N flag is later written into the
                                            // authentication cookie data.
                                            SessionsRep.AddSession(this.Page, Sessoes.AlteraSenha_Login, "S");
                                        }
                                        else
                                            SessionsRep.AddSession(this.Page, Sessoes.AlteraSenha_Login, "N");

                                        // Only TIPOACESSO 2 stores the school here; a stored
                                        // school is what btnLogar_Click checks to redirect
                                        // directly instead of opening the school picker.
                                        if (dtUsuario[0].TIPOACESSO == 2)
                                        {
                                            SessionsRep.AddSession(this.Page, Sessoes.IdLocalEsc_Logado, Convert.ToInt32(dtensino[0].IDLOCAL));
                                            SessionsRep.AddSession(this.Page, Sessoes.NomeLocalEsc_Logado, dtensino[0].RAZAOSOCIAL);
                                            SessionsRep.AddSession(this.Page, Sessoes.AnoLetivoVigente, Convert.ToInt32(dtensino[0].ANOLETIVOVIGENTE));

                                            //Caso as Informações da Escola do Usuário devam ser atualizadas no próximo acesso
                                            if (dtensino[0].ATTDADOSPRXLOGIN == 1)
                                            {
                                                SessionsRep.AddSession(this.Page, Sessoes.AlteraDadosEscLocal_Login, "S");
                                            }
                                            else
                                                SessionsRep.AddSession(this.Page, Sessoes.AlteraDadosEscLocal_Login, "N");
                                        }

                                        return 1;
                                    }
                                    else
                                    {
                                        Utilitarios.Alerta(txtUsuario, "O Usuário ainda não possui Permissão de acesso ao Sistema! Procure o Suporte do Sistema.");
                                        return 0;
                                    }
                                }
                                else
                                {
                                    Utilitarios.Alerta(txtUsuario, "O cadastro do Usuário esta Inativo na Instituição de Ensino! Procure o Suporte do Sistema.");
                                    return 0;
                                }
                            }
                            else
                            {
                                Utilitarios.Alerta(txtUsuario, "O Usuário não está relacionado a uma Instituição de Ensino! Procure o Suporte do Sistema.");
                                return 0;
                            }
                        }
                        else
                        {
                            Utilitarios.Alerta(txtUsuario, "O usuário não está relacionado a uma Empresa! Procure o Suporte do Sistema.");
                            return 0;
                        }
                    }
                    else
                    {
                        Utilitarios.Alerta(txtUsuario, "O cadastro do Usuário está Inativo!");
                        return 0;
                    }
                }
                else
                {
                    Utilitarios.Alerta(txtUsuario, "Senha inválida ou Usuário inexistente!");
                    return 0;
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtUsuario, Utilitarios.MensagemErro(ex));
                return 0;
            }
        }

        private void EstadoInicial()
        {
            // Signing out and clearing the session drop any earlier login, so a visit to this page
            // starts unauthenticated.
            FormsAuthentication.SignOut();
            Session.Clear();

            lblSenha.Visible = true;
            txtSenha.Visible = true;
        }

        protected void btnGeraPostBack_Click(object sender, EventArgs e)
        {
            // Só o usuário logado sem instituição própria (TipoAcesso "1", posto em btnLogar_Click) escolhe a instituição aqui.
            if (this.HiddenIdLocal.Value != String.Empty && Convert.ToString(Session["TipoAcesso"]) == "1")
            {
                // These values come from the popup callback through the hidden fields.
                // Convert.ToInt32 throws on a non-numeric id or year.
                SessionsRep.AddSession(this.Page, Sessoes.IdLocalEsc_Logado, Convert.ToInt32(this.HiddenIdLocal.Value));
                SessionsRep.AddSession(this.Page, Sessoes.NomeLocalEsc_Logado, this.HiddenRazaoSocial.Value);
                SessionsRep.AddSession(this.Page, Sessoes.AlteraDadosEscLocal_Login, "N");
                SessionsRep.AddSession(this.Page, Sessoes.AnoLetivoVigente, Convert.ToInt32(this.HiddenAnoLetivo.Value));

                // Relative to the Login folder, this goes to the application's Default.aspx.
                Response.Redirect("../Default.aspx", false);
            }
        }



        /// <summary>
        /// Streams a file from the application base directory as an attachment. FileInfo.Length
        /// throws if the file is missing, and any failure is rethrown as a plain Exception that
        /// carries only the message.
        /// </summary>
        private void DownloadArquivo(string arquivo)
        {
            try
            {
                var fileInfo = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + arquivo);
                Response.Clear();
                Response.AddHeader("Content-Disposition", "attachment; filename=" + fileInfo.Name);
                Response.AddHeader("Content-Length", fileInfo.Length.ToString());
                Response.ContentType = "application/octet-stream";
                Response.WriteFile(fileInfo.FullName);
                // Response.End stops further page processing once the file is written.
                Response.End();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        protected void lbManualOperacional_Click(object sender, EventArgs e)
        {
            try
            {
                DownloadArquivo("Manual_Operacional.pdf");
            }
            catch (Exception ex)
            {
                // A download failure shows up as an alert anchored on the login button.
                Utilitarios.Alerta(this.btnLogar, Utilitarios.MensagemErro(ex));
            }
        }
    }
}
