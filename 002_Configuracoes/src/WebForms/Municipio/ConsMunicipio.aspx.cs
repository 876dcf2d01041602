/*
 * Search page for municipalities. It filters by code, description, country, UF and status, and
 * shows the result, held in the inherited DadosPesquisa table, in a grid. The include, alter and
 * view buttons save the filter values to FiltrosPesquisa and redirect to CadMunicipio. Returning
 * with the Consultar action restores those filters and runs the search again. Every postback
 * rebinds the grid from DadosPesquisa before the event handlers run. OnPreRender then focuses the
 * row given by the Id query-string value, or the first row.
 */
namespace Configuracoes.WebForms.Municipio
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Utils.Controls;
	using Utils.Classes;
	using Library.MasterPages;
    using Configuracoes.Classes;
    using DevExpress.Web;

    public class ConsMunicipio : ConsultaBase
	{
		public const string PaginaCadastro = "/WebForms/Municipio/CadMunicipio.aspx";
        /// <summary>
        /// Key column of the grid, also used to read the Id of the focused row for the redirects.
        /// </summary>
        public const string KeyField = "IDMUNICIPIO";

        protected Label Label5;
        protected TextBox txtCodigo;
        protected Label Label2;
        protected TextBoxUtils txtUF;
        protected Label Label1;
        protected TextBox txtDesc;
        protected Label Label4;
        protected DropDownList ddlPais;
        protected AjaxControlToolkit.ListSearchExtender ListSearchExtender1;
        protected Label Label3;
        protected RadioButtonList rbSit;
        protected ASPxButton btnPesquisar;
        protected ASPxGridView grdConsulta;
        protected ASPxButton btnIncluir;
        protected ASPxButton btnAlterar;
        protected ASPxButton btnExcluir;
        protected ASPxButton btnVisualizar;

        protected void Page_Load(object sender, EventArgs e)
		{
            ((Consulta)Master).Titulo = "Consultar Municípios";
            // Pressing Enter in any of the three text boxes triggers the search button.
            Utilitarios.AddEnterActionTextBox(txtCodigo, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtUF, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtDesc, btnPesquisar);

            // Rebinding first gives the grid its rows before click handlers call FocusedRowIndex
            // or GetDataRow. The return skips the first-load setup.
            if (IsPostBack)
            {
                Bind();
                return;
            }

            Seguranca.ControlaAcesso(Page, (DataTable)SessionsRep.GetSession(Page, Sessoes.Menu));

            btnIncluir.Enabled = PermiteIncluir;            
            // Countries must be loaded before RecuperaFiltros sets ddlPais.SelectedValue.
            CarregaPaises();

            // No cached data, or a cancel, starts with an empty table so the grid binds with no
            // rows. Consultar restores the saved filters and searches again.
            if (DadosPesquisa == null || Utilitarios.GetAcao() == AcoesPagina.Cancelar)
            {
                DadosPesquisa = new Configuracoes.Classes.Municipio.DsMUNICIPIO.MUNICIPIODataTable();
            }
            else if (Utilitarios.GetAcao() == AcoesPagina.Consultar)
            {
                RecuperaFiltros();
                Consultar();
            }

            ScriptManager.GetCurrent(this.Page).SetFocus(txtDesc);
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
            // -1 means no row is focused.
            if (grdConsulta.FocusedRowIndex != -1)
            {
                GuardaFiltros();
                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Alterar,
                    "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
                Utilitarios.Alerta(txtDesc, "Selecione na lista o registro que deseja alterar!");
        }

        protected void btnExcluir_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                Excluir();
            }
            else
                Utilitarios.Alerta(txtDesc, "Selecione na lista o registro que deseja excluir!");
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
                Utilitarios.Alerta(txtDesc, "Selecione na lista o registro que deseja visualizar!");
        }

        private void Consultar()
        {
            try
            {
                // Status "2" is sent as null, meaning no status filter; "0" or "1" are passed
                // unchanged.
                string strSit = rbSit.SelectedValue != "2" ? rbSit.SelectedValue : null;
                
                var municipio = new Configuracoes.Classes.Municipio.MUNICIPIO();                
                DadosPesquisa = municipio.GetMunicipio(txtCodigo.Text, txtDesc.Text, ddlPais.SelectedValue,
                                                txtUF.Text, strSit, null);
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

                // Each button needs its permission flag and at least one row in the result.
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
        /// Deletes through the business class, then removes the row from the cached table. Delete
        /// followed by AcceptChanges drops it without leaving a pending deletion, so the rebind no
        /// longer shows it. If Excluir throws, the row stays.
        /// </summary>
        private void Excluir()
        {
            try
            {
                Configuracoes.Classes.Municipio.DsMUNICIPIO.MUNICIPIORow row =
                    (Configuracoes.Classes.Municipio.DsMUNICIPIO.MUNICIPIORow)grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex);

                var municipio = new Configuracoes.Classes.Municipio.MUNICIPIO();
                municipio.Excluir(row, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo,
                          Page.Request.UserHostName, Page.Request.Url.ToString());
                row.Delete();
                row.AcceptChanges();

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
                // Index order must match RecuperaFiltros: 0 code, 1 UF, 2 description, 3 country,
                // 4 status.
                FiltrosPesquisa = new string[] {
                    txtCodigo.Text,
                    txtUF.Text,
                    txtDesc.Text,
                    ddlPais.SelectedValue,
                    rbSit.SelectedValue
                };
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
                // A null or shorter FiltrosPesquisa throws here, and the error is shown as an
                // alert.
                txtCodigo.Text = FiltrosPesquisa[0];
                txtUF.Text = FiltrosPesquisa[1];
                txtDesc.Text = FiltrosPesquisa[2];
                ddlPais.SelectedValue = FiltrosPesquisa[3];
                rbSit.SelectedValue = FiltrosPesquisa[4];
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtDesc, Utilitarios.MensagemErro(ex));
            }
        }

        private void CarregaPaises()
        {
            try
            {
                Configuracoes.Classes.Pais.PAIS paises = new Configuracoes.Classes.Pais.PAIS();
                // Cleared first, so loading again does not duplicate entries.
                ddlPais.Items.Clear();
                ddlPais.Items.AddRange(paises.GetListaPaises(null, null, null));
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtDesc, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Runs after the click handlers. Without an Id the grid goes to page 0 and row 0. With an
        /// Id, PosicionaLinha positions the grid using that value.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            string Id = Request.QueryString["Id"];
            if (string.IsNullOrEmpty(Id))
            {
                grdConsulta.PageIndex = 0;
                grdConsulta.FocusedRowIndex = 0;
            }
            else
                Lib.GridViewDX.PosicionaLinha(grdConsulta, Id);
        }        
    }
}
