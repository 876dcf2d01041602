/*
 * Search page for system users, with navigation to the user form. On first load it applies access
 * control, enables Incluir by permission, and starts DadosPesquisa as an empty user table. When
 * returning from the form with the Voltar action, it restores the saved filters and runs the query
 * again. Postbacks rebind the grid from DadosPesquisa rather than querying the database. Before
 * going to CadUsuario, GuardaFiltros saves the filters so RecuperaFiltros can restore them.
 * OnPreRender moves grid focus to the Id passed back in the query string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Escolar.Classes;
using Escolar.Library.MasterPages;
using Utils.Classes;

namespace Escolar.WebForms.Usuario
{
    public partial class ConsUsuario : ConsultaBase
    {
        /// <summary>
        /// KeyField is both the grid's key column and the column whose value is sent as Id to the
        /// form.
        /// </summary>
        public const string PaginaCadastro = "/WebForms/Usuario/CadUsuario.aspx";
        public const string KeyField = "IDUSUARIO";

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Consulta)Master).Titulo = "Consultar Usuários do Sistema";    
                
            // Pressing Enter in either filter box triggers the search button.
            Utilitarios.AddEnterActionTextBox(txtDesc, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtLogin, btnPesquisar);

            if (IsPostBack)
            {
                // Every postback gives the grid its data again from DadosPesquisa, without a new
                // query.
                Bind();
            }
            else
            {
                Seguranca.ControlaAcesso(Page, (DataTable)SessionsRep.GetSession(Page, Sessoes.Menu));

                // BOTÕES
                btnIncluir.Enabled = PermiteIncluir;

                // DADOS
                if (DadosPesquisa == null || !(DadosPesquisa is ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable))
                {
                    // Null, or data of any other type held in DadosPesquisa, is replaced by an
                    // empty user table.
                    DadosPesquisa = new ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable();
                }
                else if (Utilitarios.GetAcao() == AcoesPagina.Voltar)
                {
                    // The filters must be restored first, because Consultar reads its criteria
                    // from these controls.
                    RecuperaFiltros();
                    Consultar();

                    // A Msg value in the query string is shown as an alert after the query runs
                    // again.
                    if (Request.QueryString["Msg"] != null)
                    {
                        Utilitarios.Alerta(txtDesc, Request.QueryString["Msg"]);
                    }
                }

                txtDesc.Focus();
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // With no Id, the grid goes back to the first page and first row. Row 0 is then
            // focused, so the Alterar and Visualizar checks for -1 pass whenever rows exist. With
            // an Id, PosicionaLinha receives it.
            string id = Request.QueryString["Id"];

            if (string.IsNullOrEmpty(id))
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
            Consultar();
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            GuardaFiltros();
            Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Incluir));
        }

        protected void btnAlterar_Click(object sender, EventArgs e)
        {
            // A FocusedRowIndex of -1 means no row is selected.
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Editar, "Id",
                    grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
            {
                Utilitarios.Alerta(txtDesc, "Selecione na lista o registro que deseja alterar!");
            }
        }

        protected void btnVisualizar_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Visualizar, "Id",
                    grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
            {
                Utilitarios.Alerta(txtDesc, "Selecione na lista o registro que deseja visualizar!");
            }
        }

        private void Consultar()
        {
            try
            {
                ControleAcesso.Classes.Usuario.USUARIO usuario = new ControleAcesso.Classes.Usuario.USUARIO();
                // A situation value of "2" is sent as null, meaning no situation filter; any other
                // selection is passed as it is. The place id comes from the session and the
                // company id from IdEmpresaLogada.
                DadosPesquisa =
                        usuario.GetUsuarioExterno(txtDesc.Text, txtLogin.Text, null,
                            SessionsRep.GetSession(Page, Sessoes.IdLocalEsc_Logado).ToString(),
                            IdEmpresaLogada.ToString(), rbSit.SelectedValue == "2" ? null : rbSit.SelectedValue);
                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtDesc, Utilitarios.MensagemErro(ex));
            }
        }

        private void Bind()
        {
            grdConsulta.KeyFieldName = KeyField;
            grdConsulta.DataSource = DadosPesquisa;
            grdConsulta.DataBind();

            // Habilita ou desabilita os botões
            btnAlterar.Enabled = PermiteAlterar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
            // Both buttons need their permission and at least one row. An empty result disables
            // them.
            btnVisualizar.Enabled = PermiteVisualizar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
        }

        private void GuardaFiltros()
        {
            // The slot order (0 description, 1 login, 2 situation) must match RecuperaFiltros.
            FiltrosPesquisa = new string[3];
            FiltrosPesquisa[0] = txtDesc.Text;
            FiltrosPesquisa[1] = txtLogin.Text;
            FiltrosPesquisa[2] = rbSit.SelectedValue;
        }

        private void RecuperaFiltros()
        {
            // Expects GuardaFiltros to have filled the array; it is called only on the Voltar
            // path.
            txtDesc.Text = FiltrosPesquisa[0];
            txtLogin.Text = FiltrosPesquisa[1];
            rbSit.SelectedValue = FiltrosPesquisa[2];
        }
    }
}
