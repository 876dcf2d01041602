using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Configuracoes.Classes.Mensagem;
using static Configuracoes.Classes.Mensagem.DsMENSAGEM;
using static ControleAcesso.Classes.DominioCA;
using Configuracoes.Library.MasterPages;
using DevExpress.Web;
using Lib;
using Utils.Classes;
using System.Collections;
using System.Data.OracleClient;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace Configuracoes.WebForms.Mensagem
{
    /// <summary>
    /// Popup page that edits the recipients of one message. The message id lives in Session, both
    /// grids' tables live in ViewState, and Salvar writes everything in one Oracle transaction
    /// before closing the popup.
    /// </summary>
    public class CadMensagemDestinatario : CadastroBase
    {
        #region Componentes

        protected System.Web.UI.WebControls.Label lblTipo;
        protected Utils.Controls.DropDownListUtils ddlTipoDestinatario;
        protected System.Web.UI.WebControls.Label lblnome;
        protected System.Web.UI.WebControls.TextBox txtNome;
        protected ASPxButton btnPesquisar;
        protected ASPxButton btnMarcar;
        protected ASPxButton btnDesmarcar;
        protected ASPxGridView grdConsulta;
        protected ASPxButton btnAdicionar;
        protected ASPxGridView grdDestinatario;
        protected ASPxButton btnRemover;
        protected ASPxPopupControl popUp;
        protected ASPxButton btnSalvar;
        protected ASPxButton btnHistorico;
        protected ASPxButton btnFechar;

        #endregion

        #region Propriedades

        /// <summary>
        /// Propriedade responsável pelo guardar o parametro codigo da mensagem, 
        /// passado por parametro por QueryString, para ser utilizado quando a página
        /// for postada, para recuperar os vinculos da mensagem
        /// </summary>
        private String codigo
        {
            // Stored in Session under the key "codigo", not in ViewState. It is set only on the
            // first load, from QueryString "Id", and is read again on postbacks by Salvar. Any
            // page in the same session that writes this key replaces the value.
            get { return Utilitarios.GetSession<string>(Page, "codigo"); }
            set { Utilitarios.AddSession<string>(Page, "codigo", value); }
        }

        private MENSAGEMDESTDataTable consultaDestinatario
        {
            // Search results. They are kept in ViewState so each postback rebinds the same rows
            // without querying again. The value is null until PreparaInclusao or Pesquisar sets
            // it.
            get { return (MENSAGEMDESTDataTable)Utilitarios.GetViewState(ViewState, "consultaDestinatario"); }
            set { Utilitarios.AddViewState(ViewState, "consultaDestinatario", value); }
        }

        private MENSAGEMDESTDataTable destinatario
        {
            // Working copy of the message's recipients. Rows added or deleted here keep their
            // DataRowState across postbacks through ViewState, and GravarDestinatario receives the
            // table with those states.
            get { return (MENSAGEMDESTDataTable)Utilitarios.GetViewState(ViewState, "destinatario"); }
            set { Utilitarios.AddViewState(ViewState, "destinatario", value); }
        }

        #endregion

        #region Eventos

        #region Load

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Utilitarios.AddEnterActionTextBox(this.txtNome, btnPesquisar);

                // codigo must parse as a decimal in PreparaInclusao; otherwise the setup stops and
                // only the error alert is shown.
                codigo = this.Request.QueryString["Id"];

                // Any action other than Incluir or Visualizar closes the popup straight away.
                switch (Utilitarios.GetAcao())
                {
                    case AcoesPagina.Incluir:
                        PreparaInclusao();
                        break;
                    case AcoesPagina.Visualizar:
                        PreparaVisualizacao();
                        break;
                    default:
                        Fechar();
                        break;
                }

                ScriptManager.GetCurrent(this.Page).SetFocus(ddlTipoDestinatario);
            }
            else
            {
                // Both grids are rebound from ViewState on every postback, before the click
                // handlers run, so selection reads such as GetSelectedFieldValues find their rows.
                bindConsulta();
                bindDestinatario();
            }
        }

        #endregion

        #region Click

        /// <summary>
        /// Fechar Página - Chama método Fechar
        /// </summary>      
        protected void btnFechar_Click(object sender, EventArgs e)
        {
            Fechar();
        }

        /// <summary>
        /// Chamada o popup do Histórico
        /// </summary>      
        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            ChamaPopupHistorico(DomFuncionalidadeModuloCF.CadMensagem, "Histório");
        }

        /// <summary>
        /// Pesquisar - Chama método Pesquisar
        /// </summary>      
        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            // An empty selected value means no recipient type has been chosen.
            if (ddlTipoDestinatario.SelectedValue != string.Empty)
            {
                Pesquisar();
            }
            else
            {
                Utilitarios.Alerta(txtNome, "Seleciona o tipo do destinatário!");
                ScriptManager.GetCurrent(this.Page).SetFocus(ddlTipoDestinatario);
            }
        }

        /// <summary>
        /// Desmarca todos os itens - Chama método SelecionaTodos, passando o parametro false
        /// </summary>      
        protected void btnDesmarcar_Click(object sender, EventArgs e)
        {
            SelecionarTodos(false);
        }

        /// <summary>
        /// Marca todos os itens - Chama método SelecionaTodos, passando o parametro true
        /// </summary>      
        protected void btnMarcar_Click(object sender, EventArgs e)
        {
            SelecionarTodos(true);
        }

        /// <summary>
        /// Adicionar os destinatários - Chama método AdicionarDestinatario
        /// </summary>      
        protected void btnAdicionar_Click(object sender, EventArgs e)
        {
            AdicionarDestinatario();
        }

        /// <summary>
        /// Remover os destinatários - Chama método RemoverDestinatario
        /// </summary>      
        protected void btnRemover_Click(object sender, EventArgs e)
        {
            RemoverDestinatario();
        }

        /// <summary>
        /// Salvar - Chama método Salvar
        /// </summary>      
        protected void btnSalvar_Click(object sender, EventArgs e)
        {
            Salvar();
        }

        #endregion

        #endregion

        #region Métodos

        private void PreparaInclusao()
        {
            try
            {
                ((PopUpCadastro)Master).Titulo = "Destinatários da Mensagem";

                /* Problema com o datasource (segundo acesso da páginba), estava assinalando como null quando tinha um erro de javacript, gerado na página anterior.     */
                /* Ao tirar esta linha, a page load é chamada antes de ser inicializado a propriedade do datasource, gerando problemas quando se navega (Fechar modal/posBack) entre as funcionalidades de mensagem. */
                ((MENSAGEMDataTable)DadosPesquisa).FindByIDMENSAGEM(decimal.Parse(codigo));
                
                consultaDestinatario = new MENSAGEMDESTDataTable();

                #region MENSAGEMDEST

                /* Metodo utilizado para carregar os Destinatário(s), que foram setado(s) para a mensagem. */
                MENSAGEM objMENSAGEM = new MENSAGEM();
                destinatario = objMENSAGEM.GetDestinatarioFindByIDMensagem(codigo);                                

                bindDestinatario();
                #endregion

                // bindConsulta is not called on the first load, so the buttons that depend on
                // search results are disabled here until Pesquisar returns rows.
                btnMarcar.Enabled = false;
                btnDesmarcar.Enabled = false;
                btnAdicionar.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNome, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Runs the full inclusion setup first and then disables every input. PreparaInclusao
        /// catches and alerts its own errors, so the disabling below still runs after such an
        /// error.
        /// </summary>
        private void PreparaVisualizacao()
        {
            try
            {
                PreparaInclusao();

                ((PopUpCadastro)Master).Titulo = "Visualizar Destinatários da Mensagem";
                ddlTipoDestinatario.Enabled = false;
                txtNome.Enabled = false;
                btnPesquisar.Enabled = false;
                grdConsulta.Enabled = false;
                btnMarcar.Enabled = false;
                btnDesmarcar.Enabled = false;                
                btnAdicionar.Enabled = false;
                grdDestinatario.Enabled = false;
                btnRemover.Enabled = false;
                btnSalvar.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNome, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Errors are rethrown carrying only the message, so the caller decides how to report them.
        /// </summary>
        private void bindDestinatario()
        {
            try
            {
                /* Setando o campo chave, que é a concatenação do TIPO com ID da entidade ( ID do usuário, grupo, local e dep. )  */
                grdDestinatario.KeyFieldName = "CHAVE";

                // Rows marked Deleted by RemoverDestinatario are not listed, because the table is
                // bound through its default view, which shows current rows only.
                grdDestinatario.DataSource = destinatario;
                grdDestinatario.DataBind();

                /* Verifica se o destinatario é = null ou, se destinatario.Rows.Count > 0, e também se é página visualizar.   */
                btnRemover.Enabled = (destinatario != null && destinatario.Rows.Count > 0) && (Utilitarios.GetAcao() != AcoesPagina.Visualizar);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }
        }

        private void bindConsulta()
        {
            try
            {
                /* Setando o campo chave, que é a concatenação do TIPO com ID da entidade ( ID do usuário, grupo, local e dep. )  */
                grdConsulta.KeyFieldName = "CHAVE";

                grdConsulta.DataSource = consultaDestinatario;
                grdConsulta.DataBind();

                /* Verifica se o destinatario é = null ou, se destinatario.Rows.Count > 0 */
                btnAdicionar.Enabled = (consultaDestinatario != null && consultaDestinatario.Rows.Count > 0);
                btnMarcar.Enabled = (consultaDestinatario != null && consultaDestinatario.Rows.Count > 0);
                btnDesmarcar.Enabled = (consultaDestinatario != null && consultaDestinatario.Rows.Count > 0);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }
        }

        /// <summary>
        /// Método utilizado para realizar a consulta das informações que serão usadas
        /// para vincular com a mensagem.
        /// </summary>
        private void Pesquisar()
        {
            try
            {
                MENSAGEM objMENSAGEM = new Configuracoes.Classes.Mensagem.MENSAGEM();
                consultaDestinatario = objMENSAGEM.GetDestinatario(ddlTipoDestinatario.SelectedValue, txtNome.Text);
                
                bindConsulta();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNome, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Método utilizado para marcar todos as linhas da consulta
        /// </summary>
        /// <param name="selecionar">(bool) indicar se irei marcar ou desmarcar as linhas</param>
        private void SelecionarTodos(bool selecionar)
        {
            try
            {
                if (selecionar)
                {
                    grdConsulta.Selection.SelectAll();                    
                }
                else
                {
                    grdConsulta.Selection.UnselectAll();
                }

                bindConsulta();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNome, Utilitarios.MensagemErro(ex));
            }
        }


        /// <summary>
        /// Método utilizado para adicionar os destinatários (usuário, local, departamento e grupo)
        /// </summary>
        private void AdicionarDestinatario()
        {
            try
            {
                /* Lista que irá guardar os valores dos campos do grid, conforme os campos chamados no método */
                List<object> fieldValue = grdConsulta.GetSelectedFieldValues(new string[] {"IDMENSAGEMDEST"
                                                                                            ,"IDMENSAGEM"
                                                                                            ,"TIPO"
                                                                                            ,"IDGRUPO"
                                                                                            ,"IDLOCAL"
                                                                                            ,"IDUSUARIO"
                                                                                            ,"IDDEPARTAMENTO"
                                                                                            ,"CHAVE"
                                                                                            ,"TIPONOME"
                                                                                            ,"NOME"});

                // Each item is an object[] in the order of the names requested above: 2 TIPO, 3
                // IDGRUPO, 4 IDLOCAL, 5 IDUSUARIO, 6 IDDEPARTAMENTO, 7 CHAVE, 8 TIPONOME, 9 NOME.
                // Reordering that name list shifts every index used below.
                foreach (object[] item in fieldValue)
                {
                    /* Pega o campo chave e verifica se algum registro já existe no destinatário, com este campo.    */
                    if (destinatario.FindByCHAVE(item[7].ToString()) == null)
                    {
                        MENSAGEMDESTRow row = destinatario.NewMENSAGEMDESTRow();
                                                
                        // New rows carry 0 in both ids. The message they belong to is passed
                        // separately, as codigo, when saving.
                        row.IDMENSAGEMDEST = 0;
                        row.IDMENSAGEM = 0;
                        row.TIPO = item[2].ToString();

                        // TIPO decides which single id column is filled: "G" fills IDGRUPO, "D"
                        // fills IDDEPARTAMENTO, "E" fills IDLOCAL, and any other value fills
                        // IDUSUARIO. The rest are set to null, so each row holds one entity id. A
                        // non-numeric id makes Convert.ToInt32 throw, which stops the loop; rows
                        // already added earlier in the loop stay in destinatario.
                        switch (item[2].ToString())
                        {
                            case "G":
                                row.IDGRUPO = Convert.ToInt32(item[3].ToString());
                                row.SetIDLOCALNull();
                                row.SetIDUSUARIONull();
                                row.SetIDDEPARTAMENTONull();
                                break;
                            case "D":
                                row.IDDEPARTAMENTO = Convert.ToInt32(item[6].ToString());
                                row.SetIDGRUPONull();
                                row.SetIDLOCALNull();
                                row.SetIDUSUARIONull();
                                break;
                            case "E":
                                row.IDLOCAL = Convert.ToInt32(item[4].ToString());
                                row.SetIDGRUPONull();
                                row.SetIDUSUARIONull();
                                row.SetIDDEPARTAMENTONull();
                                break;
                            default:
                                row.IDUSUARIO = Convert.ToInt32(item[5].ToString());
                                row.SetIDGRUPONull();
                                row.SetIDLOCALNull();
                                row.SetIDDEPARTAMENTONull();
                                break;
                        }

                        row.CHAVE = item[7].ToString();
                        row.TIPONOME = item[8].ToString();
                        row.NOME = item[9].ToString();

                        destinatario.AddMENSAGEMDESTRow(row);
                    }
                }

                // Clears the search selection but keeps the result rows, so more recipients can be
                // added from the same search.
                SelecionarTodos(false);
                bindConsulta();
                bindDestinatario();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNome, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Método utilizado para remover os destinatários (usuário, local, departamento e grupo), que foram adicionados
        /// </summary>
        private void RemoverDestinatario()
        {
            try
            {
                /* Lista que irá guardar os valores dos campos do grid, conforme os campos chamados no método */
                List<object> fieldValue = grdDestinatario.GetSelectedFieldValues(new string[] { "CHAVE" });
                
                /* Verifica se existem registros a serem remomidos */
                if (fieldValue.Count > 0)
                {
                    /* Percorre todos os registros a serem removidos. */
                    foreach (string item in fieldValue)
                    {
                        /* Pega o campo chave e verifica se o registro encontrado no grid, já foi adicionado no destinatário   */
                        if (destinatario.FindByCHAVE(item) != null)
                        {
                            // For a row added in this session, Delete removes it from the table
                            // entirely. For a row loaded from the database, it only marks the row
                            // Deleted, so the save still sees it.
                            destinatario.FindByCHAVE(item).Delete();
                        }
                    }
                    bindDestinatario();
                }
                else
                {
                    Utilitarios.Alerta(txtNome, "Selecione os usuários que deseja remover!");
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNome, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Método utilizado para Salvar os destinatários. 
        /// Chama método de gravar.
        /// </summary>
        private void Salvar()
        {
            // A save needs at least one recipient that is not marked for removal. Rows.Count also
            // counts Deleted rows, which is why the loop below checks RowState.
            if (destinatario == null || destinatario.Rows.Count <= 0)
            {
                Utilitarios.Alerta(txtNome, " - A Mensagem deve ter pelo menos um destinatário adicionado!");
                return;
            }
            else
            {
                bool destSemRemover = true;
                foreach (MENSAGEMDESTRow item in destinatario)
                {
                    if (item.RowState != DataRowState.Deleted)
                    {
                        /* Entra aqui, se existir pelo menos 1 destinatário sem ser para remoção  */
                        destSemRemover = false;
                    }
                }

                if (destSemRemover)
                {
                    /* Entra aqui, se não existir nenhum destinatário não marcado para remoção   */
                    Utilitarios.Alerta(txtNome, " - A Mensagem deve ter pelo menos um destinatário adicionado!");
                    return;
                }
            }

            // Both writes share one transaction. Any failure rolls back both, shows the error and
            // leaves the popup open. Fechar runs only after the commit.
            using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
            {
                OracleTransaction trans = null;

                try
                {
                    conn.Open();
                    trans = conn.BeginTransaction();

                    Configuracoes.Classes.Mensagem.MENSAGEM objMENSAGEM = new Configuracoes.Classes.Mensagem.MENSAGEM();

                    // The table returned here replaces destinatario, and GravarDestinatarioUsuario
                    // receives that returned table. Keep this order.
                    destinatario = objMENSAGEM.GravarDestinatario(codigo, destinatario, Utilitarios.GetAcao(), conn, trans
                                                                    , IdEmpresaLogada, IdUsuarioLogado, SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString());

                    objMENSAGEM.GravarDestinatarioUsuario(destinatario, conn, trans
                                                            , IdEmpresaLogada, IdUsuarioLogado, SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString());

                    trans.Commit();
                }
                catch (Exception exc)
                {
                    if (trans != null)
                        trans.Rollback();
                    Utilitarios.Alerta(txtNome, Utilitarios.MensagemErro(exc));
                    return;
                }

                Fechar();
            }            
        }        

        private void ChamaPopupHistorico(DomFuncionalidadeModuloCF funcionalidade, string tituloPopup)
        {
            try
            {                
                Hashtable parametros = new Hashtable();
                parametros.Add("Sigla", SiglaModulo);
                // GetHashCode on an enum gives the hash of its underlying value, which for an
                // int-backed enum equals the number itself.
                parametros.Add("Func", funcionalidade.GetHashCode().ToString());
                // Reads the id from the current QueryString, not from codigo in Session.
                parametros.Add("Id1", Request.QueryString["Id"]);
                parametros.Add("Titulo", tituloPopup);
                parametros.Add("GeraPostBackVolta", "n");

                PopUpModalDX.CriarPopupModal(this.popUp, 450, 770, true, true, PopupVerticalAlign.WindowCenter, "Histórico", Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, parametros));
            }
            catch (Exception exc)
            {
                Utilitarios.Alerta(txtNome, Utilitarios.MensagemErro(exc));
            }
        }
        
        /// <summary>
        /// A página de CadMensagemDestinatario, é um pop em cima da página consultarMensagem(grid), este método, irá fechar este que está 
        /// em cima.
        /// </summary>
        private void Fechar()
        {
            try
            {
                string script = string.Empty;
                // Hides the parent window's client-side popUp object, so this page only closes
                // when it is hosted inside that popup.
                script = @" function fecha() 
                         {
                             window.parent.popUp.Hide();
                         };
                         fecha();";

                // The key includes ClientID. Registering the same type and key twice in one
                // request emits the script only once.
                ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "Retorno_" + this.ClientID, script, true);
            }
            catch (Exception exc)
            {
                Utilitarios.Alerta(txtNome, Utilitarios.MensagemErro(exc));
            }
        }

        #endregion
    }
}
