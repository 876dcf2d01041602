/*
 * Moves students of a series into a chosen class of the logged-in location. The user picks a
 * teaching level, a series entry and a class. One grid then shows the class's current students and
 * another shows the series' students outside that class. Both student tables are held in session,
 * so each postback rebinds the two grids from them without querying again. Rows selected in the
 * second grid are saved by Salvar inside a single Oracle transaction, each one receiving the
 * chosen class id, and both grids are reloaded afterwards. Leaving through Voltar clears the two
 * session tables.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OracleClient;

using DevExpress.Web;


using Configuracoes.Classes;
using Configuracoes.Classes.EscTurma;
using Configuracoes.Classes.EscLocalSerie;
using Escolar.Classes;
using Escolar.Classes.EscAluno;
using Utils.Classes;
using Utils.Controls;
using SessionsRep = Escolar.Classes.SessionsRep;
using Sessoes = Escolar.Classes.Sessoes;

namespace Escolar.WebForms.EscTurma
{
    public class Enturmacao : CadastroBase
    {
        /// <summary>
        /// Page the back button redirects to after the session tables are cleared.
        /// </summary>
        public const string PaginaDefault = "/Default.aspx";

        protected Label lblPasso1;
        protected Label lblNivelEnsino;
        protected DropDownListUtils ddlNivelEnsino;
        protected Label lblSerie;
        protected DropDownListUtils ddlSerie;
        protected Label lblTurma;
        protected DropDownListUtils ddlTurma;
        protected ASPxGridView grdAlunoTurma;
        protected Label lblPasso2;
        protected ASPxGridView grdAlunoOutraTurma;
        protected Label lblPasso3;
        protected ASPxButton btnAdicionar;
        protected ASPxButton btnVoltar;

        /// <summary>
        /// Students already in the chosen class, kept in session under "alunosTurma" so they
        /// survive postbacks; Bind(2) shows them.
        /// </summary>
        private DsESCALUNO.ESCENTURMACAODataTable alunosTurma
        {
            get
            {
                return Utilitarios.GetSession<DsESCALUNO.ESCENTURMACAODataTable>(this.Page, "alunosTurma", false);
            }
            set
            {
                Utilitarios.AddSession<DsESCALUNO.ESCENTURMACAODataTable>(this.Page, "alunosTurma", value);
            }
        }
        /// <summary>
        /// Students of the same series outside the chosen class, kept in session under
        /// "alunosOutrasTurmas"; Salvar looks up the selected rows here by IDMATRICULA, so this
        /// table must be the one the grid shows.
        /// </summary>
        private DsESCALUNO.ESCENTURMACAODataTable alunosOutrasTurmas
        {
            get
            {
                return Utilitarios.GetSession<DsESCALUNO.ESCENTURMACAODataTable>(this.Page, "alunosOutrasTurmas", false);
            }
            set
            {
                Utilitarios.AddSession<DsESCALUNO.ESCENTURMACAODataTable>(this.Page, "alunosOutrasTurmas", value);
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            ((Library.MasterPages.Cadastro)this.Master).Titulo = "Enturmação de Alunos";

            // The first request loads only the level list; postbacks rebind both grids from the
            // session tables so their rows are present when the handlers read selections and row
            // values.
            if (!Page.IsPostBack)
            {
                CarregaNiveis(Classes.SessionsRep.GetSession(this.Page, Sessoes.IdLocalEsc_Logado).ToString());
                ddlNivelEnsino.Focus();
            }
            else
            {
                Bind(1);
                Bind(2);
            }
        }
        #region ddl
        protected void ddlNivelEnsino_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty level clears both dependent lists, so no series or class of the former
            // level stays selectable.
            if (!String.IsNullOrEmpty(ddlNivelEnsino.SelectedValue))
            {
                CarregaSerieCurso(Classes.SessionsRep.GetSession(this.Page, Sessoes.IdLocalEsc_Logado).ToString(), ddlNivelEnsino.SelectedValue);
                ddlSerie.Focus();
            }
            else
            {
                ddlSerie.Items.Clear();
                ddlTurma.Items.Clear();
            }
        }

        protected void btnSalvar_Click(object sender, EventArgs e)
        {
            Salvar();
        }

        protected void btnVoltar_Click(object sender, EventArgs e)
        {
            LimpaSessoes();
            Response.Redirect(Utilitarios.Redirecionar(PaginaDefault, AcoesPagina.Nenhum, null));
        }

        protected void ddlSerie_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty series clears the class list instead of loading it.
            if (!String.IsNullOrEmpty(ddlSerie.SelectedValue))
            {
                CarregaTurmas(ddlSerie.SelectedValue);
                ddlTurma.Focus();
            }
            else
            {
                ddlTurma.Items.Clear();
            }
        }

        protected void ddlTurma_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both loads take the chosen class id; the series value supplies location, series,
            // modality and shift for the other-classes query.
            CarregaAlunosOutrasTurmas(ddlSerie.SelectedValue, ddlTurma.SelectedValue);
            CarregaAlunosTurma(ddlTurma.SelectedValue);
        }
        #endregion

        #region Funções
        private void CarregaNiveis(string idLocal)
        {
            try
            {
                // The series list is cleared as well, so it never holds series of a former level.
                ddlNivelEnsino.Items.Clear();
                ddlSerie.Items.Clear();
                ESCLOCALSERIE ESCLOCALSERIE = new ESCLOCALSERIE();
                ddlNivelEnsino.Items.AddRange(ESCLOCALSERIE.GetListaEscNivelByLocal(idLocal, "1"));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private void CarregaSerieCurso(string idLocal, string idNivel)
        {
            try
            {
                ddlSerie.Items.Clear();
                // The class list is also cleared, since its entries belonged to the former series.
                ddlTurma.Items.Clear();
                ESCLOCALSERIE ESCLOCALSERIE = new ESCLOCALSERIE();
                ddlSerie.Items.AddRange(ESCLOCALSERIE.GetListaEscLocalSerieByLocal(idLocal, idNivel, "1"));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private void CarregaTurmas(string keyField)
        {
            try
            {
                string IDLOCAL, IDSERIE, IDMODALIDADE, IDTURNO;

                // The series value splits on ';' into location, series, modality and shift at
                // positions 0 to 3; for "7;12;3;1" the classes are listed for location 7, series
                // 12, modality 3 and shift 1.
                string[] fields = keyField.Split(';');
                IDLOCAL = fields[0];
                IDSERIE = fields[1];
                IDMODALIDADE = fields[2];
                IDTURNO = fields[3];

                ddlTurma.Items.Clear();
                Configuracoes.Classes.EscTurma.ESCTURMA ESCTURMA = new Configuracoes.Classes.EscTurma.ESCTURMA();
                ddlTurma.Items.AddRange(ESCTURMA.GetListaEscTurmaByLocalSerieModalidadeTurno(IDLOCAL, IDSERIE, IDMODALIDADE, IDTURNO));
                // With exactly two items, index 1 is selected and the class handler is called
                // directly, because setting SelectedIndex in code raises no SelectedIndexChanged
                // event; this loads both student grids at once.
                if (ddlTurma.Items.Count == 2)
                {
                    ddlTurma.SelectedIndex = 1;
                    ddlTurma_SelectedIndexChanged(ddlTurma, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private void CarregaAlunosOutrasTurmas(string keyField, string idTurma)
        {
            try
            {
                string IDLOCAL, IDSERIE, IDMODALIDADE, IDTURNO;

                string[] fields = keyField.Split(';');
                IDLOCAL = fields[0];
                IDSERIE = fields[1];
                IDMODALIDADE = fields[2];
                IDTURNO = fields[3];
                // Earlier selections are cleared so that students picked while a former class was
                // shown are not saved into the new one.
                grdAlunoOutraTurma.Selection.UnselectAll();
                ESCALUNO ESCALUNO = new ESCALUNO();
                // Here the class id goes in the sixth argument with the series filters set, while
                // CarregaAlunosTurma passes it in the fifth with those filters null; both use the
                // current school year from the session.
                alunosOutrasTurmas = ESCALUNO.GetEscEnturmacao(
                    IDLOCAL, IDSERIE, IDMODALIDADE, IDTURNO,
                    null, idTurma, Classes.SessionsRep.GetSession(this.Page, Sessoes.AnoLetivoVigente).ToString());

                Bind(1);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.ddlTurma, Utilitarios.MensagemErro(ex));
            }
        }

        private void CarregaAlunosTurma(string idTurma)
        {
            try
            {

                ESCALUNO ESCALUNO = new ESCALUNO();
                alunosTurma = ESCALUNO.GetEscEnturmacao(
                    null, null, null, null,
                    idTurma, null, Classes.SessionsRep.GetSession(this.Page, Sessoes.AnoLetivoVigente).ToString());

                Bind(2);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.ddlTurma, Utilitarios.MensagemErro(ex));
            }
        }

        private void Bind(int index)
        {
            try
            {
                // Index 1 binds the other-classes grid; any other value binds the current-class
                // grid.
                if (index == 1)
                {
                    this.grdAlunoOutraTurma.KeyFieldName = "IDMATRICULA";
                    this.grdAlunoOutraTurma.DataSource = alunosOutrasTurmas;
                    this.grdAlunoOutraTurma.DataBind();

                }
                else
                {
                    this.grdAlunoTurma.KeyFieldName = "IDMATRICULA";
                    this.grdAlunoTurma.DataSource = alunosTurma;
                    this.grdAlunoTurma.DataBind();
                }
                // Whichever grid is bound, Adicionar is enabled only while the other-classes table
                // has rows.
                btnAdicionar.Enabled = (alunosOutrasTurmas != null && alunosOutrasTurmas.Rows.Count > 0);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.ddlTurma, Utilitarios.MensagemErro(ex));
            }
        }

        private void Salvar()
        {
            try
            {
                string selection = null;
                // Each selected IDMATRICULA is appended with a leading ';', so rows 0 and 2
                // holding 12 and 15 give ";12;15", and the empty first piece after Split is
                // skipped below. A string still null means nothing was selected, and nothing is
                // saved.
                for (int i = 0; i < grdAlunoOutraTurma.VisibleRowCount; i++)
                {
                    if (grdAlunoOutraTurma.Selection.IsRowSelected(i))
                    {
                        selection = selection + ";" + grdAlunoOutraTurma.GetRowValues(i, "IDMATRICULA").ToString();
                    }
                }
                if (selection != null)
                {
                    // The audit setup and every update share one connection and transaction, so
                    // either all selected students are moved or, on any error, none is.
                    using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                    {
                        OracleTransaction transaction = null;
                        try
                        {
                            conn.Open();
                            transaction = conn.BeginTransaction();

                            ESCALUNO ESCALUNO = new ESCALUNO();
                            DsESCALUNO.ESCENTURMACAORow rowEnturmacao;

                            //Guarda o login do usuário na tabela de auditoria do Oracle.
                            new ControleAcesso.Classes.Auditoria.AUDITORIA().SetarParametrosAuditoriaOracle(IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(),
                                SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString(), "s", conn, (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.FormacaoTurmaAluno, transaction);

                            foreach (var id in selection.Split(';'))
                            {
                                if (id.Trim() != "")
                                {
                                    // Each id is found in the session table and given the chosen
                                    // class id; Enturmar then stores the row with the alter action
                                    // inside the transaction.
                                    rowEnturmacao = alunosOutrasTurmas.FindByIDMATRICULA(Convert.ToDecimal(id));
                                    rowEnturmacao.IDTURMA = Convert.ToDecimal(ddlTurma.SelectedValue);

                                    ESCALUNO.Enturmar(rowEnturmacao, AcoesPagina.Alterar, conn, transaction);
                                }
                            }
                            transaction.Commit();

                            // Both grids are reloaded only after the commit, so the moved students
                            // appear in the class grid and leave the other one.
                            CarregaAlunosOutrasTurmas(ddlSerie.SelectedValue, ddlTurma.SelectedValue);
                            CarregaAlunosTurma(ddlTurma.SelectedValue);
                        }
                        catch
                        {
                            // Rollback runs only if the transaction was begun; the exception is
                            // rethrown to the outer catch, which shows it as an alert.
                            if (transaction != null)
                                transaction.Rollback();
                            throw;
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.ddlNivelEnsino, Utilitarios.MensagemErro(ex));
            }
        }

        private void LimpaSessoes()
        {
            // Clearing both session tables keeps a later visit from showing the former class's
            // students.
            alunosOutrasTurmas = null;
            alunosTurma = null;
        }
        #endregion

        protected void btnAdicionar_Click(object sender, EventArgs e)
        {
            // Salvar runs only when at least one row is selected; otherwise the user is alerted.
            if (grdAlunoOutraTurma.Selection.Count > 0)
            {
                Salvar();
            }
            else
                Utilitarios.Alerta(this.ddlNivelEnsino, "Selecione na lista os alunos que adicionar na turma!");
        }
    }//CLASS

}
