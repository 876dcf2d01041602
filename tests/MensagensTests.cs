/*
 * Exercises messages through their web pages and the MENSAGEM class. The tests cover creating,
 * editing, viewing and deleting messages, searching them, choosing recipients by group, department
 * or user and how those choices expand into per-user rows. They also cover attachments kept in a
 * per-message folder, recipient groups with their audit trail, and the inbox popup and list,
 * including read and recurring messages. Rows the pages can't create are seeded directly with
 * Executar, and results are read back with Banco.Valor, so the tests rely on seeded messages,
 * users and groups. Each id from 9201 upward appears in only one test, so each inserted message
 * stays separate from the others.
 */
using System;
using System.Data.OracleClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Configuracoes.Classes.Mensagem;
using Xunit;

namespace Escolar.Tests
{
    /// <summary>Issue 6: messages, their recipients and attachments, recipient groups and the user's inbox.</summary>
    public class MensagensTests
    {
        /// <summary>
        /// Runs one SQL statement on a connection opened and disposed for this call alone; nothing
        /// is returned, and any database error surfaces as an exception that fails the test.
        /// </summary>
        static void Executar(string sql)
        {
            using (var c = new OracleConnection(Banco.Conexao))
            {
                c.Open();
                var cmd = c.CreateCommand(); cmd.CommandText = sql; cmd.ExecuteNonQuery();
            }
        }

        // A message of the test's own (no recipients), shown from yesterday on.
        static void NovaMensagem(int id, string titulo) =>
            Executar("INSERT INTO MENSAGEM VALUES (" + id + ", '" + titulo + "', '<p>" + titulo + "</p>', ADDDATE(TRUNC(SYSDATE), -1), NULL, 0, NULL, 0, NULL, 1)");

        /// <summary>
        /// Opens the list page fresh and searches with a single filter field, returning the result
        /// page that the row actions post back from.
        /// </summary>
        static Pagina Listar(Site site, string pagina, string campo, string valor) =>
            site.Postar(site.Get(pagina), "btnPesquisar", campo, valor);

        /// <summary>
        /// The inbox popup counts as open only when its element renders with display:block; a
        /// hidden popup with the same data-url does not match.
        /// </summary>
        static bool PopupAberto(Pagina p) => Regex.IsMatch(p.Html, "id=\"popUp\" data-url=\"[^\"]*\" style=\"display:block\"");

