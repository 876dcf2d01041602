/*
 * Runs the country form in insertion, change or view mode, picked on first load from the page
 * action; any other action prepares nothing but focus. Change and view take the Id query value and
 * look the row up in DadosPesquisa, expected to hold the DsPAIS.PAISDataTable that ConsPais
 * filled, then Utilitarios copies it into the page. Saving upper-cases the description and hands
 * the Page to PAIS.Gravar. It then either returns to ConsPais with action Inicio and the Id, so
 * the search is rerun and the row refocused, or reloads this page for another insertion.
 */
using Configuracoes.Classes;
using Configuracoes.Classes.Pais;
using Configuracoes.Library.MasterPages;
using Lib;
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;

namespace Configuracoes.WebForms.Pais
{
    public partial class CadPais : CadastroBase
    {
        /// <summary>
        /// ConsPais restores its filters and reruns the search when opened with action Inicio.
        /// </summary>
        public const string PaginaConsulta = "/WebForms/Pais/ConsPais.aspx";
        private decimal codigo;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // There is no default case: an action other than these three leaves the title
                // unset and the buttons as declared.
                switch (Utilitarios.GetAcao())
                {
                    case AcoesPagina.Incluir:
                        PreparaInclusao();
                        break;
                    case AcoesPagina.Alterar:
                        PreparaAlteracao();
                        break;
                    case AcoesPagina.Visualizar:
                        PreparaVisualizacao();
                        break;
                }
                ScriptManager.GetCurrent(Page).SetFocus(txtDescricao);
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
            // ConsPais.OnPreRender uses this Id to move its grid back to the same row.
            if (Request.QueryString["Id"] != null)
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Inicio, "Id", Request.QueryString["Id"]));
            else
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Inicio, null));
        }

        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.Pais, "País");
        }

        private void PreparaAlteracao()
        {
            try
            {
                (Master as Cadastro).Titulo = "Alterar País";
                // A missing Id converts to 0 and a non-numeric one throws FormatException, caught
                // below and shown as an alert.
                codigo = Convert.ToDecimal(Request.QueryString["Id"]);
                // The row is taken from the cached search results, not reloaded; FindByIDPAIS
                // returns null when the key is not among them.
                DsPAIS.PAISRow rowPais = (DadosPesquisa as DsPAIS.PAISDataTable).FindByIDPAIS(codigo);
                Utils.Classes.Utilitarios.PreparaAlteracao(Page, rowPais);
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
                (Master as Cadastro).Titulo = "Visualizar País";
                codigo = Convert.ToDecimal(Request.QueryString["Id"]);
                DsPAIS.PAISRow rowPais = (DadosPesquisa as DsPAIS.PAISDataTable).FindByIDPAIS(codigo);
                Utils.Classes.Utilitarios.PreparaVisualizacao(Page, rowPais);
                // Viewing is read-only, so both save buttons are disabled.
                btnSalvarFechar.Enabled = false;
                btnSalvarNovo.Enabled = false;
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
                (Master as Cadastro).Titulo = "Incluir País";
                Utils.Classes.Utilitarios.PreparaInclusao(Page);
                // A new record has no Id for the history popup to query.
                btnHistorico.Enabled = false;
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        private void Salvar(bool fechar)
        {
            try
            {
                // Gravar takes the whole Page, so the upper-cased description must be written back
                // to the text box before the call.
                txtDescricao.Text = txtDescricao.Text.ToUpper();
                string msg = string.Empty;
                PAIS metodo = new PAIS();
                // A non-empty msg means Gravar refused the save; the alert is shown and the form
                // stays open.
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
            // Redirects sit outside the try because Response.Redirect ends the request with a
            // ThreadAbortException, which the catch would otherwise report as an error.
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
                // Salvo is true and the page reloads as Incluir so another country can be entered.
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(Page.Request.Path, AcoesPagina.Incluir, null));
            }
        }

        private void ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF funcionalidade, string tituloPopup)
        {
            try
            {
                Hashtable ParametrosPesquisa = new Hashtable();
                ParametrosPesquisa.Add("Sigla", SiglaModulo);
                // For an int-backed enum GetHashCode equals the member's numeric value, which is
                // sent as the feature code.
                ParametrosPesquisa.Add("Func", funcionalidade.GetHashCode().ToString());
                ParametrosPesquisa.Add("Id1", Request.QueryString["Id"]);
                ParametrosPesquisa.Add("Titulo", tituloPopup);
                ParametrosPesquisa.Add("GeraPostBackVolta", "n");
                // The audit page lives in the ControleAcesso module, hence RedirecionarOutroModulo
                // with the parameter table.
                PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Histórico", Utils.Classes.Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Inicio, ParametrosPesquisa));
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }
    }
}
