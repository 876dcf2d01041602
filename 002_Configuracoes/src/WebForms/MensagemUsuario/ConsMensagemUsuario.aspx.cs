/*
 * Lists the logged-in user's messages inside a popup page. The message table is fetched once for
 * the user and module and cached in Session; each request copies its rows into a fresh
 * DadosPesquisa table bound to the grid. Viewing opens another popup for the focused message.
 * OnPreRender exposes CallBackAtualizaForm, which clicks btnGeraPostBack, so another page can
 * force a postback. Fechar hides the parent window's popUp and calls the parent's function of the
 * same name.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using System.Text;
using System.Data.OracleClient;
using Utils.Expression;
using Configuracoes.Classes.Mensagem;
using Utils.Controls;
using Utils.Classes;
using Lib;
using Configuracoes.Classes;

namespace Configuracoes.WebForms.MensagemUsuario
{
    public partial class ConsMensagemUsuario : Utils.Classes.CadastroBase
    {
        #region "Session"

        /// <summary>
        /// User messages cached in Session; Page_Load fetches them only while the entry is null, so
        /// later requests reuse the cached table.
        /// </summary>
        DsMENSAGEM.MENSAGEMDataTable mensagemUsuario { get { return (DsMENSAGEM.MENSAGEMDataTable)SessionsRep.GetSession(this.Page, Sessoes.Mensagem_Usuario); } set { SessionsRep.AddSession(this.Page, Sessoes.Mensagem_Usuario, value); } }

        #endregion

        #region Metodos

        protected void Page_Load(object sender, EventArgs e)
        {
            (this.Master as Library.MasterPages.PopUp).Titulo = "Minhas Mensagens";

            // Recreated on every request, postbacks included, and refilled by PreparaMensagens
            // from the Session table, so rows never accumulate across postbacks.
            DadosPesquisa = new DsMENSAGEM.MENSAGEMDataTable();

            if (!IsPostBack)
            {
                #region "Busca dados em sessão"

                MENSAGEM msg = new MENSAGEM();
                if (mensagemUsuario == null)
                {
                    mensagemUsuario = msg.GetMensagemDestUsuario(IdUsuarioLogado, SiglaModulo);
                }
                #endregion  
            }
            
            PreparaMensagens();
            ScriptManager.GetCurrent(Page).SetFocus(grdConsulta);

        }

        /// <summary>
        /// Registers a client function that clicks the hidden btnGeraPostBack by its client id, so
        /// calling it from script causes a postback of this page.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<script language='javascript'>function CallBackAtualizaForm(sender) {");
            sb.Append("document.getElementById('" + btnGeraPostBack.ClientID + "')" + ".click();};");
            sb.Append("</script>");
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), "CallBack", sb.ToString(), false);

            base.OnPreRender(e);
        }

        protected void btnVisualizar_Click(object sender, EventArgs e)
        {
            // FocusedRowIndex is -1 when no grid row has focus; otherwise the focused row's
            // IDMENSAGEM is passed to the popup.
            if (grdConsulta.FocusedRowIndex != -1)
            {
                ChamaPopupMensagem(grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)["IDMENSAGEM"].ToString());
            }
            else
            {
                Utilitarios.Alerta(grdConsulta, "Selecione na lista a mensagem que deseja visualizar!");
            }
        }

        protected void btnGeraPostBack_Click(object sender, EventArgs e)
        {
           //Nada foi alterado no POP UP
        }
        #endregion


        #region Voids
        protected void btnVoltar_Click(object sender, EventArgs e)
        {
            Fechar();
        }

        /// <summary>
        /// Copies each cached row by position, so the argument order must match the column order of
        /// MENSAGEMDataTable. Nullable columns are checked first and passed as null, because
        /// reading a null typed column throws.
        /// </summary>
        private void PreparaMensagens()
        {
            try
            {
                if (mensagemUsuario != null)
                {
                    foreach (DsMENSAGEM.MENSAGEMRow msg in mensagemUsuario)
                    {
                        this.DadosPesquisa.Rows.Add(msg.IDMENSAGEM, msg.TITULO, msg.IsMENSAGEMNull() ? null : msg.MENSAGEM, msg.DATAEXIBICAOINI, msg.IsDATAEXIBICAOFINNull() ? (DateTime?)null : msg.DATAEXIBICAOFIN, msg.EXIBIRPOPUP,
                                                       msg.IsIDMODULONull() ? (decimal?)null : msg.IDMODULO, msg.RECORRENTE, msg.IsRECORRENTEDIANull() ? (decimal?)null : msg.RECORRENTEDIA, msg.SITUACAO, msg.IsSIGLAMODULONull() ? "" : msg.SIGLAMODULO);
                    }
                    Bind();
                }
                else
                {
                    // With no cached table, the grid is not bound and Visualizar stays disabled.
                    this.btnVisualizar.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.grdConsulta, Utilitarios.MensagemErro(ex));
            }
        }

        private void Bind()
        {
            try
            {
                //Atribui um campo da tabela como chave primária
                grdConsulta.KeyFieldName = "IDMENSAGEM";
                grdConsulta.DataSource = this.DadosPesquisa;
                grdConsulta.DataBind();


                this.btnVisualizar.Enabled = (this.DadosPesquisa != null && this.DadosPesquisa.Rows.Count > 0);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.grdConsulta, Utilitarios.MensagemErro(ex));
            }
        }

        private void ChamaPopupMensagem(string idMensagem)
        {
            try
            {
                //Chama página
                PopUpModalDX.CriarPopupModal(popUp, 600, 800, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Visualizar Mensagem",
                    Utilitarios.Redirecionar("/Configuracoes/WebForms/PopUp/PopUpVisualizaMensagem.aspx", AcoesPagina.Consultar, "idMensagem", idMensagem));
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.grdConsulta, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Closing depends on this page being shown inside a parent window that defines both popUp
        /// and CallBackAtualizaForm; the script key includes ClientID.
        /// </summary>
        private void Fechar()
        {
            try
            {

                string Script = @"
                                function Retorno() 
                                {
                                    window.parent.popUp.Hide();
                                    window.parent.CallBackAtualizaForm(this);
                                };
                                Retorno();";

                ScriptManager.RegisterStartupScript(Page, GetType(), "Retorno_" + ClientID, Script, true);

            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(btnVoltar, Utilitarios.MensagemErro(ex));
            }
        }

        #endregion


    }
}