        [Fact]
        public void Mensagem_IncluirAlterarVisualizarEExcluirPelaLista()
        {
            var site = new Site();
            // The home page's menu must already link to the message list for this user.
            Assert.Contains("href=\"/WebForms/Mensagem/ConsMensagem.aspx\"", site.Logar("escola", "escola123").Html);
            var cad = site.Postar(site.Get("/WebForms/Mensagem/ConsMensagem.aspx"), "btnIncluir");
            // The recurring-day box starts disabled, and only the rbRecorrente postback with value
            // 1 enables it.
            Assert.Matches("txtRecorrenteDia\"[^>]*disabled", cad.Html);
            cad = site.Postar(cad, null, "rbRecorrente", "1", "__EVENTTARGET", cad.Id("rbRecorrente"));   // AutoPostBack enables the day
            Assert.DoesNotMatch("txtRecorrenteDia\"[^>]*disabled", cad.Html);
            // The subject is sent in lower case and the editor's HTML is sent URL-escaped; the
            // checks below show the subject stored upper-cased and the body unescaped.
            var lista = site.Postar(cad, "btnSalvarFechar", "txtAssunto", "aviso da secretaria", "heMensagem", Uri.EscapeDataString("<p>Reunião</p>"),
                "ddlModulo", "3", "rbExibirPopUp", "1", "txtRecorrenteDia", "5", "txtDataExibicaoFin", DateTime.Today.AddDays(10).ToString("dd/MM/yyyy"));
            Assert.EndsWith("/WebForms/Mensagem/ConsMensagem.aspx", lista.Url.AbsolutePath);
            string id = Banco.Valor("SELECT IDMENSAGEM FROM MENSAGEM WHERE TITULO = 'AVISO DA SECRETARIA'").ToString();
            // Expected fields in the order the query joins them: body, popup flag 1, module 3,
            // recurring 1, day 5, start date today because no start was posted, and end date ten
            // days ahead.
            Assert.Equal("<p>Reunião</p>|1|3|1|5|" + DateTime.Today.ToString("yyyy-MM-dd") + "|" + DateTime.Today.AddDays(10).ToString("yyyy-MM-dd"),
                Banco.Valor("SELECT MENSAGEM || '|' || EXIBIRPOPUP || '|' || IDMODULO || '|' || RECORRENTE || '|' || RECORRENTEDIA || '|' || " +
                "TO_CHAR(DATAEXIBICAOINI, 'YYYY-MM-DD') || '|' || TO_CHAR(DATAEXIBICAOFIN, 'YYYY-MM-DD') FROM MENSAGEM WHERE IDMENSAGEM = " + id));

            lista = Listar(site, "/WebForms/Mensagem/ConsMensagem.aspx", "txtTitulo", "DA SECRETARIA");
            Assert.Contains("AVISO DA SECRETARIA", lista.Texto);
            // Row actions post the grid value "0:" followed by the message id to pick the row.
            cad = site.Postar(lista, "btnAlterar", "grdConsulta$F", "0:" + id);
            Assert.Contains("value=\"AVISO DA SECRETARIA\"", cad.Html);
            // Only the changed fields are posted, and the stored row shows the other fields
            // unchanged, with recurring still 1 and the day now 10.
            lista = site.Postar(cad, "btnSalvarFechar", "txtAssunto", "aviso mensal", "txtRecorrenteDia", "10");
            Assert.Equal("AVISO MENSAL|1|10", Banco.Valor("SELECT TITULO || '|' || RECORRENTE || '|' || RECORRENTEDIA FROM MENSAGEM WHERE IDMENSAGEM = " + id));

            var ver = site.Postar(Listar(site, "/WebForms/Mensagem/ConsMensagem.aspx", "txtCodigo", id), "btnVisualizar", "grdConsulta$F", "0:" + id);
            Assert.Matches("value=\"AVISO MENSAL\"[^>]*disabled", ver.Html);
            // The history button's popup must point at audit functionality 23 for this message,
            // and the audit rows must list the inclusion and then the alteration.
            Historico(site.Postar(ver, "btnHistorico").Popup, "23", id);
            Assert.Equal("INCLUSÃO ALTERAÇÃO", Banco.Valor("SELECT GROUP_CONCAT(OPERACAO ORDER BY IDAUDITORIA SEPARATOR ' ') FROM AUDITORIA WHERE IDFUNCIONALIDADE = 23 AND TABELA = 'MENSAGEM' AND CHAVE1 = '" + id + "'"));

            // Closing the view returns to the list, and the deletion must remove both the list row
            // and the database record.
            lista = site.Postar(site.Postar(ver, "btnFechar"), "btnExcluir", "grdConsulta$F", "0:" + id);
            Assert.DoesNotContain("AVISO MENSAL", lista.Texto);
            Assert.Null(Banco.Valor("SELECT IDMENSAGEM FROM MENSAGEM WHERE IDMENSAGEM = " + id));
        }

        // The history popup: ControleAcesso's audit page for the functionality and the record.
        static void Historico(string url, string func, string id)
        {
            // Query parameters may come in any order, so each one is matched as a whole item
            // bounded by ? or & and by & or the end.
            Assert.StartsWith("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx?", url);
            Assert.Matches("[?&]Func=" + func + "(&|$)", url);
            Assert.Matches("[?&]Id1=" + id + "(&|$)", url);
        }

        /// <summary>
        /// Converts one column of every row to int and sorts ascending, so results compare with
        /// fixed ascending arrays regardless of query order.
        /// </summary>
        static int[] Ids(System.Data.DataTable dt, string coluna) => dt.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt32(r[coluna])).OrderBy(i => i).ToArray();

