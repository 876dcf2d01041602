/*
 * Builds the active or inactive students report, chosen by ddlSituacao, and shows it in a modal
 * popup. On the first load the level list is filled for the logged school, and the year field
 * takes the current school year from Session. Picking a level fills the series list, and picking a
 * series fills the class list; each step first clears the lists that depend on it. The ddlSituacao
 * value "1" enables the level, series, class and date filters, and "0" disables and resets them.
 * GerarRelatorio queries either the active-student method with all filters or the inactive one
 * with the school and year only. It stamps header data on the first row and hands the table to the
 * viewer page through Session.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;
using Escolar.Library.MasterPages;
using Escolar.Classes;
using Configuracoes.Classes;
using Sessoes = Escolar.Classes.Sessoes;
using SessionsRep = Escolar.Classes.SessionsRep;
using Configuracoes.Classes.EscLocalSerie;
using Configuracoes.Classes.EscTurma;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using Escolar.Classes.Relatorio;
using Utils.Controls;
using Escolar.HtmlControls;
using DevExpress.Web;
using Lib;

namespace Escolar.WebForms.Relatorio
{
    public class RelEscAlunoFiltro : ConsultaBase
    {
        #region Campos da Tela
        protected System.Web.UI.WebControls.Label Label9;
        protected DropDownListUtils ddlSituacao;
        protected System.Web.UI.WebControls.Label lbData;
        protected TextBoxUtils txtDataIni;
        protected System.Web.UI.WebControls.Label Label7;
        protected TextBoxUtils txtDataFim;
        protected System.Web.UI.WebControls.Label lblAnoLetivo;
        protected TextBoxUtils txtAnoLetivo;
        protected System.Web.UI.WebControls.Label lblNivelEnsino;
        protected DropDownListUtils ddlNivelEnsino;
        protected System.Web.UI.WebControls.Label lblSerie;
        protected DropDownListUtils ddlSerie;
        protected System.Web.UI.WebControls.Label lblTurma;
        protected DropDownListUtils ddlTurma;
        protected ASPxPopupControl popUp;
        protected PopupControlContentControl PopupControlContentControl1;
        protected ASPxButton btnGerar;
        #endregion

        #region Load
        protected void Page_Load(object sender, EventArgs e)
        {
            ((Consulta)Master).Titulo = "Relatório Demonstrativo de Alunos";

            // The lists are loaded only on the first request; reloading them on a postback would
            // rebuild them and drop the user's current selections.
            if (!IsPostBack)
            {
                CarregaNiveis(SessionsRep.GetSession(Page, Sessoes.IdLocalEsc_Logado).ToString());
                txtAnoLetivo.Text = SessionsRep.GetSession(Page, Sessoes.AnoLetivoVigente).ToString();
                ddlNivelEnsino.Focus();
            }
        }
        #endregion

        #region Eventos dos Combos
        /// <summary>
        /// Cascade: a blank level empties both the series and class lists, so no entries from an
        /// earlier level stay selectable.
        /// </summary>
        protected void ddlNivelEnsino_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ddlNivelEnsino.SelectedValue))
            {
                CarregaSerieCurso(SessionsRep.GetSession(Page, Sessoes.IdLocalEsc_Logado).ToString(), ddlNivelEnsino.SelectedValue);
                ddlSerie.Focus();
            }
            else
            {
                ddlSerie.Items.Clear();
                ddlTurma.Items.Clear();
            }
        }

        protected void ddlSerie_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A blank series empties only the class list; the level and its series stay as they
            // are.
            if (!string.IsNullOrEmpty(ddlSerie.SelectedValue))
            {
                CarregaTurmas(ddlSerie.SelectedValue);
                ddlTurma.Focus();
            }
            else
            {
                ddlTurma.Items.Clear();
            }
        }

        protected void ddlSituacao_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each filter's Enabled flag follows whether the value is "1"; any other value
            // disables them, but only "0" also clears their contents.
            lblNivelEnsino.Enabled = ddlSituacao.SelectedValue == "1";
            ddlNivelEnsino.Enabled = ddlSituacao.SelectedValue == "1";
            lblSerie.Enabled = ddlSituacao.SelectedValue == "1";
            ddlSerie.Enabled = ddlSituacao.SelectedValue == "1";
            lblTurma.Enabled = ddlSituacao.SelectedValue == "1";
            ddlTurma.Enabled = ddlSituacao.SelectedValue == "1";
            lbData.Enabled = ddlSituacao.SelectedValue == "1";
            txtDataIni.Enabled = ddlSituacao.SelectedValue == "1";
            txtDataFim.Enabled = ddlSituacao.SelectedValue == "1";
            // Clearing the level, series, class and dates keeps the disabled filters from holding
            // stale values; the inactive query doesn't read them anyway.
            if (ddlSituacao.SelectedValue == "0")
            {
                ddlNivelEnsino.SelectedIndex = -1;
                ddlSerie.Items.Clear();
                ddlTurma.Items.Clear();
                txtDataIni.Text = string.Empty;
                txtDataFim.Text = string.Empty;
            }
        }
        #endregion

        #region Eventos dos Botões
        protected void btnGerar_Click(object sender, EventArgs e)
        {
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
//
// Carrega Níveis
//
        private void CarregaNiveis(string idLocal)
        {
            try
            {
                // The series list is cleared as well, since its entries depend on the level being
                // replaced.
                ddlNivelEnsino.Items.Clear();
                ddlSerie.Items.Clear();

                ESCLOCALSERIE locals = new ESCLOCALSERIE();
                ddlNivelEnsino.Items.AddRange(locals.GetListaEscNivelByLocal(idLocal, null));
            }
            catch (Exception Error)
            {
                // Only the message of the caught exception is carried into the new one; the
                // handlers that call these loaders have no catch of their own.
                throw new Exception(Error.Message);
            }
        }
//
// Carrega Série do Curso
// 
        private void CarregaSerieCurso(string idLocal, string idNivel)
        {
            try
            {
                ddlSerie.Items.Clear();
                ddlTurma.Items.Clear();
                ESCLOCALSERIE locals = new ESCLOCALSERIE();
                ddlSerie.Items.AddRange(locals.GetListaEscLocalSerieByLocal(idLocal, idNivel, null));
            }
            catch (Exception Error)
            {
                throw new Exception(Error.Message);
            }
        }
//
//Carrega Turmas Existentes da Escola e Série
//
        private void CarregaTurmas(string keyField)
        {
            try
            {
                string idLocalEsc = string.Empty, idSerie = string.Empty, idModalidade = string.Empty;
                string idTurno = null;
                // The series value is a semicolon-separated key whose first four parts are the
                // school, series, modality and shift ids; for example, "10;3;1;2" gives idLocalEsc
                // "10", idSerie "3", idModalidade "1" and idTurno "2". A key with fewer than four
                // parts throws IndexOutOfRangeException, which is rethrown below.
                string[] valores = keyField.Split(';');
                idLocalEsc = valores[0];
                idSerie = valores[1];
                idModalidade = valores[2];
                idTurno = valores[3];
                ddlTurma.Items.Clear();
                ESCTURMA classeTurma = new ESCTURMA();
                ddlTurma.Items.AddRange(classeTurma.GetListaEscTurmaByLocalSerieModalidadeTurno(idLocalEsc, idSerie, idModalidade, idTurno));
            }
            catch (Exception Error)
            {
                throw new Exception(Error.Message);
            }
        }
        private void GerarRelatorio()
        {

            try
            {
                // classe board SQL
                RELESCALUNO classeAluno = new RELESCALUNO();
                //Array com as turmasconfiguradas
                DsRELESCALUNO.RELESCALUNODataTable dt = new DsRELESCALUNO.RELESCALUNODataTable();
                // Active branch: all filters are used. The school id comes from Session and not
                // from part 0 of the series key.
                if (ddlSituacao.SelectedValue == "1")
                {
                    string idSerie;
                    string idModalidade;
                    string idTurno;
                    if (!string.IsNullOrEmpty(ddlSerie.SelectedValue))
                    {
                        string[] valores = ddlSerie.SelectedValue.Split(';');
                        idSerie = valores[1];
                        idModalidade = valores[2];
                        idTurno = valores[3];
                    }
                    else
                    {
                        // When no series is chosen, the series, modality and shift ids are sent as
                        // empty strings, not null, unlike the absent-students page.
                        idSerie = string.Empty;
                        idModalidade = string.Empty;
                        idTurno = string.Empty;
                    }
                    // A blank start date becomes today minus 100 years and a blank end date
                    // becomes today, both formatted dd/MM/yyyy, so with both blank the range
                    // covers the last hundred years up to today. A blank class is passed as its
                    // empty selected value.
                    dt = classeAluno.GetRelEscAlunoAtivo(SessionsRep.GetSession(Page, Sessoes.IdLocalEsc_Logado).ToString(),
                                                         ddlNivelEnsino.SelectedValue, 
                                                         idSerie, 
                                                         idModalidade, 
                                                         idTurno, 
                                                         ddlTurma.SelectedValue, 
                                                         txtAnoLetivo.Text, 
                                                         txtDataIni.Text == string.Empty ? DateTime.Today.AddYears(-100).ToString("dd/MM/yyyy") : txtDataIni.Text, 
                                                         txtDataFim.Text == string.Empty ? DateTime.Today.ToString("dd/MM/yyyy") : txtDataFim.Text);
                }
                else
                {
                    // Inactive branch: only the school and the typed year are sent; level, series,
                    // class and dates never reach this query.
                    dt = classeAluno.GetRelEscAlunoInativo(SessionsRep.GetSession(Page, Sessoes.IdLocalEsc_Logado).ToString(), txtAnoLetivo.Text);
                }
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    string titulo = "";
                    // Both branches stamp the title and the user on row 0 only, and each branch
                    // stores its own report key next to the same table key before the popup opens.
                    if (ddlSituacao.SelectedValue == "1")
                    {
                        dt[0].TITULO = "Relatório Demonstrativo de Alunos Ativos";
                        dt[0].NOMEUSUARIO = NomeUsuarioLogado;

                        if (!string.IsNullOrEmpty(txtDataIni.Text))
                        {
                            dt[0].DATAINIFILTRO = Convert.ToDateTime(txtDataIni.Text);
                        }

                        if (!string.IsNullOrEmpty(txtDataFim.Text))
                        {
                            dt[0].DATAFIMFILTRO = Convert.ToDateTime(txtDataFim.Text);
                        }

                        Session.Add("XTRAREPORTS_CLASSE", "RELESCALUNO");
                        Session.Add("XTRAREPORTS_DT", dt);
                        titulo = "Relatório Demonstrativo de Alunos Ativos";
                    }
                    else
                    {
                        dt[0].TITULO = "Relatório Demonstrativo de Alunos Inativos";
                        dt[0].NOMEUSUARIO = NomeUsuarioLogado;
                        // Only the inactive branch fills ANOLETIVO. Convert.ToDecimal throws on a
                        // non-numeric year, and that exception ends in the catch as an alert.
                        dt[0].ANOLETIVO = Convert.ToDecimal(txtAnoLetivo.Text);

                        // The date boxes are emptied whenever the situation changes to "0", so
                        // after such a change these checks find no text.
                        if (!string.IsNullOrEmpty(txtDataIni.Text))
                        {
                            dt[0].DATAINIFILTRO = Convert.ToDateTime(txtDataIni.Text);
                        }

                        if (!string.IsNullOrEmpty(txtDataFim.Text))
                        {
                            dt[0].DATAFIMFILTRO = Convert.ToDateTime(txtDataFim.Text);
                        }

                        Session.Add("XTRAREPORTS_CLASSE", "RELESCALUNOINATIVO");
                        Session.Add("XTRAREPORTS_DT", dt);
                        titulo = "Relatório Demonstrativo de Alunos Inativos";
                    }
                    string URL = Utilitarios.Redirecionar("/WebForms/Relatorio/VisualizaRelatorioWeb.aspx", AcoesPagina.Consulta, null);
                    // The popup header uses the same title that was written into the first row.
                    PopUpModalDX.CriarPopupModal(popUp, 580, 800, true, true, PopupVerticalAlign.WindowCenter, titulo, URL);
                }
                else
                {
                    // An empty or null result shows an alert instead of opening the popup.
                    Utilitarios.Alerta(txtAnoLetivo, "Nenhum aluno foi encontrado! Verifique os filtros utilizados.");
                }
            }
            catch (Exception erro)
            {
                // Query failures and parse errors from the filter texts become an alert anchored
                // at the year field.
                Utilitarios.Alerta(txtAnoLetivo, Utilitarios.MensagemErro(erro));
            }
        }
        #endregion
    }
}    
