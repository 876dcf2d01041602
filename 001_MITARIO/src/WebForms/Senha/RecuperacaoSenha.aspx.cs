/*
 * Resets a forgotten password in two steps from a pop-up page. Enviar looks up the typed login and
 * needs an active user with an email. It then checks that the company and user IDs in the
 * application settings exist and reads five mail settings through PARAMETRO. EnviarEmailUsuario
 * generates a password, emails it with a confirmation link, and keeps the hashed password in
 * HttpRuntime.Cache under a GUID key for one day. When the link is opened, Page_Load passes the
 * Confirma value to ConfirmarSenha, which writes the password and removes the cache entry.
 * Failures are shown with Utilitarios.Alerta; a successful send also closes the pop-up.
 */
using System;
using System.Configuration;
using System.Data;
using System.Net.Mail;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using ControleAcesso.Classes.Empresa;
using Configuracoes.Classes.Parametro;
using ControleAcesso.Classes.Usuario;
using Escolar.Library.MasterPages;
using Utils.Classes;
using DevExpress.Web;

namespace Escolar.WebForms.Senha
{
    public partial class RecuperacaoSenha : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            ((Library.MasterPages.PopUp)this.Master).Titulo = "Esqueceu sua Senha ? Enviaremos uma nova senha para seu email.";
            txtLogin.Focus();

