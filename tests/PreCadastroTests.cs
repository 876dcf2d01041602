/*
 * Drives the pre-cadastro confirmation pages through a logged-in Site and checks the returned page
 * and the database rows that confirming writes. Exibir logs in, loads a confirmation page and
 * posts a protocol through btnExibir. The returned Pagina is then posted again with btnConfirmar
 * and any field overrides. Codigo reads the exported user code from the alerts, and the tests use
 * that code to find the row written to the activation table. Each test builds its own Site, and
 * all depend on fixed protocols 1, 2 and 3 already present in the database.
 */
using System;
using System.Text.RegularExpressions;
using Escolar.Classes.EscPreCadastro;
using Xunit;

namespace Escolar.Tests
{
    /// <summary>Issue 10: confirming pre-cadastros of students and of cards, and the pre-cadastro report.</summary>
    public class PreCadastroTests
    {
        /// <summary>
        /// Paths of the two confirmation pages. The student page's tests read ESCPRECADASTRO and
        /// the card page's tests read PRECADASTRO. Several theories take either path as their
        /// pagina argument.
        /// </summary>
        const string Aluno = "/WebForms/EscPreCadastro/ConfirmEscPreCadastro.aspx", Cartao = "/WebForms/Cartao/ConfirmPreCadastro.aspx";

        /// <summary>
        /// Logs in as the school user before every display and posts the protocol in txtProtocolo.
        /// Callers chain further posts on the returned page, so they run in the same logged-in
        /// Site.
        /// </summary>
        static Pagina Exibir(Site site, string pagina, string protocolo)
        {
            site.Logar("escola", "escola123");
            return site.Postar(site.Get(pagina), "btnExibir", "txtProtocolo", protocolo);
        }

        static string Codigo(Pagina p)
        {
            // The alerts are joined with newlines and the pattern is anchored with $, so the code
            // must be the trailing digits of the last alert. The assertion message prints all
            // alerts when nothing matches.
            var m = Regex.Match(string.Join("\n", p.Alertas), "O usuário foi exportado para o sistema VT Web Admin com o código de usuário: (\\d+)$");
            Assert.True(m.Success, string.Join("\n", p.Alertas));
            return m.Groups[1].Value;
        }

        [Fact]
        public void PreCadastroDeAlunoConfirmadoFicaAtivoEViraUsuarioDoCartao()
        {
            var site = new Site();
            var p = Exibir(site, Aluno, "2");
            Assert.Contains("value=\"LUCAS MOREIRA PINTO\"", p.Html);
            Assert.Contains("value=\"EMEF MONTEIRO LOBATO\"", p.Html);
            // The bairro is posted with a double space and read back below with a single one, so
            // this checks that confirming collapses repeated spaces.
            p = site.Postar(p, "btnConfirmar", "txtEmail", "rosa.moreira@escola.test", "txtBairro", "KOBRASOL  NORTE");
            string codigo = Codigo(p);
            Assert.DoesNotContain("LUCAS MOREIRA PINTO", p.Html);
            // Expects status 1, the posted e-mail and bairro, IDUSUARIOCADASTRO 2, and a non-null
            // DATACADASTRO, which NVL2 turns into 1.
            Assert.Equal("1|rosa.moreira@escola.test|KOBRASOL NORTE|2|1", string.Join("|", Banco.Consultar("SELECT STATUS, EMAIL, BAIRRO, IDUSUARIOCADASTRO, " +
                "NVL2(DATACADASTRO, 1, 0) FROM ESCPRECADASTRO WHERE IDPRECADASTRO = 2").Rows[0].ItemArray));
            var ativ = Banco.Consultar("SELECT PRV_ID, NOMEALUNO, NOMERESPONSAVEL, RGORGAO, CPF, UFMUNICIPIO, MUNICIPIO, BAIRRO, FONE2, EMAIL, IDINTEGRACAODESIGN, USUARIOCADASTRO " +
                "FROM prodata.ESCPRECADASTROATIVAR WHERE USR_ID = " + codigo).Rows[0];
            Assert.Equal("3778|LUCAS MOREIRA PINTO|ROSA MOREIRA|SSP|31415926590|SC|SÃO JOSÉ|KOBRASOL NORTE|4832220000|rosa.moreira@escola.test|19|SECRETARIA DA ESCOLA",
                string.Join("|", ativ.ItemArray));
            // The returned code must equal the highest USR_ID in the activation table, so it
            // belongs to the row this confirmation added.
            Assert.Equal(Convert.ToDecimal(codigo), Convert.ToDecimal(Banco.Valor("SELECT MAX(USR_ID) FROM prodata.ESCPRECADASTROATIVAR")));
        }

