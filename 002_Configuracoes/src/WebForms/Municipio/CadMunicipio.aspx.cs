/*
 * Drives the municipality form in three modes chosen on first load from the page action: changing
 * or viewing a record looked up by the Id query value in DadosPesquisa, or a new entry for any
 * other action. The country and UF lists are filled first, then Utils.Classes.Utilitarios copies
 * the found row into the page or prepares it for insertion. Saving checks the country–UF rule,
 * upper-cases the name and hands the whole Page to MUNICIPIO.Gravar. After a save the user either
 * goes back to the search page, carrying Id back, or this page reloads for another insertion. The
 * history button opens the audit search of another module in a modal popup.
 */
using Configuracoes.Classes;
using Configuracoes.Classes.Municipio;
using Configuracoes.Classes.Pais;
using Configuracoes.Library.MasterPages;
using Lib;
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;

namespace Configuracoes.WebForms.Municipio
{
    public partial class CadMunicipio : CadastroBase
    {
        /// <summary>
        /// Search page that Fechar and save-and-close return to, with action Inicio.
        /// </summary>
        public const string PaginaConsulta = "/WebForms/Municipio/ConsMunicipio.aspx";
        /// <summary>
        /// Key parsed from the Id query value; it is set and read only inside the Prepara methods
        /// of the same request.
        /// </summary>
        private decimal codigo;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request; on postbacks the filled lists and fields are
            // left as they are and only the button handlers act.
            if (!IsPostBack)
            {
                // Any action other than Alterar or Visualizar, including none, falls through to a
                // new entry.
                if (Utilitarios.GetAcao() == AcoesPagina.Alterar)
                    PreparaAlteracao();
                else if (Utilitarios.GetAcao() == AcoesPagina.Visualizar)
                    PreparaVisualizacao();
                else
                    PreparaInclusao();
                ScriptManager.GetCurrent(Page).SetFocus(ddlPais);
            }
        }

        protected void btnSalvarNovo_Click(object sender, EventArgs e)
        {
            Salvar(false);
        }

        protected void btnSalvarFechar_Click(object sender, EventArgs e)
        {
            Salvar(true);
        }

