/*
 * Runs the include, edit and view form for one turma record and its weekly grid of 21 slot
 * checkboxes, picking the mode from Utilitarios.GetAcao on the first request only. The Prepara
 * methods fill the institution fields, the level and series lists, the template list and the grid,
 * which is read from the first ESCTURMAHOR row of the turma. Later postbacks reload series, apply
 * or clear templates and repaint checkbox borders. Salvar splits the composite series key, writes
 * the turma row and then its slot row through ESCTURMA.Gravar inside one Oracle transaction, and
 * redirects. Values that must survive postbacks live in control state, in the ViewState-backed
 * idLocal and in the inherited DadosPesquisa table, which edit and view modes search by the Id
 * query value.
 */
using static ControleAcesso.Classes.DominioCA;
using Lib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OracleClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;
using Utils.Controls;

namespace Configuracoes.WebForms.EscTurma
{
    /// <summary>
    /// Inherits DadosPesquisa, IdUsuarioLogado, IdEmpresaLogada and SiglaModulo from CadastroBase;
    /// none of them is assigned here, only read when loading or saving a turma.
    /// </summary>
    public class CadEscTurma : CadastroBase
    {

        #region [ Controles ]

        protected DevExpress.Web.ASPxPageControl ASPxPageControl1;
        protected DevExpress.Web.ContentControl ContentControl1;
        protected Label Label6;
        protected TextBoxUtils txtIdIntegracaoInst;
        protected TextBoxUtils txtRazaoSocialInst;
        protected Label Label3;
        protected DropDownListUtils ddlNivelEnsino;
        protected AjaxControlToolkit.ListSearchExtender ListSearchExtender1;
        protected Label Label10;
        protected DropDownListUtils ddlSerie;
        protected AjaxControlToolkit.ListSearchExtender ListSearchExtender4;
        protected Label Label5;
        protected TextBoxUtils txtCodTurma;
        protected Label Label9;
        protected TextBoxUtils txtObservacao;
        protected DevExpress.Web.ContentControl ContentControl2;
        protected Label lblTemplate;
        protected DropDownList ddlTemplate;
        protected AjaxControlToolkit.ListSearchExtender ListSearchExtender2;
        protected DevExpress.Web.ASPxButton btnAplicar;
        protected DevExpress.Web.ASPxButton btnLimpar;
        protected Label Label7;
        /// <summary>
        /// The 21 chk fields form a grid of seven day prefixes (SEG to DOM) by three suffixes (MAT,
        /// VES, NOT); each one maps by name to the column of the same name in the ESCTURMAHOR row
        /// and in the template row, which is how load, save and template code pair them up.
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
        protected DevExpress.Web.ASPxPopupControl popUp;
        protected System.Web.UI.WebControls.Button btnGeraPostBack;
        protected DevExpress.Web.ASPxButton btnSalvarNovo;
        protected DevExpress.Web.ASPxButton btnSalvarFechar;
        protected DevExpress.Web.ASPxButton btnHistorico;
        protected DevExpress.Web.ASPxButton btnFechar;

        #endregion

        #region [ Atributos ]

        /// <summary>
        /// Target of every redirect back to the listing, from btnFechar_Click and from Salvar when
        /// closing.
        /// </summary>
        public const String PaginaConsulta = "/WebForms/EscTurma/ConsEscTurma.aspx";

        /// <summary>
        /// Starts at "0" on every request; PreparaAlteracao and the edit branch of Salvar set it to
        /// the Id query value, and Salvar then replaces it with the value Gravar returns, which
        /// Salvar later compares with "0" to decide whether the redirect carries an Id.
        /// </summary>
        private String codigo = "0";

        /// <summary>
        /// Kept in ViewState because the level-change postback must reload series for the same
        /// institution without the initial preparation running again; inclusion fills it from the
        /// IdLocal query value and edit or view from the turma row's IDLOCAL.
        /// </summary>
        private String idLocal
        {
            get { return (String)Utilitarios.GetViewState(ViewState, "idLocal", false, null); }
            set { Utilitarios.AddViewState(ViewState, "idLocal", value); }
        }

        #endregion

        #region [ Eventos ]

        /// <summary>
        /// Fills the form only on the first GET, since afterwards the controls restore themselves
        /// from postback data; a GetAcao value other than the three handled leaves the form empty.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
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

        protected void btnSalvarNovo_Click(object sender, EventArgs e)
        {
            Salvar(false);
        }

        protected void btnSalvarFechar_Click(object sender, EventArgs e)
        {
            Salvar(true);
        }

