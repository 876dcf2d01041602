/*
 * Checks several smaller screens and classes: the system parameter form, the transit-pass request
 * with its chained lists, the student search popup, the confirm dialog, the session countdown, and
 * the CEDENTE class. The web tests each log in on a fresh Site and drive pages through Get and
 * Postar. The parameter and CEDENTE tests call the PARAMETRO and CEDENTE classes directly, against
 * the same database the pages write. Ano holds the current year, against which the request's years
 * and the new parameter row are compared.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Configuracoes.Classes.Cedente;
using Configuracoes.Classes.Parametro;
using Xunit;

namespace Escolar.Tests
{
    /// <summary>Issue 11: system parameters, transit-pass request, student lookup, dialog popup, session timer, CEDENTE.</summary>
    public class DiversosTests
    {
        static readonly int Ano = DateTime.Now.Year;

        [Fact]
        public void ParametrosDoSistemaMostramOsValoresESalvam()
        {
            var site = new Site();
            // The login page must link the parameter form, which shows this user may open it.
            Assert.Contains("/WebForms/Parametro/CadParametro.aspx", site.Logar("escola", "escola123").Html);
            var p = site.Get("/WebForms/Parametro/CadParametro.aspx");
            Assert.Contains("Parâmetros do Sistema", p.Texto);
            Assert.Matches("value=\"sistema@escola.test\"[^>]*txtEmailRemetente", p.Html);
            Assert.Matches("selected=\"selected\" value=\"SC\"", p.Html);
            // Saving with btnSalvarFechar sends two changed fields and lands back on Default.aspx.
            var fim = site.Postar(p, "btnSalvarFechar", "txtEmailNomeRemetente", "ESCOLAR TESTE 11", "txtPedidoVTEmailSMTP", "smtp.pedido.test");
            Assert.EndsWith("/Default.aspx", fim.Url.AbsolutePath);
            Assert.Equal("ESCOLAR TESTE 11", Banco.Valor("SELECT VALORPARAMETRO FROM PARAMETRO WHERE IDEMPRESA = 1 AND NOMEPARAMETRO = 'EMAILNOMEREMETENTE'"));
            // The row for the SMTP field is read back with a numeric id, module 4 and the current
            // year.
            var novo = Banco.Consultar("SELECT IDPARAMETRO, IDMODULO, ANO FROM PARAMETRO WHERE IDEMPRESA = 1 AND NOMEPARAMETRO = 'PEDIDOVTEMAILSMTP'").Rows[0];
            Assert.Matches("^[0-9]+$", novo["IDPARAMETRO"].ToString());
            Assert.Equal("4", novo["IDMODULO"].ToString());
            Assert.Equal(Ano.ToString(), novo["ANO"].ToString());
            // a parameter the page has no field for keeps its value
            Assert.Equal("10,20", Banco.Valor("SELECT VALORPARAMETRO FROM PARAMETRO WHERE IDEMPRESA = 1 AND NOMEPARAMETRO = 'LISTACODPDVPARCEIRO'"));
        }

        [Theory]
        [InlineData("txtRemessaSequenciaBradesco", "REMESSASEQUENCIA", "42")]
        [InlineData("txtEmailFoneContato", "EMAILFONECONTATO", "(48) 3333-1111")]
        public void ParametroSalvoELidoDeVolta(string campo, string nome, string valor)
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            // Only one field is changed before saving. The value is then checked twice: read back
            // through PARAMETRO with the page's fixed company, module and parameter names, and
            // found again in the reloaded form.
            site.Postar(site.Get("/WebForms/Parametro/CadParametro.aspx"), "btnSalvarFechar", campo, valor);
            Assert.Equal(valor, new PARAMETRO().GetValorParametro("1", "VT", null, "VTMANAGER", nome, null));
            Assert.Contains("value=\"" + valor + "\"", site.Get("/WebForms/Parametro/CadParametro.aspx").Html);
        }

        // Cascade group -> company -> routes -> lines -> stations -> years, as each list's onchange calls the next one's callback.
        static Pagina SolicitacaoAteVigencia(Site site)
        {
            // Each Postar names the list to refresh as the control and sets the parent list's
            // value, so every call depends on the page returned by the one before it.
            var p = site.Get("/formularios/SolicitacaoValeTransporte.aspx");
            p = site.Postar(p, "cmbEmpresa", "cmbGrupoEmpresas", "1045");
            p = site.Postar(p, "cmbTrajetoes", "cmbEmpresa", "1");
            p = site.Postar(p, "cmbLinhaView", "cmbTrajetoes", "1");
            p = site.Postar(p, "cmbEstacao", "cmbLinhaView", "1");
            return site.Postar(p, "cmbVigencia", "cmbEstacao", "1");
        }

        [Fact]
        public void SolicitacaoDeValeTransporteEncadeiaAsListasEMostraAsSolicitacoes()
        {
            var site = new Site();
            Assert.Contains("/formularios/SolicitacaoValeTransporte.aspx", site.Logar("escola", "escola123").Html);
            var p = site.Get("/formularios/SolicitacaoValeTransporte.aspx");
            Assert.Contains("Vale Transporte > Solicitação de Vale Transporte", p.Texto);
            // opens on the group of the user's company, named in the title, with its requests listed
            Assert.Contains("<option value=\"1045\" selected=\"selected\">GRUPO PREFEITURA</option>", p.Html);
            // The group preselected on opening is also the one named in the page title.
            Assert.Contains("Solicitação de Vale Transporte - GRUPO PREFEITURA", p.Html);
            Assert.Contains("TERMINAL CENTRO", p.Texto);
            Assert.Contains("SECRETARIA DE EDUCAÇÃO", p.Texto);   // the group's companies, to choose from
            p = SolicitacaoAteVigencia(site);
            Assert.Contains("SECRETARIA DE EDUCAÇÃO", p.Texto);
            Assert.Contains("CENTRO - CONTINENTE", p.Texto);
            Assert.Contains("102 - CENTRO / INGLESES", p.Texto);
            Assert.Contains("TERMINAL CANASVIEIRAS", p.Texto);
            // The year list offers the previous year too, which the next theory shows is refused.
            Assert.Contains("<option value=\"" + (Ano - 1) + "\">", p.Html);
            // Whitespace is collapsed so that the request grid's row (line, route, station, year
            // and the figures after them) can be matched as one run of text.
            Assert.Contains("CENTRO - NORTE DA ILHA 101 TERMINAL CENTRO " + Ano + " 44 242,00", Regex.Replace(p.Texto, "\\s+", " "));
        }

        [Theory]
        [InlineData(-1, true)]
        [InlineData(0, false)]
        public void SoOAnoVigenteServeParaASolicitacao(int deslocamento, bool recusa)
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            var p = SolicitacaoAteVigencia(site);
            // Posts to the cpCadastro callback panel with VALIDA_ANO_VIGENTE as event argument. An
            // offset of -1 picks last year, and 0 the current one.
            p = site.Postar(p, "cpCadastro", "cmbVigencia", (Ano + deslocamento).ToString(), "__EVENTARGUMENT", "VALIDA_ANO_VIGENTE");
            // The refusal comes back inside the callback's cpPopup_Mensagem property, which
            // appears only for the past year.
            Assert.Equal(recusa, p.Html.Contains("\"cpPopup_Mensagem\":\"O período selecionado não é um ano vigente para a solicitação.\""));
            // The spent amount stays 0,00 in both cases.
            Assert.Contains("id=\"lblGasto\">0,00<", p.Html);
        }

        [Fact]
        public void PesquisaDeAlunosDaEscolaDevolveOSelecionadoAoChamador()
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            var p = site.Get("/WebForms/PopUp/PopUpPesqEscAluno.aspx?CallBack=CallBackAluno");
            // chkEscola limits the search to the logged-in school: one of its students is listed
            // and a student of another school is not.
            p = site.Postar(p, "btnPesquisar", "chkEscola", "on");
            Assert.Contains("BRUNO HENRIQUE SOUZA", p.Texto);
            Assert.DoesNotContain("FERNANDA ALVES DIAS", p.Texto);
            // The grid value pairs a number with the card code, in the same form the institution
            // tests use with grdConsulta_F.
            p = site.Postar(p, "btnSelecionar", "grdConsulta_F", "1:0001100000002");
            Assert.Contains("value: '0001100000002',", p.Html);
            Assert.Contains("codusuario: '100002',", p.Html);
            Assert.Contains("text: 'BRUNO HENRIQUE SOUZA'", p.Html);
            // The returned script hands the card code, user code and name to the parent's function
            // named in the CallBack query.
            Assert.Contains("window.parent.CallBackAluno(this, retorno);", p.Html);
        }

        [Theory]
        [InlineData("txtCodCartao", "0001100000006", "FERNANDA ALVES DIAS")]
        [InlineData("txtCodigoUsuario", "100007", "GABRIEL OLIVEIRA SANTOS")]
        [InlineData("txtNomeAluno", "pereira", "CARLOS EDUARDO PEREIRA")]
        [InlineData("txtDataNasc", "15/03/2012", "ANA CAROLINA SILVA")]
        public void PesquisaDeAlunosFiltraPeloCampoInformado(string campo, string valor, string aluno)
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            var p = site.Postar(site.Get("/WebForms/PopUp/PopUpPesqEscAluno.aspx?CallBack=CallBackAluno"), "btnPesquisar", campo, valor);
            Assert.Contains(aluno, p.Texto);
            // Each single filter must narrow the result to exactly one grid row, counted by its
            // "<tr data-i=" markup.
            Assert.Single(Regex.Matches(p.Html, "<tr data-i="));
        }

        [Fact]
        public void PesquisaDeAlunosSemFiltroPedeUmCampo()
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            var p = site.Postar(site.Get("/WebForms/PopUp/PopUpPesqEscAluno.aspx?CallBack=CallBackAluno"), "btnPesquisar");
            // Searching with every field blank raises an alert instead of listing anyone.
            Assert.Contains("Utilize pelo menos 1 campo para pesquisar!", p.Alertas);
        }

        [Theory]
        [InlineData("btnConfirmar", "s")]
        [InlineData("btnCancelar", "n")]
        public void DialogoMostraAMensagemEDevolveAResposta(string botao, string resposta)
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            var p = site.Get("/WebForms/PopUp/PopUpDialogo.aspx?Mensagem=" + Uri.EscapeDataString("Confirma a exclusão?") + "&CallBack=CallBackDialogo");
            Assert.Contains("Confirma a exclusão?", p.Texto);
            p = site.Postar(p, botao);
            // The confirm button returns 's' and the cancel button 'n'. Either way the popup hides
            // itself and calls the callback named in the query.
            Assert.Contains("value: '" + resposta + "'", p.Html);
            Assert.Contains("window.parent.popUp.Hide();", p.Html);
            Assert.Contains("window.parent.CallBackDialogo(this, retorno);", p.Html);
        }

        [Fact]
        public void CronometroDaSessaoApareceJuntoAoLogin()
        {
            var site = new Site();
            site.Logar("escola", "escola123");
            var p = site.Get("/WebForms/Parametro/CadParametro.aspx");
            Assert.Matches("Usuário Logado: [^<]*</span> <span class=\"cronometro\">Sessão expira em <span id=\"[^\"]*_tempo\">", p.Html);
            // The expiry is computed in the browser as the current time plus 80 minutes.
            Assert.Contains("new Date().getTime() + 80 * 60000", p.Html);
        }

        [Fact]
        public void CedenteListaOsCedentesComOBanco()
        {
            var cedente = new CEDENTE();
            // The list for company "1" starts with a blank entry followed by the one cedente.
            Assert.Equal(new[] { "", "PREFEITURA - PASSE ESCOLAR" }, cedente.GetListaCedente("1").Select(i => i.Text));
            Assert.Equal("BANCO DO BRASIL", cedente.GetCedente("1", null)[0].NOMEBANCO);
            // Company "0" gets a list with a single entry.
            Assert.Single(cedente.GetListaCedente("0"));
        }
    }
}