        [Theory]
        [InlineData("3", null, null, null, true, false)]           // module ES
        [InlineData(null, "FREQU", null, null, false, true)]       // title contains
        [InlineData(null, null, -1, null, false, true)]            // display from yesterday on
        [InlineData(null, null, null, 30, true, false)]            // display until in 30 days
        public void Mensagem_PesquisaPorModuloTituloEDatas(string modulo, string titulo, int? de, int? ate, bool boasVindas, bool frequencia)
        {
            // Day offsets become dd/MM/yyyy dates counted from today; a null offset passes through
            // as null.
            Func<int?, string> data = d => d == null ? null : DateTime.Today.AddDays(d.Value).ToString("dd/MM/yyyy");
            // Title, the two dates and the module fill the second, third, fourth and sixth
            // arguments of GetMensagem, and every other argument is null.
            var ids = Ids(new MENSAGEM().GetMensagem(null, titulo, data(de), data(ate), null, modulo, null, null), "IDMENSAGEM");
            Assert.Equal(boasVindas, ids.Contains(1));
            Assert.Equal(frequencia, ids.Contains(2));
        }

        [Fact]
        public void Destinatarios_GruposDepartamentosEUsuariosViramUsuariosDaMensagem()
        {
            // Seeds message 9201 with no recipients, so the recipient popup starts empty.
            NovaMensagem(9201, "DESTINATARIOS");
            var site = new Site();
            site.Logar("escola", "escola123");
            var lista = Listar(site, "/WebForms/Mensagem/ConsMensagem.aspx", "txtCodigo", "9201");
            string url = site.Postar(lista, "btnDestinatario", "grdConsulta$F", "0:9201").Popup;
            Assert.Equal("/WebForms/Mensagem/CadMensagemDestinatario.aspx?acao=2&Id=9201", url);
            // Selection values in these grids take the form key;type, with G for group, D for
            // department and U for user, the same letters as ddlTipoDestinatario.
            var pop = site.Postar(site.Get(url), "btnPesquisar", "ddlTipoDestinatario", "G", "txtNome", "SECRETARIA");
            pop = site.Postar(pop, "btnAdicionar", "grdConsulta$S", "2;G");                 // group 2: department 1 (user 1)
            // btnMarcar checks every listed department, so the following btnAdicionar adds them
            // all without a selection value.
            pop = site.Postar(site.Postar(pop, "btnPesquisar", "ddlTipoDestinatario", "D", "txtNome", ""), "btnMarcar");
            pop = site.Postar(pop, "btnAdicionar");                                          // departments 1 and 2
            pop = site.Postar(site.Postar(pop, "btnPesquisar", "ddlTipoDestinatario", "U", "txtNome", "CECILIA"), "btnAdicionar", "grdConsulta$S", "8;U");
            // Removing D2 leaves only department 1, which is why INSTITUIÇÕES DE ENSINO must drop
            // out of the recipient list.
            pop = site.Postar(pop, "btnRemover", "grdDestinatario$S", "2;D");
            Assert.Contains("SECRETARIA DA ESCOLA CECILIA MEIRELES", pop.Texto);
            Assert.DoesNotContain("INSTITUIÇÕES DE ENSINO", pop.Texto);
            pop = site.Postar(pop, "btnSalvar");
            // A save with no alerts closes the popup through window.parent.popUp.Hide().
            Assert.Empty(pop.Alertas);
            Assert.Contains("window.parent.popUp.Hide()", pop.Html);
            // One MENSAGEMDEST row per chosen recipient, sorted by type: department 1, group 2 and
            // user 8. Each resulting per-user row starts with SITUACAO 1, the unread state the
            // inbox test checks.
            Assert.Equal("D1 G2 U8", Banco.Valor("SELECT GROUP_CONCAT(TIPO || NVL(IDGRUPO, NVL(IDDEPARTAMENTO, IDUSUARIO)) ORDER BY TIPO SEPARATOR ' ') FROM MENSAGEMDEST WHERE IDMENSAGEM = 9201"));
            // the user reached by the group and by the department gets the message once
            Assert.Equal("1/1 8/1", Banco.Valor("SELECT GROUP_CONCAT(IDUSUARIO || '/' || SITUACAO ORDER BY IDUSUARIO SEPARATOR ' ') FROM MENSAGEMDESTUSUARIO WHERE IDMENSAGEM = 9201"));
        }

