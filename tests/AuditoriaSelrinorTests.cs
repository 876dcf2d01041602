/*
 * Checks that a provider's attendance file is processed through the upload page, and that the
 * stored results can then be reviewed on the search page and its details popup. Each test starts a
 * fresh Site and logs in as the school user. It then sends a file through Processar and checks two
 * things: the alerts the page returns, and the rows Banco reads back from ESCAUDITORIAARQ (one per
 * file) and ESCAUDITORIAARQDET (one per stored detail line). The stored NOMEARQUIVO is the upload
 * name without ".txt", which is why the SQL checks rebuild it with Replace. The tests lean on
 * seeded data: the school of provider 3781 with its matriculas, and a file of provider 3778 named
 * with yesterday's date.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace Escolar.Tests
{
    /// <summary>Issue 9: provider attendance files (Auditoria Selrinor): process a provider's file, review the processed files.</summary>
    public class AuditoriaSelrinorTests
    {
        /// <summary>
        /// Man is the page that takes the upload and Cons the page that searches processed files;
        /// both are requested by path from the site root.
        /// </summary>
        const string Man = "/WebForms/EscAuditoriaSelrinor/ManAuditoriaSelrinor.aspx";
        const string Cons = "/WebForms/EscAuditoriaSelrinor/ConsAuditoriaSelrinor.aspx";

        /// <summary>
        /// Requests the upload page anew on every call and submits it with btnIniciar, carrying the
        /// given name and bytes in the uplcArquivo field. Because the form is fresh each time, a
        /// second upload of the same name in one test starts from a clean page.
        /// </summary>
        static Pagina Processar(Site site, string nome, byte[] conteudo)
        {
            return site.Enviar(site.Get(Man), "btnIniciar", "uplcArquivo", nome, conteudo);
        }

        /// <summary>
        /// Presses btnDetalhes on a search result and expects a relative popup path to the details
        /// page carrying an IdAuditoria query. Substring(5) drops the leading "../.." (five
        /// characters), leaving "/WebForms/..." so the popup is requested from the root.
        /// </summary>
        static Pagina Detalhes(Site site, Pagina cons)
        {
            cons = site.Postar(cons, "btnDetalhes");
            Assert.StartsWith("../../WebForms/PopUp/PopUpAuditoriaSelrinorDet.aspx?IdAuditoria=", cons.Popup);
            return site.Get(cons.Popup.Substring(5));
        }

        [Fact]
        public void ProcessaOArquivoDeExemploEVeSuasLinhasNaConsulta()
        {
            var site = new Site();
            Assert.Contains(Man, site.Logar("escola", "escola123").Html);
            // The sample file sits in the Dados folder beside the test binaries; its name starts
            // with provider 3781, which the header line repeats.
            string nome = "3781_20261201_080000.txt";
            var p = Processar(site, nome, File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dados", nome)));
            Assert.Contains("Processamento Efetuado com Sucesso! ", p.Alertas);
            // Five detail rows are stored, joined to the single file row whose header line was
            // kept as "C;3781".
            Assert.Equal(5L, Convert.ToInt64(Banco.Valor("SELECT COUNT(*) FROM ESCAUDITORIAARQDET D INNER JOIN ESCAUDITORIAARQ A ON A.IDAUDITORIA = D.IDAUDITORIA WHERE A.NOMEARQUIVO = '3781_20261201_080000' AND A.LINHACABECALHO = 'C;3781'")));

            // the count shown is the number of the last detail line (the header is line 1)
            var cons = site.Postar(site.Get(Cons), "btnPesquisar", "txtCodProvider", "3781", "txtDataSelrinorIni", "01/12/2026", "txtDataSelrinorFin", "02/12/2026");
            Assert.Matches("ESCOLA MUNICIPAL VINICIUS DE MORAES\\s+" + DateTime.Now.Year + "\\s+3781_20261201_080000\\s+01/12/2026 08:00:00\\s+6\\s+\\S+ \\S+\\s+escola", cons.Texto);
            var det = Detalhes(site, cons);
            Assert.Matches("2\\s+LUCAS PEREIRA NUNES\\s+10/05/2012\\s+SEL001\\s+ROSA NUNES\\s+SUCESSO\\s+SIM\\s+Processada com sucesso", det.Texto);
            Assert.Matches("5\\s+CARLA SOUZA LIMA\\s+05/05/2012\\s+SEL999\\s+SONIA LIMA\\s+SUCESSO\\s+NÃO\\s+Processada com sucesso", det.Texto);
            Assert.Matches("6\\s+ERRO\\s+NÃO\\s+O conteúdo do\\(s\\) campo\\(s\\) Matricula não pode\\(m\\) ser nulo\\(s\\)\\.", det.Texto);
        }

        [Fact]
        public void PesquisaOArquivoProcessadoVeSuasLinhasEAbreOsAlunosAusentes()
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            var cons = site.Get(Cons);
            Assert.Contains("Consultar Arquivos Processados", cons.Texto);
            // The window runs from yesterday to today so that the seeded 3778 file, named with
            // yesterday's date, falls inside it; the institution filter is a name prefix.
            cons = site.Postar(cons, "btnPesquisar", "txtCodProvider", "3778", "txtNomeInstituicao", "ESCOLA MUNICIPAL M",
                "txtDataSelrinorIni", DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), "txtDataSelrinorFin", DateTime.Today.ToString("dd/MM/yyyy"));
            Assert.Matches("3778\\s+ESCOLA MUNICIPAL MONTEIRO LOBATO\\s+" + DateTime.Now.Year + "\\s+3778_" + DateTime.Today.AddDays(-1).ToString("yyyyMMdd") + "_080000\\s+\\S+ 08:00:00\\s+4\\s", cons.Texto);
            var det = Detalhes(site, cons);
            Assert.Contains("Detalhes do arquivo", det.Texto);
            Assert.Matches("3\\s+BRUNO HENRIQUE SOUZA\\s+02/07/2012\\s+\\d+\\s+JOANA SOUZA\\s+SUCESSO\\s+SIM", det.Texto);
            Assert.Matches("4\\s+ERRO\\s+NÃO", det.Texto);

            // btnAlunosAusentes raises no alert and opens the report viewer with acao=5.
            var ausentes = site.Postar(cons, "btnAlunosAusentes");
            Assert.Empty(ausentes.Alertas);
            Assert.Equal("/WebForms/Relatorio/VisualizaRelatorioWeb.aspx?acao=5", ausentes.Popup);
            // A name prefix the 3778 school doesn't share leaves its file out of the result.
            Assert.DoesNotContain("3778_", site.Postar(cons, "btnPesquisar", "txtNomeInstituicao", "ESCOLA MUNICIPAL C").Texto);
        }

        // An empty line among the detail lines is skipped (the lines keep their numbers); a file dated in another year than the
        // school's (its records take the school's year) is still refused the second time.
        [Fact]
        public void LinhaVaziaEPuladaEArquivoDeOutroAnoNaoEProcessadoDuasVezes()
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            string linhas = "C;3781\r\nD;LUCAS PEREIRA NUNES;10052012;SEL001;ROSA NUNES\r\n\r\nD;CARLA SOUZA LIMA;05052012;SEL999;SONIA LIMA\r\n";
            Assert.Contains("Processamento Efetuado com Sucesso! ", Processar(site, "3781_20261204_080000.txt", Encoding.UTF8.GetBytes(linhas)).Alertas);
            // IDLINHADET keeps the file's line numbers, so the blank third line leaves a gap: the
            // stored lines are "2,4", not "2,3".
            Assert.Equal("2,4", Banco.Valor("SELECT GROUP_CONCAT(D.IDLINHADET ORDER BY D.IDLINHADET) FROM ESCAUDITORIAARQDET D INNER JOIN ESCAUDITORIAARQ A ON A.IDAUDITORIA = D.IDAUDITORIA WHERE A.NOMEARQUIVO = '3781_20261204_080000'"));

            // The name carries a date in the next calendar year, so it differs from the school's
            // current year.
            string nome = "3781_" + (DateTime.Now.Year + 1) + "0105_080000.txt";
            Assert.Contains("Processamento Efetuado com Sucesso! ", Processar(site, nome, Encoding.UTF8.GetBytes(linhas)).Alertas);
            Assert.Equal(new[] { "O arquivo selecionado já foi processado!" }, Processar(site, nome, Encoding.UTF8.GetBytes(linhas)).Alertas);
            // Exactly one file row exists for that name, stored under the current year as
            // ANOLETIVO rather than the year in the name.
            Assert.Equal(1L, Convert.ToInt64(Banco.Valor("SELECT COUNT(*) FROM ESCAUDITORIAARQ WHERE NOMEARQUIVO = '" + nome.Replace(".txt", "") + "' AND ANOLETIVO = " + DateTime.Now.Year)));
        }

        // The file's checks before processing; "seed" stands for the name of the file the seed already holds.
        [Theory]
        [InlineData("3781_20261202_080000.csv", "C;3781\nD;A;01012012;X;B", "Formato do Arquivo Selecionado não Permitido !")]
        [InlineData("3781_20261202.txt", "C;3781\nD;A;01012012;X;B", "O nome do arquivo é inválido ! O nome do arquivo deve conter: identificação do provider + data de processamento (aaaammdd) + hora de processamento (hhmmss), separados pelo caractere _. Exemplo: 3778_20110131_170845.txt")]
        [InlineData("3781_20261332_080000.txt", "C;3781\nD;A;01012012;X;B", "O nome do arquivo é inválido ! O nome do arquivo deve conter: identificação do provider + data de processamento (aaaammdd) + hora de processamento (hhmmss), separados pelo caractere _. Exemplo: 3778_20110131_170845.txt")]
        [InlineData("3781_20261202_080001.txt", "D;A;01012012;X;B\nD;A;01012012;X;B", "O Conteúdo do arquivo é inválido. Verificar!")]
        [InlineData("3781_20261202_080002.txt", "C;3781\n", "O Conteúdo do arquivo é inválido. Verificar!")]
        [InlineData("9999_20261202_080000.txt", "C;9999\nD;A;01012012;X;B", "O código da instituição de ensino informada no nome do arquivo não corresponde a uma instituição de ensino ativa no sistema. Verificar !")]
        [InlineData("3781_20261202_080003.txt", "C;3778\nD;A;01012012;X;B", "O código da instituição de ensino informada na linha cabeçalho do arquivo não é o mesmo do nome do arquivo. Verificar !")]
        [InlineData("seed", "C;3778\nD;A;01012012;X;B", "O arquivo selecionado já foi processado!")]
        [InlineData("", "", "Selecione o Arquivo para Processar !")]
        public void ArquivoRecusadoDaAMensagemENadaGrava(string nome, string conteudo, string mensagem)
        {
            // "seed" becomes the stored name of audit row 1 plus ".txt". Its header "C;3778"
            // matches that name, so only the duplicate check can refuse it.
            bool seed = nome == "seed";
            if (seed) nome = Banco.Valor("SELECT NOMEARQUIVO FROM ESCAUDITORIAARQ WHERE IDAUDITORIA = 1") + ".txt";
            var site = new Site();
            site.Logar("escola", "escola123");
            var p = Processar(site, nome, Encoding.UTF8.GetBytes(conteudo));
            // Each case yields exactly one alert: a wrong extension, a name without its time part,
            // a thirteenth month, no header line, a header with no detail, an unknown provider, a
            // header code that differs from the name, a duplicate, or no file at all.
            Assert.Equal(new[] { mensagem }, p.Alertas);
            // The row count for the name is 1 for the seed (the row that already existed) and 0
            // for every other case, so a refused file stores nothing; an empty name counts rows
            // with an empty NOMEARQUIVO.
            Assert.Equal(seed ? 1L : 0L, Convert.ToInt64(Banco.Valor("SELECT COUNT(*) FROM ESCAUDITORIAARQ WHERE NOMEARQUIVO = '" + nome.Replace(".txt", "") + "'")));
        }

        // Each detail line (line 2 of its own file of provider 3781): its result as stored. The school's matriculas (seed):
        // 31 LUCAS SEL001; 32 MARCOS and 33 PAULO SEL002; 34, 35 and 36 JOAO SILVA COSTA SEL003 (34 and 36 born 01/02/2012).
        [Theory]
        [InlineData(1, "D;LUCAS PEREIRA NUNES;10052012;SEL001;ROSA NUNES", 1, 31, "Processada com sucesso")]
        [InlineData(2, "D;PAULO VIEIRA LOPES;12072012;SEL002;VERA LOPES", 1, 33, "Processada com sucesso")]
        [InlineData(3, "D;JOAO SILVA COSTA;03042013;SEL003;BIA COSTA", 1, 35, "Processada com sucesso")]
        [InlineData(4, "D;JOAO SILVA COSTA;01022012;SEL003;MARIA COSTA", 1, 0, "Foram encontradas mais de 1 matricula ativa para esse registro")]
        [InlineData(5, "D;MARCOS VIEIRA LOPES;11062012;SEL999;VERA LOPES", 1, 32, "Processada com sucesso")]
        [InlineData(6, "D;JOAO SILVA COSTA;03042013;SEL999;NAIR COSTA", 1, 35, "Processada com sucesso")]
        [InlineData(7, "D;JOAO SILVA COSTA;01022012;SEL999;CELIA COSTA", 1, 36, "Processada com sucesso")]
        [InlineData(8, "D;CARLA SOUZA LIMA;05052012;SEL999;SONIA LIMA", 1, 0, "Processada com sucesso")]
        [InlineData(9, "D;JOSE DA SILVA;01012012;SEL004", 0, 0, "Número de campos da linha detalhe diferente de 5.")]
        [InlineData(10, "D;;NULL;;", 0, 0, "O conteúdo do(s) campo(s) Nome Completo do Aluno, Data de Nascimento, Matricula, Nome Mãe não pode(m) ser nulo(s).")]
        [InlineData(11, "D;JOSE DA SILVA;31022012;SEL004;ANA DA SILVA", 0, 0, "O conteúdo do(s) campo(s) Data de Nascimento não atende(m) suas especificações de tamanho ou formato.")]
        [InlineData(12, "D;JOSE DA SILVA;010120120;SEL0040000000000000000000000000000000000000000000000;ANA DA SILVA", 0, 0, "O conteúdo do(s) campo(s) Data de Nascimento, Matricula não atende(m) suas especificações de tamanho ou formato.")]
        public void LinhaDeDetalheGuardaSeuResultado(int caso, string linha, int status, int idMatricula, string erro)
        {
            // Each case makes its own file name by ending the time with the case number, for
            // example case 7 ends in "090007", so the cases never collide.
            string nome = "3781_20261203_0900" + caso.ToString("00");
            var site = new Site();
            site.Logar("escola", "escola123");
            Assert.Contains("Processamento Efetuado com Sucesso! ", Processar(site, nome + ".txt", Encoding.UTF8.GetBytes("C;3781\r\n" + linha + "\r\n")).Alertas);
            var d = Banco.Consultar("SELECT D.IDLINHADET, D.STATUS, D.IDMATRICULA, D.ERRO, D.NOMEALUNO, D.LINHADETALHE FROM ESCAUDITORIAARQDET D " +
                "INNER JOIN ESCAUDITORIAARQ A ON A.IDAUDITORIA = D.IDAUDITORIA WHERE A.NOMEARQUIVO = '" + nome + "'");
            Assert.Equal(1, d.Rows.Count);
            Assert.Equal(2, Convert.ToInt32(d.Rows[0]["IDLINHADET"]));
            // Status 1 marks a line that was processed, even when no single matricula fits: case 4
            // matches two of the seeded matriculas and keeps status 1 with no id. Status 0 marks a
            // line refused for its fields (cases 9 to 12), with every failing field named in one
            // message.
            Assert.Equal(status, Convert.ToInt32(d.Rows[0]["STATUS"]));
            // An empty IDMATRICULA is read as 0. Cases 3 and 6 (birth date only shared with 35)
            // both resolve to 35, while a known name under an unknown code still resolves, as in
            // case 5.
            Assert.Equal(idMatricula, d.Rows[0]["IDMATRICULA"] is DBNull ? 0 : Convert.ToInt32(d.Rows[0]["IDMATRICULA"]));
            Assert.Equal(erro, d.Rows[0]["ERRO"]);
            // NOMEALUNO is filled only for status 1 lines; LINHADETALHE keeps the raw line exactly
            // as sent.
            Assert.Equal(status == 1, !(d.Rows[0]["NOMEALUNO"] is DBNull));
            Assert.Equal(linha, d.Rows[0]["LINHADETALHE"]);
        }
    }
}
