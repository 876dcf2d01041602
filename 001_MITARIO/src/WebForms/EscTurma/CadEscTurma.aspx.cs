/*
 * Runs a web form that creates, edits or shows one turma record together with its weekly
 * timetable, a grid of 21 checkboxes. On the first request, Page_Load picks a Prepara method from
 * the page action; that method fills the level, series and template lists and loads the grid. The
 * level and series lists come from the session location or from the stored row, and the grid from
 * GetEscTurmaHor. Salvar checks the inputs and requires at least one checked slot. It then writes
 * the turma row and its timetable row in one Oracle transaction and redirects. Every change to the
 * grid made in code is followed by PintarCheckBox, which keeps the border colours in step with the
 * checked states.
 */
#region "Imports"

using Configuracoes.Classes.EscLocalSerie;
using Configuracoes.Classes.EscTemplateHor;
using Configuracoes.Classes.EscTurma;
using static ControleAcesso.Classes.DominioCA;
using DevExpress.Web;
using Escolar.Classes;
using Escolar.Library.MasterPages;
using Lib;
using System;
using System.Collections;
using System.Configuration;
using System.Data.OracleClient;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;
using Utils.Controls;
#endregion

namespace Escolar.WebForms.EscTurma
{
    /// <summary>
    /// Page class for the turma form. Besides the controls below, it uses DadosPesquisa,
    /// IdUsuarioLogado and IdEmpresaLogada, which are not declared in this class.
    /// </summary>
    public class CadEscTurma : Utils.Classes.CadastroBase
    {
        #region "Controles"

        protected ASPxPageControl ASPxPageControl1;
        protected ContentControl ContentControl1;
        protected Label Label3;
        protected DropDownListUtils ddlNivelEnsino;
        protected Label Label10;
        protected DropDownListUtils ddlSerie;
        protected Label Label5;
        protected TextBoxUtils txtCodTurma;
        protected Label Label9;
        protected TextBoxUtils txtObservacao;
        protected ContentControl ContentControl2;
        protected Label lblTemplate;
        protected DropDownList ddlTemplate;
        protected ASPxButton btnAplicar;
        protected ASPxButton btnLimpar;
        protected Label Label7;
        /// <summary>
        /// The 21 grid checkboxes, named chk plus a day prefix and a period suffix. Each one maps
        /// one-to-one to the schedule row column with the same suffix after chk, in load, save,
        /// template and colouring code.
        /// </summary>
        protected CheckBoxUtils chkSEG_MAT;
        protected CheckBoxUtils chkTER_MAT;
        protected CheckBoxUtils chkQUA_MAT;
        protected CheckBoxUtils chkQUI_MAT;
        protected CheckBoxUtils chkSEX_MAT;
        protected CheckBoxUtils chkSAB_MAT;
        protected CheckBoxUtils chkDOM_MAT;
        protected CheckBoxUtils chkSEG_VES;
        protected CheckBoxUtils chkTER_VES;
        protected CheckBoxUtils chkQUA_VES;
        protected CheckBoxUtils chkQUI_VES;
        protected CheckBoxUtils chkSEX_VES;
        protected CheckBoxUtils chkSAB_VES;
        protected CheckBoxUtils chkDOM_VES;
        protected CheckBoxUtils chkSEG_NOT;
        protected CheckBoxUtils chkTER_NOT;
        protected CheckBoxUtils chkQUA_NOT;
        protected CheckBoxUtils chkQUI_NOT;
        protected CheckBoxUtils chkSEX_NOT;
        protected CheckBoxUtils chkSAB_NOT;
        protected CheckBoxUtils chkDOM_NOT;
        protected ASPxPopupControl popUp;
        protected ASPxButton btnSalvarNovo;
        protected ASPxButton btnSalvarFechar;
        protected ASPxButton btnHistorico;
        protected ASPxButton btnFechar;
        #endregion

        #region "Atributos"

        /// <summary>
        /// Turma id as text. ASP.NET creates a new page instance for each request, so this value
        /// does not survive a postback. PreparaAlteracao and Salvar each set it again from the Id
        /// query value. After a save it holds the id returned by Gravar, and "0" means the redirect
        /// carries no Id.
        /// </summary>
        private string codigo = "0";
        #endregion

        #region "Constantes"

        /// <summary>
        /// Listing page that Fechar and Salvar(true) return to.
        /// </summary>
        public const string PaginaConsulta = "/WebForms/EscTurma/ConsEscTurma.aspx";

        #endregion

        #region "Propriedades"

        /// <summary>
        /// Location read from the session on each access, or 0 when the session has none. Callers
        /// pass idLocal.ToString(), so a missing session gives "0" rather than an empty string, and
        /// the empty-string guards in CarregaNiveis and CarregaSerieCurso do not stop the lookup.
        /// </summary>
        private decimal idLocal
        {
            get
            {
                object idLocalSessao = SessionsRep.GetSession(Page, Sessoes.IdLocalEsc_Logado);
                if (idLocalSessao != null)
                {
                    return Convert.ToDecimal(idLocalSessao);
                }
                else return 0;
            }
        }

