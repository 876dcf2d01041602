/*
 * Lists school classes for the logged-in school location, filtered by teaching level, series entry
 * and class code. From the list, the user can go to the registration page to include, alter or
 * view a class, or can delete a class directly. On the first request, Page_Load fills the level
 * list and then either starts an empty result table or, when the page is reached with the consult
 * action, restores the saved filters and runs the query again. On every postback the grid is
 * rebound from DadosPesquisa. Consultar fills DadosPesquisa and Bind shows it, enabling the row
 * buttons only when rows exist and the permission allows. Before each redirect, GuardaFiltros
 * saves the three filter values so RecuperaFiltros can put them back in the same order.
 */
using System;
using System.Data;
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
using Escolar.Classes;
using Utils.Classes;
using Utils.Controls;
using SessionsRep = Escolar.Classes.SessionsRep;
using Sessoes = Escolar.Classes.Sessoes;



namespace Escolar.WebForms.EscTurma
{
    public class ConsEscTurma : ConsultaBase
    {		
        /// <summary>
        /// Target page of the include, alter and view redirects; for alter and view, the focused
        /// row's key goes with it as the Id parameter.
        /// </summary>
        public const string PaginaCadastro = "/WebForms/EscTurma/CadEscTurma.aspx";
        /// <summary>
        /// Column used as the grid's key and as the Id value sent to the registration page, which
        /// OnPreRender later matches when positioning the grid.
        /// </summary>
        public const string KeyField = "IDTURMA";

        protected Label Label1;
        protected DropDownListUtils ddlNivelEnsino;
        protected Label Label4;
        protected DropDownListUtils ddlSerie;
        protected Label Label3;
        protected TextBox txtCodTurma;
        protected ASPxButton btnPesquisar;
        protected ASPxGridView grdConsulta;
        protected ASPxButton btnIncluir;
        protected ASPxButton btnAlterar;
        protected ASPxButton btnExcluir;
        protected ASPxButton btnVisualizar;
        protected ASPxPopupControl popUp;
        protected PopupControlContentControl PopupControlContentControl1;

