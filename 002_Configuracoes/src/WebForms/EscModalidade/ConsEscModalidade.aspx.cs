/*
 * Search page for education modalities, with results in a DevExpress grid. On the first request it
 * applies access control and loads the level list. It then either starts with an empty typed table
 * or, when the action is Pesquisar, restores saved filters and reruns the search. Results live in
 * DadosPesquisa and are rebound on every postback. Include, change and view save the filters to
 * FiltrosPesquisa before redirecting to the edit page with the action and the focused row's key.
 * When the edit page returns with Pesquisar and an Id, the search is rebuilt and OnPreRender
 * focuses that row.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using Configuracoes.Classes;
using Configuracoes.Classes.EscModalidade;
using Configuracoes.Classes.EscNivel;
using Lib;
using Utils.Classes;
using Utils.Controls;

namespace Configuracoes.WebForms.EscModalidade
{
    public class ConsEscModalidade : ConsultaBase
    {
        public const string PaginaCadastro = "/WebForms/EscModalidade/CadEscModalidade.aspx";
        /// <summary>
        /// Key column: used as the grid's key and as the Id sent to the edit page.
        /// </summary>
        public const string KeyField = "IDMODALIDADE";

        #region Classes

        #endregion Classes

        #region Controles

        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.TextBox txtCodigo;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtDesc;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected DropDownListUtils ddlNivelEnsino;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender2;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.RadioButtonList rbSit;
        protected global::DevExpress.Web.ASPxButton btnPesquisar;
        protected global::DevExpress.Web.ASPxGridView grdConsulta;
        protected global::DevExpress.Web.ASPxButton btnIncluir;
        protected global::DevExpress.Web.ASPxButton btnAlterar;
        protected global::DevExpress.Web.ASPxButton btnExcluir;
        protected global::DevExpress.Web.ASPxButton btnVisualizar;

        #endregion Controles

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Configuracoes.Library.MasterPages.Consulta)this.Master).Titulo = "Consultar Modalidades de Ensino";
            // Pressing Enter in either filter box triggers the search button.
            Utilitarios.AddEnterActionTextBox(this.txtCodigo, this.btnPesquisar);
            Utilitarios.AddEnterActionTextBox(this.txtDesc, this.btnPesquisar);
            if (IsPostBack)
            {
                // The grid's DataSource is not kept between requests, so each postback rebinds it
                // from DadosPesquisa before the button events use it.
                Bind();
            }
            else
            {
                Seguranca.ControlaAcesso(this.Page, (DataTable)Classes.SessionsRep.GetSession(this.Page, Classes.Sessoes.Menu));
                this.btnIncluir.Enabled = this.PermiteIncluir; //Permissão do usuário logado para inserir informações
                this.CarregaNiveis();
                // Gives Bind a typed table with zero rows on later postbacks, so the grid and
                // buttons work before any search.
                if (this.DadosPesquisa == null || Utilitarios.GetAcao() == AcoesPagina.Nada)
                {
                    this.DadosPesquisa = new DsESCMODALIDADE.ESCMODALIDADEDataTable();
                }
                else if (Utilitarios.GetAcao() == AcoesPagina.Pesquisar)
                {
                    // Filters must be restored before Consultar, which reads them from the
                    // controls.
                    RecuperaFiltros();
                    Consultar();
                }
                System.Web.UI.ScriptManager.GetCurrent(this.Page).SetFocus(this.txtDesc);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            string rowId = Request.QueryString["Id"];
            // OnPreRender runs on every request, so while the URL has no Id, each render puts the
            // grid back on page 0, row 0.
            if (string.IsNullOrEmpty(rowId))
            {
                //indica para sempre voltar para a página 0
                this.grdConsulta.PageIndex = 0;
                //indica para sempre voltar para a linha 0
                this.grdConsulta.FocusedRowIndex = 0;
            }
            else
            {
                GridViewDX.PosicionaLinha(this.grdConsulta, rowId);
            }
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            Consultar();
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            // Saving the filters lets this page rebuild the same result list when the edit page
            // sends the user back with Pesquisar.
            GuardaFiltros();
            Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Inserir, null));
        }

        protected void btnAlterar_Click(object sender, EventArgs e)
        {
            // FocusedRowIndex is -1 when no row is focused, such as with an empty grid.
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Alterar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
            {
                Utilitarios.Alerta(this.txtDesc, "Selecione na lista o registro que deseja alterar!");
            }
        }

        protected void btnExcluir_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                Excluir();
            }
            else
            {
                Utilitarios.Alerta(this.txtDesc, "Selecione na lista o registro que deseja excluir!");
            }
        }

        protected void btnVisualizar_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Visualizar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
            {
                Utilitarios.Alerta(this.txtDesc, "Selecione na lista o registro que deseja visualizar!");
            }
        }

        #endregion Eventos

        #region Métodos

        private void CarregaNiveis()
        {
            try
            {
                ESCNIVEL escNivel = new ESCNIVEL();
                this.ddlNivelEnsino.Items.Clear();
                this.ddlNivelEnsino.Items.AddRange(escNivel.GetListaEscNivel(null, null, null));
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
                ESCMODALIDADE escModalidade = new ESCMODALIDADE();
                // Situação "2" means no filter: with "2" selected, null is passed; any other value
                // filters by itself.
                this.DadosPesquisa = escModalidade.GetEscModalidade(this.txtCodigo.Text, this.txtDesc.Text,
                    this.ddlNivelEnsino.SelectedValue, this.rbSit.SelectedValue != "2" ? this.rbSit.SelectedValue : null);
                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtDesc, Utilitarios.MensagemErro(ex));
            }
        }

        private void Bind()
        {
            try
            {
                this.grdConsulta.KeyFieldName = KeyField;
                this.grdConsulta.DataSource = this.DadosPesquisa;
                this.grdConsulta.DataBind();
                // Each action button needs both the user's permission and at least one row in the
                // results.
                this.btnAlterar.Enabled = this.PermiteAlterar && this.DadosPesquisa != null && this.DadosPesquisa.Rows.Count > 0;
                this.btnExcluir.Enabled = this.PermiteExcluir && this.DadosPesquisa != null && this.DadosPesquisa.Rows.Count > 0;
                this.btnVisualizar.Enabled = this.PermiteVisualizar && this.DadosPesquisa != null && this.DadosPesquisa.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtDesc, Utilitarios.MensagemErro(ex));
            }
        }

        private void Excluir()
        {
            try
            {
                // The cast works only because the grid is bound to DadosPesquisa, a
                // DsESCMODALIDADE table.
                DsESCMODALIDADE.ESCMODALIDADERow linha = (DsESCMODALIDADE.ESCMODALIDADERow)grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex);
                ESCMODALIDADE escModalidade = new ESCMODALIDADE();
                escModalidade.Excluir(linha, this.IdEmpresaLogada.ToString(), this.IdUsuarioLogado.ToString(), this.SiglaModulo, this.Page.Request.UserHostName, this.Page.Request.Url.ToString());
                // Delete followed by AcceptChanges removes the row from the in-memory table, so
                // Bind refreshes the grid without another query.
                linha.Delete();
                linha.AcceptChanges();
                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtDesc, Utilitarios.MensagemErro(ex));
            }
        }

        private void GuardaFiltros()
        {
            try
            {
                // The array's order (code, description, level, situação) must match the indexes
                // read in RecuperaFiltros.
                FiltrosPesquisa = new string[4] { txtCodigo.Text, this.txtDesc.Text, this.ddlNivelEnsino.SelectedValue, this.rbSit.SelectedValue };
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtDesc, Utilitarios.MensagemErro(ex));
            }
        }

        private void RecuperaFiltros()
        {
            try
            {
                // If FiltrosPesquisa is null, the exception becomes an alert. CarregaNiveis has
                // already run, so the dropdown has items when its saved value is set.
                txtCodigo.Text = FiltrosPesquisa[0];
                this.txtDesc.Text = FiltrosPesquisa[1];
                this.ddlNivelEnsino.SelectedValue = FiltrosPesquisa[2];
                this.rbSit.SelectedValue = FiltrosPesquisa[3];
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtDesc, Utilitarios.MensagemErro(ex));
            }
        }

        #endregion Métodos
    }
}
