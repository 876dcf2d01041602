/*
 * Lists message recipient groups filtered by code, description and situation, and sends the user
 * to the register page to include, alter or view one. On the first request Page_Load applies
 * access control. It either starts with an empty result or, when the action is Consultar, restores
 * the saved filters and repeats the search. DadosPesquisa holds the current result between
 * requests and every postback rebinds the grid from it. Before each redirect GuardaFiltros stores
 * the filters that RecuperaFiltros reads back on return. OnPreRender focuses the row whose key
 * came back in the query string, and Excluir removes the focused row both through the business
 * class and from the local table.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Utils.Classes;
using Configuracoes.Classes;
using Configuracoes.Classes.MensagemGrupo;

namespace Configuracoes.WebForms.MensagemGrupo
{
    public partial class ConsMensagemGrupo : ConsultaBase
    {
        #region Constantes

        public const string PaginaCadastro = "/WebForms/MensagemGrupo/CadMensagemGrupo.aspx";
        /// <summary>
        /// Column used both as the grid key and as the Id value sent to the register page.
        /// </summary>
        public const string KeyField = "IDGRUPO";

        #endregion

        #region Propriedades

        #endregion

        #region Métodos

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Configuracoes.Library.MasterPages.Consulta)this.Master).Titulo = "Consultar Grupos de Destinatários";
            // Pressing Enter in either text box triggers the search button.
            Utilitarios.AddEnterActionTextBox(txtCodigo, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtDescricao, btnPesquisar);
            if (!IsPostBack)
            {
                Seguranca.ControlaAcesso(this.Page, (System.Data.DataTable)SessionsRep.GetSession(this.Page, Sessoes.Menu));
                btnIncluir.Enabled = PermiteIncluir;
                // A missing result, or one of another table type, is replaced by an empty table of
                // this page's type; only an existing result with action Consultar restores the
                // filters and reruns the search.
                if (DadosPesquisa == null || !(DadosPesquisa is DsMENSAGEMGRUPO.MENSAGEMGRPDataTable))
                {
                    DadosPesquisa = new DsMENSAGEMGRUPO.MENSAGEMGRPDataTable();
                }
                else if (Utilitarios.GetAcao() == AcoesPagina.Consultar)
                {
                    RecuperaFiltros();
                    Consultar();
                }
                ScriptManager.GetCurrent(Page).SetFocus(txtCodigo);
                // Returns before Bind, so on the first load the grid is bound only when Consultar
                // runs.
                return;
            }
            // The grid's DataSource is not kept between requests, so each postback binds it again
            // from the stored result.
            Bind();
        }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // With no Id the grid goes to its first page and row; otherwise the row with that key
            // is focused.
            String chaveReg = Request.QueryString["Id"];
            if (String.IsNullOrEmpty(chaveReg))
            {
                grdConsulta.PageIndex = 0;
                grdConsulta.FocusedRowIndex = 0;
            }
            else
                Lib.GridViewDX.PosicionaLinha(grdConsulta, chaveReg);
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            Consultar();
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            GuardaFiltros();
            Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Incluir));
        }

        protected void btnAlterar_Click(object sender, EventArgs e)
        {
            // A FocusedRowIndex of -1 means no row is focused, so nothing can be sent to the
            // register page.
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                // Sends the KeyField value of the focused row as the Id parameter.
                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Alterar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
            {
                Utilitarios.Alerta(txtCodigo, "Selecione na lista o registro que deseja alterar!");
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
                Utilitarios.Alerta(txtCodigo, "Selecione na lista o registro que deseja excluir!");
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
                Utilitarios.Alerta(txtCodigo, "Selecione na lista o registro que deseja visualizar!");
            }
        }

        /// <summary>
        /// Monta a sql e executa a consulta
        /// </summary>
        private void Consultar()
        {
            try
            {
                MENSAGEMGRUPO DadosApp = new MENSAGEMGRUPO();
                
                // Filter values are passed exactly as typed, and the result replaces the stored
                // data before binding.
                DadosPesquisa = (DataTable)DadosApp.GetMensagemGrupo(txtCodigo.Text, txtDescricao.Text, rbSituacao.SelectedValue);
                
                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }


        /// <summary>
        /// Carrega os dados na grid
        /// </summary>
        private void Bind()
        {
            try
            {
                grdConsulta.KeyFieldName = KeyField;
                grdConsulta.DataSource = DadosPesquisa;
                grdConsulta.DataBind();

                // Each action needs both the permission and at least one row; an empty result
                // disables all three buttons.
                btnAlterar.Enabled = PermiteAlterar && (DadosPesquisa != null && DadosPesquisa.Rows.Count > 0);
                btnExcluir.Enabled = PermiteExcluir && (DadosPesquisa != null && DadosPesquisa.Rows.Count > 0);
                btnVisualizar.Enabled = PermiteVisualizar && (DadosPesquisa != null && DadosPesquisa.Rows.Count > 0);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Excluir o registro
        /// </summary>
        private void Excluir()
        {
            try
            {
                // The cast needs the grid rows to come from a MENSAGEMGRP typed table, which
                // Consultar and Page_Load provide.
                DsMENSAGEMGRUPO.MENSAGEMGRPRow row = (DsMENSAGEMGRUPO.MENSAGEMGRPRow)grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex);
                MENSAGEMGRUPO DadosApp = new MENSAGEMGRUPO();

                // Company, user, module, host name and URL are passed along with the row.
                DadosApp.Excluir(row, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString());

                // Delete marks the unchanged row as deleted and AcceptChanges then detaches it, so
                // Bind shows the list without it and without a new query.
                row.Delete();
                row.AcceptChanges();
                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        private void GuardaFiltros()
        {
            try
            {
                // The order code, description, situation must match the indexes read in
                // RecuperaFiltros.
                this.FiltrosPesquisa = new string[] { txtCodigo.Text, txtDescricao.Text, rbSituacao.SelectedValue };
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        private void RecuperaFiltros()
        {
            try
            {
                // Reads the filters back in the order GuardaFiltros stored them; any failure, such
                // as no stored filters, is shown as an alert.
                txtCodigo.Text = this.FiltrosPesquisa[0];
                txtDescricao.Text = this.FiltrosPesquisa[1];
                rbSituacao.SelectedValue = this.FiltrosPesquisa[2];
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }
        #endregion

       
    }
}
