/*
 * Handles a report filter page: the user enters school year, month, and start and end days, and
 * the submit button validates the form before building the report. Generation runs ten queries
 * through one ESCPREPAGO instance using those filter values. When the main query returns rows,
 * every result table, the raw filter texts and the month's name are stored in session under fixed
 * XTRAREPORTS_ keys, and a DevExpress modal popup is opened on the report viewer page URL.
 * Otherwise, and on any exception, an alert is attached to the year field.
 */
using DevExpress.XtraReports.UI;
using Escolar.Classes.EscPrePago;
using System;
using System.Globalization;
using System.Web.UI;
using Utils.Classes;

namespace Escolar.WebForms.Relatorio
{
    public partial class RelEscPrePagoFiltro : ConsultaBase
    {
        /// <summary>
        /// Runs on every request, postbacks included; the cast requires the page to use the
        /// Consulta master page, otherwise it throws InvalidCastException.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((Escolar.Library.MasterPages.Consulta)Master).Titulo = "Relatório de Compra Antecipada de Passe Estudantil";
        }

        protected void btnGerar_Click(object sender, EventArgs e)
        {
            // An empty string means every required field passed validation; any other value is the
            // message to show.
            string sRetorno = Utilitarios.ValidaPreenchimento(Page);
            if (sRetorno == string.Empty)
            {
                GerarRelatorio();
            }
            else
            {
                // The alert is anchored to the year box whichever field failed validation.
                Utilitarios.Alerta(txtAnoLetivo, sRetorno);
            }
        }

        private void GerarRelatorio()
        {
            try
            {
                ESCPREPAGO escPrePago = new ESCPREPAGO();
                var dt = new DsESCPREPAGO.ESCPREPAGODataTable();
                // The empty table created above is replaced by the table the query returns; the
                // same pattern repeats for each query below.
                dt = escPrePago.GetEscPrePago(txtAnoLetivo.Text, txtMesLetivo.Text, txtDiaIni.Text, txtDiaFin.Text);

                var dtNovoQtde = new DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_QTDEDataTable();
                dtNovoQtde = escPrePago.GetEscPrePago_NovoQtd(txtAnoLetivo.Text, txtMesLetivo.Text, txtDiaIni.Text, txtDiaFin.Text);

                var dtCancQtde = new DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_QTDEDataTable();
                dtCancQtde = escPrePago.GetEscPrePago_CancQtd(txtAnoLetivo.Text, txtMesLetivo.Text, txtDiaIni.Text, txtDiaFin.Text);

                var dtRemanQtde = new DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_QTDEDataTable();
                dtRemanQtde = escPrePago.GetEscPrePago_RemanQtd(txtAnoLetivo.Text, txtMesLetivo.Text, txtDiaIni.Text, txtDiaFin.Text);

                var dtNovoUso = new DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_USODataTable();
                dtNovoUso = escPrePago.GetEscPrePago_NovoUso(txtAnoLetivo.Text, txtMesLetivo.Text, txtDiaIni.Text, txtDiaFin.Text);

                var dtCancUso = new DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_USODataTable();
                dtCancUso = escPrePago.GetEscPrePago_CancUso(txtAnoLetivo.Text, txtMesLetivo.Text, txtDiaIni.Text, txtDiaFin.Text);

                var dtRemanUso = new DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_USODataTable();
                dtRemanUso = escPrePago.GetEscPrePago_RemanUso(txtAnoLetivo.Text, txtMesLetivo.Text, txtDiaIni.Text, txtDiaFin.Text);

                var dtAtivoQtde = new DsESCPREPAGO.ESCPREPAGO_CARTOES_ATIVOSDataTable();
                // The active-card count is filtered by year, month and end day only, with no start
                // day.
                dtAtivoQtde = escPrePago.GetEscPrePago_CartaoAtivo(txtAnoLetivo.Text, txtMesLetivo.Text, txtDiaFin.Text);

                var dtSetaUso = new DsESCPREPAGO.ESCPREPAGO_SETADataTable();
                dtSetaUso = escPrePago.GetEscPrePago_SetaUso(txtAnoLetivo.Text, txtMesLetivo.Text, "7", txtDiaIni.Text, txtDiaFin.Text);

                var dtRateio = new DsESCPREPAGO.ESCPREPAGO_RATEIODataTable();
                dtRateio = escPrePago.GetEscPrePago_Rateio(txtAnoLetivo.Text, txtMesLetivo.Text, txtDiaIni.Text, txtDiaFin.Text);

                // Verifica se encontrou informação de compra antecipada
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the main table decides whether the report opens, so the other tables
                    // are stored even when they have no rows. HttpSessionState.Add replaces an
                    // existing value with the same key, so a new report overwrites the previous
                    // one's data.
                    Session.Add("XTRAREPORTS_CLASSE", "RELESCPREPAGO");
                    Session.Add("XTRAREPORTS_DT", dt);
                    Session.Add("XTRAREPORTS_DT_NOVOQTDE", dtNovoQtde);
                    Session.Add("XTRAREPORTS_DT_CANCQTDE", dtCancQtde);
                    Session.Add("XTRAREPORTS_DT_REMANQTDE", dtRemanQtde);
                    Session.Add("XTRAREPORTS_DT_NOVOUSO", dtNovoUso);
                    Session.Add("XTRAREPORTS_DT_CANCUSO", dtCancUso);
                    Session.Add("XTRAREPORTS_DT_REMANUSO", dtRemanUso);
                    Session.Add("XTRAREPORTS_DT_ATIVOQTDE", dtAtivoQtde);
                    Session.Add("XTRAREPORTS_DT_SETAUSO", dtSetaUso);
                    // A non-numeric month makes Convert.ToInt32 throw after all queries have
                    // already run; the catch below turns that into an alert.
                    Session.Add("XTRAREPORTS_MESEXTENSO", getMesPorExtenso(Convert.ToInt32(txtMesLetivo.Text)));
                    Session.Add("XTRAREPORTS_ANO", txtAnoLetivo.Text);
                    Session.Add("XTRAREPORTS_MES", txtMesLetivo.Text);
                    Session.Add("XTRAREPORTS_DIAINI", txtDiaIni.Text);
                    Session.Add("XTRAREPORTS_DIAFIN", txtDiaFin.Text);
                    Session.Add("XTRAREPORTS_DT_RATEIO", dtRateio);

                    // Cria Url para o form que invocará o Relatório
                    string sUrl = Utilitarios.Redirecionar("/WebForms/Relatorio/VisualizaRelatorioWeb.aspx", AcoesPagina.ACEITAR, null);

                    // Cria popup modal que invocará a página web do relatório
                    Lib.PopUpModalDX.CriarPopupModal(popUp, 580, 800, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Relatório de Compra Antecipada de Passe Estudantil", sUrl);
                }
                else
                {
                    Utilitarios.Alerta(txtAnoLetivo, "Nenhuma utilização foi encontrado no ano e mês selecionados!");
                }
            }

            catch (Exception e)
            {
                // Query, conversion and session errors all end here and are shown as an alert
                // rather than an error page.
                Utilitarios.Alerta(txtAnoLetivo, Utilitarios.MensagemErro(e));
            }
        }

        private string getMesPorExtenso(int mes)
        {
            // Uses the current thread culture for both the name and the lowercasing, so under
            // pt-BR month 3 gives "março".
            string nomeMes = DateTimeFormatInfo.CurrentInfo.GetMonthName(mes).ToLower();
            // Uppercases only the first character, turning "março" into "Março".
            return char.ToUpper(nomeMes[0]) + nomeMes.Substring(1);
        }

    }

}