        [Fact]
        public void Destinatarios_GrupoEUmUsuarioDeleSalvosJuntosRecebemUmaVez()
        {
            NovaMensagem(9202, "GRUPO E MEMBRO");
            var site = new Site();
            site.Logar("escola", "escola123");
            string url = site.Postar(Listar(site, "/WebForms/Mensagem/ConsMensagem.aspx", "txtCodigo", "9202"), "btnDestinatario", "grdConsulta$F", "0:9202").Popup;
            // Group 1 is picked first and user 8, one of its members, is added directly in the
            // same save.
            var pop = site.Postar(site.Postar(site.Get(url), "btnPesquisar", "ddlTipoDestinatario", "G", "txtNome", "DIRETORES"), "btnAdicionar", "grdConsulta$S", "1;G");
            pop = site.Postar(site.Postar(pop, "btnPesquisar", "ddlTipoDestinatario", "U", "txtNome", "CECILIA"), "btnAdicionar", "grdConsulta$S", "8;U");   // a member of group 1
            pop = site.Postar(pop, "btnSalvar");
            Assert.Empty(pop.Alertas);
            // Both picks are kept as recipient rows, yet the per-user rows hold users 2 and 8 once
            // each, so the direct pick adds no second row for user 8.
            Assert.Equal("G1 U8", Banco.Valor("SELECT GROUP_CONCAT(TIPO || NVL(IDGRUPO, IDUSUARIO) ORDER BY TIPO SEPARATOR ' ') FROM MENSAGEMDEST WHERE IDMENSAGEM = 9202"));
            Assert.Equal("2 8", Banco.Valor("SELECT GROUP_CONCAT(IDUSUARIO ORDER BY IDUSUARIO SEPARATOR ' ') FROM MENSAGEMDESTUSUARIO WHERE IDMENSAGEM = 9202"));
        }

        [Fact]
        public void Destinatarios_GrupoAdicionadoDepoisDeUmMembroJaGravadoSoAlcancaOsOutros()
        {
            NovaMensagem(9203, "MEMBRO E DEPOIS GRUPO");
            var site = new Site();
            site.Logar("escola", "escola123");
            string url = site.Postar(Listar(site, "/WebForms/Mensagem/ConsMensagem.aspx", "txtCodigo", "9203"), "btnDestinatario", "grdConsulta$F", "0:9203").Popup;
            // User 2 is saved alone in a first visit to the popup.
            var pop = site.Postar(site.Postar(site.Get(url), "btnPesquisar", "ddlTipoDestinatario", "U", "txtNome", "MONTEIRO"), "btnAdicionar", "grdConsulta$S", "2;U");
            Assert.Empty(site.Postar(pop, "btnSalvar").Alertas);
            // The popup is reopened from url, so group 1 is added in a separate, second save.
            pop = site.Postar(site.Postar(site.Get(url), "btnPesquisar", "ddlTipoDestinatario", "G", "txtNome", "DIRETORES"), "btnAdicionar", "grdConsulta$S", "1;G");   // users 2 and 8
            Assert.Empty(site.Postar(pop, "btnSalvar").Alertas);
            // Each per-user row is joined to the recipient row that produced it: user 2 stays tied
            // to the earlier U row, and only user 8 comes from the group.
            Assert.Equal("2U 8G", Banco.Valor("SELECT GROUP_CONCAT(MDU.IDUSUARIO || MD.TIPO ORDER BY MDU.IDUSUARIO SEPARATOR ' ') FROM MENSAGEMDESTUSUARIO MDU JOIN MENSAGEMDEST MD ON MD.IDMENSAGEMDEST = MDU.IDMENSAGEMDEST WHERE MDU.IDMENSAGEM = 9203"));
        }

        [Theory]
        [InlineData(1, new[] { 2, 8 })]   // user 2 and school 2 (user 8)
        [InlineData(2, new[] { 1 })]      // department 1
        public void Destinatarios_GrupoExpandeParaSeusUsuarios(int grupo, int[] usuarios)
        {
            // Both sides are ascending arrays, because Ids sorts the user ids that GetUsuarioGrupo
            // returns for the group.
            Assert.Equal(usuarios, Ids(new MENSAGEM().GetUsuarioGrupo(grupo, 1), "IDUSUARIO"));
        }