        #endregion

        #region "Eventos"

        /// <summary>
        /// Prepares the form only on the first request; postbacks rely on view state for list
        /// contents and checkbox values. An action other than the three handled leaves the form
        /// unprepared.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                switch (Utilitarios.GetAcao())
                {
                    case AcoesPagina.Incluir:
                        PreparaInclusao();
                        break;
                    case AcoesPagina.Alterar:
                        PreparaAlteracao();
                        break;
                    case AcoesPagina.Visualizar:
                        PreparaVisualizacao();
                        break;
                }
            }

        }

        /// <summary>
        /// Saves and then reopens the page in inclusion mode for another record.
        /// </summary>
        protected void btnSalvarNovo_Click(object sender, EventArgs e)
        {
            Salvar(false);
        }

        /// <summary>
        /// Saves and then returns to the listing page.
        /// </summary>
        protected void btnSalvarFechar_Click(object sender, EventArgs e)
        {
            Salvar(true);
        }

        /// <summary>
        /// Returns to the listing, forwarding the current Id when the page was opened with one.
        /// </summary>
        protected void btnFechar_Click(object sender, EventArgs e)
        {
            if (Request.QueryString["Id"] != null)
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", Request.QueryString["Id"]));
            else
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, null));
        }

        /// <summary>
        /// Chooses the audit history by tab: tab 0 shows turma history, and any other tab shows
        /// timetable history.
        /// </summary>
        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            if(ASPxPageControl1.ActiveTabIndex == 0)
                ChamaPopupHistorico(DomFuncionalidadeModuloCF.Turmas, "Turmas");
            else
                ChamaPopupHistorico(DomFuncionalidadeModuloCF.TurmasHorario, "Horários de Turmas");
        }

        /// <summary>
        /// Reloads the series list for the newly chosen level; any error from the load is shown as
        /// an alert and not thrown.
        /// </summary>
        protected void ddlNivelEnsino_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CarregaSerieCurso(idLocal.ToString(), ddlNivelEnsino.SelectedValue);
                ddlSerie.Focus();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Merges the chosen template into the grid, then refreshes the borders; with no template
        /// chosen, it only shows a message.
        /// </summary>
        protected void btnAplicar_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(ddlTemplate.SelectedValue))
            {
                AplicarTemplate(ddlTemplate.SelectedValue);
                PintarCheckBox();
            }
            else
            {
                Utilitarios.Alerta(txtCodTurma, "Selecione um template para aplicar os horários!");
            }
        }

        /// <summary>
        /// Unchecks the whole grid and refreshes the borders so no stale blue borders remain.
        /// </summary>
        protected void btnLimpar_Click(object sender, EventArgs e)
        {
            LimparQuadroHorarios();
            PintarCheckBox();
        }

        /// <summary>
        /// Clears the grid whenever the series changes, so slots chosen under the previous series
        /// do not carry over to one whose weekend rules, checked in AplicarTemplate, may differ.
        /// </summary>
        protected void ddlSerie_SelectedIndexChanged(object sender, EventArgs e)
        {
            LimparQuadroHorarios();
            PintarCheckBox();
            ddlSerie.Focus();
        }
        #endregion

        #region "Métodos"

        /// <summary>
        /// Sets all 21 slots to unchecked without touching the borders; every caller follows it
        /// with PintarCheckBox.
        /// </summary>
        private void LimparQuadroHorarios()
        {
            chkSEG_MAT.Checked = false;
            chkSEG_VES.Checked = false;
            chkSEG_NOT.Checked = false;
            chkTER_MAT.Checked = false;
            chkTER_VES.Checked = false;
            chkTER_NOT.Checked = false;
            chkQUA_MAT.Checked = false;
            chkQUA_VES.Checked = false;
            chkQUA_NOT.Checked = false;
            chkQUI_MAT.Checked = false;
            chkQUI_VES.Checked = false;
            chkQUI_NOT.Checked = false;
            chkSEX_MAT.Checked = false;
            chkSEX_VES.Checked = false;
            chkSEX_NOT.Checked = false;
            chkSAB_MAT.Checked = false;
            chkSAB_VES.Checked = false;
            chkSAB_NOT.Checked = false;
            chkDOM_MAT.Checked = false;
            chkDOM_VES.Checked = false;
            chkDOM_NOT.Checked = false;
        }

        /// <summary>
        /// Fills the form from the row in DadosPesquisa whose IDTURMA equals the Id query value.
        /// The lists are loaded before their SelectedValue is set, because ASP.NET rejects a value
        /// that is not among the items. CarregaNiveis and CarregaSerieCurso add the turma's own
        /// level and series when they are missing, so these assignments always find them.
        /// </summary>
        private void PreparaAlteracao()
        {
            try
            {
                ((Cadastro)Master).Titulo = "Alterar Turmas";
                codigo = Request.QueryString["Id"];

                // A missing or non-numeric Id makes Decimal.Parse throw. A row absent from
                // DadosPesquisa makes the next line fail on null. In both cases the catch below
                // shows the error as an alert.
                DsESCTURMA.ESCTURMA_CONSULTARow Linha = ((DsESCTURMA.ESCTURMA_CONSULTADataTable)DadosPesquisa).FindByIDTURMA(Decimal.Parse(codigo));
                CarregaNiveis(Linha.IDLOCAL.ToString());
                ddlNivelEnsino.SelectedValue = Linha.IDNIVEL.ToString();
                CarregaSerieCurso(Linha.IDLOCAL.ToString(), ddlNivelEnsino.SelectedValue);
                // Rebuilds the composite series key used as the item value. For example, IDLOCAL
                // 5, IDSERIE 12, IDMODALIDADE 1 and IDTURNO 2 give "5;12;1;2".
                ddlSerie.SelectedValue = Linha.IDLOCAL + ";" + Linha.IDSERIE + ";" + Linha.IDMODALIDADE + ";" + Linha.IDTURNO;
                txtCodTurma.Text = Linha.CODTURMA;
                if (!Linha.IsOBSERVACAONull()) txtObservacao.Text = Linha.OBSERVACAO;

                CarregaTemplates();

                // Only the first timetable row is used. Convert.ToBoolean on its decimal columns
                // yields true for any nonzero value, so 1 checks a box and 0 leaves it clear. When
                // no row exists, the grid stays unchecked.
                DsESCTURMA.ESCTURMAHORDataTable horario = new ESCTURMA().GetEscTurmaHor(codigo);

                if (horario != null && horario.Rows.Count > 0)
                {                  
                    chkSEG_MAT.Checked = Convert.ToBoolean(horario[0].SEG_MAT);
                    chkSEG_VES.Checked = Convert.ToBoolean(horario[0].SEG_VES);
                    chkSEG_NOT.Checked = Convert.ToBoolean(horario[0].SEG_NOT);
                    chkTER_MAT.Checked = Convert.ToBoolean(horario[0].TER_MAT);
                    chkTER_VES.Checked = Convert.ToBoolean(horario[0].TER_VES);
                    chkTER_NOT.Checked = Convert.ToBoolean(horario[0].TER_NOT);
                    chkQUA_MAT.Checked = Convert.ToBoolean(horario[0].QUA_MAT);
                    chkQUA_VES.Checked = Convert.ToBoolean(horario[0].QUA_VES);
                    chkQUA_NOT.Checked = Convert.ToBoolean(horario[0].QUA_NOT);
                    chkQUI_MAT.Checked = Convert.ToBoolean(horario[0].QUI_MAT);
                    chkQUI_VES.Checked = Convert.ToBoolean(horario[0].QUI_VES);
                    chkQUI_NOT.Checked = Convert.ToBoolean(horario[0].QUI_NOT);
                    chkSEX_MAT.Checked = Convert.ToBoolean(horario[0].SEX_MAT);
                    chkSEX_VES.Checked = Convert.ToBoolean(horario[0].SEX_VES);
                    chkSEX_NOT.Checked = Convert.ToBoolean(horario[0].SEX_NOT);
                    chkSAB_MAT.Checked = Convert.ToBoolean(horario[0].SAB_MAT);
                    chkSAB_VES.Checked = Convert.ToBoolean(horario[0].SAB_VES);
                    chkSAB_NOT.Checked = Convert.ToBoolean(horario[0].SAB_NOT);
                    chkDOM_MAT.Checked = Convert.ToBoolean(horario[0].DOM_MAT);
                    chkDOM_VES.Checked = Convert.ToBoolean(horario[0].DOM_VES);
                    chkDOM_NOT.Checked = Convert.ToBoolean(horario[0].DOM_NOT);
                }
                // Colours the borders after loading, since the grid was set in code.
                PintarCheckBox();
                ASPxPageControl1.ActiveTabIndex = 0;
                txtCodTurma.Focus();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }

        }

        /// <summary>
        /// Reuses the edit preparation, then sets the view title, disables every input and hides
        /// the template tools. Because the action is Visualizar here, CarregaNiveis and
        /// CarregaSerieCurso skip the full lists, so each dropdown holds only the turma's own
        /// entry.
        /// </summary>
        private void PreparaVisualizacao()
        {
            try
            {
                PreparaAlteracao();
                ((Cadastro)Master).Titulo = "Visualizar Turmas";
                ddlNivelEnsino.Enabled = false;
                ddlSerie.Enabled = false;
                txtCodTurma.Enabled = false;
                txtObservacao.Enabled = false;
                lblTemplate.Visible = false;
                ddlTemplate.Visible = false;
                btnLimpar.Visible = false;
                btnAplicar.Visible = false;
                btnSalvarFechar.Enabled = false;
                btnSalvarNovo.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Sets up an empty form for a new turma, with levels taken from the session location. An
        /// IdNivel query value, which Salvar(false) sends back, preselects the level and loads its
        /// series, so the user can add several turmas for the same level in a row. History is
        /// disabled because there is no Id yet.
        /// </summary>
        private void PreparaInclusao()
        {
            try
            {
                ((Cadastro)Master).Titulo = "Incluir Turmas";
                CarregaNiveis(idLocal.ToString());
                if (Request.QueryString["IdNivel"] != null)
                {
                    ddlNivelEnsino.SelectedValue = Request.QueryString["IdNivel"];
                    CarregaSerieCurso(idLocal.ToString(), ddlNivelEnsino.SelectedValue);
                }
                txtCodTurma.Text = string.Empty;
                txtObservacao.Text = string.Empty;
                btnHistorico.Enabled = false;
                CarregaTemplates();
                PintarCheckBox();
                ASPxPageControl1.ActiveTabIndex = 0;
                if (Request.QueryString["IdNivel"] != null)
                {
                    ddlSerie.Focus();
                }
                else
                {
                    ddlNivelEnsino.Focus();
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Saves the form. Field validation runs first, then the non-empty grid check, then both
        /// writes in one transaction. Any failure shows an alert and returns before the redirect.
        /// fechar chooses between returning to the listing and reopening inclusion with the same
        /// level.
        /// </summary>
        private void Salvar(bool fechar)
        {
            try
            {
                string strErro = string.Empty;
                // An empty string from ValidaPreenchimento means every required field is filled;
                // any other text is the message to show.
                strErro = Utilitarios.ValidaPreenchimento(this.Page);               
                if (strErro == string.Empty)
                {
                    // Saving is refused unless at least one of the 21 slots is checked.
                    if (chkSEG_MAT.Checked || chkSEG_VES.Checked || chkSEG_NOT.Checked || chkTER_MAT.Checked || chkTER_VES.Checked || chkTER_NOT.Checked || chkQUA_MAT.Checked || chkQUA_VES.Checked || chkQUA_NOT.Checked || chkQUI_MAT.Checked || chkQUI_VES.Checked || chkQUI_NOT.Checked || chkSEX_MAT.Checked || chkSEX_VES.Checked || chkSEX_NOT.Checked || chkSAB_MAT.Checked || chkSAB_VES.Checked || chkSAB_NOT.Checked || chkDOM_MAT.Checked || chkDOM_VES.Checked || chkDOM_NOT.Checked)
                    {
                        // Upper-cases the code in the textbox itself, so the stored value and the
                        // displayed value match.
                        txtCodTurma.Text = txtCodTurma.Text.ToUpper();
                        // This local idLocal shadows the session property, so the location saved
                        // comes from the chosen series key, not from the session.
                        String idLocal = null;
                        String IdSerie = null;
                        String idModalidade = null;
                        String idTurno = null;
                        // Expects the four-part key built as local;serie;modalidade;turno. For
                        // example, "5;12;1;2" gives local 5, series 12, modalidade 1 and turno 2.
                        string[] IdLocalSerie = ddlSerie.SelectedValue.Split(';');
                        idLocal = IdLocalSerie[0];
                        IdSerie = IdLocalSerie[1];
                        idModalidade = IdLocalSerie[2];
                        idTurno = IdLocalSerie[3];

                        // The using block closes the connection on every path, including the
                        // rethrow below.
                        using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                        {
                            OracleTransaction transaction = null;
                            try
                            {
                                DsESCTURMA.ESCTURMARow LinhaTurma = null;
                                DsESCTURMA.ESCTURMAHORRow LinhaHorario = null;
                                ESCTURMA Classe = new ESCTURMA();

                                conn.Open();
                                transaction = conn.BeginTransaction();
                                // For inclusion, IDTURMA is set to 0 and the real id comes back
                                // from Gravar. An empty observation is left unset.
                                if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
                                {
                                    LinhaTurma = new DsESCTURMA.ESCTURMADataTable().NewESCTURMARow();
                                    LinhaTurma.IDTURMA = 0;
                                    LinhaTurma.IDLOCAL = Decimal.Parse(idLocal);
                                    LinhaTurma.IDSERIE = Decimal.Parse(IdSerie);
                                    LinhaTurma.IDMODALIDADE = Decimal.Parse(idModalidade);
                                    LinhaTurma.IDTURNO = Decimal.Parse(idTurno);
                                    LinhaTurma.CODTURMA = txtCodTurma.Text;
                                    if (txtObservacao.Text != String.Empty) LinhaTurma.OBSERVACAO = txtObservacao.Text;
                                    LinhaTurma.IDUSUARIO = IdUsuarioLogado;

                                    // A fresh row that was never added to its table stays
                                    // Detached, which the second Gravar call below treats as an
                                    // insert.
                                    LinhaHorario = new DsESCTURMA.ESCTURMAHORDataTable().NewESCTURMAHORRow();

                                }
                                else if (Utilitarios.GetAcao() == AcoesPagina.Alterar)
                                {
                                    // Copies the listing rows into a writable ESCTURMA table so
                                    // the turma can be found and edited as a row of the type
                                    // Gravar takes. Passing false to Merge means incoming values
                                    // replace existing ones.
                                    codigo = Request.QueryString["Id"];
                                    var DS = new DsESCTURMA.ESCTURMADataTable();
                                    DS.Merge((DsESCTURMA.ESCTURMA_CONSULTADataTable)DadosPesquisa, false);
                                    LinhaTurma = DS.FindByIDTURMA(Decimal.Parse(codigo));
                                    LinhaTurma.IDLOCAL = Decimal.Parse(idLocal);
                                    LinhaTurma.IDSERIE = Decimal.Parse(IdSerie);
                                    LinhaTurma.IDMODALIDADE = Decimal.Parse(idModalidade);
                                    LinhaTurma.IDTURNO = Decimal.Parse(idTurno);
                                    LinhaTurma.CODTURMA = txtCodTurma.Text;
                                    // On edit, clearing the observation writes null, so the stored
                                    // observation is removed rather than kept.
                                    if (txtObservacao.Text != String.Empty) LinhaTurma.OBSERVACAO = txtObservacao.Text;
                                    else LinhaTurma.SetOBSERVACAONull();
                                    LinhaTurma.IDUSUARIO = IdUsuarioLogado;

                                    DsESCTURMA.ESCTURMAHORDataTable horarios = Classe.GetEscTurmaHor(codigo);
                                    // Updates the existing timetable row, or makes a detached one
                                    // when the turma has none, so a turma saved without a
                                    // timetable gets one inserted.
                                    LinhaHorario = horarios.Rows.Count > 0 ? horarios[0] : horarios.NewESCTURMAHORRow();
                                }

                                // Gravar returns the turma id as text: the new id on insert. That
                                // id becomes both the foreign key of the timetable row and the Id
                                // used in the redirect.
                                codigo = Classe.Gravar(LinhaTurma, Utilitarios.GetAcao(), conn, transaction, IdEmpresaLogada, IdUsuarioLogado, "CF", Page.Request.UserHostName, Page.Request.Url.ToString());

                                LinhaHorario.IDTURMA = Convert.ToDecimal(codigo);
                                // Convert.ToDecimal on a bool gives 1 for true and 0 for false,
                                // the same encoding that PreparaAlteracao reads back with
                                // Convert.ToBoolean.
                                LinhaHorario.SEG_MAT = Convert.ToDecimal(chkSEG_MAT.Checked);
                                LinhaHorario.SEG_VES = Convert.ToDecimal(chkSEG_VES.Checked);
                                LinhaHorario.SEG_NOT = Convert.ToDecimal(chkSEG_NOT.Checked);
                                LinhaHorario.TER_MAT = Convert.ToDecimal(chkTER_MAT.Checked);
                                LinhaHorario.TER_VES = Convert.ToDecimal(chkTER_VES.Checked);
                                LinhaHorario.TER_NOT = Convert.ToDecimal(chkTER_NOT.Checked);
                                LinhaHorario.QUA_MAT = Convert.ToDecimal(chkQUA_MAT.Checked);
                                LinhaHorario.QUA_VES = Convert.ToDecimal(chkQUA_VES.Checked);
                                LinhaHorario.QUA_NOT = Convert.ToDecimal(chkQUA_NOT.Checked);
                                LinhaHorario.QUI_MAT = Convert.ToDecimal(chkQUI_MAT.Checked);
                                LinhaHorario.QUI_VES = Convert.ToDecimal(chkQUI_VES.Checked);
                                LinhaHorario.QUI_NOT = Convert.ToDecimal(chkQUI_NOT.Checked);
                                LinhaHorario.SEX_MAT = Convert.ToDecimal(chkSEX_MAT.Checked);
                                LinhaHorario.SEX_VES = Convert.ToDecimal(chkSEX_VES.Checked);
                                LinhaHorario.SEX_NOT = Convert.ToDecimal(chkSEX_NOT.Checked);
                                LinhaHorario.SAB_MAT = Convert.ToDecimal(chkSAB_MAT.Checked);
                                LinhaHorario.SAB_VES = Convert.ToDecimal(chkSAB_VES.Checked);
                                LinhaHorario.SAB_NOT = Convert.ToDecimal(chkSAB_NOT.Checked);
                                LinhaHorario.DOM_MAT = Convert.ToDecimal(chkDOM_MAT.Checked);
                                LinhaHorario.DOM_VES = Convert.ToDecimal(chkDOM_VES.Checked);
                                LinhaHorario.DOM_NOT = Convert.ToDecimal(chkDOM_NOT.Checked);

                                // A Detached row is written as an insert whatever the page action;
                                // otherwise the page action is used, so an edited turma with an
                                // existing timetable row updates it.
                                Classe.Gravar(LinhaHorario, LinhaHorario.RowState == System.Data.DataRowState.Detached ? AcoesPagina.Incluir : Utilitarios.GetAcao(), conn, transaction, IdEmpresaLogada, IdUsuarioLogado, "CF", Page.Request.UserHostName, Page.Request.Url.ToString());

                                // Commits only after both rows are written, so a turma is never
                                // stored without its timetable by this path.
                                transaction.Commit();
                            }
                            catch
                            {
                                // Undoes both writes, then rethrows so the outer catch shows the
                                // message and skips the redirect.
                                if (transaction != null) transaction.Rollback();
                                throw;
                            }
                        }
                    }
                    else
                    {
                        Utilitarios.Alerta(txtCodTurma, "O Quadro de Horários não foi Definido!");
                        // Switches to tab 1, where the grid is, so the user sees what is missing.
                        ASPxPageControl1.ActiveTabIndex = 1;
                        return;
                    }
                }
                else
                {
                    Utilitarios.Alerta(txtCodTurma, strErro);
                    // Returns to tab 0, where the validated fields are.
                    ASPxPageControl1.ActiveTabIndex = 0;
                    return;
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
                return;
            }

            // Reached only after a commit. The Salvo flag on the master is set to null when
            // closing and to true when staying.
            if (fechar)
            {
                ((Cadastro)Master).Salvo = null;
                // codigo is "0" only if Gravar returned "0"; in that case the listing is opened
                // without an Id.
                if (codigo != "0")
                {
                    Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", codigo));
                }
                else
                {
                    Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, null));
                }
            }
            else
            {
                ((Cadastro)Master).Salvo = true;
                // Reopens this page in inclusion mode, passing the current level as IdNivel for
                // PreparaInclusao.
                Response.Redirect(Utilitarios.Redirecionar(Page.Request.Path, AcoesPagina.Incluir, "IdNivel", ddlNivelEnsino.SelectedValue));
               
            }
        }
     
        /// <summary>
        /// Opens the audit listing in a modal popup. The query values identify the module, the
        /// feature (the number from GetHashCode on the enum value) and the record (the current Id).
        /// Id1 is null during inclusion, but the history button is disabled in that mode.
        /// </summary>
        private void ChamaPopupHistorico(DomFuncionalidadeModuloCF funcionalidade, string tituloPopup)
        {
            try
            {

                Hashtable parans = new Hashtable();
                parans.Add("Sigla", "CF");
                parans.Add("Func", funcionalidade.GetHashCode().ToString());
                parans.Add("Id1", Request.QueryString["Id"]);
                parans.Add("Titulo", tituloPopup);
                parans.Add("GeraPostBackVolta", "n");

                PopUpModalDX.CriarPopupModal(popUp, 465, 770, true, true, PopupVerticalAlign.WindowCenter, "Histórico", Utilitarios.Redirecionar("/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, parans));
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Rebuilds the level list and empties the series list, because series depend on the chosen
        /// level. Outside Visualizar it loads the levels for the location. Outside Incluir it adds
        /// the turma's own level from DadosPesquisa when that level is absent, so an edit or view
        /// can always select it. The outer catch rethrows only the message in a plain Exception,
        /// and callers show it.
        /// </summary>
        private void CarregaNiveis(string idLocal)
        {
            try
            {
                ddlNivelEnsino.Items.Clear();
                ddlSerie.Items.Clear();

                if (!String.IsNullOrEmpty(idLocal))
                {
                    if (Utilitarios.GetAcao() != AcoesPagina.Visualizar)
                    {
                        ESCLOCALSERIE ClasseLocSerie = new ESCLOCALSERIE();
                        ddlNivelEnsino.Items.AddRange(ClasseLocSerie.GetListaEscNivelByLocal(idLocal, "1"));
                    }

                    if (Utilitarios.GetAcao() != AcoesPagina.Incluir)
                    {
                        DsESCTURMA.ESCTURMA_CONSULTARow Linha = ((DsESCTURMA.ESCTURMA_CONSULTADataTable)DadosPesquisa).FindByIDTURMA(Decimal.Parse(Request.QueryString["Id"]));
                        if (ddlNivelEnsino.Items.FindByValue(Linha.IDNIVEL.ToString()) == null)
                        {
                            ddlNivelEnsino.Items.Add(new ListItem(Linha.DESCRICAONIVEL, Linha.IDNIVEL.ToString()));
                        }
                    }
                }              
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as CarregaNiveis for the series list, keyed by the four-part series value.
        /// Nothing is loaded unless both the location and the level are non-empty.
        /// </summary>
        private void CarregaSerieCurso(string idLocal, string idNivel)
        {
            try
            {
                ddlSerie.Items.Clear();
                if (!String.IsNullOrEmpty(idLocal) && !String.IsNullOrEmpty(idNivel))
                {
                    if (Utilitarios.GetAcao() != AcoesPagina.Visualizar)
                    {
                        ESCLOCALSERIE ClasseLocSerie = new ESCLOCALSERIE();
                        ddlSerie.Items.AddRange(ClasseLocSerie.GetListaEscLocalSerieByLocal(idLocal, idNivel, "1"));
                    }

                    if (Utilitarios.GetAcao() != AcoesPagina.Incluir)
                    {
                        DsESCTURMA.ESCTURMA_CONSULTARow Linha = ((DsESCTURMA.ESCTURMA_CONSULTADataTable)DadosPesquisa).FindByIDTURMA(Decimal.Parse(Request.QueryString["Id"]));
                        if (ddlSerie.Items.FindByValue(Linha.IDLOCAL + ";" + Linha.IDSERIE + ";" + Linha.IDMODALIDADE + ";" + Linha.IDTURNO) == null)
                        {
                            ddlSerie.Items.Add(new ListItem(Linha.DESCRICAODETALHADA, Linha.IDLOCAL + ";" + Linha.IDSERIE + ";" + Linha.IDMODALIDADE + ";" + Linha.IDTURNO));
                        }   
                    }
                }              
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
      
        /// <summary>
        /// Loads the template list only outside Visualizar, the mode in which PreparaVisualizacao
        /// hides the template controls.
        /// </summary>
        private void CarregaTemplates()
        {
            try
            {
                if (Utilitarios.GetAcao() != AcoesPagina.Visualizar)
                {
                    ddlTemplate.Items.Clear();
                    ESCTEMPLATEHOR ClasseTemplate = new ESCTEMPLATEHOR();
                    ddlTemplate.Items.AddRange(ClasseTemplate.GetListaEscTemplate(null, null, "1"));
                }                
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Adds the slots of the chosen template to the grid. Only the first template row is read,
        /// and a template with no row throws, which the catch shows as an alert. The selected
        /// series row decides whether weekend slots may be used.
        /// </summary>
        private void AplicarTemplate(string idTemplate)
        {
            try
            {
                var ds = new ESCTEMPLATEHOR().GetEscTemplateHor(idTemplate, null, null);
                var linhaTemp = ds[0];

                string idLocal = null;
                string IdSerie = null;
                string idModalidade = null;
                string idTurno = null;
                string[] arrCursoLocal = ddlSerie.SelectedValue.Split(';');
                idLocal = arrCursoLocal[0];
                IdSerie = arrCursoLocal[1];
                idModalidade = arrCursoLocal[2];
                idTurno = arrCursoLocal[3];

                var ds2 = new ESCLOCALSERIE().GetEscLocalSerie(idLocal, null, null, IdSerie, idModalidade, idTurno, null, null, null);
                // Refuses the template if the series has ATVSAB 0 and the template marks any SAB
                // slot. For example, ATVSAB 0 with SAB_VES 1 shows the alert and leaves the grid
                // unchanged. The SAB check runs before the DOM check, so only one message appears.
                if (ds2[0].ATVSAB == 0 && (linhaTemp.SAB_MAT == 1 || linhaTemp.SAB_VES == 1 || linhaTemp.SAB_NOT == 1))
                {
                    Utilitarios.Alerta(txtCodTurma, "O Sábado não está permitido para essa série ! Selecione um template que não possua sábado.");
                    return;
                }
                else if (ds2[0].ATVDOM == 0 && (linhaTemp.DOM_MAT == 1 || linhaTemp.DOM_VES == 1 || linhaTemp.DOM_NOT == 1))
                {
                    Utilitarios.Alerta(txtCodTurma, "O Domingo não está permitido para essa série ! Selecione um template que não possua domingo.");
                    return;
                }
                // Each slot is only ever switched on, never off, so the template is merged into
                // what is already checked. For example, a grid with SEG_MAT checked plus a
                // template marking only TER_MAT ends with both checked.
                if (!chkSEG_MAT.Checked && linhaTemp.SEG_MAT == 1) chkSEG_MAT.Checked = true;
                if (!chkSEG_VES.Checked && linhaTemp.SEG_VES == 1) chkSEG_VES.Checked = true;
                if (!chkSEG_NOT.Checked && linhaTemp.SEG_NOT == 1) chkSEG_NOT.Checked = true;
                if (!chkTER_MAT.Checked && linhaTemp.TER_MAT == 1) chkTER_MAT.Checked = true;
                if (!chkTER_VES.Checked && linhaTemp.TER_VES == 1) chkTER_VES.Checked = true;
                if (!chkTER_NOT.Checked && linhaTemp.TER_NOT == 1) chkTER_NOT.Checked = true;
                if (!chkQUA_MAT.Checked && linhaTemp.QUA_MAT == 1) chkQUA_MAT.Checked = true;
                if (!chkQUA_VES.Checked && linhaTemp.QUA_VES == 1) chkQUA_VES.Checked = true;
                if (!chkQUA_NOT.Checked && linhaTemp.QUA_NOT == 1) chkQUA_NOT.Checked = true;
                if (!chkQUI_MAT.Checked && linhaTemp.QUI_MAT == 1) chkQUI_MAT.Checked = true;
                if (!chkQUI_VES.Checked && linhaTemp.QUI_VES == 1) chkQUI_VES.Checked = true;
                if (!chkQUI_NOT.Checked && linhaTemp.QUI_NOT == 1) chkQUI_NOT.Checked = true;
                if (!chkSEX_MAT.Checked && linhaTemp.SEX_MAT == 1) chkSEX_MAT.Checked = true;
                if (!chkSEX_VES.Checked && linhaTemp.SEX_VES == 1) chkSEX_VES.Checked = true;
                if (!chkSEX_NOT.Checked && linhaTemp.SEX_NOT == 1) chkSEX_NOT.Checked = true;
                if (!chkSAB_MAT.Checked && linhaTemp.SAB_MAT == 1) chkSAB_MAT.Checked = true;
                if (!chkSAB_VES.Checked && linhaTemp.SAB_VES == 1) chkSAB_VES.Checked = true;
                if (!chkSAB_NOT.Checked && linhaTemp.SAB_NOT == 1) chkSAB_NOT.Checked = true;
                if (!chkDOM_MAT.Checked && linhaTemp.DOM_MAT == 1) chkDOM_MAT.Checked = true;
                if (!chkDOM_VES.Checked && linhaTemp.DOM_VES == 1) chkDOM_VES.Checked = true;
                if (!chkDOM_NOT.Checked && linhaTemp.DOM_NOT == 1) chkDOM_NOT.Checked = true;
                Utilitarios.Alerta(txtCodTurma, "Horários do Template selecionado foram aplicados na Turma!");
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Gives checked slots a blue border and unchecked ones a transparent border. The colour is
        /// set only here, so every change to the grid made in code must be followed by this call to
        /// keep the highlight in step.
        /// </summary>
        private void PintarCheckBox()
        {
            try
            {
                Color Ativo = System.Drawing.Color.Blue;
                Color Normal = System.Drawing.Color.Transparent;

                chkSEG_MAT.BorderColor = chkSEG_MAT.Checked ? Ativo : Normal;
                chkSEG_VES.BorderColor = chkSEG_VES.Checked ? Ativo : Normal;
                chkSEG_NOT.BorderColor = chkSEG_NOT.Checked ? Ativo : Normal;
                chkTER_MAT.BorderColor = chkTER_MAT.Checked ? Ativo : Normal;
                chkTER_VES.BorderColor = chkTER_VES.Checked ? Ativo : Normal;
                chkTER_NOT.BorderColor = chkTER_NOT.Checked ? Ativo : Normal;
                chkQUA_MAT.BorderColor = chkQUA_MAT.Checked ? Ativo : Normal;
                chkQUA_VES.BorderColor = chkQUA_VES.Checked ? Ativo : Normal;
                chkQUA_NOT.BorderColor = chkQUA_NOT.Checked ? Ativo : Normal;
                chkQUI_MAT.BorderColor = chkQUI_MAT.Checked ? Ativo : Normal;
                chkQUI_VES.BorderColor = chkQUI_VES.Checked ? Ativo : Normal;
                chkQUI_NOT.BorderColor = chkQUI_NOT.Checked ? Ativo : Normal;
                chkSEX_MAT.BorderColor = chkSEX_MAT.Checked ? Ativo : Normal;
                chkSEX_VES.BorderColor = chkSEX_VES.Checked ? Ativo : Normal;
                chkSEX_NOT.BorderColor = chkSEX_NOT.Checked ? Ativo : Normal;
                chkSAB_MAT.BorderColor = chkSAB_MAT.Checked ? Ativo : Normal;
                chkSAB_VES.BorderColor = chkSAB_VES.Checked ? Ativo : Normal;
                chkSAB_NOT.BorderColor = chkSAB_NOT.Checked ? Ativo : Normal;
                chkDOM_MAT.BorderColor = chkDOM_MAT.Checked ? Ativo : Normal;
                chkDOM_VES.BorderColor = chkDOM_VES.Checked ? Ativo : Normal;
                chkDOM_NOT.BorderColor = chkDOM_NOT.Checked ? Ativo : Normal;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }  
        #endregion
       
    }
}
