/*
 * Search page for educational institutions. It filters by internal code, corporate name, trade
 * name, CNPJ and situation, and keeps the results in DadosPesquisa. From the focused grid row it
 * redirects to the register page or to the user-relation page, passing that row's IDLOCAL as "Id".
 * Filters are stored in FiltrosPesquisa before leaving. When a page comes back with action
 * Consultar, Page_Load restores them and reruns the search, and OnPreRender focuses the row
 * matching "Id". Deletion happens here directly and the row is dropped from the in-memory results.
 */
using Configuracoes.Classes;
using Configuracoes.Classes.EscLocal;
using Lib;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;
using static Configuracoes.Classes.EscLocal.DsESCLOCAL;
using static ControleAcesso.Classes.DominioCA;

namespace Configuracoes.WebForms.EscLocal
{
    public partial class ConsEscLocal : ConsultaBase
    {
        public const string PaginaCadastro = "/WebForms/EscLocal/CadEscLocal.aspx";
        public const string PaginaRelacionarUsuario = "/WebForms/EscLocal/CadEscLocalUsuario.aspx";
        /// <summary>
        /// Grid key and the value sent as "Id". The relation page uses it as the institution id and
        /// as the prefix of its KEYFIELD.
        /// </summary>
        public const string KeyField = "IDLOCAL";

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Library.MasterPages.Consulta)this.Master).Titulo = "Consultar Instituições de Ensino";

            // Foi necessário retirar o gerenciamento de focos da Master Page e colocá-lo dentro de cada página, para poder usar dois botões diferentes em duas telas diferentes!!
            Utilitarios.AddEnterActionTextBox(txtCodigoInt, btnPesquisar);
            // Enter in any filter box triggers the search button.
            Utilitarios.AddEnterActionTextBox(txtNomeFantasia, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtRazaoSocial, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtCNPJ, btnPesquisar);

            if (IsPostBack)
            {
                // Rebinds from DadosPesquisa on every postback, so the grid has its rows when
                // button events read it.
                Bind();
            }
            else
            {
                // Controla o acesso do usuário à página
                Seguranca.ControlaAcesso(this.Page, (DataTable)SessionsRep.GetSession(this.Page, Sessoes.Menu));

                // Including depends only on permission, not on whether results exist.
                btnIncluir.Enabled = PermiteIncluir;

                // Trata se os dados da pesquisa seram guardados em Sessions ou ViewState (variável no ConsultaBase para controlar)
                if (this.DadosPesquisa == null || Utilitarios.GetAcao() == AcoesPagina.Nenhuma)
                {
                    // With no stored results or action Nenhuma, the grid starts from an empty
                    // table.
                    this.DadosPesquisa = new DsESCLOCAL.ESCLOCALDataTable();
                }
                else if (Utilitarios.GetAcao() == AcoesPagina.Consultar)
                {
                    // Filters must be restored first, because Consultar reads them from the text
                    // boxes and the radio list.
                    RecuperaFiltros();

                    // Executa a consulta raíz novamente, para atualizar os registros de acordo com os filtros recuperados
                    Consultar();
                }

                // Focus starts on the code filter box.
                ScriptManager.GetCurrent(this.Page).SetFocus(txtCodigoInt);
            }
        }

        /// <summary>
        /// Runs after the event handlers, so positioning sees the data left by any search or
        /// deletion.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Recupera o Id passado através da QueryString, caso tenha, posiciona a linha da GRID e coloca a linha cursor nela
            string IdRegistro = Request.QueryString["Id"];
            if (String.IsNullOrEmpty(IdRegistro))
            {
                // Reseta o paginador pois no processamento seguinte pode ter apagado linhas da tela
                grdConsulta.PageIndex = 0;
                // With no Id, the first row of the first page gets the focus.
                grdConsulta.FocusedRowIndex = 0;
            }
            else
            {
                // When coming back from another page, focuses the row whose key equals the
                // returned Id.
                GridViewDX.PosicionaLinha(grdConsulta, IdRegistro);
            }
        }

        #region Eventos de Controle
        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            Consultar();
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            // Filters are saved before leaving so Page_Load can restore them on return.
            GuardaFiltros();

            this.Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Incluir));
        }

        protected void btnAlterar_Click(object sender, EventArgs e)
        {
            // FocusedRowIndex is -1 when no row is focused.
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();

                // Sends the institution key as Id and its IDPESSOA as IdPessoa.
                this.Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Alterar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString(), "IdPessoa", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)["IDPESSOA"].ToString()));
            }
            else
            {
                Utilitarios.Alerta(txtCodigoInt, "Selecione na lista o registro que deseja alterar!");
            }
        }

        protected void btnExcluir_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                // Filters are not saved here because the page stays open.
                Excluir();
            }
            else
            {
                Utilitarios.Alerta(txtCodigoInt, "Selecione na lista o registro que deseja excluir!");
            }
        }

        protected void btnVisualizar_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();

                this.Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Visualizar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString(), "IdPessoa", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)["IDPESSOA"].ToString()));
            }
            else
            {
                Utilitarios.Alerta(txtCodigoInt, "Selecione na lista o registro que deseja visualizar!");
            }
        }

        protected void btnRelUsuario_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                // Desc carries NOMEPESSOA. The relation page shows it in its title and writes it
                // into new rows.
                this.Response.Redirect(Utilitarios.Redirecionar(PaginaRelacionarUsuario, AcoesPagina.Consultar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString(), "Desc", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)["NOMEPESSOA"].ToString()));
            }
            else
            {
                Utilitarios.Alerta(txtCodigoInt, "Selecione na lista o registro que deseja relacionar usuários!");
            }
        }


        #endregion

        #region Auxiliares
        /// <summary>
        /// Efetua consulta na tabela
        /// </summary>
        private void Consultar()
        {
            try
            {
                ESCLOCAL escLocal = new ESCLOCAL();

                // Instancia a consulta com os valores informados pelo usuário para efetuar o filtro
                this.DadosPesquisa = escLocal.GetEscLocal(null, null, txtRazaoSocial.Text.Trim(), txtNomeFantasia.Text.Trim(), txtCNPJ.Text, null, txtCodigoInt.Text.Trim(), ((rbSit.SelectedValue == "2") ? null : rbSit.SelectedValue), "P.NOMEPESSOA");
                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigoInt, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Atualiza a consulta na tela.
        /// </summary>
        private void Bind()
        {
            try
            {
                grdConsulta.KeyFieldName = KeyField;
                grdConsulta.DataSource = this.DadosPesquisa;
                grdConsulta.DataBind();

                // Row actions need both the matching permission and at least one result.
                btnAlterar.Enabled = PermiteAlterar && (DadosPesquisa != null && DadosPesquisa.Rows.Count > 0);
                btnExcluir.Enabled = PermiteExcluir && (DadosPesquisa != null && DadosPesquisa.Rows.Count > 0);
                btnVisualizar.Enabled = PermiteVisualizar && (DadosPesquisa != null && DadosPesquisa.Rows.Count > 0);
                // This button uses a specific-action permission instead of the standard ones.
                btnRelUsuario.Enabled = Seguranca.HabilitaBotaoAcaoEspecifica(BotoesAcaoEspecifica, "btnRelUsuario") && (DadosPesquisa != null && DadosPesquisa.Rows.Count > 0);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigoInt, Utilitarios.MensagemErro(ex));
            }
        }

        private void Excluir()
        {
            try
            {
                // The cast holds because the grid is bound to the typed ESCLOCALDataTable.
                ESCLOCALRow dados = (ESCLOCALRow)grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex);

                ESCLOCAL escLocal = new ESCLOCAL();
                // The database delete, with audit data, runs first. If it throws, the row stays in
                // the grid.
                escLocal.Excluir(dados,
                                this.IdEmpresaLogada.ToString(),
                                this.IdUsuarioLogado.ToString(),
                                this.SiglaModulo,
                                this.Page.Request.UserHostName,
                                this.Page.Request.Url.ToString());

                dados.Delete();
                // AcceptChanges right after Delete removes the row from DadosPesquisa instead of
                // leaving it marked Deleted.
                dados.AcceptChanges();

                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigoInt, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Guarda os filtros de pesquisa que o usuário selecionou para depois recuperar, caso o usuário volte a essa página 
        /// </summary>
        private void GuardaFiltros()
        {
            try
            {
                // The order is code, corporate name, trade name, CNPJ, situation. RecuperaFiltros
                // reads back by these same indexes.
                this.FiltrosPesquisa = new string[] { txtCodigoInt.Text,
                                            txtRazaoSocial.Text,
                                            txtNomeFantasia.Text,
                                            txtCNPJ.Text,
                                            rbSit.SelectedValue
                };
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigoInt, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Recupera os filtros de pesquisa que o usuário selecionou caso tenha saído dessa página e retornado depois
        /// </summary>
        private void RecuperaFiltros()
        {
            try
            {
                // The indexes must match the order written in GuardaFiltros.
                txtCodigoInt.Text = this.FiltrosPesquisa[0];
                txtRazaoSocial.Text = this.FiltrosPesquisa[1];
                txtNomeFantasia.Text = this.FiltrosPesquisa[2];
                txtCNPJ.Text = this.FiltrosPesquisa[3];
                rbSit.SelectedValue = this.FiltrosPesquisa[4];
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigoInt, Utilitarios.MensagemErro(ex));
            }
        }
        #endregion
    }
}
