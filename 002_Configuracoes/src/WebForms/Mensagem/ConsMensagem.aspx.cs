/*
 * Lists messages that match the search filters in a grid and sends the focused row to the edit,
 * view, recipient or attachment pages. Search results are cached in DadosPesquisa, so a postback
 * rebinds the grid without querying again. Before each redirect the filters are saved in
 * FiltrosPesquisa. On a first load with the Consultar action and a cached message table, the
 * filters are restored and the search runs again. Buttons are enabled by permission flags and by
 * whether the result has rows.
 */
using System;
using System.Data;
using System.Web.UI;
using Configuracoes.Classes;
using Configuracoes.Classes.Mensagem;
using static Configuracoes.Classes.Mensagem.DsMENSAGEM;
using Configuracoes.Classes.Mensagem.DsMENSAGEMTableAdapters;
using static ControleAcesso.Classes.DominioCA;
using ControleAcesso.Classes.DsTabelas;
using ControleAcesso.Classes.Modulo;
using Configuracoes.Library.MasterPages;
using DevExpress.Web;
using Lib;
using Utils.Classes;
using System.Web.UI.WebControls;
using Utils.Controls;
using AjaxControlToolkit;
using System.Data.OracleClient;

namespace Configuracoes.WebForms.Mensagem
{
    public class ConsMensagem : ConsultaBase
    {
        /// <summary>
        /// Cadastro page used to include, edit and view a message. The page action and, except for
        /// include, the Id of the focused row are added by Utilitarios.Redirecionar.
        /// </summary>
        public const string PaginaCadastro = "/WebForms/Mensagem/CadMensagem.aspx";

        /// <summary>
        /// This page and PaginaAnexo open inside the popUp modal instead of by redirect, so the
        /// list stays loaded underneath.
        /// </summary>
        public const string PaginaDestinatario = "/WebForms/Mensagem/CadMensagemDestinatario.aspx";

        public const string PaginaAnexo = "/WebForms/MensagemAnexo/CadMensagemAnexo.aspx";

        /// <summary>
        /// Grid key column, and also the column whose value is sent as Id to the cadastro,
        /// recipient and attachment pages.
        /// </summary>
        public const string KeyField = "IDMENSAGEM";

        #region Componentes
        protected Label lblCodigo;
        protected TextBox txtCodigo;
        protected Label lblTitulo;
        protected TextBoxUtils txtTitulo;
        protected Label lblDataExibcaoIni;
        protected TextBoxUtils txtDataExibicaoIni;
        protected CalendarExtender CalendarExtender1;
        protected Label lblDataExibicaoFin;
        protected TextBoxUtils txtDataExibicaoFin;
        protected CalendarExtender CalendarExtender2;
        protected Label lblModulo;
        protected DropDownList ddlModulo;
        protected Label lblExibirPopup;
        protected RadioButtonList rbExibirPopUp;
        protected Label lblRecorrente;
        protected RadioButtonList rbRecorrente;
        protected Label lblSituacao;
        protected RadioButtonList rbSituacao;
        protected ASPxButton btnPesquisar;
        protected ASPxGridView grdConsulta;
        protected ASPxPopupControl popUp;
        protected System.Web.UI.WebControls.Button btnGeraPostBack;
        protected ASPxButton btnIncluir;
        protected ASPxButton btnAlterar;
        protected ASPxButton btnExcluir;
        protected ASPxButton btnVisualizar;
        protected ASPxButton btnDestinatario;
        protected ASPxButton btnAnexo;

        #endregion
        #region Eventos

