/*
 * Lets the user add, change or view one education modality record. On the first request, Page_Load
 * reads the page action from Utilitarios.GetAcao and prepares the form for that mode. Change and
 * view modes take the record id from the "Id" query value and look up the row in DadosPesquisa,
 * which must hold an ESCMODALIDADEDataTable. Saving hands the whole Page to ESCMODALIDADE.Gravar.
 * It then either returns to the query page, passing the saved id so that page can reposition its
 * grid, or reloads this page in insert mode.
 */
using System;
using System.Collections;
using Configuracoes.Classes;
using Configuracoes.Classes.EscModalidade;
using Configuracoes.Classes.EscNivel;
using ControleAcesso.Classes;
using Lib;
using Utils.Classes;
using Utils.Controls;

namespace Configuracoes.WebForms.EscModalidade
{
    public class CadEscModalidade : CadastroBase
    {
        public const string PaginaConsulta = "/WebForms/EscModalidade/ConsEscModalidade.aspx";
        /// <summary>
        /// Record id: read from the query string in change and view modes, then replaced by
        /// Gravar's return value, which Salvar checks for &gt; 0 before passing it back as "Id".
        /// </summary>
        private decimal codigo;

        #region Classes

        #endregion Classes

        #region Controles

        protected global::System.Web.UI.WebControls.Label Label6;
        protected TextBoxUtils txtCodigo;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected TextBoxUtils txtDescricao;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected DropDownListUtils ddlNivelEnsino;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender2;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected RadioButtonListUtils rbSituacao;
        protected global::DevExpress.Web.ASPxPopupControl popUp;
        protected global::DevExpress.Web.ASPxButton btnSalvarNovo;
        protected global::DevExpress.Web.ASPxButton btnSalvarFechar;
        protected global::DevExpress.Web.ASPxButton btnHistorico;
        protected global::DevExpress.Web.ASPxButton btnFechar;