        /// <summary>
        /// Returns to the listing, passing the Id query value along when the page was opened for an
        /// existing turma so the listing can receive it.
        /// </summary>
        protected void btnFechar_Click(object sender, EventArgs e)
        {
            if (Request.QueryString["Id"] != null)
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", Request.QueryString["Id"]));
            else
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar));
        }

        /// <summary>
        /// The active tab chooses which audit functionality is shown: tab 0 gives the Turma
        /// history, any other tab the slot-grid history, both keyed by the Id query value inside
        /// ChamaPopupHistorico.
        /// </summary>
        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            if (ASPxPageControl1.ActiveTabIndex == 0)
                ChamaPopupHistorico(DomFuncionalidadeModuloCF.Turma, "Turmas");
            else
                ChamaPopupHistorico(DomFuncionalidadeModuloCF.TurmaHor, "Horários de Turmas");
        }

        /// <summary>
        /// Reloads the series list for the newly chosen level using the ViewState idLocal; failures
        /// from CarregaSerieCurso arrive as plain exceptions and are turned into an alert instead
        /// of an error page.
        /// </summary>
        protected void ddlNivelEnsino_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CarregaSerieCurso(idLocal, ddlNivelEnsino.SelectedValue);
                ScriptManager.GetCurrent(this.Page).SetFocus(ddlSerie);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Has no body, so clicking the button only produces a postback; Page_Load skips its
        /// preparation then because IsPostBack is true.
        /// </summary>
        protected void btnGeraPostBack_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// An empty selected value means no template is chosen and only an alert is shown;
        /// otherwise borders are repainted after AplicarTemplate even when it rejected the
        /// template, which then leaves the boxes as they were.
        /// </summary>
        protected void btnAplicar_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ddlTemplate.SelectedValue))
            {
                AplicarTemplate(ddlTemplate.SelectedValue);
                PintarCheckBox();
            }
            else
            {
                Utilitarios.Alerta(txtCodTurma, "Selecione um template para aplicar os horários!");
            }
        }

        protected void btnLimpar_Click(object sender, EventArgs e)
        {
            LimparQuadroHorarios();
            PintarCheckBox();
        }

        /// <summary>
        /// Changing the series clears all 21 slots, so a selection made for the previous series is
        /// not carried over; a template applied afterwards is checked against the weekend rules of
        /// the new series.
        /// </summary>
        protected void ddlSerie_SelectedIndexChanged(object sender, EventArgs e)
        {
            LimparQuadroHorarios();
            PintarCheckBox();
            ddlSerie.Focus();
        }

        /// <summary>
        /// Only resets Checked; the blue borders stay as they are until PintarCheckBox runs, which
        /// both callers do immediately afterwards.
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

        #endregion

        #region [ Métodos ]

        /// <summary>
        /// Fills the form from the DadosPesquisa row whose IDTURMA matches the Id query value, then
        /// loads the slot grid from the database; PreparaVisualizacao reuses it before disabling
        /// the controls. A missing or non-numeric Id, or no matching row, makes a later step throw,
        /// and the catch shows the message as an alert.
        /// </summary>
        private void PreparaAlteracao()
        {
            try
            {
                ((Library.MasterPages.Cadastro)Master).Titulo = "Alterar Turmas";

                // The same Id is parsed again later by CarregaNiveis, CarregaSerieCurso and
                // Salvar, so all of them find this same row.
                codigo = Request.QueryString["Id"];
                Classes.EscTurma.DsESCTURMA.ESCTURMA_CONSULTARow turma =
                    ((Classes.EscTurma.DsESCTURMA.ESCTURMA_CONSULTADataTable)DadosPesquisa).FindByIDTURMA(Decimal.Parse(codigo));

                // Stored before the lists are loaded so later postbacks (level change) reuse the
                // turma's institution rather than a query value.
                idLocal = turma.IDLOCAL.ToString();

                //Dados da Instituição
                txtIdIntegracaoInst.Text = turma.IDINTEGRACAOLOCAL;
                txtRazaoSocialInst.Text = turma.NOMELOCAL;

                //Dados da série-curso
                CarregaNiveis(turma.IDLOCAL.ToString());
                // CarregaNiveis must run first: in edit and view it makes sure the turma's own
                // level is present in the list, so this assignment finds a matching item even if
                // that level is no longer returned for the institution.
                ddlNivelEnsino.SelectedValue = turma.IDNIVEL.ToString();
                CarregaSerieCurso(turma.IDLOCAL.ToString(), ddlNivelEnsino.SelectedValue);
                // The series value is the composite key IDLOCAL;IDSERIE;IDMODALIDADE;IDTURNO, for
                // example 12, 3, 1 and 2 give "12;3;1;2"; it has to match the format
                // CarregaSerieCurso uses for its items and the Split(';') in Salvar and
                // AplicarTemplate.
                ddlSerie.SelectedValue = turma.IDLOCAL.ToString() + ";" + turma.IDSERIE.ToString() + ";" +
                                         turma.IDMODALIDADE.ToString() + ";" + turma.IDTURNO.ToString();
                txtCodTurma.Text = turma.CODTURMA;
                if (!turma.IsOBSERVACAONull())
                    txtObservacao.Text = turma.OBSERVACAO;

                CarregaTemplates();

                //Dados quadro de horários
                Classes.EscTurma.ESCTURMA EscTurma = new Classes.EscTurma.ESCTURMA();
                // Only the first row is used; when the turma has no slot row yet, the boxes keep
                // their unchecked state and Salvar will create the row later.
                Classes.EscTurma.DsESCTURMA.ESCTURMAHORDataTable dtEscTurmaHor = EscTurma.GetEscTurmaHor(codigo);
                if ((dtEscTurmaHor != null) && (dtEscTurmaHor.Rows.Count > 0))
                {
                    // Slot columns are numeric; Convert.ToBoolean turns any non-zero value into
                    // checked and 0 into unchecked, the inverse of the Convert.ToDecimal writes in
                    // Salvar.
                    chkSEG_MAT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].SEG_MAT);
                    chkSEG_VES.Checked = Convert.ToBoolean(dtEscTurmaHor[0].SEG_VES);
                    chkSEG_NOT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].SEG_NOT);

                    chkTER_MAT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].TER_MAT);
                    chkTER_VES.Checked = Convert.ToBoolean(dtEscTurmaHor[0].TER_VES);
                    chkTER_NOT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].TER_NOT);

                    chkQUA_MAT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].QUA_MAT);
                    chkQUA_VES.Checked = Convert.ToBoolean(dtEscTurmaHor[0].QUA_VES);
                    chkQUA_NOT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].QUA_NOT);

                    chkQUI_MAT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].QUI_MAT);
                    chkQUI_VES.Checked = Convert.ToBoolean(dtEscTurmaHor[0].QUI_VES);
                    chkQUI_NOT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].QUI_NOT);

                    chkSEX_MAT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].SEX_MAT);
                    chkSEX_VES.Checked = Convert.ToBoolean(dtEscTurmaHor[0].SEX_VES);
                    chkSEX_NOT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].SEX_NOT);

                    chkSAB_MAT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].SAB_MAT);
                    chkSAB_VES.Checked = Convert.ToBoolean(dtEscTurmaHor[0].SAB_VES);
                    chkSAB_NOT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].SAB_NOT);

                    chkDOM_MAT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].DOM_MAT);
                    chkDOM_VES.Checked = Convert.ToBoolean(dtEscTurmaHor[0].DOM_VES);
                    chkDOM_NOT.Checked = Convert.ToBoolean(dtEscTurmaHor[0].DOM_NOT);
                }
                // Runs after the Checked values are set so the borders match the loaded grid.
                PintarCheckBox();

                // Tab 0 is also the tab that btnHistorico_Click maps to the Turma history.
                ASPxPageControl1.ActiveTabIndex = 0;

                ScriptManager.GetCurrent(this.Page).SetFocus(txtCodTurma);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Fills everything through PreparaAlteracao and then locks it; the title is set afterwards
        /// so it replaces the edit title. PreparaAlteracao catches its own errors, so this catch
        /// only sees failures from the locking steps.
        /// </summary>
        private void PreparaVisualizacao()
        {
            try
            {
                PreparaAlteracao();

                ((Library.MasterPages.Cadastro)Master).Titulo = "Visualizar Turmas";

                // Template controls are hidden rather than disabled, matching CarregaTemplates,
                // which does not fill ddlTemplate in this mode.
                txtIdIntegracaoInst.Enabled = false;
                txtRazaoSocialInst.Enabled = false;
                ddlNivelEnsino.Enabled = false;
                ddlSerie.Enabled = false;
                txtCodTurma.Enabled = false;
                txtObservacao.Enabled = false;
                lblTemplate.Visible = false;
                ddlTemplate.Visible = false;
                btnLimpar.Visible = false;
                btnAplicar.Visible = false;

                // Disabling both save buttons is what keeps Salvar from running in view mode,
                // where neither of its row branches applies.
                btnSalvarFechar.Enabled = false;
                btnSalvarNovo.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        //Inclusão
        private void PreparaInclusao()
        {
            // Inclusion takes the institution from the query values IdIntegracao, NomeLocal and
            // IdLocal, the same three that Salvar passes when redirecting for "save and new", so
            // consecutive inclusions stay on one institution.
            try
            {
                ((Library.MasterPages.Cadastro)Master).Titulo = "Incluir Turmas";

                //Dados da Instituição
                txtIdIntegracaoInst.Text = Request.QueryString["IdIntegracao"];
                txtRazaoSocialInst.Text = Request.QueryString["NomeLocal"];
                // An absent IdLocal leaves idLocal null, and CarregaNiveis then leaves both lists
                // empty.
                idLocal = Request.QueryString["IdLocal"];
                CarregaNiveis(idLocal);

                //Dados da série-curso
                ddlSerie.Items.Clear();
                // Series stays empty until a level is chosen, since
                // ddlNivelEnsino_SelectedIndexChanged is what fills it.
                txtCodTurma.Text = string.Empty;
                txtObservacao.Text = string.Empty;

                //Dados quadro de horários
                btnHistorico.Enabled = false;
                // History is disabled above because a new turma has no Id to audit; borders are
                // painted here with every box unchecked.
                CarregaTemplates();
                PintarCheckBox();

                ASPxPageControl1.ActiveTabIndex = 0;
                ScriptManager.GetCurrent(this.Page).SetFocus(ddlNivelEnsino);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Validates the page, writes the turma row and its slot row in one transaction, then
        /// redirects: with fechar true back to the listing, otherwise to a fresh inclusion for the
        /// same institution. Validation and database errors become alerts and return before any
        /// redirect.
        /// </summary>
        private void Salvar(Boolean fechar)
        {
            try
            {
                String msgErro = String.Empty;

                // ValidaPreenchimento returns a message; only an empty string lets the save
                // proceed, anything else is shown as the alert.
                msgErro = Utilitarios.ValidaPreenchimento(Page);

                if (msgErro == String.Empty)
                {
                    // The code is uppercased both in the textbox and, through it, in the values
                    // written to the rows.
                    txtCodTurma.Text = txtCodTurma.Text.ToUpper();

                    string idLocal, idSerie, idModalidade;
                    string idTurno = null;
                    // Reads the four parts of the composite series key, e.g. "12;3;1;2" gives
                    // local 12, series 3, modality 1, turno 2; an empty selection yields one part,
                    // so arrEntrada[1] throws and the outer catch shows the error. This local
                    // idLocal hides the ViewState property only inside this block.
                    string[] arrEntrada = ddlSerie.SelectedValue.Split(';');
                    idLocal = arrEntrada[0];
                    idSerie = arrEntrada[1];
                    idModalidade = arrEntrada[2];
                    idTurno = arrEntrada[3];

                    //Salva Turma e Turma Horário
                    using (OracleConnection cnn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                    {
                        // Declared outside the try so the catch can roll back whatever was begun;
                        // it stays null if Open or BeginTransaction fails, and then no rollback is
                        // attempted.
                        OracleTransaction transacao = null;
                        try
                        {
                            Classes.EscTurma.DsESCTURMA.ESCTURMARow rowTurma = null;
                            Classes.EscTurma.DsESCTURMA.ESCTURMAHORRow rowTurmaHor = null;
                            Classes.EscTurma.ESCTURMA eEscTurma = new Classes.EscTurma.ESCTURMA();

                            cnn.Open();
                            // Both Gravar calls below receive this connection and transaction, so
                            // the turma and its slot row are committed or rolled back together.
                            transacao = cnn.BeginTransaction();

                            //Dados da escola da Turma
                            if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
                            {
                                // New rows come from throwaway tables and are never added to them,
                                // so they stay Detached; IDTURMA 0 only fills the key until Gravar
                                // returns the real id.
                                rowTurma = new Classes.EscTurma.DsESCTURMA.ESCTURMADataTable().NewESCTURMARow();
                                rowTurma.IDTURMA = 0;
                                rowTurma.IDLOCAL = Decimal.Parse(idLocal);
                                rowTurma.IDSERIE = Decimal.Parse(idSerie);
                                rowTurma.IDMODALIDADE = Decimal.Parse(idModalidade);
                                rowTurma.IDTURNO = Decimal.Parse(idTurno);
                                rowTurma.CODTURMA = txtCodTurma.Text;
                                rowTurma.IDUSUARIO = IdUsuarioLogado;
                                // On inclusion an empty observation is simply left unset on the
                                // new row.
                                if (txtObservacao.Text != string.Empty)
                                    rowTurma.OBSERVACAO = txtObservacao.Text;

                                //Dados do quadro de horários da turma
                                rowTurmaHor = new Classes.EscTurma.DsESCTURMA.ESCTURMAHORDataTable().NewESCTURMAHORRow();
                            }
                            else if (Utilitarios.GetAcao() == AcoesPagina.Alterar)
                            {
                                codigo = Request.QueryString["Id"];
                                Classes.EscTurma.DsESCTURMA.ESCTURMADataTable dtTurmaAlterar = new Classes.EscTurma.DsESCTURMA.ESCTURMADataTable();
                                // Copies the consultation rows into an ESCTURMA table so the
                                // matching row can be edited and handed to Gravar as an
                                // ESCTURMARow; the merge passes false for preserveChanges.
                                dtTurmaAlterar.Merge((Classes.EscTurma.DsESCTURMA.ESCTURMA_CONSULTADataTable)DadosPesquisa, false);
                                rowTurma = dtTurmaAlterar.FindByIDTURMA(Decimal.Parse(codigo));

                                rowTurma.IDLOCAL = Decimal.Parse(idLocal);
                                rowTurma.IDSERIE = Decimal.Parse(idSerie);
                                rowTurma.IDMODALIDADE = Decimal.Parse(idModalidade);
                                rowTurma.IDTURNO = Decimal.Parse(idTurno);
                                rowTurma.CODTURMA = txtCodTurma.Text;
                                // On edit an emptied observation is written as null, so clearing
                                // the textbox clears the stored value.
                                if (txtObservacao.Text != string.Empty)
                                    rowTurma.OBSERVACAO = txtObservacao.Text;
                                else
                                    rowTurma.SetOBSERVACAONull();

                                rowTurma.IDUSUARIO = IdUsuarioLogado;

                                //Dados do quadro de horários da turma
                                Classes.EscTurma.DsESCTURMA.ESCTURMAHORDataTable horarios = eEscTurma.GetEscTurmaHor(codigo);
                                // Reuses the existing slot row when there is one; otherwise a new,
                                // Detached row is created, which the second Gravar call treats as
                                // an insertion.
                                rowTurmaHor = horarios.Rows.Count > 0 ? horarios[0] : horarios.NewESCTURMAHORRow();

                            }

                            // The turma is written first because the slot row needs its id; codigo
                            // takes the returned value, which is the newly generated id on
                            // inclusion.
                            codigo = eEscTurma.Gravar(rowTurma, Utilitarios.GetAcao(), cnn, transacao, IdEmpresaLogada, IdUsuarioLogado, SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString());

                            //Se foi inclusão, usa o ID gerado na Turma
                            rowTurmaHor.IDTURMA = Convert.ToDecimal(codigo);

                            //Dados Quadro de Horários
                            rowTurmaHor.SEG_MAT = Convert.ToDecimal(chkSEG_MAT.Checked);
                            // Like the line above, each box is stored as 1 when checked and 0 when
                            // not, via Convert.ToDecimal on the bool.
                            rowTurmaHor.SEG_VES = Convert.ToDecimal(chkSEG_VES.Checked);
                            rowTurmaHor.SEG_NOT = Convert.ToDecimal(chkSEG_NOT.Checked);
                            rowTurmaHor.TER_MAT = Convert.ToDecimal(chkTER_MAT.Checked);
                            rowTurmaHor.TER_VES = Convert.ToDecimal(chkTER_VES.Checked);
                            rowTurmaHor.TER_NOT = Convert.ToDecimal(chkTER_NOT.Checked);
                            rowTurmaHor.QUA_MAT = Convert.ToDecimal(chkQUA_MAT.Checked);
                            rowTurmaHor.QUA_VES = Convert.ToDecimal(chkQUA_VES.Checked);
                            rowTurmaHor.QUA_NOT = Convert.ToDecimal(chkQUA_NOT.Checked);
                            rowTurmaHor.QUI_MAT = Convert.ToDecimal(chkQUI_MAT.Checked);
                            rowTurmaHor.QUI_VES = Convert.ToDecimal(chkQUI_VES.Checked);
                            rowTurmaHor.QUI_NOT = Convert.ToDecimal(chkQUI_NOT.Checked);
                            rowTurmaHor.SEX_MAT = Convert.ToDecimal(chkSEX_MAT.Checked);
                            rowTurmaHor.SEX_VES = Convert.ToDecimal(chkSEX_VES.Checked);
                            rowTurmaHor.SEX_NOT = Convert.ToDecimal(chkSEX_NOT.Checked);
                            rowTurmaHor.SAB_MAT = Convert.ToDecimal(chkSAB_MAT.Checked);
                            rowTurmaHor.SAB_VES = Convert.ToDecimal(chkSAB_VES.Checked);
                            rowTurmaHor.SAB_NOT = Convert.ToDecimal(chkSAB_NOT.Checked);
                            rowTurmaHor.DOM_MAT = Convert.ToDecimal(chkDOM_MAT.Checked);
                            rowTurmaHor.DOM_VES = Convert.ToDecimal(chkDOM_VES.Checked);
                            rowTurmaHor.DOM_NOT = Convert.ToDecimal(chkDOM_NOT.Checked);

                            // A Detached slot row (always on inclusion, and on edit when the turma
                            // had no slot row) is saved as an inclusion; a row taken from the
                            // loaded table uses the page action, i.e. Alterar.
                            eEscTurma.Gravar(rowTurmaHor, rowTurmaHor.RowState == System.Data.DataRowState.Detached ? AcoesPagina.Incluir : Utilitarios.GetAcao(), cnn, transacao, IdEmpresaLogada, IdUsuarioLogado, SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString());

                            // Commit is reached only if both writes succeeded; anything thrown
                            // earlier goes to the catch below.
                            transacao.Commit();
                        }
                        catch
                        {
                            // Rolls back both writes and rethrows so the outer catch shows the
                            // message and Salvar returns without redirecting.
                            if (transacao != null) transacao.Rollback();
                            throw;
                        }
                    }
                }
                else
                {
                    // The return skips the redirect so the user stays on the form with the entered
                    // values.
                    Utilitarios.Alerta(txtCodTurma, msgErro);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Covers parse errors, validation of the key and database failures alike; the
                // redirects below run only after a successful commit.
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
                return;
            }

            // The redirects sit after the try block, so the ThreadAbortException that
            // Response.Redirect raises to end the response is not caught and turned into an alert.
            if (fechar)
            {
                ((Library.MasterPages.Cadastro)Master).Salvo = null;
                // codigo holds the id from Gravar here; when it is not "0" the listing receives it
                // as Id, otherwise the listing opens without one.
                if (codigo != "0")
                    Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", codigo.ToString()));
                else
                    Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar));
            }
            else
            {
                ((Library.MasterPages.Cadastro)Master).Salvo = true;
                // Here idLocal is the ViewState property, not the split value from inside the save
                // block; the other two query values are copied from the read-only institution
                // textboxes.
                Response.Redirect(Utilitarios.Redirecionar(this.Page.Request.Path, AcoesPagina.Incluir,
                    "IdLocal", idLocal, "IdIntegracao", txtIdIntegracaoInst.Text, "NomeLocal", txtRazaoSocialInst.Text));
            }
        }

        /// <summary>
        /// Builds the parameter table for the audit listing of another module and opens it in the
        /// page's modal popup. The enum value is sent as its integer text and Id1 is the Id query
        /// value, which is absent on inclusion, where btnHistorico is disabled.
        /// </summary>
        private void ChamaPopupHistorico(DomFuncionalidadeModuloCF funcionalidade, String tituloPopup)
        {
            try
            {
                Hashtable parametros = new Hashtable();
                parametros.Add("Sigla", SiglaModulo);
                parametros.Add("Func", ((Int32)funcionalidade).ToString());
                parametros.Add("Id1", Request.QueryString["Id"]);
                parametros.Add("Titulo", tituloPopup);

                // GeraPostBackVolta is passed as "n" to the audit page.
                parametros.Add("GeraPostBackVolta", "n");
                PopUpModalDX.CriarPopupModal(this.popUp, 450, 770, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Histórico", Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, parametros));
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Fills the level list for an institution, clearing series too so no series from a
        /// previous level remains. An empty idLocal leaves both lists empty. Edit and view look up
        /// the turma row again from DadosPesquisa by the Id query value.
        /// </summary>
        private void CarregaNiveis(String idLocal)
        {
            try
            {
                ddlNivelEnsino.Items.Clear();
                ddlSerie.Items.Clear();

                if (!String.IsNullOrEmpty(idLocal))
                {
                    //Se não é visualização, carregar os níveis da Instituição (Único nível é diferente de inativo) (Para ele, não colocar apenas os Únicos)
                    if (Utilitarios.GetAcao() != AcoesPagina.Visualizar)
                    {
                        // View mode skips the institution's level list entirely, so there the list
                        // ends up holding only the turma's own level from the block below.
                        Classes.EscLocalSerie.ESCLOCALSERIE elocalserie = new Classes.EscLocalSerie.ESCLOCALSERIE();
                        ddlNivelEnsino.Items.AddRange(elocalserie.GetListaEscNivelByLocal(idLocal, "1"));
                    }

                    //Se não é novo, carregar o nível de ensino da Turma (Se ele existir, não fazer nada, se não incluir todos os níveis do curso da turma)
                    if (Utilitarios.GetAcao() != AcoesPagina.Incluir)
                    {
                        Classes.EscTurma.DsESCTURMA.ESCTURMA_CONSULTARow escturma = ((Classes.EscTurma.DsESCTURMA.ESCTURMA_CONSULTADataTable)DadosPesquisa).FindByIDTURMA(Decimal.Parse(Request.QueryString["Id"]));
                        // Adds the turma's level only when it is not already listed, so the edit
                        // form never shows it twice and PreparaAlteracao can always select it.
                        if (ddlNivelEnsino.Items.FindByValue(escturma.IDNIVEL.ToString()) == null)
                        {
                            ddlNivelEnsino.Items.Add(new ListItem(escturma.DESCRICAONIVEL, escturma.IDNIVEL.ToString()));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception carrying only the message; callers catch it and
                // show it as an alert.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Fills the series list for an institution and level; both must be non-empty or the list
        /// stays cleared. Item values use the same IDLOCAL;IDSERIE;IDMODALIDADE;IDTURNO format that
        /// the rest of the page splits on ';'.
        /// </summary>
        private void CarregaSerieCurso(String idLocal, String idNivel)
        {
            try
            {
                ddlSerie.Items.Clear();

                if (!String.IsNullOrEmpty(idLocal) && !String.IsNullOrEmpty(idNivel))
                {
                    //Se não é visualização, carregar todos as séries-cursos da escola
                    if (Utilitarios.GetAcao() != AcoesPagina.Visualizar)
                    {
                        Classes.EscLocalSerie.ESCLOCALSERIE elocalserie = new Classes.EscLocalSerie.ESCLOCALSERIE();
                        // Outside view mode the list comes from the institution's series for the
                        // chosen level.
                        ddlSerie.Items.AddRange(elocalserie.GetListaEscLocalSerieByLocal(idLocal, idNivel, "1"));
                    }

                    //Se não é novo, carregar a série-curso da Turma (Se ele existir, não fazer nada, se não incluir todos os ddlSerie do curso da turma)
                    if (Utilitarios.GetAcao() != AcoesPagina.Incluir)
                    {
                        Classes.EscTurma.DsESCTURMA.ESCTURMA_CONSULTARow escturma = ((Classes.EscTurma.DsESCTURMA.ESCTURMA_CONSULTADataTable)DadosPesquisa).FindByIDTURMA(Decimal.Parse(Request.QueryString["Id"]));
                        // In edit and view the turma's own series key is added when missing, so
                        // its stored combination can still be selected and saved unchanged; in
                        // view mode it is the only item.
                        if (ddlSerie.Items.FindByValue(
                            escturma.IDLOCAL.ToString() + ";" + escturma.IDSERIE.ToString() + ";" +
                            escturma.IDMODALIDADE.ToString() + ";" + escturma.IDTURNO.ToString()) == null)
                        {
                            ddlSerie.Items.Add(new ListItem(escturma.DESCRICAODETALHADA, escturma.IDLOCAL.ToString() + ";" + escturma.IDSERIE.ToString() + ";" + escturma.IDMODALIDADE.ToString() + ";" + escturma.IDTURNO.ToString()));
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
        /// Loads templates only outside view mode, where the template controls are hidden; the list
        /// is cleared first so repeated calls do not duplicate items.
        /// </summary>
        private void CarregaTemplates()
        {
            try
            {
                if (Utilitarios.GetAcao() != AcoesPagina.Visualizar)
                {
                    ddlTemplate.Items.Clear();
                    Classes.EscTemplateHor.ESCTEMPLATEHOR eEscTemplateHor = new Classes.EscTemplateHor.ESCTEMPLATEHOR();
                    ddlTemplate.Items.AddRange(eEscTemplateHor.GetListaEscTemplate(null, null, "1"));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Adds the template's slots to the current grid after checking the series' weekend rules.
        /// A template that uses Saturday or Sunday when the series does not allow that day is
        /// rejected with an alert and changes nothing. Exceptions, such as an empty series
        /// selection or no row found, are shown as alerts.
        /// </summary>
        private void AplicarTemplate(string idTemplate)
        {
            try
            {
                Classes.EscTemplateHor.ESCTEMPLATEHOR eEscTemplateHor = new Classes.EscTemplateHor.ESCTEMPLATEHOR();
                // Only the first row returned for the template id is used.
                Classes.EscTemplateHor.DsESCTEMPLATEHOR.ESCTEMPLATEHORRow EscTemplateHor =
                    eEscTemplateHor.GetEscTemplateHor(idTemplate, null, null)[0];

                Classes.EscLocalSerie.ESCLOCALSERIE eEscLocalSerie = new Classes.EscLocalSerie.ESCLOCALSERIE();
                Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable dtEscLocalSerie =
                    new Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable();

                string idLocal, idSerie, idModalidade;
                string idTurno = null;
                // Same composite-key split as in Salvar; it selects the institution-series row
                // whose ATVSAB and ATVDOM flags decide whether weekend slots are allowed.
                string[] arrEntrada = ddlSerie.SelectedValue.Split(';');
                idLocal = arrEntrada[0];
                idSerie = arrEntrada[1];
                idModalidade = arrEntrada[2];
                idTurno = arrEntrada[3];

                dtEscLocalSerie = eEscLocalSerie.GetEscLocalSerie(idLocal, null, null, idSerie, idModalidade, idTurno,
                    null, null, null);

                //Valida se essa série não tem sábado para aplicar o template
                if (dtEscLocalSerie[0].ATVSAB == 0)
                {
                    // Saturday is checked before Sunday, so a template that breaks both rules only
                    // reports the Saturday message.
                    if (EscTemplateHor.SAB_MAT == 1 || EscTemplateHor.SAB_VES == 1 || EscTemplateHor.SAB_NOT == 1)
                    {
                        Utilitarios.Alerta(txtCodTurma,
                            "O Sábado não está permitido para essa série ! Selecione um template que não possua sábado.");
                        return;
                    }
                }

                // Sunday rule, evaluated only when the Saturday check did not return.
                if (dtEscLocalSerie[0].ATVDOM == 0)
                {
                    if (EscTemplateHor.DOM_MAT == 1 || EscTemplateHor.DOM_VES == 1 || EscTemplateHor.DOM_NOT == 1)
                    {
                        Utilitarios.Alerta(txtCodTurma,
                            "O Domingo não está permitido para essa série ! Selecione um template que não possua domingo.");
                        return;
                    }
                }

                // SEG MANHA
                if (!chkSEG_MAT.Checked && EscTemplateHor.SEG_MAT == 1)
                    chkSEG_MAT.Checked = true;

                // SEG TARDE
                if (!chkSEG_VES.Checked && EscTemplateHor.SEG_VES == 1)
                    chkSEG_VES.Checked = true;

                // SEG NOITE
                if (!chkSEG_NOT.Checked && EscTemplateHor.SEG_NOT == 1)
                    chkSEG_NOT.Checked = true;

                // TER MANHA
                if (!chkTER_MAT.Checked && EscTemplateHor.TER_MAT == 1)
                    chkTER_MAT.Checked = true;

                // TER TARDE
                if (!chkTER_VES.Checked && EscTemplateHor.TER_VES == 1)
                    chkTER_VES.Checked = true;

                // TER NOITE
                if (!chkTER_NOT.Checked && EscTemplateHor.TER_NOT == 1)
                    chkTER_NOT.Checked = true;

                // QUA MANHA
                if (!chkQUA_MAT.Checked && EscTemplateHor.QUA_MAT == 1)
                    chkQUA_MAT.Checked = true;

                // QUA TARDE
                if (!chkQUA_VES.Checked && EscTemplateHor.QUA_VES == 1)
                    chkQUA_VES.Checked = true;

                // QUA NOITE
                if (!chkQUA_NOT.Checked && EscTemplateHor.QUA_NOT == 1)
                    chkQUA_NOT.Checked = true;

                // QUI MANHA
                if (!chkQUI_MAT.Checked && EscTemplateHor.QUI_MAT == 1)
                    chkQUI_MAT.Checked = true;

                // QUI TARDE
                if (!chkQUI_VES.Checked && EscTemplateHor.QUI_VES == 1)
                    chkQUI_VES.Checked = true;

                // QUI NOITE
                if (!chkQUI_NOT.Checked && EscTemplateHor.QUI_NOT == 1)
                    chkQUI_NOT.Checked = true;

                // SEX MANHA
                if (!chkSEX_MAT.Checked && EscTemplateHor.SEX_MAT == 1)
                    chkSEX_MAT.Checked = true;

                // SEX TARDE
                if (!chkSEX_VES.Checked && EscTemplateHor.SEX_VES == 1)
                    chkSEX_VES.Checked = true;

                // SEX NOITE
                if (!chkSEX_NOT.Checked && EscTemplateHor.SEX_NOT == 1)
                    chkSEX_NOT.Checked = true;

                // SAB MANHA
                if (!chkSAB_MAT.Checked && EscTemplateHor.SAB_MAT == 1)
                    chkSAB_MAT.Checked = true;

                // SAB TARDE
                if (!chkSAB_VES.Checked && EscTemplateHor.SAB_VES == 1)
                    chkSAB_VES.Checked = true;

                // SAB NOITE
                if (!chkSAB_NOT.Checked && EscTemplateHor.SAB_NOT == 1)
                    chkSAB_NOT.Checked = true;

                // DOM MANHA
                if (!chkDOM_MAT.Checked && EscTemplateHor.DOM_MAT == 1)
                    chkDOM_MAT.Checked = true;

                // DOM TARDE
                if (!chkDOM_VES.Checked && EscTemplateHor.DOM_VES == 1)
                    chkDOM_VES.Checked = true;

                // DOM NOITE
                if (!chkDOM_NOT.Checked && EscTemplateHor.DOM_NOT == 1)
                    chkDOM_NOT.Checked = true;

                // Reached only when both weekend checks passed; the ifs above only ever set boxes
                // to true, so the result is the union, e.g. a grid with SEG_MAT checked plus a
                // template with TER_MAT gives both checked, and clearing requires btnLimpar.
                Utilitarios.Alerta(txtCodTurma,
                    "Horários do Template selecionado foram aplicados na Turma!");
            }
            catch (Exception ex)
            {
                // The error alert replaces the success alert, since the exception skips the line
                // above it.
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Gives checked boxes a blue border and unchecked ones a transparent border; the border
        /// does not follow Checked by itself, so this must run after every change to the grid, as
        /// each caller does.
        /// </summary>
        private void PintarCheckBox()
        {
            try
            {
                // Transparent rather than no border keeps checked and unchecked boxes drawn the
                // same way apart from the colour.
                System.Drawing.Color corTransparente = System.Drawing.Color.Transparent;
                System.Drawing.Color corAzul = System.Drawing.Color.Blue;

                chkSEG_MAT.BorderColor = (chkSEG_MAT.Checked ? corAzul : corTransparente);
                chkSEG_VES.BorderColor = (chkSEG_VES.Checked ? corAzul : corTransparente);
                chkSEG_NOT.BorderColor = (chkSEG_NOT.Checked ? corAzul : corTransparente);
                chkTER_MAT.BorderColor = (chkTER_MAT.Checked ? corAzul : corTransparente);
                chkTER_VES.BorderColor = (chkTER_VES.Checked ? corAzul : corTransparente);
                chkTER_NOT.BorderColor = (chkTER_NOT.Checked ? corAzul : corTransparente);
                chkQUA_MAT.BorderColor = (chkQUA_MAT.Checked ? corAzul : corTransparente);
                chkQUA_VES.BorderColor = (chkQUA_VES.Checked ? corAzul : corTransparente);
                chkQUA_NOT.BorderColor = (chkQUA_NOT.Checked ? corAzul : corTransparente);
                chkQUI_MAT.BorderColor = (chkQUI_MAT.Checked ? corAzul : corTransparente);
                chkQUI_VES.BorderColor = (chkQUI_VES.Checked ? corAzul : corTransparente);
                chkQUI_NOT.BorderColor = (chkQUI_NOT.Checked ? corAzul : corTransparente);
                chkSEX_MAT.BorderColor = (chkSEX_MAT.Checked ? corAzul : corTransparente);
                chkSEX_VES.BorderColor = (chkSEX_VES.Checked ? corAzul : corTransparente);
                chkSEX_NOT.BorderColor = (chkSEX_NOT.Checked ? corAzul : corTransparente);
                chkSAB_MAT.BorderColor = (chkSAB_MAT.Checked ? corAzul : corTransparente);
                chkSAB_VES.BorderColor = (chkSAB_VES.Checked ? corAzul : corTransparente);
                chkSAB_NOT.BorderColor = (chkSAB_NOT.Checked ? corAzul : corTransparente);
                chkDOM_MAT.BorderColor = (chkDOM_MAT.Checked ? corAzul : corTransparente);
                chkDOM_VES.BorderColor = (chkDOM_VES.Checked ? corAzul : corTransparente);
                chkDOM_NOT.BorderColor = (chkDOM_NOT.Checked ? corAzul : corTransparente);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        #endregion
    }
}
