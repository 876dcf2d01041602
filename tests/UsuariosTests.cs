/*
 * Checks user maintenance, password change and password recovery through the running site, the
 * database and the mail the site sends. A test takes a snapshot of the mail folder, acts, then
 * waits for a new message to that address. It reads the login and password out of the message,
 * tries them in a fresh session, and compares the stored hash with Md5 of the same text. Refusals
 * are checked by their alert and by the database staying unchanged. Correio finds the mail folder,
 * polls it and decodes each message. Executar runs raw SQL to change and restore configuration.
 */
using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Security;
using Utils.Classes;
using Xunit;

namespace Escolar.Tests
{
    /// <summary>Issue 7: the school's users, changing one's password, recovering it by e-mail.</summary>
    public class UsuariosTests
    {
        const string Cons = "/WebForms/Usuario/ConsUsuario.aspx", Senha = "/WebForms/Senha/ManutencaoSenha.aspx";

        /// <summary>
        /// Produces the uppercase hex MD5 form that the USUARIO.SENHA column is compared with.
        /// </summary>
        static string Md5(string s) => FormsAuthentication.HashPasswordForStoringInConfigFile(s, "md5");

        [Fact]
        public void EscolaIncluiUsuarioQueRecebeASenhaPorEmailDepoisAlteraVeEHistorico()
        {
            var site = new Site();
            // The start page after login links to the user list.
            Assert.Contains(Cons, site.Logar("escola", "escola123").Html);
            var cons = site.Postar(site.Get(Cons), "btnPesquisar", "txtDesc", "troca");
            Assert.Contains("USUARIO TROCA SENHA", cons.Texto);
            Assert.DoesNotContain("USUARIO SEM EMAIL", cons.Texto);
            // The list is searched for "maria" before including, so the list the save returns to
            // also shows the new user.
            var cad = site.Postar(site.Postar(cons, "btnPesquisar", "txtDesc", "maria"), "btnIncluir");
            Assert.Contains("Incluir Usuários do Sistema", cad.Texto);

            // Files already in the mail folder are remembered, so Esperar accepts only a message
            // written after this save.
            var caixa = Correio.Arquivos();
            var lista = site.Postar(cad, "btnSalvarFechar", "txtNomeCompleto", "Maria Inclusao", "txtCPF", "700.000.004-00",
                "txtEmail", "Maria.Inclusao@Escola.test");
            Assert.EndsWith(Cons, lista.Url.AbsolutePath);
            Assert.Contains("Um email foi enviado para o usuário informando seu Login e Senha!", lista.Alertas);
            var u = Banco.Consultar("SELECT * FROM USUARIO WHERE CPF = '700.000.004-00'").Rows[0];
            string id = u["IDUSUARIO"].ToString();
            // The login becomes the CPF's digits, the name is upper-cased and the e-mail
            // lower-cased. Oracle NUMBER columns come back as decimal, hence 2m, 1m, 1m.
            Assert.Equal(new object[] { "70000000400", "MARIA INCLUSAO", "maria.inclusao@escola.test", 2m, 1m, 1m },
                new[] { u["LOGIN"], u["NOMECOMPLETO"], u["EMAIL"], u["TIPOACESSO"], u["ALTSENHAPRXLOGIN"], u["SITUACAO"] });
            // Expects 4, one link each for company 1, location 1, department 2 and profile 1.
            Assert.Equal(4, Convert.ToInt32(Banco.Valor("SELECT (SELECT COUNT(*) FROM USUARIOEMPRESA WHERE IDEMPRESA = 1 AND IDUSUARIO = " + id +
                ") + (SELECT COUNT(*) FROM ESCLOCALUSUARIO WHERE IDLOCAL = 1 AND IDUSUARIO = " + id + ") + (SELECT COUNT(*) FROM " +
                "USUARIODEPARTAMENTO WHERE IDDEPARTAMENTO = 2 AND IDUSUARIO = " + id + ") + (SELECT COUNT(*) FROM USUARIOPERFIL " +
                "WHERE IDPERFIL = 1 AND IDUSUARIO = " + id + ") FROM DUAL")));
            string mail = Correio.Esperar("maria.inclusao@escola.test", caixa);
            Assert.Contains("Login: 70000000400", mail);
            string senha = Regex.Match(mail, @"Senha: (\S+)").Groups[1].Value;
            // The mailed password is stored only as its MD5.
            Assert.Equal(Md5(senha), u["SENHA"]);
            // A fresh session logging in as the new user lands on the password page, because
            // ALTSENHAPRXLOGIN is 1.
            Assert.EndsWith(Senha, new Site().Logar("70000000400", senha).Url.AbsolutePath);

            Assert.Contains("MARIA INCLUSAO", lista.Texto);
            var alt = site.Postar(lista, "btnAlterar");
            Assert.Contains("Alterar Usuários do Sistema", alt.Texto);
            Assert.Contains("value=\"maria.inclusao@escola.test\"", alt.Html);
            // Turning off the forced change must leave the stored password hash as it was.
            lista = site.Postar(alt, "btnSalvarFechar", "txtNomeCompleto", "Maria Alterada", "rbAltSenha", "0");
            Assert.Contains("MARIA ALTERADA", lista.Texto);
            u = Banco.Consultar("SELECT * FROM USUARIO WHERE IDUSUARIO = " + id).Rows[0];
            Assert.Equal(new object[] { "MARIA ALTERADA", 0m, Md5(senha) }, new[] { u["NOMECOMPLETO"], u["ALTSENHAPRXLOGIN"], u["SENHA"] });

            var ver = site.Postar(lista, "btnVisualizar");
            Assert.Contains("Visualizar Usuários do Sistema", ver.Texto);
            Assert.Matches("<input[^>]*value=\"MARIA ALTERADA\"[^>]*disabled", ver.Html);
            // The view page disables both the fields and the save button.
            Assert.Matches("name=\"[^\"]*btnSalvarFechar\"[^>]*disabled", ver.Html);
            string popup = site.Postar(ver, "btnHistorico").Popup;
            Assert.StartsWith("/WebForms/Auditoria/ConsAuditoria.aspx?acao=1", popup);
            // The history popup opens the audit query for module CA, functionality 1 and this
            // user's id.
            foreach (string p in new[] { "Sigla=CA", "Func=1", "Id1=" + id }) Assert.Contains("&" + p, popup);
            // Two distinct operations (the inclusion and the alteration) are audited for this
            // user's key, under user id 2.
            Assert.Equal(2, Convert.ToInt32(Banco.Valor("SELECT COUNT(DISTINCT OPERACAO) FROM AUDITORIA WHERE TABELA = 'USUARIO' AND SIGLAMODULO = 'CA' " +
                "AND IDFUNCIONALIDADE = 1 AND IDUSUARIO = 2 AND CHAVE1 = '" + id + "'")));
        }