        [Fact]
        public void Anexos_EnviarListarEExcluirNaPastaDaMensagem()
        {
            NovaMensagem(9301, "COM ANEXO");
            // Attachments go in a subfolder of the CAMINHOMENSAGEMANEXO parameter's path, named by
            // the message id padded to eight digits, so 9301 becomes 00009301.
            string pasta = Path.Combine(Banco.Valor("SELECT VALORPARAMETRO FROM PARAMETRO WHERE NOMEPARAMETRO = 'CAMINHOMENSAGEMANEXO'").ToString(), "00009301");
            // A random file name keeps a rerun from finding an earlier upload in the folder.
            string nome = "ata-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".txt";
            var site = new Site();
            site.Logar("escola", "escola123");
            string url = site.Postar(Listar(site, "/WebForms/Mensagem/ConsMensagem.aspx", "txtCodigo", "9301"), "btnAnexo", "grdConsulta$F", "0:9301").Popup;
            Assert.Equal("/WebForms/MensagemAnexo/CadMensagemAnexo.aspx?acao=2&Id=9301", url);
            var pop = site.Get(url);
            Assert.Contains("Título COM ANEXO", pop.Texto);
            // The upload goes through the ASPxFileManager1 postback with event argument U, and the
            // file must then be listed and present in the message folder.
            pop = site.EnviarArquivo(pop, pop.Id("ASPxFileManager1") + "$U", nome, new byte[] { 65, 66 }, "__EVENTTARGET", pop.Id("ASPxFileManager1"), "__EVENTARGUMENT", "U");
            Assert.Contains(nome, pop.Texto);
            Assert.True(File.Exists(Path.Combine(pasta, nome)));
            // downloaded whole, with nothing of the page after it
            Assert.Equal("AB", site.Postar(pop, null, "__EVENTTARGET", pop.Id("ASPxFileManager1"), "__EVENTARGUMENT", "D" + nome).Html);
            // the message shows its attachments to the reader
            Assert.Contains(nome, site.Get("/WebForms/PopUp/PopUpVisualizaMensagem.aspx?acao=1&idMensagem=9301").Texto);

            // A second session as consulta opens the same attachments popup with acao=5, where the
            // file is listed but no file input or Excluir is shown.
            var leitor = new Site();
            leitor.Logar("consulta", "consulta123");
            url = leitor.Postar(Listar(leitor, "/WebForms/Mensagem/ConsMensagem.aspx", "txtCodigo", "9301"), "btnAnexo", "grdConsulta$F", "0:9301").Popup;
            Assert.Equal("/WebForms/MensagemAnexo/CadMensagemAnexo.aspx?acao=5&Id=9301", url);
            var ver = leitor.Get(url);
            Assert.Contains(nome, ver.Texto);
            Assert.DoesNotContain("type=\"file\"", ver.Html);
            Assert.DoesNotContain("Excluir", ver.Texto);

            // Event argument X followed by the file name deletes it from both the list and the
            // folder.
            pop = site.Postar(pop, null, "__EVENTTARGET", pop.Id("ASPxFileManager1"), "__EVENTARGUMENT", "X" + nome);
            Assert.DoesNotContain(nome, pop.Texto);
            Assert.False(File.Exists(Path.Combine(pasta, nome)));
        }

