/*
 * Lets the logged-in user set a new password and clears the "must change on first login" state. On
 * first load it fetches the user's row by the session user id and passes it to
 * Utilitarios.PreparaAlteracao, then focuses the new-password box. Saving checks the two password
 * boxes and stores an MD5 hash through AlteraSenhaUsuario. It then rewrites the authentication
 * cookie with AlteraSenha=N and redirects to the default page with a success message. Closing is
 * refused while the session AlteraSenha_Login value is set and is not "N".
 */
using System;
using System.Web.Security;
using Escolar.Classes;
using Escolar.Library.MasterPages;
using Utils.Classes;

namespace Escolar.WebForms.Senha
{
    public partial class ManutencaoSenha : CadastroBase
    {
        private const string PaginaUsuario = "/WebForms/Usuario/ConsUsuario.aspx";

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Cadastro)Master).Titulo = "Manutenção de Senha"; 
                
            // Preparation runs only on the first GET, so postbacks keep what the user typed.
            if (!IsPostBack)
            {
                PreparaAlteracao();
                txtNovaSenha.Focus();
            }
        }

        protected void btnSalvarFechar_Click(object sender, EventArgs e)
        {
            Salvar();
        }

        protected void btnFechar_Click(object sender, EventArgs e)
        {
            // A missing value or "N" means no change is pending, so the user may leave. Any other
            // value keeps the user on this page with an alert.
            if (SessionsRep.GetSession(Page, Sessoes.AlteraSenha_Login) == null || SessionsRep.GetSession(Page, Sessoes.AlteraSenha_Login).ToString() == "N")
            {
                Response.Redirect(Utilitarios.Redirecionar("/Default.aspx", AcoesPagina.Abrir));
            }
            else
            {
                Utilitarios.Alerta(txtLogin, "A Alteração da Senha no Primeiro Login é Obrigatório!");
            }
        }

        private void PreparaAlteracao()
        {
            try
            {
                string idUsuario = SessionsRep.GetSession(Page, Sessoes.IdUsuario_Logado).ToString();

                ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable dataTable = new ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable();
                // The third GetUsuario argument filters by user id. dataTable[0] needs at least
                // one row; an empty result throws, and the catch below turns that into an alert.
                dataTable = new ControleAcesso.Classes.Usuario.USUARIO().GetUsuario(null, null, idUsuario, null, null, null, null);

                Utilitarios.PreparaAlteracao(Page, dataTable[0]);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtLogin, Utilitarios.MensagemErro(ex));
            }
        }

        private void Salvar()
        {
            try
            {
                // The checks run in order: new password empty, confirmation empty, then mismatch.
                // Each one returns before any database work. For example, "abc" and "abd" pass the
                // first two checks and fail the third.
                if (txtNovaSenha.Text == "")
                {
                    Utilitarios.Alerta(txtLogin, "Informe a Nova Senha!");
                    return;
                }
                else if (txtConfere.Text == "")
                {
                    Utilitarios.Alerta(txtLogin, "Confirme a Nova Senha digitando-a novamente no campo Confirma Nova Senha!");
                    return;
                }
                else if (txtNovaSenha.Text != txtConfere.Text)
                {
                    Utilitarios.Alerta(txtLogin, "Confirmação da Senha não Confere com a Senha Digitada!");
                    return;
                }

                // CRIPTOGRAFA SENHA
                string senhaCriptografada = FormsAuthentication.HashPasswordForStoringInConfigFile(txtNovaSenha.Text, "md5");

                ControleAcesso.Classes.Usuario.USUARIO usuario = new ControleAcesso.Classes.Usuario.USUARIO();
                // Passes 0 in the third argument, where RecuperacaoSenha.ConfirmarSenha passes 1.
                usuario.AlteraSenhaUsuario(IdUsuarioLogado.ToString(), senhaCriptografada, 0, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), "CA", Page.Request.UserHostName, Page.Request.Url.ToString());

                ((Cadastro)Master).Salvo = null;

                // ALTERA O VALOR DO COOKIE
                Seguranca.CriarCookieAutenticacao(Page, SessionsRep.GetSession(Page, Sessoes.LoginUsuario_Logado).ToString(), 80, "idModulo=" + "ControleAcesso" + "&idUsuario=" + SessionsRep.GetSession(Page, Sessoes.IdUsuario_Logado).ToString() + "&NomeCompleto=" + SessionsRep.GetSession(Page, Sessoes.NomeUsuario_Logado).ToString() + "&AlteraSenha=" + "N" + "&idEmpresa=" + SessionsRep.GetSession(Page, Sessoes.IdEmpresa_Logado).ToString() + "&nomeEmpresa=" + SessionsRep.GetSession(Page, Sessoes.NomeEmpresa_Logado).ToString() + "&dataHoraLogon=" + SessionsRep.GetSession(Page, Sessoes.DataHora_Logon).ToString());


                // The redirect is reached only after the hash is stored and the cookie is
                // rewritten. The msg parameter carries the success text to the default page.
                Response.Redirect(Utilitarios.Redirecionar("/Default.aspx", AcoesPagina.Abrir, "msg", "Senha Alterada com Sucesso!"));



            }
            catch (Exception ex)
            {
                // A failure in the update or the cookie step leaves the user on this page with the
                // error text, and no redirect happens.
                Utilitarios.Alerta(txtLogin, Utilitarios.MensagemErro(ex));
            }
        }
    }
}