        // null alterar: a new user; else the user found by that name is altered.
        [Theory]
        [InlineData(null, "", "700.000.004-00", "x@escola.test", "Informe o Nome do Usuário antes de continuar!")]
        [InlineData(null, "Sem Cpf", "", "x@escola.test", "Informe o CPF do Usuário antes de continuar!")]
        [InlineData(null, "Cpf Invalido", "700.000.004-01", "x@escola.test", "O CPF informado não é Válido!")]
        [InlineData(null, "Sem Email", "700.000.004-00", "", "Informe o Email do Usuário antes de continuar!")]
        [InlineData(null, "Email Invalido", "700.000.004-00", "x@escola", "O Email informado não é Válido!")]
        [InlineData(null, "Login Repetido", "700.000.003-10", "x@escola.test", "Já Existe uma Usuário Cadastrado com esse Login [USUARIO SEM EMAIL]")]
        [InlineData("INTERNO", "Interno Sem Login", "700.000.005-82", "interno@escola.test", "Informe o Login do Usuário antes de continuar!")]
        public void CadastroDeUsuarioRecusadoDaAMensagemENaoGrava(string alterar, string nome, string cpf, string email, string mensagem)
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            // For a new user the search is "-". Otherwise it searches by name and alters the user
            // the list returns.
            var cons = site.Postar(site.Get(Cons), "btnPesquisar", "txtDesc", alterar ?? "-");
            var cad = site.Postar(cons, alterar == null ? "btnIncluir" : "btnAlterar");
            // The login is posted blank in every case, which is what the "Interno Sem Login" row
            // needs.
            var p = site.Postar(cad, "btnSalvarFechar", "txtNomeCompleto", nome, "txtCPF", cpf, "txtEmail", email, "txtLogin", "");
            Assert.Contains(mensagem, p.Alertas);
            // Oracle treats '' as NULL, so for the empty name only the LOGIN IS NULL part can
            // match.
            Assert.Equal(0, Convert.ToInt32(Banco.Valor("SELECT COUNT(*) FROM USUARIO WHERE NOMECOMPLETO = UPPER('" + nome + "') OR LOGIN IS NULL")));
        }

