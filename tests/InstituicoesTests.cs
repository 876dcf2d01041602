/*
 * Checks the institution screens: creating, changing and viewing an institution with its history;
 * its address, phone and e-mail popups; the users linked to it; its grades and courses; and the
 * data update a school is asked for at login. Popups are opened with Abrir. After a popup saves,
 * pressing btnGeraPostBack on the calling page refreshes it, and the contacts reach the database
 * only when the institution itself is saved. Checks read single values with Valor, keyed on the
 * codes 9101 to 9103 that the tests create, or on seeded institution 3.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Escolar.Tests
{
    /// <summary>Issue 4: institutions with their addresses, phones and e-mails, users and grades; a school's own data update.</summary>
    public class InstituicoesTests
    {
        /// <summary>
        /// Resolves the popup path against the page's own URL, so a relative path such as
        /// "../PopUp/PopUpCadEndereco.aspx?acao=2" is requested from the right folder.
        /// </summary>
        static Pagina Abrir(Site s, Pagina p) => s.Get(new Uri(p.Url, p.Popup).ToString());
        /// <summary>
        /// Convert.ToString gives "" for a missing row or a NULL value, which the checks below test
        /// against instead of null.
        /// </summary>
        static string Valor(string sql) => Convert.ToString(Banco.Valor(sql));
        /// <summary>
        /// Wraps the query in '&amp;' so that a parameter matches only whole. For example, "Id1=3"
        /// is not found in "?Id1=30", because "&amp;Id1=30&amp;" doesn't contain "&amp;Id1=3&amp;".
        /// A URL without '?' is searched in full, since IndexOf returns -1.
        /// </summary>
        static bool Tem(string url, string parametro) => ("&" + url.Substring(url.IndexOf('?') + 1) + "&").Contains("&" + parametro + "&");

        // ConsEscLocal → Incluir; Salvar fills the general tab and saves.
        static Pagina NovaInstituicao(Site s) => s.Postar(s.Get("/WebForms/EscLocal/ConsEscLocal.aspx"), "btnIncluir");

        /// <summary>
        /// Fills the general tab with a fixed CNPJ, esfera 2 and a fantasy name derived from the
        /// code. The list then shows esfera 2 as ESTADUAL and the name in upper case.
        /// </summary>
        static Pagina Salvar(Site s, Pagina cad, string codigo, string nome) =>
            s.Postar(cad, "btnSalvarFechar", "txtIDIntegracao", codigo, "txtNomeRSocial", nome, "txtNomeFantasia", "FANTASIA " + codigo,
                "txtCNPJ", "11222333000181", "rbEsfera", "2", "txtAnoLetivoVigente", "2025");

        [Fact]
        public void InstituicaoIncluidaAlteradaEVisualizadaComHistorico()
        {
            var s = new Site();
            s.Logar("escola", "escola123");
            var lista = Salvar(s, NovaInstituicao(s), "9101", "Escola Teste Inclusao");
            // ESCLOCAL, PESSOA and PESSOAJURIDICA are inserted together; the list comes back on the new IDLOCAL
            string idLocal = Valor("SELECT IDLOCAL FROM ESCLOCAL WHERE IDINTEGRACAO = '9101'"), idPessoa = Valor("SELECT IDPESSOA FROM ESCLOCAL WHERE IDINTEGRACAO = '9101'");
            // After saving, the page returns to the list filtered on the new IDLOCAL.
            Assert.EndsWith("/ConsEscLocal.aspx?acao=1&Id=" + idLocal, lista.Url.PathAndQuery);
            Assert.Matches("9101\\s+ESCOLA TESTE INCLUSAO\\s+FANTASIA 9101\\s+11222333000181\\s+ESTADUAL", lista.Texto);
            Assert.Equal("ESCOLA TESTE INCLUSAO", Valor("SELECT NOMEPESSOA FROM PESSOA WHERE IDPESSOA = " + idPessoa));
            Assert.Equal("FANTASIA 9101;2", Valor("SELECT J.NOMEFANTASIA || ';' || L.ESFERA FROM PESSOAJURIDICA J JOIN ESCLOCAL L ON L.IDPESSOA = J.IDPESSOA WHERE L.IDLOCAL = " + idLocal));

            lista = s.Postar(lista, "btnPesquisar", "txtCodigoInt", "9101");
            // "0:" plus IDLOCAL selects that row of the filtered list for btnAlterar.
            var cad = s.Postar(lista, "btnAlterar", "grdConsulta_F", "0:" + idLocal);
            Assert.Contains("Alterar Instituições de Ensino", cad.Texto);
            Assert.Contains("value=\"ESCOLA TESTE INCLUSAO\"", cad.Html);
            var hist = s.Postar(cad, "btnHistorico");
            Assert.Contains("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx?acao=1", hist.Popup);
            // The history popup gets functionality 7 and both keys, the local first and the person
            // second.
            Assert.True(Tem(hist.Popup, "Func=7") && Tem(hist.Popup, "Id1=" + idLocal) && Tem(hist.Popup, "Id2=" + idPessoa), hist.Popup);
            lista = s.Postar(cad, "btnSalvarFechar", "txtNomeRSocial", "Escola Teste Alterada");
            Assert.Contains("ESCOLA TESTE ALTERADA", lista.Texto);
            // the history (CF_ESCOLA, keys IDLOCAL;IDPESSOA) holds each table's insert and change
            Assert.Equal("ESCLOCAL INCLUSÃO,ESCLOCAL ALTERAÇÃO,PESSOA INCLUSÃO,PESSOA ALTERAÇÃO,PESSOAJURIDICA INCLUSÃO,PESSOAJURIDICA ALTERAÇÃO",
                Valor("SELECT GROUP_CONCAT(TABELA || ' ' || OPERACAO ORDER BY TABELA, IDAUDITORIA) FROM AUDITORIA WHERE IDFUNCIONALIDADE = 7 " +
                      "AND CHAVE1 = '" + idLocal + "' AND CHAVE2 = '" + idPessoa + "'"));

            var ver = s.Postar(s.Postar(lista, "btnPesquisar", "txtCodigoInt", "9101"), "btnVisualizar", "grdConsulta_F", "0:" + idLocal);
            Assert.Contains("Visualizar Instituições de Ensino", ver.Texto);
            // Visualizar opens the same form with its fields and save button disabled.
            Assert.Matches("value=\"ESCOLA TESTE ALTERADA\"[^>]*disabled", ver.Html);
            Assert.Matches("name=\"[^\"]*btnSalvarFechar\"[^>]*disabled", ver.Html);
        }

        [Fact]
        public void EnderecoTelefoneEEmailDosPopupsSaoGravadosComAInstituicao()
        {
            var s = new Site();
            s.Logar("escola", "escola123");
            var cad = NovaInstituicao(s);
            // address: Brasil / SC from the company's parameters; another state lists its own municipalities
            var tela = s.Postar(cad, "btnIncluirEnd");
            Assert.StartsWith("../PopUp/PopUpCadEndereco.aspx?acao=2", tela.Popup);
            var pop = Abrir(s, tela);
            Assert.Contains("<option selected=\"selected\" value=\"SC\">", pop.Html);
            // Changing the state posts back and reloads the municipality list for the new state.
            pop = s.Postar(pop, "ddlUF", "ddlUF", "PR");
            Assert.Contains("CURITIBA", pop.Texto);
            Assert.DoesNotContain("FLORIANÓPOLIS", pop.Texto);
            pop = s.Postar(pop, "btnSalvarFechar", "ddlMunicipio", "4", "txtLogradouro", "RUA XV DE NOVEMBRO", "txtNumero", "500");
            Assert.Contains("window.parent.popUp.Hide()", pop.Html);
            // btnGeraPostBack is pressed on the calling page, not the popup, so that its grid
            // shows the address kept so far.
            cad = s.Postar(tela, "btnGeraPostBack");
            Assert.Contains("RUA XV DE NOVEMBRO", cad.Texto);
            // phone tied to that address, e-mail
            tela = s.Postar(cad, "btnIncluirTel");
            pop = Abrir(s, tela);
            // The address option is read from the phone popup, and its value may be negative
            // before the institution is saved.
            string endereco = Regex.Match(pop.Html, "<option value=\"(-?\\d+)\">CURITIBA").Groups[1].Value;
            s.Postar(pop, "btnSalvarFechar", "txtTelefone", "4133334444", "ddlEnderecoRel", endereco);
            tela = s.Postar(s.Postar(tela, "btnGeraPostBack"), "btnIncluirEndElet");
            s.Postar(Abrir(s, tela), "btnSalvarFechar", "txtDescricao", "Contato@Escola9102.test");
            cad = s.Postar(tela, "btnGeraPostBack");
            // The e-mail typed in mixed case is shown in lower case.
            Assert.Contains("contato@escola9102.test", cad.Texto);
            // No address is stored yet; the contacts wait for the institution's own save.
            Assert.Null(Banco.Valor("SELECT 1 FROM PESSOAENDERECO E JOIN ESCLOCAL L ON L.IDPESSOA = E.IDPESSOA WHERE L.IDINTEGRACAO = '9102'"));

            Salvar(s, cad, "9102", "Escola Teste Contatos");
            string idPessoa = Valor("SELECT IDPESSOA FROM ESCLOCAL WHERE IDINTEGRACAO = '9102'");
            string idEndereco = Valor("SELECT IDPESSOAENDERECO FROM PESSOAENDERECO WHERE IDPESSOA = " + idPessoa + " AND IDMUNICIPIO = 4 AND UF = 'PR'");
            // A missing address would give "" through Valor.
            Assert.NotEqual("", idEndereco);
            // the phone points at the address's new id
            Assert.Equal(idEndereco, Valor("SELECT IDPESSOAENDERECO FROM PESSOATELEFONE WHERE IDPESSOA = " + idPessoa + " AND TELEFONE = '4133334444'"));
            Assert.Equal("1", Valor("SELECT PRINCIPAL FROM PESSOAENDERECOELETRONICO WHERE IDPESSOA = " + idPessoa + " AND DESCRICAO = 'contato@escola9102.test'"));

            // altering: delete the phone and change the e-mail
            var lista = s.Postar(s.Get("/WebForms/EscLocal/ConsEscLocal.aspx"), "btnPesquisar", "txtCodigoInt", "9102");
            cad = s.Postar(lista, "btnAlterar", "grdConsulta_F", "0:" + Valor("SELECT IDLOCAL FROM ESCLOCAL WHERE IDINTEGRACAO = '9102'"));
            // grdTelefone$S carries the id of the phone to delete; the deletion takes effect on
            // the later save.
            cad = s.Postar(cad, "btnExcluirTel", "grdTelefone$S", Valor("SELECT IDPESSOATELEFONE FROM PESSOATELEFONE WHERE IDPESSOA = " + idPessoa));
            string idEmail = Valor("SELECT IDPESSOAENDERECOELETRONICO FROM PESSOAENDERECOELETRONICO WHERE IDPESSOA = " + idPessoa);
            tela = s.Postar(cad, "btnAlterarEndElet", "grdEnderecoEletronico$S", idEmail);
            // The e-mail popup is opened for change (acao=3), with the person and e-mail ids and
            // the callback that refreshes the form.
            Assert.EndsWith("acao=3&CallBack=CallBackAtualizaForm&IdPessoa=" + idPessoa + "&IdPessoaEnderecoEletronico=" + idEmail, tela.Popup);
            s.Postar(Abrir(s, tela), "btnSalvarFechar", "txtDescricao", "secretaria@escola9102.test");
            // The page is refreshed, then the institution is saved, which stores both the deletion
            // and the new e-mail.
            s.Postar(s.Postar(tela, "btnGeraPostBack"), "btnSalvarFechar");
            Assert.Null(Banco.Valor("SELECT 1 FROM PESSOATELEFONE WHERE IDPESSOA = " + idPessoa));
            Assert.Equal("secretaria@escola9102.test", Valor("SELECT DESCRICAO FROM PESSOAENDERECOELETRONICO WHERE IDPESSOA = " + idPessoa));
        }

        [Fact]
        public void EnderecoAlteradoGuardaSeuTipo()
        {
            var s = new Site();
            s.Logar("escola", "escola123");
            var tela = s.Postar(NovaInstituicao(s), "btnIncluirEnd");
            // Address type 3 is chosen when the address is first included.
            s.Postar(Abrir(s, tela), "btnSalvarFechar", "ddlTipoEndereco", "3", "ddlMunicipio", "1", "txtLogradouro", "RUA DO CORREIO", "txtNumero", "10");
            Salvar(s, s.Postar(tela, "btnGeraPostBack"), "9103", "Escola Teste Correspondencia");
            string idLocal = Valor("SELECT IDLOCAL FROM ESCLOCAL WHERE IDINTEGRACAO = '9103'"), idPessoa = Valor("SELECT IDPESSOA FROM ESCLOCAL WHERE IDINTEGRACAO = '9103'");
            var cad = s.Postar(s.Postar(s.Get("/WebForms/EscLocal/ConsEscLocal.aspx"), "btnPesquisar", "txtCodigoInt", "9103"), "btnAlterar", "grdConsulta_F", "0:" + idLocal);
            tela = s.Postar(cad, "btnAlterarEnd", "grdEndereco$S", Valor("SELECT IDPESSOAENDERECO FROM PESSOAENDERECO WHERE IDPESSOA = " + idPessoa));
            var pop = Abrir(s, tela);
            Assert.Contains("<option selected=\"selected\" value=\"3\">CORRESPOND", pop.Html);   // CORRESPONDÊNCIA
            // Only the number is changed; the type must survive, giving "20;3".
            s.Postar(pop, "btnSalvarFechar", "txtNumero", "20");
            s.Postar(s.Postar(tela, "btnGeraPostBack"), "btnSalvarFechar");
            Assert.Equal("20;3", Valor("SELECT NUMERO || ';' || TIPO FROM PESSOAENDERECO WHERE IDPESSOA = " + idPessoa));
        }

        [Theory]
        [InlineData("2", "escola@sem-ponto", true)]
        [InlineData("2", "sem-arroba.test", true)]
        [InlineData("1", "www.escola.test", false)]   // a home page is not checked as an e-mail
        public void EmailInvalidoERecusadoNoPopup(string tipo, string descricao, bool recusado)
        {
            var s = new Site();
            s.Logar("escola", "escola123");
            var tela = s.Postar(NovaInstituicao(s), "btnIncluirEndElet");
            var r = s.Postar(Abrir(s, tela), "btnSalvarFechar", "rbTipo", tipo, "txtDescricao", descricao);
            // Type 2 is checked as an e-mail and refused with an alert. Type 1, a home page, is
            // accepted and closes the popup.
            Assert.Equal(recusado, r.Alertas.Contains("E-mail Digitado é Inválido!"));
            Assert.Equal(!recusado, r.Html.Contains("window.parent.popUp.Hide()"));
        }

        [Theory]
        [InlineData("", "", " - O campo Código deve ser preenchido!\n - O campo Razão Social deve ser preenchido!")]
        [InlineData("9103", "12345678000100", " - O C.N.P.J. Informado é Inválido!")]
        public void InstituicaoSemCamposObrigatoriosOuComCnpjInvalidoNaoEGravada(string codigo, string cnpj, string mensagem)
        {
            var s = new Site();
            s.Logar("escola", "escola123");
            var r = s.Postar(NovaInstituicao(s), "btnSalvarFechar", "txtIDIntegracao", codigo, "txtNomeRSocial", codigo == "" ? "" : "ESCOLA 9103",
                "txtNomeFantasia", "F", "txtCNPJ", cnpj, "rbEsfera", "1", "txtAnoLetivoVigente", "2025");
            // Every missing field is listed in one alert, each line starting with " - " and joined
            // by "\n".
            Assert.Equal(new[] { mensagem }, r.Alertas);
            Assert.Null(Banco.Valor("SELECT 1 FROM ESCLOCAL WHERE IDINTEGRACAO = '9103'"));
        }

        [Fact]
        public void UsuarioRelacionadoComSituacaoAlteradaERemovido()
        {
            var s = new Site();
            s.Logar("escola", "escola123");
            var lista = s.Postar(s.Get("/WebForms/EscLocal/ConsEscLocal.aspx"), "btnPesquisar", "txtCodigoInt", "3780");
            // "0:3" selects the institution with IDLOCAL 3 for relating users.
            var tela = s.Postar(lista, "btnRelUsuario", "grdConsulta_F", "0:3");
            Assert.Contains("Relacionar Usuários a Instituição de Ensino [COLEGIO ESTADUAL RUI BARBOSA]", tela.Texto);
            Assert.Equal(new[] { "Selecione o Usuário !" }, s.Postar(tela, "btnAddUsuario").Alertas);
            tela = s.Postar(tela, "btnAddUsuario", "ddlUsuario", "10");
            Assert.Contains("USUARIO EXTERNO SEM ESCOLA", tela.Texto);
            // Adding the same user again is refused with an alert.
            Assert.Equal(new[] { "Usuário já Relacionado na Instituição de Ensino !" }, s.Postar(tela, "btnAddUsuario", "ddlUsuario", "10").Alertas);
            Assert.Contains("/ConsAuditoria.aspx?acao=1", s.Postar(tela, "btnHistorico").Popup);
            Assert.EndsWith("/ConsEscLocal.aspx?acao=1&Id=3", s.Postar(tela, "btnSalvarFechar").Url.PathAndQuery);
            // A newly related user is stored with SITUACAO 1.
            Assert.Equal("1", Valor("SELECT SITUACAO FROM ESCLOCALUSUARIO WHERE IDLOCAL = 3 AND IDUSUARIO = 10"));

            // status changed in the grid's edit row
            tela = s.Get("/WebForms/EscLocal/CadEscLocalUsuario.aspx?acao=1&Id=3&Desc=RUI");
            // Event argument "E0" puts grid row 0 into edit mode; the next post sends "U" with the
            // edited field grdItem$E3 set to 0.
            tela = s.Postar(tela, null, "__EVENTTARGET", "ctl00$ContentCampos$grdItem", "__EVENTARGUMENT", "E0");
            tela = s.Postar(tela, null, "__EVENTTARGET", "ctl00$ContentCampos$grdItem", "__EVENTARGUMENT", "U", "grdItem$E3", "0");
            s.Postar(tela, "btnSalvarFechar");
            Assert.Equal("0", Valor("SELECT SITUACAO FROM ESCLOCALUSUARIO WHERE IDLOCAL = 3 AND IDUSUARIO = 10"));

            tela = s.Get("/WebForms/EscLocal/CadEscLocalUsuario.aspx?acao=1&Id=3&Desc=RUI");
            // grdItem$S names the relation to remove; after saving, institution 3 has no related
            // users left.
            s.Postar(s.Postar(tela, "btnExcluir", "grdItem$S", "310"), "btnSalvarFechar");
            Assert.Null(Banco.Valor("SELECT 1 FROM ESCLOCALUSUARIO WHERE IDLOCAL = 3"));
            // The history for functionality 12 holds the inclusion, the change and the removal, in
            // that order.
            Assert.Equal("INCLUSÃO,ALTERAÇÃO,EXCLUSÃO", Valor("SELECT GROUP_CONCAT(OPERACAO ORDER BY IDAUDITORIA) FROM AUDITORIA " +
                "WHERE IDFUNCIONALIDADE = 12 AND TABELA = 'ESCLOCALUSUARIO' AND CHAVE1 = '3' AND CHAVE2 = '10'"));
        }

        [Fact]
        public void SerieDaInstituicaoIncluidaPeloCodigoEAlterada()
        {
            var s = new Site();
            s.Logar("escola", "escola123");
            var cons = s.Get("/WebForms/EscLocalSerie/ConsEscLocalSerie.aspx");
            Assert.Equal("../../WebForms/PopUp/PopUpPesqEscLocal.aspx?CallBack=CallBackEscLocal", s.Postar(cons, "btnLupa").Popup);
            // Typing an unknown code posts back through the text box itself and raises an alert.
            Assert.Equal(new[] { "Nenhuma Instituição foi encontrada com o código digitado!" }, s.Postar(cons, "txtIdIntegracaoInst", "txtIdIntegracaoInst", "9999").Alertas);

            var cad = s.Postar(s.Postar(cons, "btnIncluir"), "txtIdIntegracaoInst", "txtIdIntegracaoInst", "3780");
            Assert.Contains("value=\"COLEGIO ESTADUAL RUI BARBOSA\"", cad.Html);
            cad = s.Postar(cad, "ddlNivelEnsino", "ddlNivelEnsino", "2");       // ENSINO MÉDIO: its modality and grade
            Assert.Contains("EDUCAÇÃO DE JOVENS E ADULTOS", cad.Texto);
            Assert.Contains("1ª SÉRIE", cad.Texto);
            Assert.DoesNotContain("1º ANO", cad.Texto);
            var lista = s.Postar(cad, "btnSalvarFechar", "ddlModalidadeEnsino", "3", "ddlSerie", "3", "ddlTurno", "3", "rbAtvSab", "1");
            // The key in the returned URL is unescaped before it is compared.
            Assert.EndsWith("/ConsEscLocalSerie.aspx?acao=1&Id=3;3;3;3", Uri.UnescapeDataString(lista.Url.PathAndQuery));
            Assert.Contains("EDUCAÇÃO DE JOVENS E ADULTOS", lista.Texto);
            // Saturday is stored as posted, Sunday defaults to 0, and the row is active.
            Assert.Equal("1;0;1", Valor("SELECT ATVSAB || ';' || ATVDOM || ';' || SITUACAO FROM ESCLOCALSERIE WHERE IDLOCAL = 3 AND IDSERIE = 3 AND IDMODALIDADE = 3 AND IDTURNO = 3"));

            cad = s.Postar(lista, "btnAlterar", "grdConsulta_F", "0:3;3;3;3");
            Assert.Contains("Alterar Séries ou Cursos da Instituição de Ensino", cad.Texto);
            Assert.Matches("<select disabled=\"disabled\" name=\"[^\"]*ddlTurno\"", cad.Html);   // the key can't be changed
            string hist = s.Postar(cad, "btnHistorico").Popup;
            // The history popup gets functionality 8 and all four parts of the key.
            Assert.True(Tem(hist, "Func=8") && Tem(hist, "Id1=3") && Tem(hist, "Id2=3") && Tem(hist, "Id3=3") && Tem(hist, "Id4=3"), hist);
            s.Postar(cad, "btnSalvarFechar", "rbAtvDom", "1");
            // Setting Sunday to 1 leaves the other two columns as they were.
            Assert.Equal("1;1;1", Valor("SELECT ATVSAB || ';' || ATVDOM || ';' || SITUACAO FROM ESCLOCALSERIE WHERE IDLOCAL = 3 AND IDSERIE = 3 AND IDMODALIDADE = 3 AND IDTURNO = 3"));
            Assert.Equal("INCLUSÃO,ALTERAÇÃO", Valor("SELECT GROUP_CONCAT(OPERACAO ORDER BY IDAUDITORIA) FROM AUDITORIA WHERE IDFUNCIONALIDADE = 8 " +
                "AND CHAVE1 = '3' AND CHAVE2 = '3' AND CHAVE3 = '3' AND CHAVE4 = '3'"));
        }

        [Fact]
        public void CursoSuperiorSemNomeNaoEGravado()
        {
            var s = new Site();
            s.Logar("escola", "escola123");
            var cad = s.Postar(s.Postar(s.Get("/WebForms/EscLocalSerie/ConsEscLocalSerie.aspx"), "btnIncluir"), "txtIdIntegracaoInst", "txtIdIntegracaoInst", "3780");
            cad = s.Postar(cad, "ddlNivelEnsino", "ddlNivelEnsino", "3");
            // Level 3 asks for a course name; without it the save is refused and nothing is
            // stored.
            var r = s.Postar(cad, "btnSalvarFechar", "ddlModalidadeEnsino", "2", "ddlSerie", "4", "ddlTurno", "3");
            Assert.Contains("O campo Nome do Curso deve ser Preenchido!", r.Alertas[0]);
            Assert.Null(Banco.Valor("SELECT 1 FROM ESCLOCALSERIE WHERE IDLOCAL = 3 AND IDSERIE = 4"));
        }

        [Fact]
        public void EscolaAtualizaSeusDadosNoLoginENaoEPerguntadaDeNovo()
        {
            var s = new Site();
            var inicio = s.Logar("atualiza", "atualiza123");
            // This user's institution is flagged for an update, so the login page opens the update
            // popup.
            Assert.Equal("/WebForms/EscLocal/AtualizaEscLocal.aspx?acao=3", inicio.Popup);
            var pop = Abrir(s, inicio);
            Assert.Contains("SECRETARIA, atualize os dados cadastrais da instituição de ensino.", pop.Texto);
            Assert.Contains("value=\"ceciliameireles@escola.test\"", pop.Html);
            Assert.Contains("selected=\"selected\" value=\"4\">CURITIBA<", pop.Html);   // its address is in PR, not in the default SC
            // An empty street is refused with the page's usual " - " field message.
            Assert.Equal(new[] { " - O campo Logradouro deve ser preenchido!" }, s.Postar(pop, "btnSalvar", "txtLogradouro", "").Alertas);
            var r = s.Postar(pop, "btnSalvar", "txtLogradouro", "Rua Nova", "txtFoneCelularContato", "48988887777", "txtFoneComercial", "4833330000",
                "txtEmailPrincipal", "Diretoria@Cecilia.test", "txtEmailAlternativo", "");
            Assert.Contains("window.parent.popUp.Hide()", r.Html);
            // Saving clears ATTDADOSPRXLOGIN, which is why a new login at the end gets no popup.
            Assert.Equal("0", Valor("SELECT ATTDADOSPRXLOGIN FROM ESCLOCAL WHERE IDLOCAL = 2"));
            // The main address keeps country 1, state PR and municipality 4, with the new street
            // stored in upper case.
            Assert.Equal("RUA NOVA 1 PR 4", Valor("SELECT LOGRADOURO || ' ' || IDPAIS || ' ' || UF || ' ' || IDMUNICIPIO FROM PESSOAENDERECO WHERE IDPESSOA = 2 AND PRINCIPAL = 1 AND TIPO = 2"));
            // Only active phones are listed, ordered by TIPO descending: the commercial number
            // comes before the mobile one.
            Assert.Equal("4833330000;48988887777", Valor("SELECT GROUP_CONCAT(TELEFONE ORDER BY TIPO DESC SEPARATOR ';') FROM PESSOATELEFONE WHERE IDPESSOA = 2 AND SITUACAO = 1"));
            // The main e-mail is stored in lower case, and the empty alternative adds no active
            // e-mail.
            Assert.Equal("diretoria@cecilia.test", Valor("SELECT GROUP_CONCAT(DESCRICAO) FROM PESSOAENDERECOELETRONICO WHERE IDPESSOA = 2 AND SITUACAO = 1"));
            Assert.Equal("", new Site().Logar("atualiza", "atualiza123").Popup);
        }
    }
}