        /// <summary>
        /// Location id read from the session, or zero when none is stored, in which case the
        /// queries run with "0".
        /// </summary>
        private decimal idLocal
        {
            get
            {
                object val;
                val = SessionsRep.GetSession(Page, Sessoes.IdLocalEsc_Logado);
                if (val != null)
                    return Convert.ToDecimal(val);
                else
                    return Decimal.Zero;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            DataTable RecordSource = new DataTable();
            var menu = (DataTable)Classes.SessionsRep.GetSession(this.Page, Sessoes.Menu);
            ((Library.MasterPages.Consulta)this.Master).Titulo = "Consultar Turmas";

            Utilitarios.AddEnterActionTextBox(this.txtCodTurma, btnPesquisar);
            // Postbacks only rebind the grid from DadosPesquisa; no new query runs here until
            // Pesquisar is clicked or a row is deleted.
            if (Page.IsPostBack)
            {
                Bind();
            }
            else
            {
                // Access control and the include permission are applied once, on the first request
                // only.
                Seguranca.ControlaAcesso(Page, (DataTable)Escolar.Classes.SessionsRep.GetSession(this.Page, Escolar.Classes.Sessoes.Menu));

                this.btnIncluir.Enabled = this.PermiteIncluir;
                // The level list must be filled before RecuperaFiltros, which selects a saved
                // level among these items.
                CarregaNiveis(idLocal.ToString());

                // A missing table, or one of another type, is replaced by an empty consultation
                // table so that Bind gets the expected shape.
                if (DadosPesquisa == null || !(DadosPesquisa is Configuracoes.Classes.EscTurma.DsESCTURMA.ESCTURMA_CONSULTADataTable))
                {
                    DadosPesquisa = new Configuracoes.Classes.EscTurma.DsESCTURMA.ESCTURMA_CONSULTADataTable();
                }
                else
                    if (Utilitarios.GetAcao() == AcoesPagina.Consultar)
                {
                    // The saved filters are restored and the query repeated only when the page is
                    // reached with the consult action; otherwise the existing table is kept as it
                    // is.
                    RecuperaFiltros();
                    Consultar();
                }
                ddlNivelEnsino.Focus();
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // An Id in the query string moves the grid to the row with that key; without one, the
            // grid returns to its first page and first row.
            string id = Request.QueryString["Id"];
            if (String.IsNullOrEmpty(id))
            {
                this.grdConsulta.PageIndex = 0;
                this.grdConsulta.FocusedRowIndex = 0;
            }
            else
                Lib.GridViewDX.PosicionaLinha(this.grdConsulta, id);
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            Consultar();
        }
        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            GuardaFiltros();
            Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Incluir, null));
        }
        protected void btnAlterar_Click(object sender, EventArgs e)
        {
            // FocusedRowIndex is -1 when no row is focused, and GetDataRow would then have no row
            // to read the key from.
            if (grdConsulta.FocusedRowIndex != -1)
            {
                // Filters are saved before leaving so they can be restored when the user comes
                // back with the consult action.
                GuardaFiltros();
                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Alterar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
                Utilitarios.Alerta(this.txtCodTurma, "Selecione na lista o registro que deseja alterar!");
        }

        protected void btnExcluir_Click(object sender, EventArgs e)
        {
            if (this.grdConsulta.FocusedRowIndex != -1)
            {
                Excluir();
            }
            else
                Utilitarios.Alerta(this.txtCodTurma, "Selecione na lista o registro que deseja excluir!");
        }

        protected void btnVisualizar_Click(object sender, EventArgs e)
        {
            if (this.grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Visualizar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
                Utilitarios.Alerta(this.txtCodTurma, "Selecione na lista o registro que deseja visualizar!");
        }

        protected void btnLupa_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Lib.PopUpModalDX.CriarPopupModal(this.popUp, 500, 950, true, true, PopupVerticalAlign.TopSides, "", "../../WebForms/PopUp/PopUpPesqEscLocal.aspx?CallBack=CallBackEscLocal");
        }

        protected void ddlNivelEnsino_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloading the series list for the new level also drops the series chosen before.
            CarregaSerieCurso(idLocal.ToString(), ddlNivelEnsino.SelectedValue);
            ddlNivelEnsino.Focus();
        }

