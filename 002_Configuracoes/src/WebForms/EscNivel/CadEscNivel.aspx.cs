/*
 * Drives the create, edit and view form for one teaching-level record. On the first request
 * Page_Load reads the page action and calls one of the three Prepara methods, which set the master
 * page title and fill or clear the form through Utilitarios. The save buttons share Salvar, which
 * writes through ESCNIVEL.Gravar and then redirects either to the query page or back here for a
 * new record. The codigo field carries the key between those steps within a single request.
 */
using System;
using System.Collections;
using System.Web.UI;
using static ControleAcesso.Classes.DominioCA;
using Utils.Classes;
using Configuracoes.Classes.EscNivel;
using DevExpress.Web;

namespace Configuracoes.WebForms.EscNivel
{
    public partial class CadEscNivel : CadastroBase
    {
        #region Atributos

        public const string PaginaConsulta = "/WebForms/EscNivel/ConsEscNivel.aspx";
        /// <summary>
        /// Holds the record key for the current request only: it is set from the "Id" query value
        /// when editing or viewing, or from Gravar's return when saving. A new page instance starts
        /// at 0 on each postback.
        /// </summary>
        private decimal codigo;

        #endregion

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            // Form setup runs only on the first GET, so values typed by the user survive
            // postbacks. If the action matches none of the three cases, the form is left as
            // declared.
            if (!IsPostBack)
            {
                switch (Utils.Classes.Utilitarios.GetAcao())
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
            // Passing the Id back with the Consultar action makes ConsEscNivel restore its stored
            // filters, re-run the query and focus the row that was open here.
            if (Request.QueryString["Id"] != null)
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", Request.QueryString["Id"]));
            else
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, null));
        }

        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            ChamaPopupHistorico(DomFuncionalidadeModuloCF.CADNIVELENSINO, "Nivel de Ensino");
        }

        #endregion

        #region Métodos

        private void PreparaAlteracao()
        {
            try
            {
                ((Library.MasterPages.Cadastro)Master).Titulo = "Alterar Niveis de Ensino";
                // Convert.ToDecimal returns 0 for a missing "Id". Non-numeric text throws
                // FormatException, which the catch below shows as an alert.
                codigo = Convert.ToDecimal(Request.QueryString["Id"]);
                // Looks the row up in DadosPesquisa, cast to the generated level table, by its
                // IDNIVEL key.
                var dr = ((DsESCNIVEL.ESCNIVELDataTable) DadosPesquisa).FindByIDNIVEL(codigo);
                Utils.Classes.Utilitarios.PreparaAlteracao(Page, dr);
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
                ((Library.MasterPages.Cadastro)Master).Titulo = "Visualizar Niveis de Ensino";
                 codigo = Convert.ToDecimal(Request.QueryString["Id"]);
                var dr = ((DsESCNIVEL.ESCNIVELDataTable) DadosPesquisa).FindByIDNIVEL(codigo);
                Utils.Classes.Utilitarios.PreparaVisualizacao(Page, dr);
                // View mode disables both save buttons, so Salvar cannot be reached from this
                // screen.
                btnSalvarFechar.Enabled = false;
                btnSalvarNovo.Enabled = false;
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo,Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        private void PreparaInclusao()
        {
            try
            {
                ((Library.MasterPages.Cadastro)Master).Titulo = "Incluir Niveis de Ensino";
                Utils.Classes.Utilitarios.PreparaInclusao(Page);
                // A record being created has no Id yet, so the history popup, which filters audit
                // entries by Id, is disabled.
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
                // Upper-cases the description in the textbox before the Page is passed to Gravar.
                txtDescricao.Text = txtDescricao.Text.ToUpper();

                var vmsgRetorno = string.Empty;

                var obSalvar = new ESCNIVEL();

                //coleta o ID para redirecionamento
                codigo = obSalvar.Gravar(Page, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo, Utils.Classes.Utilitarios.GetAcao(), ref vmsgRetorno);

                // A non-empty message from Gravar means the save was refused. The alert is shown
                // and no redirect happens, so the user stays on the filled form.
                if (vmsgRetorno != string.Empty)
                {
                    Utils.Classes.Utilitarios.Alerta(txtCodigo, vmsgRetorno);
                    return;
                }
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
                return;
            }

            // The redirects sit outside the try, so the abort that Response.Redirect raises to end
            // the request is not caught and reported as an error.
            if (fechar)
            {
                ((Library.MasterPages.Cadastro)Master).Salvo = null;
                // With a positive key, for example 15, the query page receives Id=15 and its
                // OnPreRender focuses that row. Otherwise it opens without a focused Id.
                if (codigo > 0)
                {
                    Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", codigo.ToString()));
                }
                else
                {
                    Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, null));
                }
            }
            else
            {
                ((Library.MasterPages.Cadastro)Master).Salvo = true;
                // Save-and-new reloads this same path in Incluir mode, giving a blank form. Salvo
                // = true is set on the master first.
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(Request.Path, AcoesPagina.Incluir, null));
            }
        }

        
        private void ChamaPopupHistorico(DomFuncionalidadeModuloCF funcionalidade, string tituloPopup)
        {
            try
            {
                // Parameters for the audit query page: module sigla, the functionality as the
                // enum's hash code in text form, this record's Id, the popup title, and "n" under
                // GeraPostBackVolta.
                var vParametros = new Hashtable();
                vParametros.Add("Sigla", SiglaModulo);
                vParametros.Add("Func", funcionalidade.GetHashCode().ToString());
                vParametros.Add("Id1", Request.QueryString["Id"]);
                vParametros.Add("Titulo", tituloPopup);
                vParametros.Add("GeraPostBackVolta", "n");

                Lib.PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true, PopupVerticalAlign.WindowCenter, "Histórico", Utils.Classes.Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, vParametros));
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        #endregion
    }
}
