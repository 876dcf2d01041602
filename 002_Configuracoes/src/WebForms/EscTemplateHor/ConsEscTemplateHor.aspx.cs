/*
 * Search page for hour templates, filtering by code, description and situation. Results are kept
 * in DadosPesquisa and shown in a grid keyed by IDTEMPLATE. Every postback rebinds the grid from
 * DadosPesquisa before the event handlers run, so GetDataRow can reach the focused row. The
 * include, alter and view buttons store the filters and redirect to the edit page. When the edit
 * page returns with the Voltar action, the first load restores the filters and repeats the search,
 * and OnPreRender positions the grid on the returned Id.
 */
using DevExpress.Web;
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;
using Configuracoes.Classes;
using System.Data;
using Configuracoes.Classes.EscTemplateHor;
using DsEscTemplateHor = Configuracoes.Classes.EscTemplateHor.DsESCTEMPLATEHOR;

namespace Configuracoes.WebForms.EscTemplateHor
{
    public partial class ConsEscTemplateHor : ConsultaBase
    {
        public const string PaginaCadastro = "/WebForms/EscTemplateHor/CadEscTemplateHor.aspx";
        /// <summary>
        /// Grid key and the column read from the focused row to build the edit page's "Id"
        /// parameter.
        /// </summary>
        public const string KeyField = "IDTEMPLATE";

        #region EVENTOS
        protected void Page_Load(object sender, EventArgs e)
        {
            ((Configuracoes.Library.MasterPages.Consulta)Master).Titulo = "Consultar Templates de Horários";

            // Pressing Enter in either filter box triggers the search button.
            Utilitarios.AddEnterActionTextBox(txtCodigo, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtDesc, btnPesquisar);

            if (IsPostBack)
            {
                Bind();
                return;
            }

            Seguranca.ControlaAcesso(this.Page, (DataTable)SessionsRep.GetSession(Page, Sessoes.Menu));
            btnIncluir.Enabled = PermiteIncluir;

            // DadosPesquisa is replaced when it is empty or holds some other table type. Only when
            // it already holds template data and the action is Voltar are the saved filters
            // reapplied and the search repeated.
            if (DadosPesquisa == null || !(DadosPesquisa is DsEscTemplateHor.ESCTEMPLATEHORDataTable))
                DadosPesquisa = new DsEscTemplateHor.ESCTEMPLATEHORDataTable();
            else
            {
                if (Utilitarios.GetAcao() == AcoesPagina.Voltar)
                {
                    RecuperaFiltros();
                    Consultar();
                }
            }

            ScriptManager.GetCurrent(Page).SetFocus(txtDesc);
        }
        /// <summary>
        /// Runs on every request. Without a query-string Id the grid goes to its first page and
        /// row; with one, Lib.GridViewDX.PosicionaLinha positions it on that Id.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            string rowId = Request.QueryString["Id"];

            if (string.IsNullOrEmpty(rowId))
            {
                grdConsulta.PageIndex = 0;
                grdConsulta.FocusedRowIndex = 0;
                return;
            }

            Lib.GridViewDX.PosicionaLinha(grdConsulta, rowId);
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
            // A FocusedRowIndex of -1 means no row is focused, so the user is asked to select one.
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Alterar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
                return;
            }

            Utilitarios.Alerta(txtDesc, "Selecione na lista o registro que deseja alterar!");
        }
        protected void btnExcluir_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                Excluir();
                return;
            }

            Utilitarios.Alerta(txtDesc, "Selecione na lista o registro que deseja excluir!");
        }
        protected void btnVisualizar_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Visualizar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
                return;
            }

            Utilitarios.Alerta(txtDesc, "Selecione na lista o registro que deseja visualizar!");
        }
        #endregion

        #region MÉTODOS
        private void Consultar()
        {
            try
            {
                ESCTEMPLATEHOR eo_escTemplateHor = new ESCTEMPLATEHOR();
                // A situation of "2" is sent as null; any other selected value is passed as it is.
                DadosPesquisa = eo_escTemplateHor.GetEscTemplateHor(txtCodigo.Text, txtDesc.Text, rbSit.SelectedValue != "2" ? rbSit.SelectedValue : null);
                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtDesc, Utilitarios.MensagemErro(ex));
            }
        }

        private void Bind()
        {
            try
            {
                grdConsulta.KeyFieldName = KeyField;
                grdConsulta.DataSource = DadosPesquisa;
                grdConsulta.DataBind();
                // Alter, delete and view are enabled only when the permission allows it and the
                // result holds at least one row.
                btnAlterar.Enabled = PermiteAlterar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnExcluir.Enabled = PermiteExcluir && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnVisualizar.Enabled = PermiteVisualizar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtDesc, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// The template is deleted on the server first. If that throws, the local row stays.
        /// Otherwise Delete followed by AcceptChanges drops the row from the in-memory table, so
        /// the rebind no longer shows it.
        /// </summary>
        private void Excluir()
        {
            try
            {
                DsEscTemplateHor.ESCTEMPLATEHORRow dr = (DsEscTemplateHor.ESCTEMPLATEHORRow)grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex);
                ESCTEMPLATEHOR eo_escTemplateHor = new ESCTEMPLATEHOR();
                eo_escTemplateHor.Excluir(dr, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString());
                dr.Delete();
                dr.AcceptChanges();
                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtDesc, Utilitarios.MensagemErro(ex));
            }
        }

        private void GuardaFiltros()
        {
            try
            {
                // The array order is fixed: RecuperaFiltros reads code, description and situation
                // from indexes 0, 1 and 2.
                FiltrosPesquisa = new string[] { txtCodigo.Text, txtDesc.Text, rbSit.SelectedValue };
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtDesc, Utilitarios.MensagemErro(ex));
            }
        }

        private void RecuperaFiltros()
        {
            try
            {
                // If FiltrosPesquisa is null or shorter than three entries, the exception is
                // caught and shown as an alert.
                txtCodigo.Text = FiltrosPesquisa[0];
                txtDesc.Text = FiltrosPesquisa[1];
                rbSit.SelectedValue = FiltrosPesquisa[2];
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtDesc, Utilitarios.MensagemErro(ex));
            }
        }
        #endregion
    }
}
