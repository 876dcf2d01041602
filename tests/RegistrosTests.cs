/*
 * Exercises the basic list-and-edit registers in two ways: through the web Site, and directly
 * through the READ and Utilitarios helpers. Results are checked against the database with Banco.
 * Unico builds names that vary per run from the clock, and Com appends a register's extra fields
 * after its main field/value pair. Page tests go from a Cons list page to a Cad edit page and
 * back, relying on the list returning with its filters and focused row. Helper tests open their
 * own OracleConnection and transaction, commit, and then read back through Banco.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using System.Text.RegularExpressions;
using Configuracoes.Classes.EscNivel;
using ControleAcesso.Classes.Auditoria;
using Utils.Classes;
using Xunit;

namespace Escolar.Tests
{
    /// <summary>Issue 3: the basic registers (list + edit pages) and each record's history.</summary>
    public class RegistrosTests
    {
        /// <summary>
        /// Ticks / 10000 is milliseconds, and the modulo keeps its last six digits, giving e.g. "T3
        /// PAIS 482913". The suffix therefore repeats after 1,000,000 ms, about 16.7 minutes.
        /// </summary>
        static string Unico(string prefixo) => "T3 " + prefixo + " " + (DateTime.Now.Ticks / 10000 % 1000000);
        /// <summary>
        /// The main field/value pairs come first and the extras after, so Postar receives one flat
        /// name, value, name, value list.
        /// </summary>
        static string[] Com(string[] extras, params string[] campos) => campos.Concat(extras).ToArray();

        // Each register: search, include with "Salvar e Novo" and "Salvar e Fechar", alter and view the focused row, delete it;
        // the list comes back with its filters and focuses the row.
        [Theory]
        [InlineData("Pais", "txtDescricao", "PAIS", "IDPAIS", "NOME")]
        [InlineData("Municipio", "txtNome", "MUNICIPIO", "IDMUNICIPIO", "NOME", "ddlPais", "1", "ddlUF", "SC")]
        [InlineData("EscNivel", "txtDescricao", "ESCNIVEL", "IDNIVEL", "DESCRICAO")]
        [InlineData("EscModalidade", "txtDescricao", "ESCMODALIDADE", "IDMODALIDADE", "DESCRICAO", "ddlNivelEnsino", "1")]
        [InlineData("EscSerieCurso", "txtDescricao", "ESCSERIE", "IDSERIE", "DESCRICAO", "ddlNivelEnsino", "1", "txtSerieAntiga", "9ª SÉRIE")]
        [InlineData("EscTemplateHor", "txtDescricao", "ESCTEMPLATEHOR", "IDTEMPLATE", "DESCRICAO", "chkSEG_MAT", "on")]
        public void CadastroPesquisaIncluiAlteraVisualizaEExclui(string pasta, string campo, string tabela, string chave, string descricao, params string[] extras)
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            string nome = Unico(tabela);
            // Searching for the unique name first proves the list starts empty for it. It also
            // leaves that filter set for the returns to the list below.
            var lista = site.Postar(site.Get($"/WebForms/{pasta}/Cons{pasta}.aspx"), "btnPesquisar", Com(extras, "txtDesc", nome));
            Assert.Contains("Nenhum dado para exibir", lista.Texto);

            var cad = site.Postar(lista, "btnIncluir");
            Assert.EndsWith($"/Cad{pasta}.aspx?acao=2", cad.Url.PathAndQuery);
            // acao=2 is the include mode, and the page stays in it after Salvar e Novo. Lower case
            // is posted and upper case is expected in the list, so saving uppercases the
            // description.
            cad = site.Postar(cad, "btnSalvarNovo", Com(extras, campo, nome.ToLower() + " um"));
            Assert.EndsWith($"/Cad{pasta}.aspx?acao=2", cad.Url.PathAndQuery);
            Assert.Contains("Registro Salvo com Sucesso", cad.Texto);
            lista = site.Postar(cad, "btnSalvarFechar", Com(extras, campo, nome + " DOIS"));
            Assert.EndsWith($"/Cons{pasta}.aspx", lista.Url.AbsolutePath);
            Assert.Contains(nome + " UM", lista.Texto);
            Assert.Contains(nome + " DOIS", lista.Texto);

            // The second row's key is read from the database. It then selects the grid row through
            // grdConsulta$F, whose value has the form index:key, here 0:id.
            string id = Convert.ToString(Banco.Valor($"SELECT {chave} FROM {tabela} WHERE {descricao} = '{nome} DOIS'"));
            var alt = site.Postar(lista, "btnAlterar", "grdConsulta$F", "0:" + id);
            // acao=3 opens that Id for editing. acao=5 below is the read-only view, where the
            // fields come back disabled.
            Assert.EndsWith("acao=3&Id=" + id, alt.Url.Query);
            lista = site.Postar(alt, "btnSalvarFechar", campo, nome + " tres");
            Assert.Equal(nome + " TRES", Banco.Valor($"SELECT {descricao} FROM {tabela} WHERE {chave} = {id}"));
            Assert.Contains(nome + " UM", lista.Texto);
            // After saving, the list focuses the edited row again, whatever its index.
            Assert.Matches("grdConsulta\\$F\" value=\"\\d+:" + id + "\"", lista.Html);

            var ver = site.Postar(lista, "btnVisualizar");
            Assert.EndsWith("acao=5&Id=" + id, ver.Url.Query);
            Assert.Matches($"value=\"{nome} TRES\"[^>]*disabled=\"disabled\"", ver.Html);
            // Fechar returns to the list with the same row focused. Excluir then deletes that row
            // with no key posted.
            lista = site.Postar(site.Postar(ver, "btnFechar"), "btnExcluir");
            Assert.Equal(0L, Convert.ToInt64(Banco.Valor($"SELECT COUNT(*) FROM {tabela} WHERE {chave} = {id}")));
            Assert.DoesNotContain(nome + " TRES", lista.Texto);
            Assert.Contains(nome + " UM", lista.Texto);
        }

        // The edit page's "Histórico" opens ConsAuditoria (through the ControleAcesso path), which lists who changed that record,
        // when and how; the page is also served at its own path, and Fechar closes the popup.
        [Fact]
        public void HistoricoMostraAsAlteracoesDoRegistro()
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            string nome = Unico("HIST");
            var lista = site.Postar(site.Get("/WebForms/EscNivel/ConsEscNivel.aspx"), "btnPesquisar", "txtDesc", nome);
            lista = site.Postar(site.Postar(lista, "btnIncluir"), "btnSalvarFechar", "txtDescricao", nome);
            // After Salvar e Fechar, the list URL carries the new record's Id, so the key is taken
            // from the query string.
            string id = Regex.Match(lista.Url.Query, "Id=(\\d+)").Groups[1].Value;
            lista = site.Postar(site.Postar(lista, "btnAlterar"), "btnSalvarFechar", "txtDescricao", nome + " B");

            // Histórico is reached from the view page. Its target comes back as a popup URL rather
            // than as a navigation.
            var hist = site.Postar(site.Postar(lista, "btnVisualizar"), "btnHistorico");
            Assert.StartsWith("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx?", hist.Popup);
            Assert.Contains("Id1=" + id, hist.Popup);
            // The same URL is fetched as given and again without the /ControleAcesso prefix. Both
            // must list the alteration before the inclusion, show the user's name, and show
            // nothing from other records.
            foreach (var url in new[] { hist.Popup, hist.Popup.Replace("/ControleAcesso", "") })
            {
                var pop = site.Get(url);
                Assert.Contains("Nivel de Ensino", pop.Texto);
                Assert.Matches("ALTERAÇÃO[\\s\\S]*DESCRICAO=" + nome + " B[\\s\\S]*INCLUSÃO[\\s\\S]*DESCRICAO=" + nome + ";", pop.Texto);
                Assert.Contains("SECRETARIA DA ESCOLA MONTEIRO LOBATO", pop.Texto);
                Assert.DoesNotContain("ENSINO FUNDAMENTAL", pop.Texto);
            }
            // Fechar on the popup must answer with script that hides the parent's popup.
            Assert.Contains("window.parent.popUp.Hide()", site.Postar(site.Get(hist.Popup), "btnFechar").Html);
        }

        // Seguranca.ControlaAcesso: the list's buttons follow the rights of the user's menu rows.
        [Theory]
        [InlineData("escola", true)]
        [InlineData("consulta", false)]
        public void BotoesSeguemOsDireitosDoMenu(string login, bool altera)
        {
            var site = new Site();
            // The seeded users' passwords are the login followed by 123.
            site.Logar(login, login + "123");
            var lista = site.Postar(site.Get("/WebForms/EscNivel/ConsEscNivel.aspx"), "btnPesquisar");
            foreach (var botao in new[] { "btnIncluir", "btnAlterar", "btnExcluir" })
                Assert.Equal(!altera, Regex.IsMatch(lista.Html, "name=\"[^\"]*\\$" + botao + "\"[^>]*disabled"));
            // Visualizar stays enabled for both users.
            Assert.DoesNotMatch("name=\"[^\"]*\\$btnVisualizar\"[^>]*disabled", lista.Html);
        }

        // A required field left empty (or a page's own rule) gives the page's message and nothing is saved.
        [Theory]
        [InlineData("Pais", "txtDescricao", "", " - O campo Nome deve ser preenchido!")]
        [InlineData("EscTemplateHor", "txtDescricao", "", " - O campo Descrição deve ser preenchido!")]
        [InlineData("EscSerieCurso", "txtDescricao", "T3 SEM ANTIGA", " - O campo Série Antiga deve ser preenchido!\n - O campo Série Antiga deve ser Preenchido!", "ddlNivelEnsino", "1")]
        [InlineData("Municipio", "txtNome", "T3 SEM UF", "Para os Municipios do Brasil, o campo UF é obrigatório!", "ddlPais", "1", "ddlUF", "")]
        public void CampoObrigatorioVazioDaAMensagemENaoGrava(string pasta, string campo, string valor, string mensagem, params string[] extras)
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            // Table names are the folder name in upper case, except EscSerieCurso, whose table is
            // ESCSERIE.
            string tabela = pasta == "EscSerieCurso" ? "ESCSERIE" : pasta.ToUpper();
            object antes = Banco.Valor("SELECT COUNT(*) FROM " + tabela);
            // The include page is opened directly with acao=2. On failure it stays on Cad
            // (AbsolutePath ignores the query), and the row count must be unchanged.
            var cad = site.Postar(site.Get($"/WebForms/{pasta}/Cad{pasta}.aspx?acao=2"), "btnSalvarFechar", Com(extras, campo, valor));
            Assert.Equal(new[] { mensagem }, cad.Alertas);
            Assert.EndsWith($"/Cad{pasta}.aspx", cad.Url.AbsolutePath);
            Assert.Equal(antes, Banco.Valor("SELECT COUNT(*) FROM " + tabela));
        }

        // READ.Pesquisar: each filter compares by its type (equal / starts with / contains) and is skipped when empty.
        [Theory]
        [InlineData("NOME", READ.DomTipoPesq.IGUAL, "PARAGUAI", "PARAGUAI")]
        [InlineData("NOME", READ.DomTipoPesq.IGUAL, "PARA", "")]
        [InlineData("IDPAIS", READ.DomTipoPesq.Igual, "2", "ARGENTINA")]
        [InlineData("NOME", READ.DomTipoPesq.INICIAR, "PARA", "PARAGUAI")]
        [InlineData("NOME", READ.DomTipoPesq.INICIAR, "RA", "")]
        [InlineData("NOME", READ.DomTipoPesq.CONTEM, "RA", "BRASIL,PARAGUAI")]
        [InlineData("NOME", READ.DomTipoPesq.CONTEM, "", "ARGENTINA,BRASIL,PARAGUAI")]
        public void PesquisarFiltraPeloTipoEPulaOVazio(string coluna, READ.DomTipoPesq tipo, string valor, string esperado)
        {
            // One filter is configured. The key column IDPAIS is searched as a number and names as
            // text.
            var filtros = new READ.CamposPesq2(1);
            filtros.ListaCampos[0].NomeCampo = coluna;
            filtros.ListaCampos[0].NomeParametro = "valor";
            filtros.ListaCampos[0].TipoCampo = coluna == "IDPAIS" ? READ.DomTipoCampo.Numero : READ.DomTipoCampo.Texto;
            filtros.ListaCampos[0].TipoPesquisa = tipo;
            filtros.ListaCampos[0].ValorPesquisa = valor;
            var dt = new DataTable();
            // The extra condition IDPAIS <= 3 limits the rows to three countries, ordered by NOME.
            // For example, CONTEM with RA returns two names, while an empty value skips the filter
            // and returns all three.
            READ.Pesquisar(dt, "PAIS", filtros, "IDPAIS, NOME", "NOME", "IDPAIS <= 3", Banco.Conexao);
            Assert.Equal(esperado, string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r["NOME"])));
        }

        // Utilitarios.Gravar: a new row gets MAX+1 as key (returned and put in the row), then is updated and deleted by it;
        // each write leaves an AUDITORIA row when the audit context was set on the connection, none otherwise.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void GravarIncluiAlteraExcluiDevolveAChaveEAudita(bool auditar)
        {
            string nome = Unico(auditar ? "GRAVAR AUD" : "GRAVAR");
            var linha = new DsESCNIVEL().ESCNIVEL.NewESCNIVELRow();
            linha.DESCRICAO = nome;
            linha.SITUACAO = 1;
            // The expected key is read before the insert as MAX+1, or 1 when the table is empty.
            decimal proxima = Convert.ToDecimal(Banco.Valor("SELECT NVL(MAX(IDNIVEL),0)+1 FROM ESCNIVEL"));
            // Each call opens its own connection, sets the audit context on it when asked, runs
            // Gravar inside a transaction and commits. This makes each write visible to Banco
            // before the next assertion.
            string Gravar(AcoesPagina acao)
            {
                using (var cnx = new OracleConnection(Banco.Conexao))
                {
                    cnx.Open();
                    // The audit context is set on the same connection before the transaction. Its
                    // arguments reappear in the AUDITORIA rows checked below: user 2,
                    // functionality 4, module ES.
                    if (auditar) new AUDITORIA().SetarParametrosAuditoriaOracle("1", "2", "ES", "teste", "/teste", "s", cnx, 4);
                    var tran = cnx.BeginTransaction();
                    string chave = Utilitarios.Gravar(null, linha, acao, cnx, tran);
                    tran.Commit();
                    return chave;
                }
            }

            // Incluir returns the new key as a string and also writes it into the row's IDNIVEL.
            // Alterar and Excluir then find the record by that key.
            Assert.Equal(proxima.ToString(), Gravar(AcoesPagina.Incluir));
            Assert.Equal(proxima, linha.IDNIVEL);
            Assert.Equal(nome, Banco.Valor("SELECT DESCRICAO FROM ESCNIVEL WHERE IDNIVEL = " + proxima));
            linha.DESCRICAO = nome + " B";
            Assert.Equal(proxima.ToString(), Gravar(AcoesPagina.Alterar));
            Assert.Equal(nome + " B", Banco.Valor("SELECT DESCRICAO FROM ESCNIVEL WHERE IDNIVEL = " + proxima));
            Gravar(AcoesPagina.Excluir);
            Assert.Equal(0L, Convert.ToInt64(Banco.Valor("SELECT COUNT(*) FROM ESCNIVEL WHERE IDNIVEL = " + proxima)));

            // Audit rows are found by the unique name in DADOS and kept in write order by
            // IDAUDITORIA.
            var auditoria = Banco.Consultar("SELECT OPERACAO, CHAVE1, IDUSUARIO, IDFUNCIONALIDADE, SIGLAMODULO FROM AUDITORIA " +
                "WHERE TABELA = 'ESCNIVEL' AND DADOS LIKE '%" + nome + "%' ORDER BY IDAUDITORIA").Rows.Cast<DataRow>();
            Assert.Equal(auditar ? new[] { "INCLUSÃO", "ALTERAÇÃO", "EXCLUSÃO" } : new string[0], auditoria.Select(r => (string)r["OPERACAO"]));
            // Each audit row joins key, user, functionality and module, so key 7 gives 7|2|4|ES.
            // With auditing off there are no rows and Assert.All passes on the empty set.
            Assert.All(auditoria, r => Assert.Equal(proxima + "|2|4|ES", r["CHAVE1"] + "|" + r["IDUSUARIO"] + "|" + r["IDFUNCIONALIDADE"] + "|" + r["SIGLAMODULO"]));
        }

        // Utilitarios.Gravar of a table: an added row with no key gets MAX+1, in the database and in the row.
        [Fact]
        public void GravarTabelaPoeAChaveNovaNaLinha()
        {
            var tabela = new DsESCNIVEL().ESCNIVEL;
            // The row is added with key 0, which Gravar treats as no key and replaces with MAX+1.
            var linha = tabela.AddESCNIVELRow(0, Unico("GRAVAR TABELA"), 1);
            using (var cnx = new OracleConnection(Banco.Conexao))
            {
                cnx.Open();
                var tran = cnx.BeginTransaction();
                Utilitarios.Gravar(tabela, cnx, tran);
                tran.Commit();
            }
            // Reading back by linha.IDNIVEL proves the new key was put into the row, not only into
            // the database.
            Assert.Equal(linha.DESCRICAO, Banco.Valor("SELECT DESCRICAO FROM ESCNIVEL WHERE IDNIVEL = " + linha.IDNIVEL));
        }
    }
}