        // The mail host's parameter missing, or there with no value.
        [Theory]
        [InlineData("DELETE FROM PARAMETRO WHERE NOMEPARAMETRO = 'CADUSUARIOEMAILSMTP'")]
        [InlineData("UPDATE PARAMETRO SET VALORPARAMETRO = NULL WHERE NOMEPARAMETRO = 'CADUSUARIOEMAILSMTP'")]
        public void SemAsConfiguracoesDeEmailNemCadastroNemRecuperacaoEnviam(string semSmtp)
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            // Both pages are loaded while the parameter still exists, so only the posts run
            // without it.
            var cad = site.Get("/WebForms/Usuario/CadUsuario.aspx?acao=2");
            var pop = site.Get("/WebForms/Senha/RecuperacaoSenha.aspx?acao=1");
            // The current host value is kept so the finally block can restore it.
            object smtp = Banco.Valor("SELECT VALORPARAMETRO FROM PARAMETRO WHERE NOMEPARAMETRO = 'CADUSUARIOEMAILSMTP'");
            Executar(semSmtp);
            try
            {
                Assert.Contains("ATENÇÃO: As Configurações de Envio de Email para Usuários não foram definidas! Contate o Administrador do Sistema.",
                    site.Postar(cad, "btnSalvarFechar", "txtNomeCompleto", "Sem Configuracao", "txtCPF", "700.000.006-63", "txtEmail", "s@escola.test").Alertas);
                Assert.Contains("Funcionalidade indisponível no momento ! Detalhes: As Configurações de Envio de Email para Usuários não foram definidas.",
                    site.Postar(pop, "btnEnviar", "txtLogin", "interno").Alertas);
            }
            finally
            {
                Executar("DELETE FROM PARAMETRO WHERE NOMEPARAMETRO = 'CADUSUARIOEMAILSMTP'");
                // Delete then insert restores the row whichever way the case removed it. A null
                // value turns into '', which Oracle stores as NULL.
                Executar("INSERT INTO PARAMETRO VALUES (1, '3', NULL, 'CADUSUARIOEMAILSMTP', '" + smtp + "', NULL, 1)");
            }
            // These checks run after the restore: no user was created and the internal user's
            // password is untouched.
            Assert.Equal(0, Convert.ToInt32(Banco.Valor("SELECT COUNT(*) FROM USUARIO WHERE NOMECOMPLETO = 'SEM CONFIGURACAO'")));
            Assert.Equal(Md5("interno123"), Banco.Valor("SELECT SENHA FROM USUARIO WHERE LOGIN = 'interno'"));
        }

        [Fact]
        public void SenhaTrocadaNoPrimeiroLoginValeNoProximoEAAntigaNao()
        {
            var site = new Site();
            var p = site.Logar("trocasenha", "trocasenha123");
            Assert.EndsWith(Senha, p.Url.AbsolutePath);
            Assert.Contains("value=\"trocasenha\"", p.Html);
            // Closing the forced password page is refused, since the first-login change cannot be
            // skipped.
            Assert.Contains("A Alteração da Senha no Primeiro Login é Obrigatório!", site.Postar(p, "btnFechar").Alertas);
            var inicio = site.Postar(p, "btnSalvarFechar", "txtNovaSenha", "troca456", "txtConfere", "troca456");
            Assert.EndsWith("/Default.aspx", inicio.Url.AbsolutePath);
            Assert.Contains("Senha Alterada com Sucesso!", inicio.Alertas);
            var u = Banco.Consultar("SELECT SENHA, ALTSENHAPRXLOGIN FROM USUARIO WHERE LOGIN = 'trocasenha'").Rows[0];
            // The new hash is stored and the forced-change flag is cleared to 0.
            Assert.Equal(new object[] { Md5("troca456"), 0m }, u.ItemArray);
            // Now from the menu, and no longer forced.
            Assert.Contains(Senha, inicio.Html);
            // Once the flag is cleared, closing the page is allowed and leads to the start page.
            Assert.EndsWith("/Default.aspx", site.Postar(site.Get(Senha), "btnFechar").Url.AbsolutePath);
            Assert.EndsWith("/Default.aspx", new Site().Logar("trocasenha", "troca456").Url.AbsolutePath);
            Assert.Contains("Senha inválida ou Usuário inexistente!", new Site().Logar("trocasenha", "trocasenha123").Alertas);
        }

        [Theory]
        [InlineData("", "", "Informe a Nova Senha!")]
        [InlineData("nova456", "", "Confirme a Nova Senha digitando-a novamente no campo Confirma Nova Senha!")]
        [InlineData("nova456", "outra456", "Confirmação da Senha não Confere com a Senha Digitada!")]
        public void SenhaVaziaOuNaoConfirmadaDaAMensagemENaoMuda(string nova, string confere, string mensagem)
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            var p = site.Postar(site.Get(Senha), "btnSalvarFechar", "txtNovaSenha", nova, "txtConfere", confere);
            Assert.Contains(mensagem, p.Alertas);
            // Each refusal leaves the logged-in user's stored hash unchanged.
            Assert.Equal(Md5("escola123"), Banco.Valor("SELECT SENHA FROM USUARIO WHERE LOGIN = 'escola'"));
        }

        [Fact]
        public void SenhaRecuperadaChegaPorEmailEEntra()
        {
            var site = new Site();
            var login = site.Postar(site.Get("/Login/Login.aspx"), "RecuperarSenha");
            Assert.Equal("/WebForms/Senha/RecuperacaoSenha.aspx?acao=1", login.Popup);
            var caixa = Correio.Arquivos();
            // Recovery runs without a login; the popup's own URL is fetched and posted.
            var p = site.Postar(site.Get(login.Popup), "btnEnviar", "txtLogin", "recupera");
            Assert.Contains("A nova senha foi enviada para o email recupera@escola.test", p.Alertas);
            // On success the page hides its popup through the parent window.
            Assert.Contains("window.parent.popUp.Hide()", p.Html);
            string mail = Correio.Esperar("recupera@escola.test", caixa);
            Assert.Contains("Login: recupera", mail);
            string senha = Regex.Match(mail, @"Nova Senha: (\S+)").Groups[1].Value;
            // Nothing changes until the link in the mail is followed: whoever typed the login can't lock the owner out.
            Assert.Equal(Md5("recupera123"), Banco.Valor("SELECT SENHA FROM USUARIO WHERE LOGIN = 'recupera'"));
            Assert.Contains("Senha inválida ou Usuário inexistente!", new Site().Logar("recupera", senha).Alertas);
            // The confirmation link is taken from the mail as an http URL ending in
            // RecuperacaoSenha.aspx?Confirma= and a word token.
            string link = Regex.Match(mail, @"http\S+RecuperacaoSenha\.aspx\?Confirma=\w+").Value;
            Assert.Contains("A nova senha foi confirmada e já pode ser usada no login.", new Site().Get(link).Alertas);
            var u = Banco.Consultar("SELECT SENHA, ALTSENHAPRXLOGIN FROM USUARIO WHERE LOGIN = 'recupera'").Rows[0];
            // After confirming, the mailed password is stored and the user must change it at the
            // next login.
            Assert.Equal(new object[] { Md5(senha), 1m }, u.ItemArray);
            Assert.EndsWith(Senha, new Site().Logar("recupera", senha).Url.AbsolutePath);
            Assert.Contains("Senha inválida ou Usuário inexistente!", new Site().Logar("recupera", "recupera123").Alertas);
            // The same link cannot confirm twice.
            Assert.Contains("O link de confirmação da nova senha é inválido ou já foi usado.", new Site().Get(link).Alertas);
        }

        [Theory]
        [InlineData("", "Informe o seu Login!")]
        [InlineData("naoexiste", "Login Informado não corresponde a um Usuário!")]
        [InlineData("inativo", "Login Informado corresponde a um Usuário Inativo!")]
        [InlineData("70000000310", "Funcionalidade indisponível no momento ! Detalhes: Usuário não possui email cadastrado.")]
        public void RecuperacaoRecusadaDaAMensagem(string login, string mensagem)
        {
            var site = new Site();
            var p = site.Postar(site.Get("/WebForms/Senha/RecuperacaoSenha.aspx?acao=1"), "btnEnviar", "txtLogin", login);
            Assert.Contains(mensagem, p.Alertas);
            // On refusal the popup stays open.
            Assert.DoesNotContain("popUp.Hide()", p.Html);
        }

        [Theory]
        [InlineData("529.982.247-25", true)]
        [InlineData("52998224725", true)]
        [InlineData("529.982.247-26", false)]
        [InlineData("111.111.111-11", false)]
        [InlineData("5299822472", false)]
        public void CpfValeSoComOsDigitosVerificadores(string cpf, bool valido)
        {
            // Only the check digits decide: changing the last digit, all-equal digits and ten
            // digits are all refused, and punctuation is optional.
            Assert.Equal(valido, Validacoes.ValidarCPF(cpf));
        }

        [Theory]
        [InlineData("maria.inclusao@escola.test", true)]
        [InlineData("maria@escola", false)]
        [InlineData("maria escola@escola.test", false)]
        [InlineData("maria@@escola.test", false)]
        public void EmailPrecisaDeUsuarioArrobaEDominio(string email, bool valido)
        {
            Assert.Equal(valido, Validacoes.ValidarEmail(email));
        }

        static void Executar(string sql)
        {
            // Each statement opens and disposes its own connection, so nothing stays open between
            // a change and its restore.
            using (var c = new OracleConnection(Banco.Conexao))
            {
                c.Open();
                var cmd = c.CreateCommand(); cmd.CommandText = sql; cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>The mail the SMTP sink wrote into its Maildir ($RUN_DIR/mail/new; RUN_DIR defaults to the repository's run/).</summary>
    static class Correio
    {
        static string Pasta()
        {
            string run = Environment.GetEnvironmentVariable("RUN_DIR");
            if (string.IsNullOrEmpty(run))
            {
                // Without RUN_DIR, the search walks up from the test binaries to the folder
                // holding Escolar.sln.
                var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (d != null && !File.Exists(Path.Combine(d.FullName, "Escolar.sln"))) d = d.Parent;
                run = Path.Combine(d.FullName, "run");
            }
            return Path.Combine(run, "mail", "new");
        }

        public static HashSet<string> Arquivos() =>
            new HashSet<string>(Directory.Exists(Pasta()) ? Directory.GetFiles(Pasta()) : new string[0]);

        /// <summary>Subject and body of a new message (not among the files seen before) to the address.</summary>
        public static string Esperar(string para, HashSet<string> antes)
        {
            // Polls 50 times with a 200 ms sleep after each pass, about ten seconds, and skips any
            // file in the earlier snapshot.
            for (int i = 0; i < 50; i++, Thread.Sleep(200))
                foreach (string f in Arquivos().Where(a => !antes.Contains(a)))
                {
                    string texto = Decodificar(File.ReadAllText(f));
                    // The address is matched case-insensitively anywhere in the decoded headers
                    // and body.
                    if (texto.IndexOf(para, StringComparison.OrdinalIgnoreCase) >= 0) return texto;
                }
            throw new Exception("no mail to " + para + " in " + Pasta());
        }

        // Headers, then the body (base64 as System.Net.Mail sends it) decoded.
        static string Decodificar(string mensagem)
        {
            // Headers end at the first blank line. The body after it is decoded only when the
            // headers declare base64, and is returned as UTF-8 text.
            int i = mensagem.IndexOf("\n\n");
            string cabecalho = mensagem.Substring(0, i), corpo = mensagem.Substring(i + 2);
            if (cabecalho.IndexOf("Content-Transfer-Encoding: base64", StringComparison.OrdinalIgnoreCase) >= 0)
                corpo = Encoding.UTF8.GetString(Convert.FromBase64String(corpo));
            return cabecalho + "\n\n" + corpo;
        }
    }
}
