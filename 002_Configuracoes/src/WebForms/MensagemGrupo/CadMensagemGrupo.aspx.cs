/*
 * Edits a group of message recipients: the group's code, description and status, plus a list of
 * recipients picked from a search grid. On first load, the page action chooses whether the form is
 * prepared for inclusion, alteration or viewing; alteration reads the header from DadosPesquisa by
 * the query-string Id and loads the recipients through the data class. The search results and the
 * chosen recipients are kept as ViewState tables, and both grids are rebound from them on every
 * postback. Adding copies the selected search rows into the recipient table, keyed by CHAVE.
 * Saving writes the header and the recipients in one Oracle transaction and then redirects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using Configuracoes.Classes.Mensagem;
using System.Data.OracleClient;
using System.Configuration;
using ControleAcesso.Classes;
using Configuracoes.Classes.MensagemGrupo;

namespace Configuracoes.WebForms.MensagemGrupo
{
    public partial class CadMensagemGrupo : Utils.Classes.CadastroBase
    {
        #region Constantes e Session

        /// <summary>
        /// Query page that the close button and save-and-close redirect to.
        /// </summary>
        public const string PaginaConsulta = "/WebForms/MensagemGrupo/ConsMensagemGrupo.aspx";

        #region Campos Session
        /// <summary>
        /// Group id kept in Session; it is set from the query-string Id when altering and replaced
        /// by the id Gravar returns on save.
        /// </summary>
        private string codigo
        {
            get
            {
                return Utils.Classes.Utilitarios.GetSession<string>(this.Page, "codigo", false);
            }
            set
            {
                Utils.Classes.Utilitarios.AddSession<string>(this.Page, "codigo", value);
            }
        }
        private string descricao
        {
            get
            {
                return Utils.Classes.Utilitarios.GetSession<string>(this.Page, "descricao", false);
            }
            set
            {
                Utils.Classes.Utilitarios.AddSession<string>(this.Page, "descricao", value);
            }
        }
        private int situacao
        {
            get
            {
                return Utils.Classes.Utilitarios.GetSession<int>(this.Page, "situacao", false);
            }
            set
            {
                Utils.Classes.Utilitarios.AddSession<int>(this.Page, "situacao", value);
            }
        }
        private string tipoUsuario
        {
            get
            {
                return Utils.Classes.Utilitarios.GetSession<string>(this.Page, "tipoUsuario", false);
            }
            set
            {
                Utils.Classes.Utilitarios.AddSession<string>(this.Page, "tipoUsuario", value);
            }
        }
        private string nomePesquisa
        {
            get
            {
                return Utils.Classes.Utilitarios.GetSession<string>(this.Page, "nomePesquisa", false);
            }
            set
            {
                Utils.Classes.Utilitarios.AddSession<string>(this.Page, "nomePesquisa", value);
            }
        }
        /// <summary>
        /// Latest search result, kept in ViewState so it survives postbacks of this page; it stays
        /// null until a search runs, except on inclusion, which creates an empty table.
        /// </summary>
        private DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable consultaDestinatario
        {
            get
            {
                return (DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable)(Utils.Classes.Utilitarios.GetViewState(ViewState, "consultaDestinatario", false, null));
            }
            set
            {
                Utils.Classes.Utilitarios.AddViewState(ViewState, "consultaDestinatario", value);
            }
        }
        /// <summary>
        /// Recipients currently assigned to the group, also in ViewState; rows added here carry
        /// IDGRUPO 0 and are saved with the group code that GravarDestinatario receives.
        /// </summary>
        private DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable destinatario
        {
            get
            {
                return (DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable)(Utils.Classes.Utilitarios.GetViewState(ViewState, "destinatario", false, null));
            }
            set
            {
                Utils.Classes.Utilitarios.AddViewState(ViewState, "destinatario", value);
            }
        }

        #endregion

        #endregion

        #region Eventos

        /// <summary>
        /// First load wires Enter in txtNome to the search button and prepares the form for the
        /// current action. Postbacks only rebind both grids from ViewState; Page_Load runs before
        /// click handlers, so the grids have their data when handlers read their selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                #region Busca Dados Em Sessão
                Utils.Classes.Utilitarios.AddEnterActionTextBox(txtNome, btnPesquisar);
                #endregion

                #region "Prepara para Inclusão/Alteração/Visualização"

                // Any other action prepares nothing, so neither ViewState table is created.
                switch (Utils.Classes.Utilitarios.GetAcao())
                {
                    case Utils.Classes.AcoesPagina.Incluir:
                        PreparaInclusao();
                        break;
                    case Utils.Classes.AcoesPagina.Alterar:
                        PreparaAlteracao();
                        break;
                    case Utils.Classes.AcoesPagina.Visualizar:
                        PreparaVisualizacao();
                        break;
                    default:
                        break;
                }
                #endregion

                // Opens on the first tab, the group data; the recipient tab is index 1.
                pcPainel.ActiveTabIndex = 0;

                ScriptManager.GetCurrent(Page).SetFocus(txtDescricao);
            }
            else
            {
                bindConsulta();
                bindDestinatario();
            }
        }

        /// <summary>
        /// Empty on purpose: the click only causes a postback, and Page_Load rebinds the grids.
        /// </summary>
        protected void btnGeraPostBack_Click(object sender, EventArgs e)
        {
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
            Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta, Utils.Classes.AcoesPagina.Consultar));
        }

        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            //Aqui a coluna diferente da consulta
            if (pcPainel.ActiveTabIndex == 0)
                ChamaPopupHistorico(DominioCA.DomFuncionalidadeModuloCF.DadosGeraisCad_Read, "Histórico");
            else
                ChamaPopupHistorico(DominioCA.DomFuncionalidadeModuloCF.UsuariosCad_Read, "Histórico");
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            // A recipient type must be chosen before searching; otherwise an alert is shown and
            // the recipient tab is brought forward with focus on the type list.
            if (ddlTipoDestinatário.SelectedValue != string.Empty)
            {
                Pesquisar();
            }
            else
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, "Seleciona o tipo do destinatário!");
                //seleciona aba
                pcPainel.ActiveTabIndex = 1;
                ScriptManager.GetCurrent(Page).SetFocus(ddlTipoDestinatário);
            }
        }
        protected void btnDesmarcar_Click(object sender, EventArgs e)
        {
            SelecionarTodos(false);
        }
        protected void btnMarcar_Click(object sender, EventArgs e)
        {
            SelecionarTodos(true);
        }
        protected void btnAdicionar_Click(object sender, EventArgs e)
        {
            AdicionarUsuario();
        }
        protected void btnRemover_Click(object sender, EventArgs e)
        {
            RemoverUsuario();
        }
        #endregion

        #region Voids

        /// <summary>
        /// Fills the header from the row in DadosPesquisa whose IDGRUPO matches the query-string
        /// Id. A missing Id or a missing row throws, and the catch turns that into an alert. The
        /// recipients are loaded fresh, and the search buttons start disabled until a search fills
        /// grdConsulta.
        /// </summary>
        private void PreparaAlteracao()
        {
            try
            {
                (this.Master as Library.MasterPages.Cadastro).Titulo = "Alterar Grupo de Destinatários";

                codigo = Request.QueryString["Id"].ToString();
                DsMENSAGEMGRUPO.MENSAGEMGRPRow msgGrupo = ((DsMENSAGEMGRUPO.MENSAGEMGRPDataTable)this.DadosPesquisa).FindByIDGRUPO(decimal.Parse(codigo));

                //Grupo
                this.txtCodigo.Text = msgGrupo.IDGRUPO.ToString();
                this.txtDescricao.Text = msgGrupo.DESCRICAO;
                this.rbSituacao.SelectedValue = msgGrupo.SITUACAO.ToString();

                //Destinatário
                MENSAGEMGRUPO grupo = new MENSAGEMGRUPO();
                // Loads the stored recipients of this group; the grid key CHAVE comes from these
                // rows.
                destinatario = grupo.GetDestinatarioFindByIDGrupo(codigo);
                bindDestinatario();

                //Desabilita campos da consulta
                btnMarcar.Enabled =false;
                btnDesmarcar.Enabled = false;                
                btnAdicionar.Enabled = false;
            }

            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Reuses the alteration preparation to fill the form, then replaces the title and disables
        /// every input, grid and save button. Only history and close stay enabled.
        /// </summary>
        private void PreparaVisualizacao()
        {
            try
            {
                PreparaAlteracao();
                
                (this.Master as Library.MasterPages.Cadastro).Titulo = "Visualizar Grupo de Destinatários";

                ////Desabilita Campos
                txtCodigo.Enabled = false;
                txtDescricao.Enabled = false;
                rbSituacao.Enabled = false;

                //destinatários
                ddlTipoDestinatário.Enabled = false;
                txtNome.Enabled = false;
                btnPesquisar.Enabled = false;
                grdConsulta.Enabled = false;
                btnMarcar.Enabled = false;
                btnDesmarcar.Enabled = false;
                btnAdicionar.Enabled = false;

                grdDestinatario.Enabled = false;
                btnRemover.Enabled = false;

                btnSalvarFechar.Enabled = false;
                btnSalvarNovo.Enabled = false;
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Starts a new group with status "1" and an empty table in both ViewState slots, so later
        /// binds and Salvar find a table rather than null. History is disabled because there is no
        /// query-string Id for the history popup to pass.
        /// </summary>
        private void PreparaInclusao()
        {
            try
            {
                (this.Master as Library.MasterPages.Cadastro).Titulo = "Incluir Grupo de Destinatários";

                ////Preechimento campos padrões                
                this.txtDescricao.Text = string.Empty;
                this.rbSituacao.SelectedValue = "1";


                //Complementares
                txtNome.Text = string.Empty;
                destinatario = new DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable();
                consultaDestinatario = new DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable();


                btnMarcar.Enabled = false;
                btnDesmarcar.Enabled = false;
                btnAdicionar.Enabled = false;
                btnRemover.Enabled = false;
                btnHistorico.Enabled = false;


            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// método bindDestinatario
        /// </summary>
        private void bindDestinatario()
        {
            try
            {
                grdDestinatario.KeyFieldName = "CHAVE";
                grdDestinatario.DataSource = destinatario;
                grdDestinatario.DataBind();

                btnRemover.Enabled = ((destinatario != null) && (destinatario.Rows.Count > 0) && (Utils.Classes.Utilitarios.GetAcao() != Utils.Classes.AcoesPagina.Visualizar));

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// método bindConsulta
        /// </summary>
        private void bindConsulta()
        {
            try
            {
                grdConsulta.KeyFieldName = "CHAVE";
                grdConsulta.DataSource = consultaDestinatario;
                grdConsulta.DataBind();

                btnAdicionar.Enabled = consultaDestinatario != null && consultaDestinatario.Rows.Count > 0;
                btnMarcar.Enabled = consultaDestinatario != null && consultaDestinatario.Rows.Count > 0;
                btnDesmarcar.Enabled = consultaDestinatario != null && consultaDestinatario.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// método Pesquisar
        /// </summary>
        private void Pesquisar()
        {
            try
            {
                MENSAGEMGRUPO grupo = new MENSAGEMGRUPO();
                consultaDestinatario = grupo.GetDestinatario(ddlTipoDestinatário.SelectedValue, txtNome.Text);
                bindConsulta();
            }

            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Selects or clears every row of grdConsulta, then rebinds it from ViewState.
        /// </summary>
        private void SelecionarTodos(bool selecionar)
        {
            try
            {
                if (selecionar)
                {
                    this.grdConsulta.Selection.SelectAll();
                }
                else
                {
                    this.grdConsulta.Selection.UnselectAll();
                }

                bindConsulta();
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// método AdicionarUsuario
        /// </summary>
        private void AdicionarUsuario()
        {
            try
            {
                foreach (object[] consulta in grdConsulta.GetSelectedFieldValues("IDGRUPODEST", "IDGRUPO", "TIPO", "IDUSUARIO", "IDDEPARTAMENTO", "IDLOCAL", "CHAVE", "TIPONOME", "NOME"))
                {
                    if (destinatario.FindByCHAVE(consulta[6].ToString()) == null)
                    {
                        DsMENSAGEMGRUPO.MENSAGEMGRPDESTRow drDestinatario = destinatario.NewMENSAGEMGRPDESTRow();

                        drDestinatario.IDGRUPODEST = 0;
                        drDestinatario.IDGRUPO = 0;
                        drDestinatario.TIPO = consulta[2].ToString();

                        // TIPO decides which id is kept: "D" takes IDDEPARTAMENTO from index 4,
                        // "E" takes IDLOCAL from index 5, and any other value takes IDUSUARIO from
                        // index 3; the other two ids are set to null. For example, TIPO "E" with
                        // IDLOCAL 7 stores 7 and nulls the department and user ids. An empty id in
                        // the chosen column makes the conversion throw, which is shown as an
                        // alert.
                        switch (consulta[2].ToString())
                        {
                            case "D":
                                drDestinatario.IDDEPARTAMENTO = Convert.ToInt32(consulta[4].ToString());
                                drDestinatario.SetIDLOCALNull();
                                drDestinatario.SetIDUSUARIONull();
                                break;
                            case "E":
                                drDestinatario.IDLOCAL = Convert.ToInt32(consulta[5].ToString());
                                drDestinatario.SetIDDEPARTAMENTONull();
                                drDestinatario.SetIDUSUARIONull();
                                break;
                            default:
                                drDestinatario.IDUSUARIO = Convert.ToInt32(consulta[3].ToString());
                                drDestinatario.SetIDDEPARTAMENTONull();
                                drDestinatario.SetIDLOCALNull();
                                break;
                        }

                        drDestinatario.CHAVE = consulta[6].ToString();
                        drDestinatario.TIPONOME = consulta[7].ToString();
                        drDestinatario.NOME = consulta[8].ToString();

                        destinatario.AddMENSAGEMGRPDESTRow(drDestinatario);
                    }
                }

                // Clears the search selection after copying, so the next Adicionar starts with
                // nothing selected.
                SelecionarTodos(false);

                bindConsulta();
                bindDestinatario();
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// método RemoverUsuario
        /// </summary>
        private void RemoverUsuario()
        {
            try
            {
                List<object> selecionadas = this.grdDestinatario.GetSelectedFieldValues("CHAVE");

                // An empty selection only shows a warning; nothing is rebound.
                if (selecionadas.Count > 0)
                {
                    foreach (String id in selecionadas)
                    {
                        if (destinatario.FindByCHAVE(id) != null)
                        {
                            destinatario.FindByCHAVE(id).Delete();
                        }
                    }

                    bindDestinatario();
                }
                else
                {
                    Utils.Classes.Utilitarios.Alerta(txtCodigo, "Selecione os usuários que deseja remover!");
                }
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Takes the page's required-field messages, adds the recipient rule, and saves only if no
        /// message remains. Gravar returns the group code that GravarDestinatario needs, so the two
        /// calls must stay in this order within the transaction. Any failure rolls both back and
        /// returns before any redirect.
        /// </summary>
        private void Salvar(bool fechar)
        {
            string retorno = Utils.Classes.Utilitarios.ValidaPreenchimento(this.Page);

            // Select() with no filter returns only current rows, so rows marked Deleted do not
            // meet the rule of at least one recipient.
            if (destinatario == null || destinatario.Select().Length <=0)
            {
                // Messages are joined with the two characters backslash and n, not a real newline.
                // For example, one missing field plus no recipients gives the field message, the
                // backslash-n separator, then the recipient message.
                retorno = (retorno == string.Empty) ? " - O Grupo deve ter pelo menos um destinatário adicionado!" : retorno + "\\n - O Grupo deve ter pelo menos um destinatário adicionado!";
            }

            if (retorno == string.Empty)
            {                
                using (OracleConnection con = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    OracleTransaction tran = null;
                    try
                    {
                        // Abrir Conexã
                        con.Open();
                        tran = con.BeginTransaction();

                        DsMENSAGEMGRUPO.MENSAGEMGRPRow drGRUPO = new DsMENSAGEMGRUPO.MENSAGEMGRPDataTable().NewMENSAGEMGRPRow();

                        // Alteration keeps the id shown in txtCodigo. Inclusion sends 0, and the
                        // id actually used comes back from Gravar into codigo.
                        if (Utils.Classes.Utilitarios.GetAcao() == Utils.Classes.AcoesPagina.Alterar)
                        {
                            drGRUPO.IDGRUPO = Convert.ToInt32(this.txtCodigo.Text);
                        }
                        else
                        {
                            drGRUPO.IDGRUPO = 0;
                        }

                        // The description is stored in upper case; SITUACAO is the radio list
                        // value, "1" by default on inclusion.
                        drGRUPO.DESCRICAO = this.txtDescricao.Text.ToUpper();
                        drGRUPO.SITUACAO = Convert.ToInt32(this.rbSituacao.SelectedValue);

                        //Mensagem
                        MENSAGEMGRUPO grupo = new MENSAGEMGRUPO();
                        this.codigo = grupo.Gravar(drGRUPO, Utils.Classes.Utilitarios.GetAcao(), con, tran, this.IdEmpresaLogada, this.IdUsuarioLogado, this.SiglaModulo, this.Page.Request.UserHostName, this.Page.Request.Url.ToString());

                        grupo.GravarDestinatario(this.codigo, destinatario, Utils.Classes.Utilitarios.GetAcao(), con, tran, this.IdEmpresaLogada, this.IdUsuarioLogado, this.SiglaModulo, this.Page.Request.UserHostName, this.Page.Request.Url.ToString());

                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (tran != null)
                            tran.Rollback();
                        Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
                        return;
                    }

                } //using

                // The redirects sit outside the try block, so the thread abort raised by
                // Response.Redirect is not reported as a save error. Save-and-close returns to the
                // query page, carrying the Id when one was given; save-and-new reloads this page
                // in inclusion mode.
                if (fechar)
                {
                    (this.Master as Library.MasterPages.Cadastro).Salvo = null;
                    if (Request.QueryString["Id"] != null)
                    {
                        Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta, Utils.Classes.AcoesPagina.Consultar, "Id", Request.QueryString["Id"]));
                    }
                    else
                    {
                        Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta, Utils.Classes.AcoesPagina.Consultar));
                    }
                }
                else
                {
                    (this.Master as Library.MasterPages.Cadastro).Salvo = true;
                    Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(this.Page.Request.Path, Utils.Classes.AcoesPagina.Incluir));
                }
            }
            else
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, retorno);
            }
        }

        /// <summary>
        /// Chama Popup de histórico
        /// </summary>
        private void ChamaPopupHistorico(DominioCA.DomFuncionalidadeModuloCF funcionalidade, string  tituloPopup)
        {
            try
            {
                System.Collections.Hashtable tabela = new System.Collections.Hashtable();

                tabela.Add("Sigla", this.SiglaModulo);
                tabela.Add("Func", funcionalidade.GetHashCode().ToString());
                tabela.Add("Id1", Request.QueryString["Id"]);
                tabela.Add("Titulo", tituloPopup);
                tabela.Add("GeraPostBackVolta", "n");
               
                Lib.PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Histórico",
                    Utils.Classes.Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", Utils.Classes.AcoesPagina.Consultar, tabela));

            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigo, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        #endregion
        
    }
}