        [Fact]
        public void Anexos_CodigoQueNaoCabeEmNomeDePastaERecusado()
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            // The id arrives URL-encoded as 1/..; the page refuses it as a folder name, shows the
            // error and omits the file manager.
            var p = site.Get("/WebForms/MensagemAnexo/CadMensagemAnexo.aspx?acao=2&Id=1%2F..");
            Assert.Contains("Código de mensagem inválido.", p.Texto);
            Assert.DoesNotContain("ASPxFileManager1", p.Html);
        }

        [Fact]
        public void Grupos_IncluirAlterarVisualizarEExcluir()
        {
            var site = new Site();
            Assert.Contains("href=\"/WebForms/MensagemGrupo/ConsMensagemGrupo.aspx\"", site.Logar("escola", "escola123").Html);
            var cad = site.Postar(site.Get("/WebForms/MensagemGrupo/ConsMensagemGrupo.aspx"), "btnIncluir");
            // Group recipients are departments (D) and schools (E), stored in MENSAGEMGRPDEST with
            // a department or a local id.
            cad = site.Postar(cad, "btnPesquisar", "ddlTipoDestinatário", "D", "txtNome", "INSTITUI");
            cad = site.Postar(cad, "btnAdicionar", "grdConsulta$S", "2;D");
            cad = site.Postar(cad, "btnPesquisar", "ddlTipoDestinatário", "E", "txtNome", "CECILIA");
            cad = site.Postar(site.Postar(cad, "btnMarcar"), "btnAdicionar");
            var lista = site.Postar(cad, "btnSalvarFechar", "txtDescricao", "coordenadores");
            Assert.EndsWith("/WebForms/MensagemGrupo/ConsMensagemGrupo.aspx", lista.Url.AbsolutePath);
            string id = Banco.Valor("SELECT IDGRUPO FROM MENSAGEMGRP WHERE DESCRICAO = 'COORDENADORES'").ToString();
            // Expected rows sorted by type: department 2 and school 2.
            Assert.Equal("D2 E2", Banco.Valor("SELECT GROUP_CONCAT(TIPO || NVL(IDDEPARTAMENTO, IDLOCAL) ORDER BY TIPO SEPARATOR ' ') FROM MENSAGEMGRPDEST WHERE IDGRUPO = " + id));

            lista = Listar(site, "/WebForms/MensagemGrupo/ConsMensagemGrupo.aspx", "txtDescricao", "COORDENADORES");
            // with every recipient removed the group is not saved
            cad = site.Postar(site.Postar(lista, "btnAlterar", "grdConsulta$F", "0:" + id), "btnRemover", "grdDestinatario$S", "2;E");
            // With D2 also removed no recipient is left, and the save is refused with exactly one
            // alert.
            cad = site.Postar(site.Postar(cad, "btnRemover", "grdDestinatario$S", "2;D"), "btnSalvarFechar");
            Assert.Equal(new[] { " - O Grupo deve ter pelo menos um destinatário adicionado!" }, cad.Alertas);
            // A fresh edit from the list drops only E2; that save with rbSituacao 0 stores
            // SITUACAO 0 with D2 kept.
            cad = site.Postar(site.Postar(lista, "btnAlterar", "grdConsulta$F", "0:" + id), "btnRemover", "grdDestinatario$S", "2;E");
            lista = site.Postar(cad, "btnSalvarFechar", "rbSituacao", "0");
            Assert.Equal("0 D2", Banco.Valor("SELECT G.SITUACAO || ' ' || GROUP_CONCAT(D.TIPO || NVL(D.IDDEPARTAMENTO, D.IDLOCAL) SEPARATOR ' ') FROM MENSAGEMGRP G JOIN MENSAGEMGRPDEST D ON D.IDGRUPO = G.IDGRUPO WHERE G.IDGRUPO = " + id + " GROUP BY G.SITUACAO"));

            var ver = site.Postar(lista, "btnVisualizar", "grdConsulta$F", "0:" + id);
            Assert.Matches("value=\"COORDENADORES\"[^>]*disabled", ver.Html);
            Historico(site.Postar(ver, "btnHistorico").Popup, "21", id);
            // History has two audit functionalities: 21 for the group itself and 22, opened with
            // pcPainel set to 1, for its recipients.
            Historico(site.Postar(ver, "btnHistorico", "pcPainel", "1").Popup, "22", id);
            Assert.Equal("INCLUSÃO ALTERAÇÃO", Banco.Valor("SELECT GROUP_CONCAT(OPERACAO ORDER BY IDAUDITORIA SEPARATOR ' ') FROM AUDITORIA WHERE IDFUNCIONALIDADE = 21 AND CHAVE1 = '" + id + "'"));
            // Two recipients were included and one was excluded, in that order.
            Assert.Equal("INCLUSÃO INCLUSÃO EXCLUSÃO", Banco.Valor("SELECT GROUP_CONCAT(OPERACAO ORDER BY IDAUDITORIA SEPARATOR ' ') FROM AUDITORIA WHERE IDFUNCIONALIDADE = 22 AND CHAVE1 = '" + id + "'"));

            // Deleting from the list must remove the group record.
            site.Postar(Listar(site, "/WebForms/MensagemGrupo/ConsMensagemGrupo.aspx", "txtCodigo", id), "btnExcluir", "grdConsulta$F", "0:" + id);
            Assert.Null(Banco.Valor("SELECT IDGRUPO FROM MENSAGEMGRP WHERE IDGRUPO = " + id));
        }

        [Fact]
        public void CaixaDeEntrada_PopupLembrarConfirmarEBotaoDoInicio()
        {
            var site = new Site();
            // User escola has unread messages 1 and 2, so the home page shows the inbox button and
            // opens the popup on message 1.
            var inicio = site.Logar("escola", "escola123");
            Assert.Contains("id=\"btnMensagem\"", inicio.Html);
            Assert.True(PopupAberto(inicio));
            Assert.Equal("/WebForms/PopUp/PopUpVisualizaMensagem.aspx?acao=1&idMensagem=1", inicio.Popup);
            var msg = site.Get(inicio.Popup);
            Assert.Contains("BEM-VINDO AO SISTEMA ESCOLAR", msg.Texto);
            Assert.Contains("Confira o calendário de matrículas", msg.Texto);
            // remind later: the popup closes and isn't opened again in this session; the message stays unread
            msg = site.Postar(msg, "btnLembrar");
            Assert.Contains("window.parent.popUp.Hide()", msg.Html);
            Assert.DoesNotContain("CallBackAtualizaForm", msg.Html);
            // Reloading the home page in the same session leaves the popup closed while the button
            // stays.
            inicio = site.Get("/Default.aspx");
            Assert.False(PopupAberto(inicio));
            Assert.Contains("id=\"btnMensagem\"", inicio.Html);
            // SITUACAO 1 means unread, and confirming below sets it to 0; Banco.Valor yields a
            // decimal here, hence 1m.
            Assert.Equal(1m, Banco.Valor("SELECT SITUACAO FROM MENSAGEMDESTUSUARIO WHERE IDMENSAGEM = 1 AND IDUSUARIO = 2"));

            string url = site.Postar(inicio, "btnMensagem").Popup;
            Assert.Equal("/WebForms/MensagemUsuario/ConsMensagemUsuario.aspx?acao=1", url);
            var caixa = site.Get(url);
            Assert.Contains("BEM-VINDO AO SISTEMA ESCOLAR", caixa.Texto);
            Assert.Contains("ENVIO DOS ARQUIVOS DE FREQUÊNCIA", caixa.Texto);
            // Messages are confirmed in the order 2 then 1; after each confirmation the inbox is
            // refreshed the way CallBackAtualizaForm does and loses the confirmed message.
            foreach (string id in new[] { "2", "1" })
            {
                url = site.Postar(caixa, "btnVisualizar", "grdConsulta$F", "0:" + id).Popup;
                // Opened from the inbox, the popup URL is rooted under /Configuracoes, unlike the
                // one opened from the home page.
                Assert.Equal("/Configuracoes/WebForms/PopUp/PopUpVisualizaMensagem.aspx?acao=1&idMensagem=" + id, url);
                msg = site.Postar(site.Get(url), "btnConfirmar");
                Assert.Contains("window.parent.CallBackAtualizaForm(this)", msg.Html);
                Assert.Equal(0m, Banco.Valor("SELECT SITUACAO FROM MENSAGEMDESTUSUARIO WHERE IDMENSAGEM = " + id + " AND IDUSUARIO = 2"));
                caixa = site.Postar(caixa, "btnGeraPostBack", "popUp", "0");   // what CallBackAtualizaForm clicks
                Assert.DoesNotContain(id == "2" ? "ENVIO DOS ARQUIVOS DE FREQUÊNCIA" : "BEM-VINDO AO SISTEMA ESCOLAR", caixa.Texto);
            }
            // back home (CallBackAtualizaForm): no messages left, no button
            inicio = site.Postar(inicio, "btnGeraPostBack", "popUp", "0");
            // With both messages confirmed, the home page drops the button and doesn't open the
            // popup.
            Assert.DoesNotContain("id=\"btnMensagem\"", inicio.Html);
            Assert.False(PopupAberto(inicio));
        }

        [Fact]
        public void CaixaDeEntrada_ConfirmarMensagemRecorrenteAReabreParaOProximoCiclo()
        {
            // Message 9401 started 40 days ago, belongs to module 3, is recurring with today's day
            // of the month as its day, and user 9 receives it as sequence 1.
            Executar("INSERT INTO MENSAGEM VALUES (9401, 'RECORRENTE', '<p>Todo mes</p>', ADDDATE(TRUNC(SYSDATE), -40), NULL, 0, 3, 1, " + DateTime.Today.Day + ", 1)");
            Executar("INSERT INTO MENSAGEMDESTUSUARIO (IDMENSAGEM, SEQUENCIA, IDUSUARIO) VALUES (9401, 1, 9)");
            var site = new Site();
            site.Logar("consulta", "consulta123");
            var msg = site.Postar(site.Get("/WebForms/PopUp/PopUpVisualizaMensagem.aspx?acao=1&idMensagem=9401"), "btnConfirmar");
            Assert.Empty(msg.Alertas);
            // Confirming marks sequence 1 as read (0) and adds sequence 2 as unread (1) for the
            // next cycle.
            Assert.Equal("1/0 2/1", Banco.Valor("SELECT GROUP_CONCAT(SEQUENCIA || '/' || SITUACAO ORDER BY SEQUENCIA SEPARATOR ' ') FROM MENSAGEMDESTUSUARIO WHERE IDMENSAGEM = 9401"));
        }

        // Which of a user's messages reach the inbox of module ES (MENSAGEM.GetMensagemDestUsuario): days are offsets from today.
        [Theory]
        [InlineData(9501, -1, null, null, 0, 0, 1, 1, true)]     // in its period, no end
        [InlineData(9502, 0, 0, null, 0, 0, 1, 1, true)]         // starts and ends today
        [InlineData(9503, 1, null, null, 0, 0, 1, 1, false)]     // starts tomorrow
        [InlineData(9504, -5, -1, null, 0, 0, 1, 1, false)]      // ended yesterday
        [InlineData(9505, -1, null, 3, 0, 0, 1, 1, true)]        // module ES
        [InlineData(9506, -1, null, 2, 0, 0, 1, 1, false)]       // module CF
        [InlineData(9507, -40, null, null, 1, 0, 1, 1, true)]    // recurring, its day is today
        [InlineData(9508, -40, null, null, 1, 1, 1, 1, false)]   // recurring, its day is tomorrow
        [InlineData(9509, 0, null, null, 1, 0, 1, 1, false)]     // recurring, starts today
        [InlineData(9510, -1, null, null, 0, 0, 0, 1, false)]    // already read
        [InlineData(9511, -1, null, null, 0, 0, 1, 0, false)]    // inactive message
        public void CaixaDeEntrada_MensagensQueOUsuarioRecebe(int id, int inicio, int? fim, int? modulo, int recorrente, int dia, int lida, int ativa, bool recebe)
        {
            // Parameters map onto the positional insert: start and end as day offsets from today,
            // module, recurring flag, recurring day stored as today's day of the month plus dia,
            // and active flag. Row 9508, for example, stores tomorrow's day, so it is not received
            // today even though it started 40 days ago.
            Executar("INSERT INTO MENSAGEM VALUES (" + id + ", 'REGRA', NULL, ADDDATE(TRUNC(SYSDATE), " + inicio + "), " +
                (fim == null ? "NULL" : "ADDDATE(TRUNC(SYSDATE), " + fim + ")") + ", 0, " + (modulo?.ToString() ?? "NULL") + ", " + recorrente + ", " +
                (DateTime.Today.Day + dia) + ", " + ativa + ")");
            // User 7 receives sequence 1, whose last value comes from lida: 1 is unread and 0 is
            // read, as row 9510 shows.
            Executar("INSERT INTO MENSAGEMDESTUSUARIO VALUES (" + id + ", 1, 7, NULL, NULL, " + lida + ")");
            // The inbox is queried for user 7 and module ES; module 3 rows are received and module
            // 2 rows are not.
            Assert.Equal(recebe, Ids(new MENSAGEM().GetMensagemDestUsuario(7, "ES"), "IDMENSAGEM").Contains(id));
        }
    }
}