        // 1a via: a new card user with a new code; 2a via: the card user already known (200001) is updated.
        [Theory]
        [InlineData("1", "1", null, "ROBERTO CARLOS MENDES|SSP|FLORIANÓPOLIS|CENTRO|roberto.mendes@escola.test")]
        [InlineData("2", "2", "200001", "SILVIA REGINA PRADO|SJ|SÃO JOSÉ|CAMPINAS|")]
        public void PreCadastroDeCartaoConfirmadoFicaAtivoEGravaOUsuarioDoCartao(string protocolo, string via, string usuario, string gravado)
        {
            var site = new Site();
            var p = Exibir(site, Cartao, protocolo);
            // The via radio for this protocol must already be checked on display. The pattern only
            // needs the value and checked inside the same input tag.
            Assert.Matches("<input[^>]*value=\"" + via + "\"[^>]*checked", p.Html);
            // Only the bairro is posted. It is field 3 of the expected string, e.g. CENTRO for
            // protocol 1.
            p = site.Postar(p, "btnConfirmar", "txtBairro", gravado.Split('|')[3]);
            string codigo = Codigo(p);
            // A second via must reuse the known card user code. A first via must get a new code
            // above 200001.
            if (usuario != null) Assert.Equal(usuario, codigo);
            else Assert.True(Convert.ToInt32(codigo) > 200001);
            Assert.Equal(1m, Convert.ToDecimal(Banco.Valor("SELECT STATUS FROM PRECADASTRO WHERE IDPRECADASTRO = " + protocolo)));
            Assert.Equal(gravado, string.Join("|", Banco.Consultar("SELECT NOME, RGORGAO, MUNICIPIO, BAIRRO, EMAIL FROM prodata.PRECADASTROATIVAR WHERE USR_ID = " + codigo).Rows[0].ItemArray));
            // Exactly one activation row may exist for that name, so confirming must not duplicate
            // the card user.
            Assert.Equal(1m, Convert.ToDecimal(Banco.Valor("SELECT COUNT(*) FROM prodata.PRECADASTROATIVAR WHERE NOME = '" + gravado.Split('|')[0] + "'")));
        }

        // Needs the viewer page VisualizaRelPreCadastroWeb.aspx (issue 8) in the web root.
        [Fact]
        public void FichaDePreCadastroMostraOProtocoloExibido()
        {
            var site = new Site();
            // Protocol 3 is already activated, so its display is refused. The viewer URL carries
            // no protocol, so the ficha depends on what this earlier display left in the same
            // Site.
            Exibir(site, Aluno, "3");
            var ficha = site.Get("/WebForms/Relatorio/VisualizaRelPreCadastroWeb.aspx");
            Assert.Contains("MARIANA CASTRO VIEIRA", ficha.Texto);
            Assert.Contains("ESCOLA MUNICIPAL CECILIA MEIRELES", ficha.Texto);
            Assert.DoesNotContain("LUCAS MOREIRA PINTO", ficha.Texto);
        }

