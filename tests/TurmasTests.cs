/*
 * Drives the running school site end to end through the class pages and checks each step both in
 * the returned pages and in the database. The class test goes from the list through the edit form
 * and back: it includes a class, alters it, views it, reads its history and deletes it. The
 * assignment test moves a student into a class and then reopens the page to see the move. The
 * theories cover the timetable functions, the template rules and the refusals. Every web test logs
 * in with a fresh session first.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Escolar.Tests
{
    /// <summary>Issue 5: classes with their timetables (ConsEscTurma/CadEscTurma) and assigning students to classes (Enturmacao).</summary>
    public class TurmasTests
    {
        const string Cons = "/WebForms/EscTurma/ConsEscTurma.aspx", Ent = "/WebForms/EscTurma/Enturmacao.aspx";
        const string Cad1 = "/WebForms/EscTurma/CadEscTurma.aspx?acao=2&IdLocal=1&IdIntegracao=3778&NomeLocal=MONTEIRO";
        /// <summary>
        /// Student card numbers in the pages start with the current year, so expected texts are
        /// built from this value rather than a fixed year.
        /// </summary>
        static string Ano => DateTime.Today.Year.ToString();

        static Site Logado()
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            return site;
        }

        /// <summary>
        /// Collapses every run of whitespace into one space, so text split over table cells and
        /// indentation can be matched as a single line.
        /// </summary>
        static string Texto(Pagina p) => Regex.Replace(p.Texto, "\\s+", " ");
        /// <summary>
        /// Works only because the rendered checkbox has checked="checked" straight after its name
        /// attribute; the name comes from p.Id, so the control's client name is used, not the short
        /// id.
        /// </summary>
        static bool Marcado(Pagina p, string chk) => p.Html.Contains("name=\"" + p.Id(chk) + "\" checked=\"checked\"");

        // Pick an institution with the lookup, search its classes, include one with a template's slots, alter it, view it with its
        // timetable history, delete it.
        [Fact]
        public void TurmaDaInstituicaoComQuadroDeHorariosIncluidaAlteradaVisualizadaEExcluida()
        {
            var site = Logado();
            // Ticks / 10000 is milliseconds, and % 100000 keeps the last five digits. A
            // millisecond count ending in 12345 gives "T512345", which stays fairly unique between
            // runs without growing long.
            string cod = "T5" + DateTime.Now.Ticks / 10000 % 100000;
            var lista = site.Postar(site.Get(Cons), "btnLupa");
            Assert.Equal("../../WebForms/PopUp/PopUpPesqEscLocal.aspx?CallBack=CallBackEscLocal", lista.Popup);
            // What CallBackEscLocal writes before it clicks btnGeraPostBack.
            lista = site.Postar(lista, "btnGeraPostBack", "HiddenIdLocal", "2", "txtRazaoSocialInst", "ESCOLA MUNICIPAL CECILIA MEIRELES", "txtIdIntegracaoInst", "3779");
            lista = site.Postar(lista, "btnPesquisar");
            Assert.Contains("ADMINISTRAÇÃO DE EMPRESAS | CÓD.: ADM01 | TIPO: GRADUAÇÃO | GRAU: BACHARELADO | TURNO: NOTURNO ADM-N1", Texto(lista));
            // The list was filtered by the chosen institution, so a class code seen elsewhere in
            // these tests must not show up here.
            Assert.DoesNotContain("2A", Texto(lista));

            var cad = site.Postar(lista, "btnIncluir");
            // The include page gets the chosen institution through its query string, with the name
            // URL-encoded using '+' for spaces.
            Assert.Contains("acao=2&NomeLocal=ESCOLA+MUNICIPAL+CECILIA+MEIRELES&IdIntegracao=3779&IdLocal=2", cad.Url.Query);
            // Posting through the level drop-down itself triggers its postback, which is what
            // fills the grade list used next.
            cad = site.Postar(cad, "ddlNivelEnsino", "ddlNivelEnsino", "1");
            // The grade value is four semicolon-joined numbers. Applying template 1 must fill the
            // checkboxes, as the Friday-morning check confirms.
            cad = site.Postar(cad, "btnAplicar", "ddlSerie", "2;1;1;1", "ddlTemplate", "1");
            Assert.Equal(new[] { "Horários do Template selecionado foram aplicados na Turma!" }, cad.Alertas);
            Assert.True(Marcado(cad, "chkSEX_MAT"));
            // The code is typed in lower case, but the lookup below uses cod as given, so the page
            // is expected to store it upper-cased.
            lista = site.Postar(cad, "btnSalvarFechar", "txtCodTurma", cod.ToLower(), "txtObservacao", "sala 5");
            string id = Convert.ToString(Banco.Valor($"SELECT IDTURMA FROM ESCTURMA WHERE CODTURMA = '{cod}'"));
            Assert.EndsWith(Cons + "?acao=1&Id=" + id, lista.Url.PathAndQuery);
            Assert.Contains("1º ANO [1ª SÉRIE] | MOD.: REGULAR | TURNO: MATUTINO " + cod + " sala 5", Texto(lista));
            // The saved row's institution, grade, modality and shift ids are compared together as
            // one pipe-joined string.
            Assert.Equal("2|1|1|1", string.Join("|", Banco.Consultar($"SELECT IDLOCAL, IDSERIE, IDMODALIDADE, IDTURNO FROM ESCTURMA WHERE IDTURMA = {id}").Rows[0].ItemArray));
            Assert.Equal("SEG: MAT; TER: MAT; QUA: MAT; QUI: MAT; SEX: MAT", Banco.Valor($"SELECT GETCALENDARIOTURMA({id}) FROM DUAL"));

            var alt = site.Postar(lista, "btnAlterar");
            Assert.EndsWith("acao=3&Id=" + id, alt.Url.Query);
            Assert.True(Marcado(alt, "chkSEG_MAT"));
            // Adding Saturday night on the alter page must append "SAB: NOT" to the calendar. The
            // "b" suffix is saved upper-cased, like the code on inclusion.
            lista = site.Postar(alt, "btnSalvarFechar", "chkSAB_NOT", "on", "txtCodTurma", cod + "b");
            Assert.Equal(cod + "B", Banco.Valor($"SELECT CODTURMA FROM ESCTURMA WHERE IDTURMA = {id}"));
            Assert.Equal("SEG: MAT; TER: MAT; QUA: MAT; QUI: MAT; SEX: MAT; SAB: NOT", Banco.Valor($"SELECT GETCALENDARIOTURMA({id}) FROM DUAL"));

            var ver = site.Postar(lista, "btnVisualizar");
            Assert.EndsWith("acao=5&Id=" + id, ver.Url.Query);
            // The view mode must show the saved code in a disabled input.
            Assert.Matches($"value=\"{cod}B\"[^>]*disabled=\"disabled\"", ver.Html);
            // The page control is set to tab 1 before the history button is pressed. The popup URL
            // it returns is then fetched as its own page.
            var hist = site.Get(site.Postar(ver, "btnHistorico", "ASPxPageControl1", "1").Popup);
            Assert.Contains("Horários de Turmas", Texto(hist));
            // The alteration entry (SAB_NOT=1) must come before the inclusion entry (SAB_NOT=0).
            // Each [^|]* keeps an id and its SAB_NOT inside the same entry.
            Assert.Matches("ALTERAÇÃO[^|]*IDTURMA=" + id + ";[^|]*SAB_NOT=1[\\s\\S]*INCLUSÃO[^|]*IDTURMA=" + id + ";[^|]*SAB_NOT=0", Texto(hist));

            // The view is closed back to the list, and delete then acts on the class still
            // selected there.
            lista = site.Postar(site.Postar(ver, "btnFechar"), "btnExcluir");
            Assert.DoesNotContain(cod, Texto(lista));
            // Summing both counts checks in one assertion that the class and all its timetable
            // rows are gone.
            Assert.Equal(0L, Convert.ToInt64(Banco.Valor($"SELECT COUNT(*) FROM ESCTURMA WHERE IDTURMA = {id}")) +
                             Convert.ToInt64(Banco.Valor($"SELECT COUNT(*) FROM ESCTURMAHOR WHERE IDTURMA = {id}")));
        }

        // Pick level, grade and class; the students selected from the grade's other classes move into it (and out of theirs),
        // as the page shows again when the user comes back.
        [Fact]
        public void EnturmacaoPassaOsAlunosSelecionadosParaATurma()
        {
            var site = Logado();
            var p = site.Postar(site.Get(Ent), "ddlNivelEnsino", "ddlNivelEnsino", "1");
            p = site.Postar(p, "ddlSerie", "ddlSerie", "1;1;1;1");
            // Class 52 is "1D" in this grade, and it is the class the students are moved into.
            Assert.Contains("<option value=\"52\">1D</option>", p.Html);
            p = site.Postar(p, "ddlTurma", "ddlTurma", "52");
            // Students of the grade's other classes are listed with their class, card and birth
            // date, before anything is moved.
            Assert.Contains("1C " + Ano + "0051 RAFAEL TURMA MOURA 01/08/2012", Texto(p));
            Assert.Contains("1B " + Ano + "0003 CARLOS EDUARDO PEREIRA", Texto(p));

            var nada = site.Postar(p, "btnAdicionar");
            // Pressing add with nothing selected only alerts, and the enrolment below still points
            // at class 51.
            Assert.Equal(new[] { "Selecione na lista os alunos que adicionar na turma!" }, nada.Alertas);
            Assert.Equal(51m, Convert.ToDecimal(Banco.Valor("SELECT IDTURMA FROM ESCMATRICULA WHERE IDMATRICULA = 52")));

            // The grid's selection field takes the enrolment id. Enrolment 52 is selected and
            // moved into class 52.
            p = site.Postar(p, "btnAdicionar", "grdAlunoOutraTurma$S", "52");
            Assert.Empty(p.Alertas);
            Assert.Matches("Cartão " + Ano + "0052 SOFIA TURMA MOURA[\\s\\S]*Turma Atual[\\s\\S]*1C " + Ano + "0051 RAFAEL", Texto(p));
            // Ordering by IDTURMA gives "51|52": enrolment 51 stays in class 51 and enrolment 52
            // is now in class 52.
            Assert.Equal("51|52", string.Join("|", Banco.Consultar("SELECT IDTURMA FROM ESCMATRICULA WHERE IDMATRICULA IN (51, 52) ORDER BY 1").Rows.Cast<DataRow>().Select(r => r[0])));
            // The move is audited in module ES, functionality 2, keyed by the enrolment, with the
            // new class in its data.
            Assert.Equal("ES|2|52", string.Join("|", Banco.Consultar("SELECT SIGLAMODULO, IDFUNCIONALIDADE, CHAVE1 FROM AUDITORIA " +
                "WHERE TABELA = 'ESCMATRICULA' AND DADOS = 'IDMATRICULA=52; IDTURMA=52'").Rows[0].ItemArray));

            Assert.EndsWith("/Default.aspx", site.Postar(p, "btnVoltar").Url.AbsolutePath);
            // A fresh load of the page must show the move from the database, not from the earlier
            // page's state.
            p = site.Postar(site.Get(Ent), "ddlNivelEnsino", "ddlNivelEnsino", "1");
            p = site.Postar(site.Postar(p, "ddlSerie", "ddlSerie", "1;1;1;1"), "ddlTurma", "ddlTurma", "51");
            // The text before "Turma Atual" is the chosen class's own grid, and the text after it
            // is the other classes' grid.
            string[] grades = Texto(p).Split(new[] { "Turma Atual" }, StringSplitOptions.None);
            Assert.Contains("Cartão " + Ano + "0051 RAFAEL TURMA MOURA", grades[0]);
            Assert.DoesNotContain("SOFIA", grades[0]);
            Assert.Contains("1D " + Ano + "0052 SOFIA TURMA MOURA", grades[1]);

            // A grade with a single class comes with it chosen and its students, not the lists of the class seen before.
            p = site.Postar(p, "ddlSerie", "ddlSerie", "1;2;1;2");
            // Grade "1;2;1;2" has the single class 3, so it comes already selected.
            Assert.Contains("selected=\"selected\" value=\"3\">2A<", p.Html);
            Assert.Contains("Cartão " + Ano + "0004 DANIELA COSTA LIMA", Texto(p));
            Assert.DoesNotContain("TURMA MOURA", Texto(p));
        }

        // The database functions the classes' SQL calls: the shift's name and the class's weekly timetable.
        [Theory]
        [InlineData("GETTURNOESCOLAR(1)", "MATUTINO")]
        [InlineData("GETTURNOESCOLAR(3)", "NOTURNO")]
        [InlineData("GETTURNOESCOLAR(4)", "INTEGRAL")]
        [InlineData("GETTURNOESCOLAR(9)", null)]
        [InlineData("GETCALENDARIOTURMA(3)", "SEG: VES; TER: VES; QUA: VES; QUI: VES; SEX: VES; SAB: VES")]
        [InlineData("GETCALENDARIOTURMA(5)", "SEG: NOT; TER: NOT; QUA: NOT; QUI: NOT; SEX: NOT")]
        [InlineData("GETCALENDARIOTURMA(999)", null)]
        public void FuncoesDoBancoDaoTurnoEQuadroDaTurma(string chamada, string esperado)
        {
            object valor = Banco.Valor("SELECT " + chamada + " FROM DUAL");
            // The database returns DBNull for an unknown shift or class; mapping it to null lets
            // those rows expect null.
            Assert.Equal(esperado, valor == DBNull.Value ? null : valor);
        }

        // A template puts its slots in the timetable unless it has Saturday/Sunday and the grade has no activity that day.
        [Theory]
        [InlineData("1;1;1;1", "2", "O Sábado não está permitido para essa série ! Selecione um template que não possua sábado.", null)]
        [InlineData("1;2;1;2", "3", "O Domingo não está permitido para essa série ! Selecione um template que não possua domingo.", null)]
        [InlineData("1;2;1;2", "2", "Horários do Template selecionado foram aplicados na Turma!", "chkSEG_MAT,chkSAB_VES")]
        [InlineData("1;2;1;2", "", "Selecione um template para aplicar os horários!", null)]
        public void TemplateSoPreencheDiasQueASerieTem(string serie, string template, string mensagem, string marcado)
        {
            var site = Logado();
            // Cad1 opens the include page for institution 1 directly. A level is picked so that
            // the grade values are accepted.
            var cad = site.Postar(site.Get(Cad1), "ddlNivelEnsino", "ddlNivelEnsino", "1");
            cad = site.Postar(cad, "btnAplicar", "ddlSerie", serie, "ddlTemplate", template);
            Assert.Equal(new[] { mensagem }, cad.Alertas);
            foreach (string chk in new[] { "chkSEG_MAT", "chkSAB_VES", "chkDOM_MAT" })
                Assert.Equal((marcado ?? "").Split(',').Contains(chk), Marcado(cad, chk));
        }

        // Wrong use of the list and edit pages: the page's message, and nothing saved.
        [Theory]
        [InlineData(Cons, false, "btnPesquisar", "Selecione uma Instituição de Ensino para a Consulta !")]
        [InlineData(Cons, false, "btnIncluir", "Selecione uma Instituição de Ensino para a Inclusão!")]
        [InlineData(Cons, false, "txtIdIntegracaoInst", "Nenhuma Instituição foi encontrada com o código digitado!", "txtIdIntegracaoInst", "9999")]
        [InlineData(Cons, true, "btnAlterar", "Selecione na lista o registro que deseja alterar!", "grdConsulta$F", "-1:")]
        [InlineData(Cons, true, "btnExcluir", "Selecione na lista o registro que deseja excluir!", "grdConsulta$F", "-1:")]
        [InlineData(Cons, true, "btnVisualizar", "Selecione na lista o registro que deseja visualizar!", "grdConsulta$F", "-1:")]
        [InlineData(Cad1, false, "btnSalvarFechar", " - O campo Nível de Ensino deve ser preenchido!\n - O campo Série/Curso deve ser preenchido!\n - O campo Turma deve ser preenchido!")]
        public void UsoErradoDaAMensagemENaoGrava(string pagina, bool pesquisar, string botao, string mensagem, params string[] campos)
        {
            var site = Logado();
            // Count and sum of the institution's class ids in one string, for example "3/120". An
            // insert or delete changes it, so comparing before and after shows nothing was
            // written.
            object antes = Banco.Valor("SELECT COUNT(*) || '/' || SUM(IDTURMA) FROM ESCTURMA WHERE IDLOCAL = 1");
            var p = site.Get(pagina);
            // The list actions need a search first. Code 3778 names institution 1, the same one
            // Cad1 uses.
            if (pesquisar) p = site.Postar(p, "btnPesquisar", "txtIdIntegracaoInst", "3778");
            // The remaining pairs are field names and values posted with the button. "-1:" for the
            // grid field is what the page answers with its "select a record" message.
            p = site.Postar(p, botao, campos);
            Assert.Equal(new[] { mensagem }, p.Alertas);
            Assert.Equal(antes, Banco.Valor("SELECT COUNT(*) || '/' || SUM(IDTURMA) FROM ESCTURMA WHERE IDLOCAL = 1"));
        }
    }
}
