/*
 * Searches countries and hands the chosen row to CadPais for insertion, change or view, or deletes
 * it in place. Results are kept in DadosPesquisa and filter values in FiltrosPesquisa, both held
 * by the base class and reused on later requests; CadPais reads that table to find the record it
 * edits. Before leaving for CadPais the filters are stored, and when CadPais sends the user back
 * with action Inicio they are restored and the search runs again. Every postback rebinds the grid
 * from DadosPesquisa, and pre-render focuses either the first row or the row whose key came back
 * as Id.
 */
using Configuracoes.Classes;
using Configuracoes.Classes.Pais;
using Configuracoes.Library.MasterPages;
using Lib;
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;

namespace Configuracoes.WebForms.Pais
{
    public partial class ConsPais : ConsultaBase
    {
        /// <summary>
        /// Target of the Incluir, Alterar and Visualizar redirects.
        /// </summary>
        public const string PaginaCadastro = "/WebForms/Pais/CadPais.aspx";
        /// <summary>
        /// Grid key column, also read from the focused row to build the Id passed to CadPais.
        /// </summary>
        public const string KeyField = "IDPAIS";

        protected void Page_Load(object sender, EventArgs e)
        {
            (Master as Consulta).Titulo = "Consultar País";
            // Pressing Enter in either filter box triggers the search button.
            Utilitarios.AddEnterActionTextBox(txtCodigo, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtDesc, btnPesquisar);

            if (IsPostBack)
            {
                // Postbacks rebind from the stored results, so the grid keeps its rows without
                // querying again.
                Bind();
            }
            else
            {
                Seguranca.ControlaAcesso(Page, (System.Data.DataTable)SessionsRep.GetSession(Page, Sessoes.Menu));
                btnIncluir.Enabled = PermiteIncluir;
                // No stored results or action Nenhum starts with an empty table; action Inicio,
                // sent by CadPais when returning, restores the filters and repeats the search.
                if (DadosPesquisa == null || Utilitarios.GetAcao() == AcoesPagina.Nenhum)
                    DadosPesquisa = new DsPAIS.PAISDataTable();
                else if (Utilitarios.GetAcao() == AcoesPagina.Inicio)
                {
                    RecuperaFiltros();
                    Consultar();
                }
                ScriptManager.GetCurrent(Page).SetFocus(txtDesc);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // This runs on every request, postbacks included, so while the URL carries Id the grid
            // keeps returning to that row; without it the grid goes to the first page and first
            // row.
            string codigoRetorno = Request.QueryString["Id"];
            if (string.IsNullOrEmpty(codigoRetorno))
            {
                grdConsulta.PageIndex = 0;
                grdConsulta.FocusedRowIndex = 0;
            }
            else
            {
                GridViewDX.PosicionaLinha(grdConsulta, codigoRetorno);
            }
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            Consultar();
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            GuardaFiltros();
            Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Incluir, null));
        }

        protected void btnAlterar_Click(object sender, EventArgs e)
        {
            // FocusedRowIndex is -1 when no row is focused, for example on an empty grid.
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                // Filters are saved first so they can be restored when CadPais returns with
                // Inicio; the Id is the focused row's IDPAIS value.
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Alterar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
            {
                Utils.Classes.Utilitarios.Alerta(txtDesc, "Selecione na lista o registro que deseja alterar!");
            }
        }

        protected void btnExcluir_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                // Deletion stays on this page, so no filters are stored.
                Excluir();
            }
            else
            {
                Utils.Classes.Utilitarios.Alerta(txtDesc, "Selecione na lista o registro que deseja excluir!");
            }
        }

        protected void btnVisualizar_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Visualizar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
            {
                Utils.Classes.Utilitarios.Alerta(txtDesc, "Selecione na lista o registro que deseja visualizar!");
            }
        }

        private void Consultar()
        {
            try
            {
                PAIS metodo = new PAIS();
                // An rbSit value of "2" is sent as null, so GetPais gets no situation filter; any
                // other value is passed as it is.
                DadosPesquisa = metodo.GetPais(txtCodigo.Text, txtDesc.Text, rbSit.SelectedValue == "2" ? null : rbSit.SelectedValue);
                Bind();
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtDesc, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        private void Bind()
        {
            try
            {
                grdConsulta.KeyFieldName = KeyField;
                grdConsulta.DataSource = DadosPesquisa;
                grdConsulta.DataBind();
                // Change, delete and view are enabled only with both the permission and at least
                // one row; a null table disables them.
                btnAlterar.Enabled = PermiteAlterar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnExcluir.Enabled = PermiteExcluir && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnVisualizar.Enabled = PermiteVisualizar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtDesc, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        private void Excluir()
        {
            try
            {
                DsPAIS.PAISRow rowPais = (DsPAIS.PAISRow)grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex);
                PAIS metodo = new PAIS();
                // The delete call also gets the user's host name and the page URL, along with
                // company, user and module.
                metodo.Excluir(rowPais, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo,
                    Page.Request.UserHostName, Page.Request.Url.ToString());
                // Once the delete call returns, the row is removed from the cached table: Delete
                // marks it and AcceptChanges drops it, so the rebind shows the list without
                // searching again. If Excluir throws, these lines are skipped and the row stays.
                rowPais.Delete();
                rowPais.AcceptChanges();
                Bind();
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtDesc, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        private void GuardaFiltros()
        {
            try
            {
                // The order code, description, situation must match the indexes read in
                // RecuperaFiltros.
                FiltrosPesquisa = new string[] { txtCodigo.Text, txtDesc.Text, rbSit.SelectedValue };
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtDesc, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        private void RecuperaFiltros()
        {
            try
            {
                // Indexes follow the order written by GuardaFiltros; any failure here becomes an
                // alert and the search still runs with the current boxes.
                txtCodigo.Text = FiltrosPesquisa[0];
                txtDesc.Text = FiltrosPesquisa[1];
                rbSit.SelectedValue = FiltrosPesquisa[2];
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtDesc, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }
    }
}