        #region Load

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Consulta)Master).Titulo = "Consultar Mensagens";
            // These run on every request, postbacks included, so Enter in any of the four filter
            // boxes fires the search button.
            Utilitarios.AddEnterActionTextBox(txtCodigo, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtTitulo, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtDataExibicaoIni, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtDataExibicaoFin, btnPesquisar);

            if (!IsPostBack)
            {
                /* Carregando módulo e o combo, para consulta. */
                CarregarModulo();

                Seguranca.ControlaAcesso(Page, (DataTable)SessionsRep.GetSession(Page, Sessoes.Menu));
                btnIncluir.Enabled = PermiteIncluir;

                // When DadosPesquisa is empty or holds a table of another type, an empty message
                // table replaces it, so Bind and the MENSAGEMRow cast in Excluir get the expected
                // type.
                if (DadosPesquisa == null || !(DadosPesquisa is MENSAGEMDataTable))
                {
                    DadosPesquisa = new MENSAGEMDataTable();
                }
                else if (Utilitarios.GetAcao() == AcoesPagina.Consultar)
                {
                    // CarregarModulo has already filled ddlModulo by this point, so
                    // RecuperaFiltros can select the saved module. The query is then run again
                    // with the earlier criteria.
                    RecuperaFiltros();
                    Consultar();
                }

                ScriptManager.GetCurrent(this.Page).SetFocus(txtCodigo);
            }
            else
            {
                // On postback the grid is rebound from the cached DadosPesquisa without going to
                // the database, so paging and focus act on the same rows.
                Bind();
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // With no Id in the query string, the grid goes back to its first page and row on
            // every render. With an Id, GridViewDX.PosicionaLinha is asked to place the grid on
            // it.
            string id = Request.QueryString["Id"];
            if (string.IsNullOrEmpty(id))
            {
                grdConsulta.PageIndex = 0;
                grdConsulta.FocusedRowIndex = 0;
            }
            else
            {
                GridViewDX.PosicionaLinha(grdConsulta, id);
            }
        }

        #endregion

        #region Click

        /// <summary>
        /// Pesquisar - Chama método de Consulta
        /// </summary>
        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            Consultar();
        }

        /// <summary>
        /// Incluir uma mensagem - redireciona para a página CadMensagem.aspx
        /// </summary>
        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            GuardaFiltros();
            Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Incluir));
        }

        protected void btnAlterar_Click(object sender, EventArgs e)
        {
            // FocusedRowIndex is -1 when no row has focus. Every row-based button checks this
            // before it reads the row.
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                // Example: a focused row with IDMENSAGEM 15 redirects to CadMensagem.aspx with
                // action Alterar and Id 15. Filters are saved first so the list can be rebuilt
                // later.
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

        protected void btnDestinatario_Click(object sender, EventArgs e)
        {
            /* Verifica se  foi selecionado o grid */
            if (grdConsulta.FocusedRowIndex != -1)
            {
                // Include mode needs both include and alter rights. Without them, view mode needs
                // view rights, and a user with neither gets no popup and no alert.
                if (PermiteIncluir && PermiteAlterar)
                {
                    PopUpModalDX.CriarPopupModal(popUp, 650, 800, true, true, PopupVerticalAlign.WindowCenter, "Destinatários", Utilitarios.Redirecionar(PaginaDestinatario, AcoesPagina.Incluir, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
                }
                else if (PermiteVisualizar)
                {
                    PopUpModalDX.CriarPopupModal(popUp, 650, 800, true, true, PopupVerticalAlign.WindowCenter, "Destinatários", Utilitarios.Redirecionar(PaginaDestinatario, AcoesPagina.Visualizar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
                }
            }
            else
            {
                Utilitarios.Alerta(txtCodigo, "Selecione na lista o registro que deseja visualizar!");
            }
        }

        protected void btnAnexo_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                if (PermiteIncluir && PermiteAlterar)
                {
                    // Same permission choice as for recipients, but the popup is called with 500
                    // instead of 650 as its first size argument.
                    PopUpModalDX.CriarPopupModal(popUp, 500, 800, true, true, PopupVerticalAlign.WindowCenter, "Anexos", Utilitarios.Redirecionar(PaginaAnexo, AcoesPagina.Incluir, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
                }
                else if (PermiteVisualizar)
                {
                    PopUpModalDX.CriarPopupModal(popUp, 500, 800, true, true, PopupVerticalAlign.WindowCenter, "Anexos", Utilitarios.Redirecionar(PaginaAnexo, AcoesPagina.Visualizar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
                }
            }
            else
            {
                Utilitarios.Alerta(txtCodigo, "Selecione na lista o registro que deseja visualizar!");
            }
        }

        #endregion

        #endregion

        #region Métodos

        /// <summary>
        /// Método utilizado para carregar o combo com os módulos.
        /// </summary>
        private void CarregarModulo()
        {
            int situacao = 1;

            try
            {
                MODULO objMODULO = new MODULO();
                // Only the situacao filter of 1 is set; the other three are null. Items are
                // appended to those already in the list, so a second call would list each module
                // twice.
                ddlModulo.Items.AddRange(objMODULO.GetListaModulo(null, null, null, situacao));
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Método utilizado para Consultar mensagem(s), conforme os parametros da tela de consulta.
        /// </summary>
        private void Consultar()
        {
            try
            {
                Configuracoes.Classes.Mensagem.MENSAGEM objMENSAGEM = new Configuracoes.Classes.Mensagem.MENSAGEM();
                // The eight filter values go in the same order GuardaFiltros stores them. The
                // result replaces DadosPesquisa, which later postbacks rebind from.
                DadosPesquisa = (DataTable)objMENSAGEM.GetMensagem(txtCodigo.Text, txtTitulo.Text, txtDataExibicaoIni.Text, txtDataExibicaoFin.Text
                                                                        , rbExibirPopUp.SelectedValue, ddlModulo.SelectedValue, rbRecorrente.SelectedValue
                                                                        , rbSituacao.SelectedValue);
                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Método para bindar o grid de Mensagem.
        /// </summary>
        private void Bind()
        {
            try
            {
                grdConsulta.KeyFieldName = KeyField;
                grdConsulta.DataSource = DadosPesquisa;
                grdConsulta.DataBind();

                // Alter, delete and view also need the matching permission. The recipient and
                // attachment buttons need only rows, because their click handlers choose the mode
                // by permission.
                btnAlterar.Enabled = PermiteAlterar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnExcluir.Enabled = PermiteExcluir && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnVisualizar.Enabled = PermiteVisualizar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnDestinatario.Enabled = DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnAnexo.Enabled = DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
            }
            catch (Exception exc)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(exc));
            }
        }

        /// <summary>
        /// Método utilizado para Excluir uma mensagem.
        /// </summary>
        private void Excluir()
        {
            try
            {
                // The cast needs DadosPesquisa to hold the typed message table set by Page_Load or
                // Consultar.
                MENSAGEMRow linha = (MENSAGEMRow)grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex);

                MENSAGEM objMENSAGEM = new MENSAGEM();
                // Besides the row, the data class gets the company, user, module, host name and
                // URL, with the two ids passed as strings.
                objMENSAGEM.Excluir(linha, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString());

                // Delete followed by AcceptChanges detaches the row from the cached table, so Bind
                // no longer shows it and no pending deletion stays in DadosPesquisa. If the call
                // above throws, these steps are skipped and the row stays listed.
                linha.Delete();
                linha.AcceptChanges();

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
                // The array indexes are what RecuperaFiltros reads back: 0 code, 1 title, 2 and 3
                // display dates, 4 popup, 5 module, 6 recurrent, 7 situation. Adding a filter
                // means updating both methods.
                FiltrosPesquisa = new string[] { txtCodigo.Text, txtTitulo.Text, txtDataExibicaoIni.Text, txtDataExibicaoFin.Text
                                                    , rbExibirPopUp.SelectedValue, ddlModulo.SelectedValue, rbRecorrente.SelectedValue
                                                    , rbSituacao.SelectedValue };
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
                txtCodigo.Text = FiltrosPesquisa[0];
                txtTitulo.Text = FiltrosPesquisa[1];
                txtDataExibicaoIni.Text = FiltrosPesquisa[2];
                txtDataExibicaoFin.Text = FiltrosPesquisa[3];
                // Setting SelectedValue to a value the list lacks throws. The catch turns this
                // into an alert, and the filters after it are left as they were.
                rbExibirPopUp.SelectedValue = FiltrosPesquisa[4];
                ddlModulo.SelectedValue = FiltrosPesquisa[5];
                rbRecorrente.SelectedValue = FiltrosPesquisa[6];
                rbSituacao.SelectedValue = FiltrosPesquisa[7];
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        #endregion
    }
}
