/*
 * Drives the login flow end to end through a Site client that keeps one session across its Logar,
 * Get and Postar calls. The tests check the landing page, refused logins and their alerts, the
 * school-picker popup for a user with no school, the remembered login with logout and cookie
 * clearing, the redirect when not logged in, the manual download and the stored password hash.
 * Each test builds its own Site, so no session carries over between tests. Later steps reuse pages
 * returned by earlier calls as the form to post back.
 */
using System.Web.Security;
using ControleAcesso.Classes.Usuario;
using Xunit;

namespace Escolar.Tests
{
    /// <summary>Issue 2: logging in and reaching the home page.</summary>
    public class LoginTests
    {
        [Fact]
        public void UsuarioDaEscolaEntraEVeEscolaAnoENomeComOMenu()
        {
            // Logar returns the page reached after the login post, and a successful login must
            // land on Default.aspx.
            var p = new Site().Logar("escola", "escola123");
            Assert.EndsWith("/Default.aspx", p.Url.AbsolutePath);
            Assert.Contains("Instituição de Ensino: ESCOLA MUNICIPAL MONTEIRO LOBATO", p.Texto);
            // The school year shown must equal the current calendar year, so this check depends on
            // the clock at run time.
            Assert.Contains("Ano Letivo: " + System.DateTime.Now.Year, p.Texto);
            Assert.Contains("Usuário Logado: ", p.Texto);
            // The menu is the tree of the user's rows: the countries page sits under its folder.
            Assert.Matches("Cadastros</[^>]+>\\s*<ul[^>]*>[\\s\\S]*?href=\"/WebForms/Pais/ConsPais.aspx\"", p.Html);
            Assert.Contains("Sair", p.Texto);
        }

        /// <summary>
        /// Each row pairs a seeded login with the alert the login page raises for it, and every
        /// refusal must leave the browser on Login.aspx.
        /// </summary>
        [Theory]
        [InlineData("escola", "errada", "Senha inválida ou Usuário inexistente!")]
        [InlineData("inativo", "inativo123", "O cadastro do Usuário está Inativo!")]
        [InlineData("semempresa", "semempresa123", "O usuário não está relacionado a uma Empresa! Procure o Suporte do Sistema.")]
        [InlineData("semescola", "semescola123", "O Usuário não está relacionado a uma Instituição de Ensino! Procure o Suporte do Sistema.")]
        [InlineData("semmenu", "semmenu123", "O Usuário ainda não possui Permissão de acesso ao Sistema! Procure o Suporte do Sistema.")]
        public void LoginRecusadoDaAMensagemDeLogar(string login, string senha, string mensagem)
        {
            var p = new Site().Logar(login, senha);
            Assert.EndsWith("/Login/Login.aspx", p.Url.AbsolutePath);
            Assert.Contains(mensagem, p.Alertas);
        }

        [Fact]
        public void UsuarioSemEscolaEscolheAEscolaNoPopupEChegaAoInicio()
        {
            var site = new Site();
            // admin has no school of its own, so the login opens the school picker instead of the
            // home page; Popup holds the relative URL the page asks to open.
            var p = site.Logar("admin", "admin123");
            Assert.Equal("../WebForms/PopUp/PopUpPesqEscLocal.aspx?CallBack=CallBackEscLocal", p.Popup);
            var pop = site.Get("/WebForms/PopUp/PopUpPesqEscLocal.aspx?CallBack=CallBackEscLocal");
            pop = site.Postar(pop, "btnPesquisar", "txtRazaoSocial", "CECILIA");
            Assert.Contains("ESCOLA MUNICIPAL CECILIA MEIRELES", pop.Texto);
            Assert.DoesNotContain("MONTEIRO LOBATO", pop.Texto);
            pop = site.Postar(pop, "btnSelecionar", "grdConsulta_F", "0:2");
            // The popup's reply must carry the current school year and hand the result to
            // CallBackEscLocal in the page that opened it.
            Assert.Contains("anoletivo: '" + System.DateTime.Now.Year + "'", pop.Html);
            Assert.Contains("CallBackEscLocal(this, retorno)", pop.Html);
            // What CallBackEscLocal writes before it clicks btnGeraPostBack.
            var inicio = site.Postar(p, "btnGeraPostBack", "HiddenIdLocal", "2", "HiddenRazaoSocial", "ESCOLA MUNICIPAL CECILIA MEIRELES", "HiddenAnoLetivo", System.DateTime.Now.Year.ToString());
            Assert.EndsWith("/Default.aspx", inicio.Url.AbsolutePath);
            Assert.Contains("Instituição de Ensino: ESCOLA MUNICIPAL CECILIA MEIRELES", inicio.Texto);
            Assert.Contains("Ano Letivo: " + System.DateTime.Now.Year, inicio.Texto);
        }