        #region Funções
        private void CarregaNiveis(string idLocal)
        {
            try
            {
                Configuracoes.Classes.EscLocalSerie.ESCLOCALSERIE ESCLOCALSERIE = new Configuracoes.Classes.EscLocalSerie.ESCLOCALSERIE();
                ddlNivelEnsino.Items.Clear();
                ddlNivelEnsino.Items.AddRange(ESCLOCALSERIE.GetListaEscNivelByLocal(idLocal, null));
                // With exactly two items, index 1 is chosen at once and its series are loaded;
                // otherwise the series list is emptied until a level is picked.
                if (ddlNivelEnsino.Items.Count == 2)
                {
                    ddlNivelEnsino.SelectedIndex = 1;
                    CarregaSerieCurso(idLocal, ddlNivelEnsino.SelectedValue);
                    ddlSerie.Focus();
                }
                else
                {
                    ddlSerie.Items.Clear();
                    ddlNivelEnsino.Focus();
                }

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
                // When either id is empty, the series list stays empty after the clear above.
                if (!String.IsNullOrEmpty(idLocal) && !String.IsNullOrEmpty(idNivel))
                {
                    Configuracoes.Classes.EscLocalSerie.ESCLOCALSERIE ESCLOCALSERIE = new Configuracoes.Classes.EscLocalSerie.ESCLOCALSERIE();
                    ddlSerie.Items.AddRange(ESCLOCALSERIE.GetListaEscLocalSerieByLocal(idLocal, idNivel, null));
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private void Consultar()
        {
            try
            {
                string IDLOCAL = string.Empty, IDSERIE = string.Empty,
                    IDNIVEL = string.Empty, IDMODALIDADE = string.Empty,
                    IDTURNO = string.Empty, IDTURMA = String.Empty, CODTURMA = String.Empty;

                IDNIVEL = ddlNivelEnsino.SelectedValue;
                // A series value holds ';'-separated parts, and positions 1, 2 and 3 give series,
                // modality and shift; for example "7;12;3;1" gives series 12, modality 3 and shift
                // 1. The location comes from idLocal instead of position 0.
                if (ddlSerie.SelectedValue != string.Empty)
                {
                    string[] aux = ddlSerie.SelectedValue.Split(';');
                    IDSERIE = aux[1];
                    IDMODALIDADE = aux[2];
                    IDTURNO = aux[3];
                }
                CODTURMA = txtCodTurma.Text;
                Configuracoes.Classes.EscTurma.ESCTURMA ESCTURMA = new Configuracoes.Classes.EscTurma.ESCTURMA();
                // Empty filter strings are passed on as they are; the result replaces
                // DadosPesquisa and is shown by Bind.
                DadosPesquisa = ESCTURMA.GetEscTurma(null, idLocal.ToString(), null, IDNIVEL, IDSERIE, IDMODALIDADE, IDTURNO, CODTURMA);

                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }
        private void Bind()
        {
            try
            {
                grdConsulta.KeyFieldName = KeyField;
                grdConsulta.DataSource = DadosPesquisa;
                grdConsulta.DataBind();
                // Each row button needs both its permission and at least one row, so a null or
                // empty table disables all three.
                btnAlterar.Enabled = PermiteAlterar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnExcluir.Enabled = PermiteExcluir && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnVisualizar.Enabled = PermiteVisualizar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;

            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }
        private void Excluir()
        {
            try
            {
                // The focused grid row is read as a consultation row and copied into a one-row
                // ESCTURMA table, whose row is what Excluir receives.
                Configuracoes.Classes.EscTurma.DsESCTURMA.ESCTURMA_CONSULTARow drw = (Configuracoes.Classes.EscTurma.DsESCTURMA.ESCTURMA_CONSULTARow)grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex);
                Configuracoes.Classes.EscTurma.DsESCTURMA.ESCTURMADataTable dataTable = new Configuracoes.Classes.EscTurma.DsESCTURMA.ESCTURMADataTable();
                dataTable.AddESCTURMARow(
                    drw.IDTURMA, drw.IDLOCAL, drw.IDSERIE, drw.IDMODALIDADE, drw.IDTURNO, drw.CODTURMA, null, IdUsuarioLogado);
                // AcceptChanges marks the added row as unchanged before it is handed to Excluir.
                dataTable.AcceptChanges();

                Configuracoes.Classes.EscTurma.ESCTURMA ESCTURMA = new Configuracoes.Classes.EscTurma.ESCTURMA();
                ESCTURMA.Excluir(dataTable[0], IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), "CF", Page.Request.UserHostName, Page.Request.Url.ToString());

                // The row is deleted and accepted in the result table itself, removing it without
                // a new query; if Excluir throws, these lines are skipped and the row stays.
                drw.Delete();
                drw.AcceptChanges();

                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        private void GuardaFiltros()
        {
            try
            {
                // The order matters: RecuperaFiltros reads the level at index 0, the series at
                // index 1 and the code at index 2.
                this.FiltrosPesquisa = new string[] { ddlNivelEnsino.SelectedValue, ddlSerie.SelectedValue, txtCodTurma.Text };
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }

        private void RecuperaFiltros()
        {
            try
            {
                ddlNivelEnsino.SelectedValue = FiltrosPesquisa[0];
                // The series list is reloaded for the restored level before its saved value is
                // set, so that the value can be found among the items.
                if (ddlNivelEnsino.SelectedValue != string.Empty)
                {
                    CarregaSerieCurso(idLocal.ToString(), ddlNivelEnsino.SelectedValue);
                }
                ddlSerie.SelectedValue = FiltrosPesquisa[1];
                this.txtCodTurma.Text = FiltrosPesquisa[2];
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtCodTurma, Utilitarios.MensagemErro(ex));
            }
        }
        #endregion

    }//Class
}//namespace