            // O link enviado no email confirma a nova senha
            if (!IsPostBack && Request.QueryString["Confirma"] != null)
            {
                // The IsPostBack check means the confirmation runs only on the first GET coming
                // from the emailed link. Postbacks on the same URL do not apply it again.
                ConfirmarSenha(Request.QueryString["Confirma"]);
            }
        }

        protected void btnEnviar_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from Enviar becomes an alert here, including the one rethrown by
                // EnviarEmailUsuario. Fechar is then not reached, so the pop-up stays open.
                Enviar();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtLogin, Utilitarios.MensagemErro(ex));
            }
        }

        protected void btnFechar_Click(object sender, EventArgs e)
        {
            Fechar();
        }

        private void Enviar()
        {
            // Every failure branch below shows an alert and returns. Only a fully successful send
            // falls through to Fechar at the end.
            if (!String.IsNullOrEmpty(txtLogin.Text))
            {
                ControleAcesso.Classes.Usuario.USUARIO usuario = new USUARIO();
                DsUSUARIO.USUARIODataTable dataTable = new DsUSUARIO.USUARIODataTable();
                // The second GetUsuario argument filters by login.
                dataTable = usuario.GetUsuario(null, txtLogin.Text, null, null, null, null, null);

                if (dataTable.Rows.Count > 0)
                {
                    // Only a row whose SITUACAO equals 1 continues; any other value gets the
                    // inactive-user message.
                    if (dataTable[0].SITUACAO == 1)
                    {
                        if (!dataTable[0].IsEMAILNull())
                        {
                            // These two settings fill the company and user arguments of
                            // AlteraSenhaUsuario. In ManutencaoSenha those arguments come from the
                            // logged-in session.
                            string strIDEmpresaLogado = ConfigurationSettings.AppSettings["AcaoSistemaIDEmpresaLogado"];
                            string strIDUsuarioLogado = ConfigurationSettings.AppSettings["AcaoSistemaIDUsuarioLogado"];

                            if (!String.IsNullOrEmpty(strIDEmpresaLogado) && !String.IsNullOrEmpty(strIDUsuarioLogado))
                            {
                                decimal decIDEmpresaLogado = 0;
                                decimal decIDUsuarioLogado = 0;

                                try
                                {
                                    // Both values are parsed in one try block, so a non-numeric
                                    // value in either one, such as "abc", gives the same alert.
                                    decIDEmpresaLogado = Convert.ToDecimal(strIDEmpresaLogado);
                                    decIDUsuarioLogado = Convert.ToDecimal(strIDUsuarioLogado);
                                }
                                catch
                                {
                                    Utilitarios.Alerta(txtLogin, "Funcionalidade indisponível no momento ! Detalhes: Parâmetros [AcaoSistemaIDEmpresaLogado] e [AcaoSistemaIDUsuarioLogado] no WebConfig devem conter valores numericos.");
                                    return;
                                }

                                // The configured company id must match an existing company before
                                // its user is checked.
                                DataTable dataTableEmpresa = new EMPRESA().GetEmpresaByIDEmpresa(decIDEmpresaLogado);
                                if (dataTableEmpresa.Rows.Count > 0)
                                {
                                    // The configured user id is looked up within that company. The
                                    // fifth argument filters by company.
                                    DataTable dataTableUsuario = usuario.GetUsuario(null, null, decIDUsuarioLogado.ToString(), null, decIDEmpresaLogado.ToString(), null, null);
                                    if (dataTableUsuario.Rows.Count > 0)
                                    {
                                        PARAMETRO parametro = new PARAMETRO();
                                        // All five mail settings are read for the configured
                                        // company with the same "CA" argument. If any of them is
                                        // empty, nothing is sent.
                                        string strEmailRemetente = parametro.GetValorParametro(decIDEmpresaLogado.ToString(), "CA", null, null, "CADUSUARIOEMAILREMETENTE", null);
                                        string strEmailNomeRemetente = parametro.GetValorParametro(decIDEmpresaLogado.ToString(), "CA", null, null, "CADUSUARIOEMAILNOMEREMETENTE", null);
                                        string strEmailSMTP = parametro.GetValorParametro(decIDEmpresaLogado.ToString(), "CA", null, null, "CADUSUARIOEMAILSMTP", null);
                                        string strEmailUsuarioAut = parametro.GetValorParametro(decIDEmpresaLogado.ToString(), "CA", null, null, "CADUSUARIOEMAILUSUARIOAUT", null);
                                        string strEmailSenhaAut = parametro.GetValorParametro(decIDEmpresaLogado.ToString(), "CA", null, null, "CADUSUARIOEMAILSENHAAUT", null);

                                        if (strEmailRemetente.Equals(string.Empty) || strEmailNomeRemetente.Equals(string.Empty) ||
                                            strEmailSMTP.Equals(string.Empty) || strEmailUsuarioAut.Equals(string.Empty) ||
                                            strEmailSenhaAut.Equals(string.Empty))
                                        {
                                            Utilitarios.Alerta(txtLogin, "Funcionalidade indisponível no momento ! Detalhes: As Configurações de Envio de Email para Usuários não foram definidas.");
                                            return;
                                        }

                                        // GERA NOVA SENHA E ENVIA EMAIL PARA O USUÁRIO, QUE A CONFIRMA PELO LINK DO EMAIL
                                        EnviarEmailUsuario(dataTable[0].IDUSUARIO.ToString(), dataTable[0].LOGIN, usuario.GerarSenha(), dataTable[0].EMAIL, strEmailRemetente, strEmailNomeRemetente, strEmailSMTP, strEmailUsuarioAut, strEmailSenhaAut, dataTable[0].NOMECOMPLETO, decIDEmpresaLogado.ToString(), decIDUsuarioLogado.ToString());
                                        // The message says the password was sent, but the password
                                        // is not active until ConfirmarSenha runs from the link.
                                        Utilitarios.Alerta(txtLogin, "A nova senha foi enviada para o email " + dataTable[0].EMAIL);
                                    }
                                    else
                                    {
                                        Utilitarios.Alerta(txtLogin, "Funcionalidade indisponível no momento ! Detalhes: O valor do Parâmetro [AcaoSistemaIDUsuarioLogado] no WebConfig não corresponde a um usuario cadastrado.");
                                        return;
                                    }
                                }
                                else
                                {
                                    Utilitarios.Alerta(txtLogin, "Funcionalidade indisponível no momento ! Detalhes: O valor do Parâmetro [AcaoSistemaIDEmpresaLogado] no WebConfig não corresponde a uma empresa cadastrada.");
                                    return;
                                }
                            }
                            else
                            {
                                Utilitarios.Alerta(txtLogin, "Funcionalidade indisponível no momento ! Detalhes: Parâmetros [AcaoSistemaIDEmpresaLogado] e [AcaoSistemaIDUsuarioLogado] não definidos no WebConfig.");
                                return;
                            }

                        }
                        else
                        {
                            Utilitarios.Alerta(txtLogin, "Funcionalidade indisponível no momento ! Detalhes: Usuário não possui email cadastrado.");
                            return;
                        }
                    }
                    else
                    {
                        Utilitarios.Alerta(txtLogin, "Login Informado corresponde a um Usuário Inativo!");
                        return;
                    }
                }
                else
                {
                    Utilitarios.Alerta(txtLogin, "Login Informado não corresponde a um Usuário!");
                    return;
                }
            }
            else
            {
                Utilitarios.Alerta(txtLogin, "Informe o seu Login!");
                return;
            }

            // Reached only after the email was sent, so the pop-up closes only on success.
            Fechar();
        }

        private void Fechar()
        {
            // The script calls popUp.Hide on the parent window, so the page must be hosted in a
            // frame whose parent defines popUp.
            string script = @"
                function Retorno() 
                {
                    window.parent.popUp.Hide();
                };
                Retorno();";

            // The key includes ClientID, which keeps this registration separate from others. The
            // final true makes ScriptManager wrap the code in script tags.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "Retorno_" + this.ClientID, script, true);
        }

        private void EnviarEmailUsuario(string idUsuario, string login, string novaSenha, string emailUsuario, string emailRemetente, string emailNomeRemetente,
                          string emailSMTP, string emailUsuarioAut, string emailSenhaAut, string nomeUsuario, string idEmpresaLogado, string idUsuarioLogado)
        {
            try
            {
                string strAssunto = "Exemplo - Login e Senha de Acesso ao Sistema VT Manager";
                // The "N" format gives 32 hex digits with no hyphens. The token can go into the
                // query string as it is, and it also serves as the cache key suffix.
                string confirma = Guid.NewGuid().ToString("N");

                StringBuilder bodyEmail = new StringBuilder();
                bodyEmail.Append(nomeUsuario);
                bodyEmail.Append(Environment.NewLine);
                bodyEmail.Append("Segue abaixo a nova senha para acesso ao sistema VT Manager.");
                bodyEmail.Append(Environment.NewLine);
                bodyEmail.Append("Login: " + login);
                bodyEmail.Append(Environment.NewLine);
                bodyEmail.Append("Nova Senha: " + novaSenha);
                bodyEmail.Append(Environment.NewLine);
                // GetLeftPart(UriPartial.Path) drops the current query string. The link therefore
                // points back to this page with only the token, e.g.
                // .../RecuperacaoSenha.aspx?Confirma= followed by the 32 hex digits.
                bodyEmail.Append("A nova senha só passa a valer depois de confirmada neste link: " + Request.Url.GetLeftPart(UriPartial.Path) + "?Confirma=" + confirma);
                bodyEmail.Append(Environment.NewLine);
                bodyEmail.Append(Environment.NewLine);

                bodyEmail.Append("Atenciosamente,");
                bodyEmail.Append(Environment.NewLine);
                bodyEmail.Append(Environment.NewLine);
                bodyEmail.Append(emailNomeRemetente);

                // A SENHA DO USUARIO SÓ É ALTERADA QUANDO O LINK FOR ABERTO (ConfirmarSenha)
                HttpRuntime.Cache.Insert("RecuperacaoSenha" + confirma, new string[] { idUsuario, FormsAuthentication.HashPasswordForStoringInConfigFile(novaSenha, "md5"), idEmpresaLogado, idUsuarioLogado },
                    null, DateTime.Now.AddDays(1), System.Web.Caching.Cache.NoSlidingExpiration);

                // The cache entry is written before this send. If sending fails, the entry stays
                // until its one-day absolute expiry, but no link to it was delivered.
                EmailHelper email = new EmailHelper(emailRemetente, emailNomeRemetente, emailUsuario, null, strAssunto, bodyEmail.ToString(), false, MailPriority.Normal, emailSMTP, emailUsuarioAut, emailSenhaAut, 587, false, null);
                email.EnviarEmail();
            }
            catch (Exception ex)
            {
                // Only the message text is passed on. btnEnviar_Click shows it, and the success
                // alert and Fechar are skipped.
                throw new System.Exception(ex.Message);
            }

        }

        // ALTERA A SENHA DO USUARIO PEDIDA EM EnviarEmailUsuario, QUANDO O LINK DO EMAIL É ABERTO
        private void ConfirmarSenha(string confirma)
        {
            // The cached array holds, in order, the user id, the hashed password, the company id
            // and the acting user id. HttpRuntime.Cache lives in the application's memory, so a
            // token works only in the same running application and is lost when it restarts.
            string[] pedido = (string[])HttpRuntime.Cache["RecuperacaoSenha" + confirma];
            // A null entry covers an unknown token, a request older than one day, or one already
            // confirmed.
            if (pedido == null)
            {
                Utilitarios.Alerta(txtLogin, "O link de confirmação da nova senha é inválido ou já foi usado.");
                return;
            }

            try
            {
                // Passes 1 in the third argument, where ManutencaoSenha passes 0.
                new USUARIO().AlteraSenhaUsuario(pedido[0], pedido[1], 1, pedido[2], pedido[3], "CA", this.Page.Request.UserHostName, this.Page.Request.Url.ToString());
                // The entry is removed only after the update succeeds, which makes the link
                // single-use. If the update throws, the entry stays, and the link can be tried
                // again until it expires.
                HttpRuntime.Cache.Remove("RecuperacaoSenha" + confirma);
                Utilitarios.Alerta(txtLogin, "A nova senha foi confirmada e já pode ser usada no login.");
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtLogin, Utilitarios.MensagemErro(ex));
            }
        }


    }
}