        #endregion Controles

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            // Preparation runs only on the first request; on postbacks, view state carries the
            // form values so the user's edits are not overwritten.
            if (!IsPostBack)
            {
                // Any action other than the three below prepares nothing, and only the focus is
                // set.
                switch (Utilitarios.GetAcao())
                {
                    case AcoesPagina.Inserir:
                        PreparaInclusao();
                        break;
                    case AcoesPagina.Alterar:
                        PreparaAlteracao();
                        break;
                    case AcoesPagina.Visualizar:
                        PreparaVisualizacao();
                        break;
                }
                System.Web.UI.ScriptManager.GetCurrent(this.Page).SetFocus(this.txtDescricao);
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
            // Returning the Id lets the query page's OnPreRender focus the row that was being
            // edited.
            if (Request.QueryString["Id"] != null)
            {
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Pesquisar, "Id", Request.QueryString["Id"]));
            }
            else
            {
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Pesquisar, null));
            }
        }

        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            this.ChamaPopupHistorico(DominioCA.DomFuncionalidadeModuloCF.Auditoria, "Modalidades de Ensino");
        }

        #endregion Eventos

        #region Métodos

        private void PreparaAlteracao()
        {
            try
            {
                ((Configuracoes.Library.MasterPages.Cadastro)this.Master).Titulo = "Alterar Modalidades de Ensino";
                // Convert.ToDecimal turns a missing Id into 0, and a non-numeric one throws a
                // FormatException that the catch turns into an alert.
                this.codigo = Convert.ToDecimal(Request.QueryString["Id"]);
                // Loads levels with no situação filter, unlike inclusion, which passes "1". The
                // items must exist before the form is filled from the row.
                this.CarregaNiveis(null);
                // The typed Find returns null when the id is not in DadosPesquisa.
                DsESCMODALIDADE.ESCMODALIDADERow linha = ((DsESCMODALIDADE.ESCMODALIDADEDataTable)this.DadosPesquisa).FindByIDMODALIDADE(this.codigo);
                Utilitarios.PreparaAlteracao(this.Page, linha);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        private void PreparaVisualizacao()
        {
            try
            {
                ((Configuracoes.Library.MasterPages.Cadastro)this.Master).Titulo = "Visualizar Modalidades de Ensino";
                this.codigo = Convert.ToDecimal(Request.QueryString["Id"]);
                this.CarregaNiveis(null);
                DsESCMODALIDADE.ESCMODALIDADERow linha = ((DsESCMODALIDADE.ESCMODALIDADEDataTable)this.DadosPesquisa).FindByIDMODALIDADE(this.codigo);
                Utilitarios.PreparaVisualizacao(this.Page, linha);
                // View mode shows the data but blocks both save paths.
                this.btnSalvarFechar.Enabled = false;
                this.btnSalvarNovo.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        private void PreparaInclusao()
        {
            try
            {
                ((Configuracoes.Library.MasterPages.Cadastro)this.Master).Titulo = "Incluir Modalidades de Ensino";
                this.CarregaNiveis("1");
                Utilitarios.PreparaInclusao(this.Page);
                // A new record has no Id yet, so there is no history to show.
                this.btnHistorico.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        private void Salvar(bool fechar)
        {
            try
            {
                // Gravar receives the Page, so the upper-cased text has to be in the control
                // before the call.
                this.txtDescricao.Text = this.txtDescricao.Text.ToUpper();
                string msgRetorno = string.Empty;
                ESCMODALIDADE escModalidade = new ESCMODALIDADE();
                // Returns the record id; a non-empty msgRetorno carries a message to show instead
                // of continuing.
                this.codigo = escModalidade.Gravar(this.Page, this.IdEmpresaLogada.ToString(), this.IdUsuarioLogado.ToString(),
                    this.SiglaModulo, Utilitarios.GetAcao(), ref msgRetorno);
                if (msgRetorno != string.Empty)
                {
                    // Stops without redirecting, so the user keeps the entered data and can
                    // correct it.
                    Utilitarios.Alerta(this.txtCodigo, msgRetorno);
                    return;
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtCodigo, Utilitarios.MensagemErro(ex));
                // The redirects sit outside the try because Response.Redirect(url) ends the
                // response with a ThreadAbortException, which this catch would otherwise report as
                // an error.
                return;
            }

            if (fechar)
            {
                ((Configuracoes.Library.MasterPages.Cadastro)this.Master).Salvo = null;
                if (this.codigo > 0)
                {
                    // For example, if Gravar returns 15, the query page opens with Id=15 and
                    // focuses that row.
                    Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Pesquisar, "Id", this.codigo.ToString()));
                }
                else
                {
                    Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Pesquisar, null));
                }
                return;
            }
            ((Configuracoes.Library.MasterPages.Cadastro)this.Master).Salvo = true;
            // Save-and-new: reloads this same path in insert mode with an empty form, after
            // marking Salvo as true on the master page.
            Response.Redirect(Utilitarios.Redirecionar(this.Page.Request.Path, AcoesPagina.Inserir, null));
        }

        private void ChamaPopupHistorico(DominioCA.DomFuncionalidadeModuloCF funcionalidade, string tituloPopup)
        {
            try
            {
                Hashtable hsParam = new Hashtable();
                // Keys read by the auditoria query page; Id1 is this record's query-string Id.
                hsParam.Add("Sigla", this.SiglaModulo);
                hsParam.Add("Func", ((int)funcionalidade).ToString());
                hsParam.Add("Id1", Request.QueryString["Id"]);
                hsParam.Add("Titulo", tituloPopup);
                hsParam.Add("GeraPostBackVolta", "n");
                PopUpModalDX.CriarPopupModal(this.popUp, 450, 770, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter,
                    "Histórico", Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Pesquisar, hsParam));
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        private void CarregaNiveis(string situacao)
        {
            try
            {
                ESCNIVEL escNivel = new ESCNIVEL();
                this.ddlNivelEnsino.Items.Clear();
                this.ddlNivelEnsino.Items.AddRange(escNivel.GetListaEscNivel(null, null, situacao));
            }
            catch (Exception ex)
            {
                // Rethrows carrying only the message; the Prepara methods' catch blocks turn it
                // into an alert.
                throw new Exception(ex.Message);
            }
        }

        #endregion Métodos
    }
}
