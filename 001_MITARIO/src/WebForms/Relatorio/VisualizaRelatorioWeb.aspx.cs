/*
 * Report viewer page that builds a report from data another page left in session and opens it in
 * the DV document viewer. The report is chosen by the text in XTRAREPORTS_CLASSE. RELESCALUNO,
 * RELESCALUNOINATIVO and RELESCALUNOAUSENTE each wrap the table in XTRAREPORTS_DT, while
 * RELESCPREPAGO also gathers counters and period values from several other XTRAREPORTS_ keys. A
 * key with no match opens nothing, and an absent key shows an alert. The session entries must be
 * written before this page is requested.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DevExpress.Web;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using Utils.Classes;
using Escolar.Classes.EscRelatorios;
using Escolar.Classes.EscPrePago;
using Escolar.Classes;
using Escolar.Classes.Relatorio;
using ControleAcesso.Classes;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Web;
using DevExpress.Utils;
using System.Drawing.Printing;
using System.IO;
using DevExpress.XtraReports.Extensions;
using System.Security.Authentication;
using Escolar.Library.Classes;

namespace Escolar.WebForms.Relatorio
{
    public partial class VisualizaRelatorioWeb : Utils.Classes.ConsultaBase
    {
        /// <summary>
        /// Runs on every request, postbacks included, so the viewer is refilled from session each
        /// time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {            
            // Each branch also requires XTRAREPORTS_DT. If that entry is null, the matching report
            // is skipped and the viewer stays empty.
            if (Session["XTRAREPORTS_CLASSE"] != null)
            {
                //Relatorio Analitico dos Alunos Ativos
                if ((Session["XTRAREPORTS_CLASSE"].ToString() == "RELESCALUNO") && (Session["XTRAREPORTS_DT"] != null))
                {
                    // The session object must be this exact typed table; any other type makes the
                    // cast throw InvalidCastException, which this method does not catch.
                    RelEscAlunoAtivoAnalitico rep = new RelEscAlunoAtivoAnalitico((DsRELESCALUNO.RELESCALUNODataTable)Session["XTRAREPORTS_DT"]);
                    DV.OpenReport(rep);
                }

                //Relatorio Analitico dos Alunos Inativos
                if ((Session["XTRAREPORTS_CLASSE"].ToString() == "RELESCALUNOINATIVO") && (Session["XTRAREPORTS_DT"] != null))
                {
                    RelEscAlunoInativoAnalitico rep = new RelEscAlunoInativoAnalitico((DsRELESCALUNO.RELESCALUNODataTable)Session["XTRAREPORTS_DT"]);
                    DV.OpenReport(rep);
                }

                //Relatorio Analitico dos Alunos NAO GERADOS NO ARQUIVO
                if ((Session["XTRAREPORTS_CLASSE"].ToString() == "RELESCALUNOAUSENTE") && (Session["XTRAREPORTS_DT"] != null))
                {
                    // This report takes its table type from the audit dataset instead of the
                    // student report dataset.
                    Escolar.Classes.EscAuditoriaSelrinor.DsESCAUDITORIAARQ.RELESCAUDITORIAARQDETDataTable dtAnalitico = (Escolar.Classes.EscAuditoriaSelrinor.DsESCAUDITORIAARQ.RELESCAUDITORIAARQDETDataTable)Session["XTRAREPORTS_DT"];
                    RelEscAlunosAusentes rep = new RelEscAlunosAusentes(dtAnalitico);
                    DV.OpenReport(rep);
                }

                //Pré-Pago Mensal
                if ((Session["XTRAREPORTS_CLASSE"].ToString() == "RELESCPREPAGO") && (Session["XTRAREPORTS_DT"] != null))
                {
                    Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGODataTable dt = (Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGODataTable)Session["XTRAREPORTS_DT"];
                    // A missing XTRAREPORTS_DT_RATEIO entry casts to null and reaches the report
                    // as null.
                    Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_RATEIODataTable dt_rateio = (Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_RATEIODataTable)Session["XTRAREPORTS_DT_RATEIO"];
                    // Each counter starts at 0 and takes the first row's column only when its
                    // session table exists and has a row. For example, a NOVOQTDE table whose
                    // first row has Novo_Qtd 12 gives novo_qtde 12, while an empty table leaves 0.
                    int novo_qtde = 0;
                    if ((Session["XTRAREPORTS_DT_NOVOQTDE"] != null) && (((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_QTDEDataTable)Session["XTRAREPORTS_DT_NOVOQTDE"]).Rows.Count > 0))
                        novo_qtde = ((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_QTDEDataTable)Session["XTRAREPORTS_DT_NOVOQTDE"])[0].Novo_Qtd;

                    // Follows the same pattern with the CANCQTDE key and its Canc_Qtd column.
                    int canc_qtde = 0;
                    if ((Session["XTRAREPORTS_DT_CANCQTDE"] != null) && (((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_QTDEDataTable)Session["XTRAREPORTS_DT_CANCQTDE"]).Rows.Count > 0))
                        canc_qtde = ((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_QTDEDataTable)Session["XTRAREPORTS_DT_CANCQTDE"])[0].Canc_Qtd;

                    int reman_qtde = 0;
                    if ((Session["XTRAREPORTS_DT_REMANQTDE"] != null) && (((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_QTDEDataTable)Session["XTRAREPORTS_DT_REMANQTDE"]).Rows.Count > 0))
                        reman_qtde = ((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_QTDEDataTable)Session["XTRAREPORTS_DT_REMANQTDE"])[0].Reman_Qtd;

                    // The _USO counters follow the same rule, each with its own key and column.
                    int novo_uso = 0;
                    if ((Session["XTRAREPORTS_DT_NOVOUSO"] != null) && (((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_USODataTable)Session["XTRAREPORTS_DT_NOVOUSO"]).Rows.Count > 0))
                        novo_uso = ((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_USODataTable)Session["XTRAREPORTS_DT_NOVOUSO"])[0].Novo_Uso;

                    int canc_uso = 0;
                    if ((Session["XTRAREPORTS_DT_CANCUSO"] != null) && (((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_USODataTable)Session["XTRAREPORTS_DT_CANCUSO"]).Rows.Count > 0))
                        canc_uso = ((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_USODataTable)Session["XTRAREPORTS_DT_CANCUSO"])[0].Canc_Uso;

                    int reman_uso = 0;
                    if ((Session["XTRAREPORTS_DT_REMANUSO"] != null) && (((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_USODataTable)Session["XTRAREPORTS_DT_REMANUSO"]).Rows.Count > 0))
                        reman_uso = ((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_USODataTable)Session["XTRAREPORTS_DT_REMANUSO"])[0].Reman_Uso;

                    // The same default-0 rule applies to the ATIVOQTDE and SETAUSO keys.
                    int atv_qtde = 0;
                    if ((Session["XTRAREPORTS_DT_ATIVOQTDE"] != null) && (((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_ATIVOSDataTable)Session["XTRAREPORTS_DT_ATIVOQTDE"]).Rows.Count > 0))
                        atv_qtde = ((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_CARTOES_ATIVOSDataTable)Session["XTRAREPORTS_DT_ATIVOQTDE"])[0].Ativo_Qtd;

                    int seta_uso = 0;
                    if ((Session["XTRAREPORTS_DT_SETAUSO"] != null) && (((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_SETADataTable)Session["XTRAREPORTS_DT_SETAUSO"]).Rows.Count > 0))
                        seta_uso = ((Escolar.Classes.EscPrePago.DsESCPREPAGO.ESCPREPAGO_SETADataTable)Session["XTRAREPORTS_DT_SETAUSO"])[0].Seta_Uso;

                    // Text values default to an empty string when their key is absent.
                    string mesextenso = string.Empty;
                    if (Session["XTRAREPORTS_MESEXTENSO"] != null)
                        mesextenso = Session["XTRAREPORTS_MESEXTENSO"].ToString();

                    string ano = string.Empty;
                    if (Session["XTRAREPORTS_ANO"] != null)
                        ano = Session["XTRAREPORTS_ANO"].ToString();

                    // Numeric period values default to 0. A present but non-numeric entry throws
                    // FormatException from Convert.ToInt32, and nothing here catches it.
                    int mes = 0;
                    if (Session["XTRAREPORTS_MES"] != null)
                        mes = Convert.ToInt32(Session["XTRAREPORTS_MES"].ToString());

                    int diaini = 0;
                    if (Session["XTRAREPORTS_DIAINI"] != null)
                        diaini = Convert.ToInt32(Session["XTRAREPORTS_DIAINI"].ToString());

                    int diafin = 0;
                    if (Session["XTRAREPORTS_DIAFIN"] != null)
                        diafin = Convert.ToInt32(Session["XTRAREPORTS_DIAFIN"].ToString());

                    //Manda a DataTable para o Relatório
                    RelEscPrePago rep = new RelEscPrePago(dt, dt_rateio, NomeUsuarioLogado, novo_qtde, novo_uso, canc_qtde, canc_uso, reman_qtde, reman_uso, atv_qtde, seta_uso, mesextenso, ano, mes, diaini, diafin);
                    // The report just built receives the counters in pairs: novo_qtde with
                    // novo_uso, canc_qtde with canc_uso, and reman_qtde with reman_uso. Then come
                    // atv_qtde, seta_uso and the period values. This order differs from the order
                    // the values were read above.
                    DV.OpenReport(rep);
                }
            }
            else
            {
                // Without XTRAREPORTS_CLASSE no report is opened, and the user only sees this
                // alert.
                Utilitarios.Alerta(Page, "A Variavel de Sessão XTRAREPORTS_CLASSE não foi criada ! . Informe ao Administrador do Sistema.");
                return;
            }
        }
    }
}