        [Theory]
        [InlineData(2012, 6, 10, 2024, 6, 9, 11)]
        [InlineData(2012, 6, 10, 2024, 6, 10, 12)]
        [InlineData(2012, 6, 10, 2024, 5, 30, 11)]
        public void CalculaIdadeContaOsAniversariosJaFeitos(int a, int m, int d, int ba, int bm, int bd, int idade)
        {
            // calculaIdade takes the birth date first and the reference date second, and counts
            // only whole birthdays. For a birth on 10/06/2012 it gives 11 on 09/06/2024 and on
            // 30/05/2024, and 12 on 10/06/2024.
            Assert.Equal(idade, ESCPRECADASTRO.calculaIdade(new DateTime(a, m, d), new DateTime(ba, bm, bd)));
        }

        [Theory]
        [InlineData(Aluno, "abc", "Preencha o campo Código do Protocolo com um Número!")]
        [InlineData(Aluno, "", "Preencha o campo Código do Protocolo !")]
        [InlineData(Aluno, "999", "Nenhum pré-cadastro encontrado!")]
        [InlineData(Aluno, "3", "O pré-cadastro encontrado com esse código já foi ativado !")]
        [InlineData(Cartao, "3", "O pré-cadastro encontrado com esse código foi cancelado. Existe um pré-cadastro mais recente !")]
        public void ProtocoloInvalidoOuNaoPendenteNaoEExibido(string pagina, string protocolo, string mensagem)
        {
            var p = Exibir(new Site(), pagina, protocolo);
            // Each bad or non-pending protocol must give exactly one alert and no form, which is
            // checked by the absence of txtNome.
            Assert.Equal(new[] { mensagem }, p.Alertas);
            Assert.DoesNotContain("txtNome", p.Html);
        }

        // Protocol 1: a pending student aged under 18 with only a birth certificate and the mother's RG.
        [Theory]
        [InlineData(new[] { "txtNomeMae", "" }, " - O campo Nome da Mãe deve ser preenchido!\n - O campo Nome do Responsável deve ser preenchido!\n - O campo RG do Responsável deve ser preenchido!\n - O campo Órgão Emissor do RG do Responsável deve ser preenchido!\n - O campo UF do RG do Responsável deve ser preenchido!\n - O campo CPF do Responsável deve ser preenchido!")]
        [InlineData(new[] { "txtDataNasc", "10/06/1990" }, " - O campo RG deve ser preenchido!\n - O campo Órgão Emissor do RG deve ser preenchido!\n - O campo UF do RG deve ser preenchido!\n - O campo CPF deve ser preenchido!")]
        [InlineData(new[] { "txtDataNasc", "31/02/2013" }, "A Data de Nascimento informada é inválida!")]
        [InlineData(new[] { "txtDataNasc", "10/06/1990", "txtRGNumero", "123", "ddlRGOrgao", "1", "txtRGUF", "XX", "txtCPF", "111.222.333-44", "txtEmail", "marcia@" },
            " - O C.P.F. Informado é Inválido!\n - O E-Mail Informado é Inválido!\n - A UF do RG Informado é Inválido!")]
        [InlineData(new[] { "txtNomeResp", "MARCIA FERREIRA", "txtRGRespNumero", "9876543", "ddlRGRespOrgao", "1", "txtRGRespUF", "SC", "txtCpfResponsavel", "135.792.468-28", "txtCertidaoNascimento", "" },
            " - Pelo menos um documento deve ser informado (RG, CPF ou Certidão de Nascimento)")]
        public void ConfirmacaoDeAlunoRecusaDadosFaltandoOuInvalidos(string[] campos, string mensagem)
        {
            var site = new Site();
            // Protocol 1 is displayed and confirmed with only the listed overrides, and all
            // messages arrive as one newline-joined alert. Moving the birth date to 1990 makes the
            // student an adult, so the student's own RG, órgão, UF and CPF become required.
            var p = site.Postar(Exibir(site, Aluno, "1"), "btnConfirmar", campos);
            Assert.Equal(new[] { mensagem }, p.Alertas);
            // A refused confirmation must leave the pre-cadastro pending, with status 0.
            Assert.Equal(0m, Convert.ToDecimal(Banco.Valor("SELECT STATUS FROM ESCPRECADASTRO WHERE IDPRECADASTRO = 1")));
        }
    }
}
