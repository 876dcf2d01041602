/*
 * Builds the absent-students report from the year, provider code and date-range filters typed on
 * the page, and opens it in a modal popup. A click on btnGerar runs the page-wide fill check and
 * calls GerarRelatorio only when that check returns an empty message. GerarRelatorio passes each
 * blank text box to GetRelEscAlunoAusente as null. When rows come back, the first row gets the
 * title, the user name and the parsed filter dates. The table and a report key are then put in
 * Session for the viewer page that the popup loads. An empty result or any exception becomes an
 * alert anchored at txtAnoLetivo.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;
using Escolar.Library.MasterPages;
using Escolar.Classes;
using Configuracoes.Classes;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using Escolar.Classes.Relatorio;
using Utils.Controls;
using Escolar.HtmlControls;
using DevExpress.Web;
using Lib;
using Escolar.Classes.EscAuditoriaSelrinor;

namespace Escolar.WebForms.Relatorio
{
    public class RelEscAlunoAusenteFiltro : ConsultaBase
    {
        #region Campos da Tela
        protected System.Web.UI.WebControls.Label lblAnoLetivo;
        protected TextBoxUtils txtAnoLetivo;
        protected System.Web.UI.WebControls.Label Label9;
        protected TextBoxUtils txtCodigoProvider;
        protected System.Web.UI.WebControls.Label lbData;
        protected TextBoxUtils txtDataIni;
        protected System.Web.UI.WebControls.Label Label7;
        protected TextBoxUtils txtDataFim;
        protected ASPxPopupControl popUp;
        protected PopupControlContentControl PopupControlContentControl1;
        protected ASPxButton btnGerar;
        #endregion

        #region Load
        protected void Page_Load(object sender, EventArgs e)
        {
            ((Consulta)Master).Titulo = "Relatório Demonstrativo de Alunos Ausentes";
        }
        #endregion

        #region Eventos dos Botões
        protected void btnGerar_Click(object sender, EventArgs e)
        {
            // The returned text is the message about unfilled required fields; an empty string is
            // the only case that lets the report run.
            string MensagemErro = Utilitarios.ValidaPreenchimento(Page);

            if (MensagemErro == string.Empty)
            {
                GerarRelatorio();
            }
            else
            {
                Utilitarios.Alerta(txtAnoLetivo, MensagemErro);
            }
        }
        #endregion

        #region Métodos
        private void GerarRelatorio()
        {
            //filtros aplicados
            string filtros = "";

            try
            {
                // classe board SQL
                ESCAUDITORIAARQ classeAA = new ESCAUDITORIAARQ();

                //Array com os Alunos Ausentes
                DsESCAUDITORIAARQ.RELESCAUDITORIAARQDETDataTable dt = new DsESCAUDITORIAARQ.RELESCAUDITORIAARQDETDataTable();

                // Each blank box is sent as null rather than as an empty string, so the query gets
                // no value for that filter.
                dt = classeAA.GetRelEscAlunoAusente(txtCodigoProvider.Text != string.Empty ? txtCodigoProvider.Text : null,
                                                    txtAnoLetivo.Text != string.Empty ? txtAnoLetivo.Text : null,
                                                    txtDataIni.Text != string.Empty ? txtDataIni.Text : null,
                                                    txtDataFim.Text != string.Empty ? txtDataFim.Text : null);

                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    filtros = "RELESCALUNOAUSENTE";
                    string TITULO = "Relatório Demonstrativo de Alunos Ausentes";
                    // Header values are written only into row 0, so the report reads them from the
                    // first row; the other rows keep their defaults.
                    dt[0].TITULO = TITULO;
                    dt[0].NOMEUSUARIO = NomeUsuarioLogado;

                     // Convert.ToDateTime parses with the current culture; text that doesn't parse
                     // throws a FormatException, which falls into the catch below and is shown as
                     // an alert.
                     if (!string.IsNullOrEmpty(txtDataIni.Text))
                    {
                        dt[0].DATAINIFILTRO = Convert.ToDateTime(txtDataIni.Text);
                    }

                    if (!string.IsNullOrEmpty(txtDataFim.Text))
                    {
                        dt[0].DATAFIMFILTRO = Convert.ToDateTime(txtDataFim.Text);
                    }

                    // Session.Add replaces any earlier value under the same key, so the viewer
                    // reads the table from this run; both keys are set before the popup URL is
                    // built.
                    Session.Add("XTRAREPORTS_CLASSE", filtros);
                    Session.Add("XTRAREPORTS_DT", dt);

                    string URL = Utilitarios.Redirecionar("/WebForms/Relatorio/VisualizaRelatorioWeb.aspx", AcoesPagina.Consulta, null);
                    PopUpModalDX.CriarPopupModal(popUp, 580, 800, true, true, PopupVerticalAlign.WindowCenter, TITULO, URL);
                }
                else
                {
                    Utilitarios.Alerta(txtAnoLetivo, "Nenhum aluno Ausente foi encontrado!");
                }
            }
            catch (Exception erro)
            {
                // Query failures and date-parse errors are shown to the user rather than thrown
                // further.
                Utilitarios.Alerta(txtAnoLetivo, Utilitarios.MensagemErro(erro));
            }
        }
        #endregion

    }
}    
