/*
 * Runs the query screen for series/courses, where results are always scoped to one teaching level
 * chosen in a dropdown. It filters by code, description, level and situation. The flow matches the
 * level query page: the results are cached in DadosPesquisa and rebound on postback, the four
 * filters are saved in FiltrosPesquisa before going to CadEscSerieCurso, and they are replayed
 * when that page returns with the Consultar action. The level list is loaded before any filter is
 * restored, so a restored level value can be selected.
 */
using System;
using System.Data;
using System.Web.UI;
using Configuracoes.Classes;
using Configuracoes.Classes.EscNivel;
using Configuracoes.Classes.EscSerie;
using DevExpress.Web;

namespace Configuracoes.WebForms.EscSerieCurso
{
    public partial class ConsEscSerieCurso : Utils.Classes.ConsultaBase
    {
        public const string PaginaCadastro = "/WebForms/EscSerieCurso/CadEscSerieCurso.aspx";
        /// <summary>
        /// Both the grid key and the column sent as "Id" to the series form.
        /// </summary>
        public const string KeyField = "IDSERIE";

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Library.MasterPages.Consulta)Master).Titulo = "Consultar Séries/Cursos";
            Utils.Classes.Utilitarios.AddEnterActionTextBox(txtCodigo, btnPesquisar);
            Utils.Classes.Utilitarios.AddEnterActionTextBox(txtDesc, btnPesquisar);

            // Postbacks only rebind the cached rows. The dropdown keeps its items through the
            // postback, so CarregaNiveis runs only on first load.
            if (IsPostBack)
            {
                Bind();
            }
            else
            {
                Utils.Classes.Seguranca.ControlaAcesso(Page, (DataTable)SessionsRep.GetSession(Page, Sessoes.Menu));

                btnIncluir.Enabled = PermiteIncluir;

                // Must run before RecuperaFiltros: setting SelectedValue to a level that is not
                // yet in the list would fail, and the catch in RecuperaFiltros would turn that
                // into an alert.
                CarregaNiveis();

                // verifica se ja existem dados pesquisados
                if (DadosPesquisa == null || Utils.Classes.Utilitarios.GetAcao() == Utils.Classes.AcoesPagina.Padrao)
                {
                    DadosPesquisa = new DsESCSERIE.ESCSERIEDataTable();
                }
                else if (Utils.Classes.Utilitarios.GetAcao() == Utils.Classes.AcoesPagina.Consultar)
                {
                    RecuperaFiltros();
                    Consultar();
                }

                ScriptManager.GetCurrent(Page).SetFocus(ddlNivelEnsino);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            //posiciona na linha que foi selecionada
            string id = Request.QueryString["Id"];
            // No Id selects the first row of page one. Otherwise PosicionaLinha focuses the row
            // whose key equals the returned Id.
            if (String.IsNullOrEmpty(id))
            {
                grdConsulta.PageIndex = 0;
                grdConsulta.FocusedRowIndex = 0;
            }
            else
            {
                Lib.GridViewDX.PosicionaLinha(grdConsulta, id);
            }
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            // A search needs a selected level. An empty value moves the focus to the dropdown and
            // shows an alert instead of querying.
            if (ddlNivelEnsino.SelectedValue != string.Empty)
            {
                Consultar();
            }
            else
            {
                ScriptManager.GetCurrent(Page).SetFocus(ddlNivelEnsino);
                Utils.Classes.Utilitarios.Alerta(txtDesc, "Selecione o Nível de Ensino que deseja consultar!");
            }
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            GuardaFiltros();
            Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaCadastro, Utils.Classes.AcoesPagina.Incluir, null));
        }

        protected void btnAlterar_Click(object sender, EventArgs e)
        {
            // A value of -1 means no focused row, so there is no key to pass to the form.
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaCadastro,
                                                                         Utils.Classes.AcoesPagina.Alterar, "Id",
                                                                         grdConsulta.GetDataRow(
                                                                             grdConsulta.FocusedRowIndex)[KeyField].ToString()));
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
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaCadastro,
                                                                         Utils.Classes.AcoesPagina.Visualizar, "Id",
                                                                         grdConsulta.GetDataRow(
                                                                             grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
            {
                Utils.Classes.Utilitarios.Alerta(txtDesc, "Selecione na lista o registro que deseja visualizar!");
            }
        }

        protected void ddlModalidadeEnsino_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        #region Métodos Privados

        private void CarregaNiveis()
        {
            try
            {
                var objNivelEnsino = new ESCNIVEL();
                // Clears the items before adding, so calling this again does not duplicate levels.
                // GetListaEscNivel is called with all three filter arguments null.
                ddlNivelEnsino.Items.Clear();
                ddlNivelEnsino.Items.AddRange(objNivelEnsino.GetListaEscNivel(null,null,null));
            }
            catch (Exception ex)
            {
                // Unlike the other methods, a failure here is not shown as an alert. It is
                // rethrown as a new Exception with the same message and leaves Page_Load.
                throw new Exception(ex.Message);
            }
        }

        private void Consultar()
        {
            try
            {
                var objSerie = new ESCSERIE();
                // The selected level is always passed. A situation value of "2" becomes null, and
                // any other value is sent as it is.
                DadosPesquisa = objSerie.GetEscSerie(txtCodigo.Text, txtDesc.Text, ddlNivelEnsino.SelectedValue, (rbSit.SelectedValue != "2" ? rbSit.SelectedValue : null));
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

                // Each of the three row actions is enabled only with its permission and at least
                // one row in DadosPesquisa.
                btnAlterar.Enabled = (PermiteAlterar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0);
                btnExcluir.Enabled = (PermiteExcluir && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0);
                btnVisualizar.Enabled = (PermiteVisualizar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0);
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
                var drwExcluir =
                    (DsESCSERIE.ESCSERIERow)grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex);

                var objSerie = new ESCSERIE();

                // Deletes on the server with company, user, module, host and URL. An exception
                // skips the local removal and the rebind.
                objSerie.Excluir(drwExcluir, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString());

                // Delete followed by AcceptChanges drops the row from the cached table, so the
                // rebind shows the grid without the deleted series and without a new query.
                drwExcluir.Delete();
                drwExcluir.AcceptChanges();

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
                // Index order is code, description, level, situation, and RecuperaFiltros reads
                // the same positions. This differs from the three-item array on the level page.
                FiltrosPesquisa = new[] { txtCodigo.Text, txtDesc.Text, ddlNivelEnsino.SelectedValue, rbSit.SelectedValue };
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtDesc,Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        private void RecuperaFiltros()
        {
            try
            {
                txtCodigo.Text = FiltrosPesquisa[0];
                txtDesc.Text = FiltrosPesquisa[1];
                // Relies on CarregaNiveis having filled the list first. A level that is not in the
                // list raises an exception, which is caught and shown as an alert.
                ddlNivelEnsino.SelectedValue = FiltrosPesquisa[2];
                rbSit.SelectedValue = FiltrosPesquisa[3];
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtDesc, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        #endregion
    }
}
