/*
 * Checks the student and prepaid-purchase reports in two ways: through the filter pages with the
 * viewer popup's text, and by calling the report classes' query methods directly. Abrir logs in
 * and loads a filter page. Posting btnGerar returns a page whose Popup is the viewer URL, which is
 * then fetched in the same Site. Texto collapses all whitespace to single spaces, so expected
 * strings can run across table cells. Years, months and days are computed from DateTime.Today and
 * must match the seeded rows.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Escolar.Classes.EscAuditoriaSelrinor;
using Escolar.Classes.EscPrePago;
using Escolar.Classes.Relatorio;
using Xunit;

namespace Escolar.Tests
{
    /// <summary>Issue 8: reports of active/inactive students, absent students and prepaid student-pass purchases in the viewer.</summary>
    public class RelatoriosTests
    {
        const string Viewer = "/WebForms/Relatorio/VisualizaRelatorioWeb.aspx";
        /// <summary>
        /// The current year as text. Expected report lines put it in front of the student numbers,
        /// e.g. the year followed by 0001.
        /// </summary>
        static readonly string Ano = DateTime.Today.Year.ToString();

        static string Texto(Pagina p) => Regex.Replace(p.Texto, @"\s+", " ");

        static Pagina Abrir(Site site, string pagina)
        {
            site.Logar("escola", "escola123");
            return site.Get(pagina);
        }

        [Fact]
        public void AlunosAtivosDaSerieEInativosNoVisualizador()
        {
            var site = new Site();
            var p = Abrir(site, "/WebForms/Relatorio/RelEscAlunoFiltro.aspx");
            // Each dropdown is posted with itself as the posted control before generating. The
            // série value is four ids joined by semicolons.
            p = site.Postar(p, "ddlNivelEnsino", "ddlNivelEnsino", "1");
            p = site.Postar(p, "ddlSerie", "ddlSerie", "1;1;1;1");
            p = site.Postar(p, "btnGerar");
            Assert.StartsWith(Viewer, p.Popup);
            string rel = Texto(site.Get(p.Popup));
            Assert.Contains("Relatório Demonstrativo de Alunos Ativos", rel);
            Assert.Contains("Usuário: SECRETARIA DA ESCOLA MONTEIRO LOBATO", rel);
            Assert.Contains(Ano + "0001 ANA CAROLINA SILVA 15/03/2012 MARIA APARECIDA SILVA", rel);
            Assert.Contains("Turma: 1B " + Ano + "0003 CARLOS EDUARDO PEREIRA", rel);
            Assert.DoesNotContain("DANIELA", rel);
            // Totals are kept per turma and overall: two students in 1A plus one in 1B give a
            // total of 3.
            Assert.Contains("Total 1A: 2", rel);
            Assert.Contains("Total geral: 3", rel);

            var inativos = site.Postar(site.Get("/WebForms/Relatorio/RelEscAlunoFiltro.aspx"), "ddlSituacao", "ddlSituacao", "0");
            inativos = site.Postar(inativos, "btnGerar");
            rel = Texto(site.Get(inativos.Popup));
            Assert.Contains("Relatório Demonstrativo de Alunos Inativos", rel);
            Assert.Contains("Ano Letivo: " + Ano, rel);
            Assert.Contains("EDUARDO MARTINS ROCHA 05/05/2012 PATRICIA MARTINS 0001100000005 100005", rel);
            Assert.Contains("Total geral: 1", rel);

            // A year with no students must give an alert and an empty Popup, so no viewer opens.
            var vazio = site.Postar(site.Get("/WebForms/Relatorio/RelEscAlunoFiltro.aspx"), "btnGerar", "txtAnoLetivo", "2000");
            Assert.Contains("Nenhum aluno foi encontrado! Verifique os filtros utilizados.", vazio.Alertas);
            Assert.Equal("", vazio.Popup);
        }

        [Fact]
        public void AlunosAusentesNoVisualizador()
        {
            var site = new Site();
            // Dates use dd/MM/yyyy, the format both the filter fields and the report header show.
            string ontem = DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), hoje = DateTime.Today.ToString("dd/MM/yyyy");
            var p = site.Postar(Abrir(site, "/WebForms/Relatorio/RelEscAlunoAusenteFiltro.aspx"), "btnGerar",
                "txtAnoLetivo", Ano, "txtDataIni", ontem, "txtDataFim", hoje);
            Assert.StartsWith(Viewer, p.Popup);
            string rel = Texto(site.Get(p.Popup));
            Assert.Contains("Relatório Demonstrativo de Alunos Ausentes", rel);
            Assert.Contains("Data Inicial: " + ontem + " Data Final: " + hoje, rel);
            Assert.Contains(Ano + "0003 CARLOS EDUARDO PEREIRA 20/01/2013 LUCIA PEREIRA 0001200000003 " + Ano, rel);
            Assert.Contains(Ano + "0004 DANIELA COSTA LIMA", rel);
            Assert.DoesNotContain("ANA CAROLINA", rel);
            Assert.Contains("Total geral: 2", rel);

            var vazio = site.Postar(site.Get("/WebForms/Relatorio/RelEscAlunoAusenteFiltro.aspx"), "btnGerar",
                "txtAnoLetivo", Ano, "txtDataIni", "01/01/2000", "txtDataFim", "31/12/2000");
            Assert.Contains("Nenhum aluno Ausente foi encontrado!", vazio.Alertas);
            Assert.Equal("", vazio.Popup);
        }

        [Fact]
        public void CompraAntecipadaDoMesNoVisualizador()
        {
            var site = new Site();
            DateTime hoje = DateTime.Today;
            // The last day of the current month, so the filter covers the whole month, e.g. 30 for
            // June.
            string ultimo = DateTime.DaysInMonth(hoje.Year, hoje.Month).ToString();
            var p = site.Postar(Abrir(site, "/WebForms/Relatorio/RelEscPrePagoFiltro.aspx"), "btnGerar",
                "txtAnoLetivo", Ano, "txtMesLetivo", hoje.Month.ToString(), "txtDiaIni", "1", "txtDiaFin", ultimo);
            Assert.StartsWith(Viewer, p.Popup);
            string rel = Texto(site.Get(p.Popup));
            // pt-BR month names are lower case, so the first letter is raised to match the header,
            // e.g. junho becomes Junho.
            string mes = new CultureInfo("pt-BR").DateTimeFormat.GetMonthName(hoje.Month);
            Assert.Contains("Relatório de Compra Antecipada de Passe Estudantil", rel);
            Assert.Contains("Mês: " + char.ToUpper(mes[0]) + mes.Substring(1) + "/" + Ano, rel);
            Assert.Contains("Período: 01/" + hoje.ToString("MM/yyyy") + " a " + ultimo + "/" + hoje.ToString("MM/yyyy"), rel);
            Assert.Contains("Cartões novos: 3 (utilizações: 3) Cartões cancelados: 1 (utilizações: 0) Cartões remanescentes: 4 (utilizações: 1) Cartões ativos: 5 Utilizações SETA: 2", rel);
            Assert.Contains("01/" + hoje.ToString("MM/yyyy") + " 4 4 8,80 Total geral 4 4 8,80", rel);
            // The rateio block gives company, uses, value and share. For example, SETA's 4,40 out
            // of a total of 8,80 is 50,00.
            Assert.Contains("SETA 2 4,40 50,00 TRANSPORTE COLETIVO ESTRELA 1 2,20 25,00 Total geral 4 8,80 100,00", rel);

            var vazio = site.Postar(site.Get("/WebForms/Relatorio/RelEscPrePagoFiltro.aspx"), "btnGerar",
                "txtAnoLetivo", "2000", "txtMesLetivo", "1", "txtDiaIni", "1", "txtDiaFin", "31");
            Assert.Contains("Nenhuma utilização foi encontrado no ano e mês selecionados!", vazio.Alertas);
            Assert.Equal("", vazio.Popup);
        }

        /// <summary>
        /// Compares only first names, in row order, joined by commas. An empty table gives an empty
        /// string.
        /// </summary>
        static string Nomes(DataTable dt) => string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r["NOMEPESSOA"].ToString().Split(' ')[0]));

        [Theory]
        [InlineData("ativos", "1", 0, null, "ANA,BRUNO,CARLOS,DANIELA")]
        [InlineData("ativos", "1", 0, "1;2;1;2", "DANIELA")]
        [InlineData("ativos desde 12 dias", "1", 0, "12", "DANIELA")]
        [InlineData("ativos", "1", -1, null, "ANA")]
        [InlineData("ativos", "2", 0, null, "FERNANDA,GABRIEL")]
        [InlineData("inativos", "1", 0, null, "EDUARDO")]
        [InlineData("inativos", "1", -1, null, "BRUNO,CARLOS,DANIELA,EDUARDO")]
        [InlineData("inativos", "2", 0, null, "HELENA")]
        public void AlunosQueCadaRelatorioSeleciona(string relatorio, string idLocal, int ano, string filtro, string nomes)
        {
            var rel = new RELESCALUNO();
            string anoLetivo = (DateTime.Today.Year + ano).ToString(), hoje = DateTime.Today.ToString("dd/MM/yyyy");
            // A filter containing semicolons is a série key: its first part is unused and the
            // other three are passed on. Otherwise the série arguments are empty strings.
            string[] serie = filtro != null && filtro.Contains(";") ? filtro.Split(';') : new[] { "", "", "", "" };
            // Only the "desde 12 dias" case starts 12 days ago. The other cases start 36500 days
            // back, about a century.
            string desde = DateTime.Today.AddDays(relatorio.Contains("12") ? -12 : -36500).ToString("dd/MM/yyyy");
            // The inactive report takes only the local and the year. The active report also takes
            // the série parts and a date range ending today.
            DataTable dt = relatorio.StartsWith("inativos")
                ? rel.GetRelEscAlunoInativo(idLocal, anoLetivo)
                : rel.GetRelEscAlunoAtivo(idLocal, "", serie[1], serie[2], serie[3], "", anoLetivo, desde, hoje);
            Assert.Equal(nomes, Nomes(dt));
        }

        [Theory]
        [InlineData(null, 0, null, "CARLOS,DANIELA")]
        [InlineData("3779", 0, null, "FERNANDA,GABRIEL")]
        [InlineData(null, -1, null, "")]
        [InlineData(null, 0, "01/01/2000", "")]
        public void AlunosAusentesSaoOsMatriculadosForaDosArquivos(string provider, int ano, string dataIni, string nomes)
        {
            // The end date is set only when a start date is given; otherwise both dates are passed
            // as null.
            string fim = dataIni == null ? null : "31/12/2000";
            Assert.Equal(nomes, Nomes(new ESCAUDITORIAARQ().GetRelEscAlunoAusente(provider, (DateTime.Today.Year + ano).ToString(), dataIni, fim)));
        }

        [Theory]
        [InlineData(0, "1:4:4:8,80", "3:1:4:3:0:1:5:2", "AUTO VIAÇÃO CATARINENSE:1:2,20:25,00;SETA:2:4,40:50,00;TRANSPORTE COLETIVO ESTRELA:1:2,20:25,00")]
        [InlineData(-1, "6:1:2:4,40;7:1:1:2,20;8:1:1:2,20;10:1:1:2,20", "4:0:0:5:1:0:4:1", "AUTO VIAÇÃO CATARINENSE:1:2,20:20,00;SETA:1:2,20:20,00;TRANSPORTE COLETIVO ESTRELA:3:6,60:60,00")]
        public void TotaisDaCompraAntecipadaDoMes(int meses, string dias, string cartoes, string rateio)
        {
            // meses 0 means the current month and -1 the previous one. The period always runs from
            // day 1 to the month's last day.
            DateTime m = DateTime.Today.AddMonths(meses);
            string ano = m.Year.ToString(), mes = m.Month.ToString(), fim = DateTime.DaysInMonth(m.Year, m.Month).ToString();
            var pp = new ESCPREPAGO();
            var pt = new CultureInfo("pt-BR");
            // Each daily row becomes day:cards:uses:value, with the value formatted in pt-BR using
            // comma decimals, e.g. 1:4:4:8,80.
            Assert.Equal(dias, string.Join(";", pp.GetEscPrePago(ano, mes, "1", fim).Rows.Cast<DsESCPREPAGO.ESCPREPAGORow>().Select(r => r.DATA.Day + ":" + r.QTD_CARTOES + ":" + r.QTD_USO + ":" + r.VALOR.ToString("N2", pt))));
            // Eight single-row counts in a fixed order: new, cancelled and remaining cards, then
            // their uses, then active cards and SETA uses. CartaoAtivo takes no start day and
            // SetaUso takes an extra "7" argument.
            Assert.Equal(cartoes, string.Join(":", pp.GetEscPrePago_NovoQtd(ano, mes, "1", fim)[0].Novo_Qtd, pp.GetEscPrePago_CancQtd(ano, mes, "1", fim)[0].Canc_Qtd,
                pp.GetEscPrePago_RemanQtd(ano, mes, "1", fim)[0].Reman_Qtd, pp.GetEscPrePago_NovoUso(ano, mes, "1", fim)[0].Novo_Uso,
                pp.GetEscPrePago_CancUso(ano, mes, "1", fim)[0].Canc_Uso, pp.GetEscPrePago_RemanUso(ano, mes, "1", fim)[0].Reman_Uso,
                pp.GetEscPrePago_CartaoAtivo(ano, mes, fim)[0].Ativo_Qtd, pp.GetEscPrePago_SetaUso(ano, mes, "7", "1", fim)[0].Seta_Uso));
            // Each rateio row becomes company:uses:value:percentage. The percentages of each case
            // add up to 100,00.
            Assert.Equal(rateio, string.Join(";", pp.GetEscPrePago_Rateio(ano, mes, "1", fim).Rows.Cast<DsESCPREPAGO.ESCPREPAGO_RATEIORow>().Select(r => r.NOMEEMPRESA + ":" + r.QTD_USO + ":" + r.VALOR.ToString("N2", pt) + ":" + r.PERCENTUAL.ToString("N2", pt))));
        }
    }
}