        [Fact]
        public void LoginLembradoSairELimpar()
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            // The Site keeps its cookies, so this second visit sees the login remembered by Logar:
            // the user name appears as a label and the user-name textbox is absent.
            var login = site.Get("/Login/Login.aspx");
            Assert.Matches("id=\"lblUsuario\"[^>]*>escola<", login.Html);
            Assert.DoesNotContain("id=\"txtUsuario\"", login.Html);
            // Only the password is posted, because the remembered login supplies the user.
            var inicio = site.Postar(login, "btnLogar", "txtSenha", "escola123");
            Assert.EndsWith("/Default.aspx", inicio.Url.AbsolutePath);
            // Logout is the menu's own postback, and its argument is taken from the Sair item by
            // the helper below.
            var saiu = site.Postar(inicio, null, "__EVENTTARGET", "UCMenuDevExpress1$ASPxMenu1", "__EVENTARGUMENT", Sair(inicio));
            Assert.EndsWith("/Login/Login.aspx", saiu.Url.AbsolutePath);
            // After logout the same session no longer reaches the home page and is sent back to
            // login.
            Assert.EndsWith("/Login/Login.aspx", site.Get("/Default.aspx").Url.AbsolutePath);
            // LimparCookieLogin forgets the remembered user, so the user-name textbox returns.
            var limpo = site.Postar(site.Get("/Login/Login.aspx"), "LimparCookieLogin");
            Assert.Contains("id=\"txtUsuario\"", limpo.Html);
        }

        /// <summary>
        /// The HTML is decoded first so that encoded quotes in the markup can match the pattern;
        /// group 1 is the second argument of the ASPxMenu1 __doPostBack call on the link whose text
        /// is Sair.
        /// </summary>
        static string Sair(Pagina p) => System.Text.RegularExpressions.Regex.Match(System.Net.WebUtility.HtmlDecode(p.Html), "__doPostBack\\('[^']*ASPxMenu1','([^']*)'\\)[^>]*>Sair<").Groups[1].Value;

        [Fact]
        public void SemLoginOInicioVoltaAoLogin()
        {
            Assert.EndsWith("/Login/Login.aspx", new Site().Get("/Default.aspx").Url.AbsolutePath);
        }

        [Fact]
        public void ManualOperacionalEBaixado()
        {
            // The whole file and nothing after it, every time (Mono may run the page on after Response.End).
            string manual = System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Dados", "Manual_Operacional.pdf"));
            for (int i = 0; i < 5; i++)
            {
                var site = new Site();
                // A new Site on each pass checks every download, not only the first, against the
                // file's full contents.
                Assert.Equal(manual, site.Postar(site.Get("/Login/Login.aspx"), "lbManualOperacional").Html);
            }
        }

        [Fact]
        public void SenhaConfereComOHashMd5Guardado()
        {
            var usuario = new USUARIO();
            Assert.Equal(1, usuario.AutenticarUsuario("escola", "escola123").Rows.Count);
            // Authentication is case-sensitive on the password: the upper-case variant returns no
            // row.
            Assert.Equal(0, usuario.AutenticarUsuario("escola", "ESCOLA123").Rows.Count);
            // The stored SENHA must equal FormsAuthentication's MD5 hash of the plain password, so
            // seeded passwords have to be stored in that form.
            Assert.Equal(FormsAuthentication.HashPasswordForStoringInConfigFile("escola123", "md5"),
                Banco.Valor("SELECT SENHA FROM USUARIO WHERE LOGIN = 'escola'"));
        }
    }
}
