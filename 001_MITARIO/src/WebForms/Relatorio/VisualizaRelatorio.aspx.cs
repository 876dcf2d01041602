/*
 * Picks a DevExpress report by the name stored in session under XTRAREPORTS_CLASSE, builds it from
 * data tables already placed in session, and binds it to the viewer rv. For the prepaid report it
 * also gathers optional counts and period values from other session keys, using 0 or an empty
 * string for any that are missing. The two cache handlers work as a pair: one saves the rendered
 * document into session under a fresh GUID key, and the other reads it back by that key when the
 * viewer asks for it.
 */
using System;
using System.Web.UI;
using Utils.Classes;
using DevExpress.XtraReports.UI;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using Escolar.Classes.Relatorio;
using Escolar.Classes.EscAuditoriaSelrinor;
using Escolar.Classes.EscPrePago;

namespace Escolar.WebForms.Relatorio
{
    public partial class VisualizaRelatorio : ConsultaBase
    {
        /// <summary>
        /// Each report name is tested in its own if block. The names are distinct, so at most one
        /// block runs. If the name matches none of them, or XTRAREPORTS_DT is null, rv.Report is
        /// never set and no alert is shown. The alert only appears when XTRAREPORTS_CLASSE itself
        /// is absent.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Verifica se variavel de sessão foi criada pelo form
            // que chama o relatorio.
            if (Session["XTRAREPORTS_CLASSE"] != null)
            {
                // Variavel que diz qual relatorio será carregado.
                if ((Session["XTRAREPORTS_CLASSE"].ToString() == "RELESCALUNO") && Session["XTRAREPORTS_DT"] != null)
                {
                    // Cria o relatorio em questão informando parametros enviados.
                    RelEscAlunoAtivoAnalitico relEscAlunoAtivoAnalitico = new RelEscAlunoAtivoAnalitico((DsRELESCALUNO.RELESCALUNODataTable)Session["XTRAREPORTS_DT"]);

                    // Vincula o relatorio o visualizador do relatorio.
                    rv.Report = relEscAlunoAtivoAnalitico;
                    
                }

                // Takes the same DsRELESCALUNO table type as the active-student report but builds
                // a different report class. A table of another type in XTRAREPORTS_DT would make
                // the cast throw InvalidCastException.
                if ((Session["XTRAREPORTS_CLASSE"].ToString() == "RELESCALUNOINATIVO") && Session["XTRAREPORTS_DT"] != null)
                {
                    // Cria o relatorio em questão informando parametros enviados.
                    RelEscAlunoInativoAnalitico relEscAlunoInativoAnalitico = new RelEscAlunoInativoAnalitico((DsRELESCALUNO.RELESCALUNODataTable)Session["XTRAREPORTS_DT"]);

                    // Vincula o relatorio o visualizador do relatorio.
                    rv.Report = relEscAlunoInativoAnalitico;

                }

                // This report expects the audit detail table type, not the student table used by
                // the two reports above.
                if ((Session["XTRAREPORTS_CLASSE"].ToString() == "RELESCALUNOAUSENTE") && Session["XTRAREPORTS_DT"] != null)
                {
                    // Cria o relatorio em questão informando parametros enviados.
                    RelEscAlunosAusentes relEscAlunosAusentes = new RelEscAlunosAusentes((DsESCAUDITORIAARQ.RELESCAUDITORIAARQDETDataTable)Session["XTRAREPORTS_DT"]);

                    // Vincula o relatorio o visualizador do relatorio.
                    rv.Report = relEscAlunosAusentes;

                }

                if ((Session["XTRAREPORTS_CLASSE"].ToString() == "RELESCPREPAGO") && Session["XTRAREPORTS_DT"] != null)
                {
                    // Cria o relatorio em questão informando parametros enviados.
                    DsESCPREPAGO.ESCPREPAGODataTable dt = (DsESCPREPAGO.ESCPREPAGODataTable)Session["XTRAREPORTS_DT"];
                    // Unlike the counts below, this key is not checked for null first. If it is
                    // absent, the cast yields null and that null is passed to RelEscPrePago.
                    DsESCPREPAGO.ESCPREPAGO_RATEIODataTable dtRateio = (DsESCPREPAGO.ESCPREPAGO_RATEIODataTable)Session["XTRAREPORTS_DT_RATEIO"];
                    int qtdeNovo = 0;
                    // Every count follows the same pattern: only the first row's value is used.
                    // The && short-circuit stops Rows being read on a null table. A missing key or
                    // an empty table leaves the count at 0. For example, a table whose first row
                    // has Novo_Qtd = 12 gives qtdeNovo = 12.
                    if (Session["XTRAREPORTS_DT_NOVOQTDE"] != null && ((DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_QTDEDataTable)Session["XTRAREPORTS_DT_NOVOQTDE"]).Rows.Count > 0)
                    {
                        qtdeNovo = ((DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_QTDEDataTable)Session["XTRAREPORTS_DT_NOVOQTDE"])[0].Novo_Qtd;
                    }

                    int qtdeCanc = 0;
                    if (Session["XTRAREPORTS_DT_CANCQTDE"] != null && ((DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_QTDEDataTable)Session["XTRAREPORTS_DT_CANCQTDE"]).Rows.Count > 0)
                    {
                        qtdeCanc = ((DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_QTDEDataTable)Session["XTRAREPORTS_DT_CANCQTDE"])[0].Canc_Qtd;
                    }

                    int qtdeReman = 0;
                    if (Session["XTRAREPORTS_DT_REMANQTDE"] != null && ((DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_QTDEDataTable)Session["XTRAREPORTS_DT_REMANQTDE"]).Rows.Count > 0)
                    {
                        qtdeReman = ((DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_QTDEDataTable)Session["XTRAREPORTS_DT_REMANQTDE"])[0].Reman_Qtd;
                    }

                    int qtdeNovoUso = 0;
                    if (Session["XTRAREPORTS_DT_NOVOUSO"] != null && ((DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_USODataTable)Session["XTRAREPORTS_DT_NOVOUSO"]).Rows.Count > 0)
                    {
                        qtdeNovoUso = ((DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_USODataTable)Session["XTRAREPORTS_DT_NOVOUSO"])[0].Novo_Uso;
                    }

                    int qtdeCancUso = 0;
                    if (Session["XTRAREPORTS_DT_CANCUSO"] != null && ((DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_USODataTable)Session["XTRAREPORTS_DT_CANCUSO"]).Rows.Count > 0)
                    {
                        qtdeCancUso = ((DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_USODataTable)Session["XTRAREPORTS_DT_CANCUSO"])[0].Canc_Uso;
                    }

                    int qtdeRemanUso = 0;
                    if (Session["XTRAREPORTS_DT_REMANUSO"] != null && ((DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_USODataTable)Session["XTRAREPORTS_DT_REMANUSO"]).Rows.Count > 0)
                    {
                        qtdeRemanUso = ((DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_USODataTable)Session["XTRAREPORTS_DT_REMANUSO"])[0].Reman_Uso;
                    }

                    int qtdeAtivo = 0;
                    if (Session["XTRAREPORTS_DT_ATIVOQTDE"] != null && ((DsESCPREPAGO.ESCPREPAGO_CARTOES_ATIVOSDataTable)Session["XTRAREPORTS_DT_ATIVOQTDE"]).Rows.Count > 0)
                    {
                        qtdeAtivo = ((DsESCPREPAGO.ESCPREPAGO_CARTOES_ATIVOSDataTable)Session["XTRAREPORTS_DT_ATIVOQTDE"])[0].Ativo_Qtd;
                    }

                    int qtdeSetaUso = 0;
                    // Same first-row pattern as the card counts, but this one reads the Seta_Uso
                    // column from the ESCPREPAGO_SETA table.
                    if (Session["XTRAREPORTS_DT_SETAUSO"] != null && ((DsESCPREPAGO.ESCPREPAGO_SETADataTable)Session["XTRAREPORTS_DT_SETAUSO"]).Rows.Count > 0)
                    {
                        qtdeSetaUso = ((DsESCPREPAGO.ESCPREPAGO_SETADataTable)Session["XTRAREPORTS_DT_SETAUSO"])[0].Seta_Uso;
                    }

                    // The month name and year are passed through as text. When their keys are
                    // absent they stay empty.
                    string mesExtenso = String.Empty;
                    if (Session["XTRAREPORTS_MESEXTENSO"] != null)
                    {
                        mesExtenso = Session["XTRAREPORTS_MESEXTENSO"].ToString();
                    }

                    string ano = String.Empty;
                    if (Session["XTRAREPORTS_ANO"] != null)
                    {
                        ano = Session["XTRAREPORTS_ANO"].ToString();
                    }

                    int mes = 0;
                    if (Session["XTRAREPORTS_MES"] != null)
                    {
                        // The value goes through ToString and Convert.ToInt32, so session text
                        // like "3" gives 3. Text that is not an integer throws FormatException.
                        // The day bounds below behave the same way.
                        mes = Convert.ToInt32(Session["XTRAREPORTS_MES"].ToString());
                    }

                    int diaIni = 0;
                    if (Session["XTRAREPORTS_DIAINI"] != null)
                    {
                        diaIni = Convert.ToInt32(Session["XTRAREPORTS_DIAINI"].ToString());
                    }

                    int diaFim = 0;
                    if (Session["XTRAREPORTS_DIAFIN"] != null)
                    {
                        diaFim = Convert.ToInt32(Session["XTRAREPORTS_DIAFIN"].ToString());
                    }

                    // The argument order differs from the order the values were read: each
                    // quantity is followed by its matching usage (new, canceled, reman). When
                    // editing the constructor call, keep each pair together.
                    RelEscPrePago relEscPrePago = new RelEscPrePago(dt, dtRateio, NomeUsuarioLogado, qtdeNovo, qtdeNovoUso, qtdeCanc, qtdeCancUso, qtdeReman, qtdeRemanUso, qtdeAtivo, qtdeSetaUso, mesExtenso, ano, mes, diaIni, diaFim);

                    // Vincula o relatorio o visualizador do relatorio.
                    rv.Report = relEscPrePago;

                }

            }

            else
            {
                // Only reached when XTRAREPORTS_CLASSE is missing entirely; an unrecognised report
                // name does not get here.
                Utilitarios.Alerta(Page, "A Variavel de Sessão XTRAREPORTS_CLASSE não foi criada ! . Informe ao Administrador do Sistema.");
            }


        }
        /// <summary>
        /// A new GUID is made on every call, so each cached document gets its own session entry.
        /// The viewer receives the key through e.Key and hands it back to the restore handler.
        /// </summary>
        protected void rv_CacheReportDocument(object sender, DevExpress.XtraReports.Web.CacheReportDocumentEventArgs e)
        {
            e.Key = Guid.NewGuid().ToString();
            Page.Session[e.Key] = e.SaveDocumentToMemoryStream();
        }
        /// <summary>
        /// The as-cast gives null if the key is not in session or holds something other than a
        /// Stream. In that case no restore is attempted.
        /// </summary>
        protected void rv_RestoreReportDocumentFromCache(object sender, DevExpress.XtraReports.Web.RestoreReportDocumentFromCacheEventArgs e)
        {
            System.IO.Stream stream = Page.Session[e.Key] as System.IO.Stream;
            if (stream != null)
                e.RestoreDocumentFromStream(stream);
        }
    }
}