        protected void btnFechar_Click(object sender, EventArgs e)
        {
            // Passing the Id back lets the search page return to the record that was opened; a new
            // entry has no Id and goes back plain.
            if (Request.QueryString["Id"] != null)
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Inicio, "Id", Request.QueryString["Id"]));
            else
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Inicio, null));
        }

        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.Municipio, "Municípios");
        }

        private void PreparaAlteracao()
        {
            try
            {
                (Master as Cadastro).Titulo = "Alterar Municípios/Províncias";
                // The lists are filled before the row is copied into the page, so values taken
                // from the row have items to select; here countries load with a null situation,
                // unlike the "1" used for insertion.
                CarregaPais(null);
                CarregaUF();
                // A missing Id converts to 0 and a non-numeric one throws FormatException, which
                // the catch below shows as an alert.
                codigo = Convert.ToDecimal(Request.QueryString["Id"]);
                // The row comes from the search results kept by the base class, not from the
                // database; if DadosPesquisa holds another table type the as-cast gives null and
                // the call throws into the catch.
                DsMUNICIPIO.MUNICIPIORow rowMunicipio = (DadosPesquisa as DsMUNICIPIO.MUNICIPIODataTable).FindByIDMUNICIPIO(codigo);
                Utils.Classes.Utilitarios.PreparaAlteracao(Page, rowMunicipio);
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        private void PreparaInclusao()
        {
            try
            {
                (Master as Cadastro).Titulo = "Incluir Municípios/Províncias";
                CarregaUF();
                // Insertion passes "1" as the situation filter, unlike the null used when changing
                // or viewing.
                CarregaPais("1");
                Utils.Classes.Utilitarios.PreparaInclusao(Page);
                // A record not yet saved has no Id, so there is no history to show.
                btnHistorico.Enabled = false;
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        private void PreparaVisualizacao()
        {
            try
            {
                (Master as Cadastro).Titulo = "Visualizar Municípios/Províncias";
                CarregaPais(null);
                CarregaUF();
                codigo = Convert.ToDecimal(Request.QueryString["Id"]);
                DsMUNICIPIO.MUNICIPIORow rowMunicipio = (DadosPesquisa as DsMUNICIPIO.MUNICIPIODataTable).FindByIDMUNICIPIO(codigo);
                Utils.Classes.Utilitarios.PreparaVisualizacao(Page, rowMunicipio);
                // Viewing is read-only: both save buttons are turned off, leaving Fechar and
                // Histórico.
                btnSalvarFechar.Enabled = false;
                btnSalvarNovo.Enabled = false;
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        private void Salvar(bool fechar)
        {
            // Country is matched by its displayed text, upper-cased, not by its value. For
            // example, with Argentina and UF SP selected, UF is cleared before saving; with Brasil
            // and no UF the save stops with the alert below.
            if (ddlPais.SelectedItem.Text.ToUpper() != "BRASIL" && ddlUF.SelectedValue != "")
                ddlUF.SelectedValue = "";
            if (ddlPais.SelectedItem.Text.ToUpper() == "BRASIL" && ddlUF.SelectedValue == "")
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, "Para os Municipios do Brasil, o campo UF é obrigatório!");
                return;
            }

            try
            {
                // Gravar receives the Page rather than values, so the name is upper-cased in the
                // text box itself before the call.
                txtNome.Text = txtNome.Text.ToUpper();
                string msg = string.Empty;
                MUNICIPIO metodo = new MUNICIPIO();
                // Gravar reports a refused save through msg rather than an exception; a non-empty
                // msg keeps the user on the form.
                metodo.Gravar(Page, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo, Utils.Classes.Utilitarios.GetAcao(), ref msg);
                if (msg != string.Empty)
                {
                    Utils.Classes.Utilitarios.Alerta(txtCodigo, msg);
                    return;
                }
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
                return;
            }
            // Redirects sit outside the try: Response.Redirect ends the response with a
            // ThreadAbortException, which the catch-all would otherwise report as an error.
            if (fechar)
            {
                (Master as Cadastro).Salvo = null;
                if (Request.QueryString["Id"] != null)
                    Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Inicio, "Id", Request.QueryString["Id"]));
                else
                    Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Inicio, null));
            }
            else
            {
                (Master as Cadastro).Salvo = true;
                // Salvo is set to true and the page reloads itself as Incluir, running the
                // insertion setup again for the next record.
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(Page.Request.Path, AcoesPagina.Incluir, null));
            }
        }

        private void CarregaPais(string situacao)
        {
            try
            {
                PAIS metodo = new PAIS();
                ddlPais.Items.Clear();
                // Clearing first keeps a second call from duplicating items.
                ddlPais.Items.AddRange(metodo.GetListaPaises(null, null, situacao));
            }
            catch (Exception ex)
            {
                // Only the message is passed on; the calling Prepara method catches it and shows
                // the alert.
                throw new Exception(ex.Message);
            }
        }

        private void CarregaUF()
        {
            try
            {
                ddlUF.Items.Clear();
                ddlUF.Items.AddRange(Dominio.GetDominio(Dominio.Dominios.DomUF));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private void ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF funcionalidade, string tituloPopup)
        {
            try
            {
                Hashtable ParametrosPesquisa = new Hashtable();
                ParametrosPesquisa.Add("Sigla", SiglaModulo);
                // For an int-backed enum GetHashCode returns the member's numeric value, so Func
                // carries the feature's code as text.
                ParametrosPesquisa.Add("Func", funcionalidade.GetHashCode().ToString());
                // Id1 is the record's Id from the query string; the button is disabled on
                // insertion, when there is none.
                ParametrosPesquisa.Add("Id1", Request.QueryString["Id"]);
                ParametrosPesquisa.Add("Titulo", tituloPopup);
                ParametrosPesquisa.Add("GeraPostBackVolta", "n");
                // The audit search belongs to the ControleAcesso module, so its URL is built with
                // RedirecionarOutroModulo from the parameter table.
                PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Histórico", Utils.Classes.Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Inicio, ParametrosPesquisa));
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }
    }
}
