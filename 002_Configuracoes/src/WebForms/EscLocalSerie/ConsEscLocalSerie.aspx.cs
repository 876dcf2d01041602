#region Bibliotecas

using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using Configuracoes.Classes;
using Utils.Classes;
using Configuracoes.Classes.EscLocal;
using Configuracoes.Classes.EscNivel;
using Configuracoes.Classes.EscModalidade;
using Configuracoes.Classes.EscSerie;
using System.Text;
using Configuracoes.Classes.EscLocalSerie;
using AjaxControlToolkit;
using Utils.Controls;

#endregion  

namespace Configuracoes.WebForms.EscLocalSerie
{
    public partial class ConsEscLocalSerie : ConsultaBase
    {

        #region Constantes
        
        public const string PaginaCadastro = "/WebForms/EscLocalSerie/CadEscLocalSerie.aspx";
    	public const string KeyField = "KEYFIELD";

    	#endregion
        
        #region Eventos

        /// <summary>
        /// Atualiza a troca de option do listbox
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // Defines CallBackEscLocal, the function the institution popup calls by the name given
            // in its URL (CallBack=CallBackEscLocal). Renaming it here or there breaks the link
            // between the two.
            StringBuilder sScript = new StringBuilder();
            sScript.Append("<script language='javascript'>function CallBackEscLocal(sender, e) {");
            sScript.Append("if (e != null)");
            sScript.Append("{");
            sScript.Append("document.getElementById('" + txtRazaoSocialInst.ClientID + "').value  = e.text;");
            sScript.Append("document.getElementById('" + txtIdIntegracaoInst.ClientID + "').value = e.idintegracao;");
            sScript.Append("};");
            // The click is outside the null check, so the page posts back even when the popup
            // returns no selection. That postback is what makes the server see the values copied
            // into the text boxes.
            sScript.Append("document.getElementById('" + btnGeraPostBack.ClientID + "').click();}");
            sScript.Append("</script>");

            // Registered in OnPreRender so the ClientIDs written into the script are the final
            // rendered ones. It is added again on every request under the key "CallBack".
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "CallBack", sScript.ToString(), false);
            base.OnPreRender(e);

            //Caso tenha vindo de um redirecionamento de tela, posiciona na linha marcada para atualização
            string linhaPost;
            linhaPost = Request.QueryString["Id"];
            // Id arrives only when returning from the edit page. Without it, the grid goes back to
            // page 0, row 0 on every render, postbacks included.
            if (string.IsNullOrEmpty(linhaPost))
            {
                grdConsulta.PageIndex = 0;
                grdConsulta.FocusedRowIndex = 0;
                return;
            }
            // Moves the grid to the page and row whose key matches Id, so the record just edited
            // stays selected.
            Lib.GridViewDX.PosicionaLinha(grdConsulta, linhaPost);
        }//Fim do  método OnPreRender

        /// <summary>
        /// Ao carregar a tela
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //Armazena um titulo para a tela
            ((Library.MasterPages.Consulta)this.Master).Titulo = "Consultar Séries/Cursos oferecidos pelas Instituições";
            //
            Utilitarios.AddEnterActionTextBox(this.txtIdIntegracaoInst, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(this.txtRazaoSocialInst, btnPesquisar);

            //Se a página for carregada pela primeira vez
            if (!IsPostBack)
            {
                //Menu
                Utils.Classes.Seguranca.ControlaAcesso(Page, (DataTable)SessionsRep.GetSession(this.Page, Sessoes.Menu));

                // The insert button depends only on permission, since inserting needs no selected
                // row.
                btnIncluir.Enabled = PermiteIncluir;

                //Bind nos combos
                CarregaNiveis();

                //verificar se já tem algum dado na session, se não cria um datatable para guardar a consulta atual
                if (DadosPesquisa == null || !(DadosPesquisa is DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable))
                {
                    DadosPesquisa = new DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable();
                }
                else
                {
                    // Filters are restored and the query rerun only when the edit page sent the
                    // user back with the Consultar action. Otherwise the cached table is kept but
                    // not rebound here.
                    if (Utilitarios.GetAcao() == AcoesPagina.Consultar)
                    {
                        RecuperaFiltros();
                        //realiza pesquisa, somente se tiver vindo de uma operação (Incluir,Alterar,Visualizar) na página de cadastro
                        Consultar();
                    }
                }
            }
            else
            {
                // The grid's data is not kept between requests, so every postback rebinds it from
                // DadosPesquisa before the events run.
                Bind();
                // Returning here skips the focus below, so focus does not jump back to the code
                // box on every postback.
                return;
            }

            ScriptManager.GetCurrent(Page).SetFocus(txtIdIntegracaoInst);
        }//Fim do método Page_Load   

        /// <summary>
        /// Ao clicar no botão "btnPesquisar"
        /// </summary>
        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            // The search needs an institution code. A name alone is not accepted.
            if (!String.IsNullOrEmpty(txtIdIntegracaoInst.Text))
            {
                Consultar();
            }
            else
            {
                Utilitarios.Alerta(txtIdIntegracaoInst, "Selecione uma Instituição de Ensino para a Consulta !");
                ScriptManager.GetCurrent(Page).SetFocus(txtIdIntegracaoInst);
            }
        }//Fim do método btnPesquisar_Click

        /// <summary>
        /// Ao clicar no botão "btnIncluir"
        /// </summary>
        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            //Guarda na session os campos do form
            GuardaFiltros();

            //Redireciona para a pagina de inclusão passando o método de acao "Incluir"
            Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Incluir, null));
        }//Fim do btnIncluir_Click

        /// <summary>
        /// Ao clicar no botão "btnAlterar"
        /// </summary>
        protected void btnAlterar_Click(object sender, EventArgs e)
        {

            // A FocusedRowIndex of -1 means no row is focused. The KEYFIELD column value of the
            // focused row is sent as Id to the edit page.
            if (grdConsulta.FocusedRowIndex != -1)
            {
                //Guarda na session os campos do form
                GuardaFiltros();

                //Redireciona para a pagina de inclusão passando o método de acao "Alterar" e o Id da linha selecionada
                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Alterar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
            {
                Utilitarios.Alerta(this.txtIdIntegracaoInst, "Selecione na lista o registro que deseja alterar!");
            }
        }//Fim do método btnAlterar_Click

        /// <summary>
        /// Ao clicar no botão "btnExcluir"
        /// </summary>
        protected void btnExcluir_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                //Realiza a exclusão                
                Excluir();
            }
            else
            {
                Utilitarios.Alerta(this.txtIdIntegracaoInst, "Selecione na lista o registro que deseja excluir!");
            }
        }//Fim do método btnExcluir_Click

        /// <summary>
        /// Ao clicar no botão "btnVisualizar"
        /// </summary>
        protected void btnVisualizar_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                //Guarda na session os campos do form
                GuardaFiltros();
                //Redireciona para a pagina de inclusão passando o método de acao "Visualizar" e o Id da linha selecionada
                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Visualizar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
            {
                Utilitarios.Alerta(this.txtRazaoSocialInst, "Selecione na lista o registro que deseja visualizar!");
            }
        }//Fim do método btnVisualizar_Click

        /// <summary>
        /// Evento responsável por carregar a Seleção de Curso de acordo com seleção feita na PopUp da Escola / Instituição
        /// </summary>
        protected void btnLupa_Click(object sender, ImageClickEventArgs e)
        {
            // The URL's CallBack parameter must match the function name registered in OnPreRender.
            Lib.PopUpModalDX.CriarPopupModal(
                           popUp,
                           500,
                           950,
                           true,
                           true,
                           PopupVerticalAlign.WindowCenter,
                           "",
                           "../../WebForms/PopUp/PopUpPesqEscLocal.aspx?CallBack=CallBackEscLocal");
        }//Fim do btnLupa_Click_Click

        /// <summary>
        /// Método para chamar ao gerar postback chamado pela PopUp
        /// </summary>
        protected void btnGeraPostBack_Click(object sender, EventArgs e)
        {
            /*Usado para ativar o postback na Pagina pois no chamado da pagina popUp 
             não tem a opção onSelectIndex que carrega um evento */
        }//Fim do método btnGeraPostBack_Click

        /// <summary>
        /// Evento de SelecitionIndex do combobox Nivel e Série/Curso
        /// </summary>
        protected void ddlNivelEnsino_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Modalities and series both depend on the level, so both are reloaded together and
            // any earlier selection in them is lost.
            this.CarregaModalidades(ddlNivelEnsino.SelectedValue);
            this.CarregaSerieCurso(ddlNivelEnsino.SelectedValue);
        }//Fim do método ddlNivel_SelectedIndexChanged

        /// <summary>
        /// Evento para buscar a instituição quando for inserido seu código
        /// </summary>
        protected void txtIdIntegracaoInst_TextChanged(object sender, EventArgs e)
        {
            // Valida o id de integracao da instituição
            ValidaIDItegracaoInstituicao(txtIdIntegracaoInst.Text);
        }//Fim do método txtIdIntegracaoInst_TextChanged
     
        #endregion

        #region Métodos

        /// <summary>
        /// Carrega os Itens do dropdownlist "Niveis de Ensino"
        /// </summary>
        private void CarregaNiveis()
        {
            try
            {
                ESCNIVEL escNivel = new ESCNIVEL();

                //Recupera os níveis e seta como a origem de dados para o dropDownList
                this.ddlNivelEnsino.Items.Clear();
                // Null filters return every level.
                this.ddlNivelEnsino.Items.AddRange(escNivel.GetListaEscNivel(null, null, null));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//Fim do método CarregaNiveis

        /// <summary>
        /// Carrega os Itens do dropdownlist "Modalidades de Ensino"
        /// </summary>        
        private void CarregaModalidades(string idNivel)
        {
            try
            {
                // The list is cleared before the check, so an empty level leaves the modality list
                // empty.
                this.ddlModalidadeEnsino.Items.Clear();
                if (idNivel != string.Empty)
                {
                    ESCMODALIDADE escModalidade = new ESCMODALIDADE();
                    //Recupera as modalidades e seta como a origem de dados para o dropDownList
                    this.ddlModalidadeEnsino.Items.AddRange(
                                                            escModalidade.GetListaEscModalidade(null, null, idNivel, null)
                                                            );
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//Fim do método CarregaModalidades

        /// <summary>
        /// Carrega os Itens do dropdownlist "Serie/Curso"
        /// </summary>
        private void CarregaSerieCurso(string idNivel)
        {
            try
            {
                // As with modalities, an empty level leaves the series list empty.
                this.ddlSerie.Items.Clear();
                if (idNivel != string.Empty)
                {
                    ESCSERIE sc = new ESCSERIE();

                    this.ddlSerie.Items.AddRange(sc.GetListaEscSerie(null, null, idNivel, null));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }//Fim do método CarregaSerieCurso

        /// <summary>
        /// Consulta as Local Série de acordo com os filtros
        /// </summary>
        private void Consultar()
        {
            try
            {
                ESCLOCALSERIE lsr = new ESCLOCALSERIE();
                // Only the institution code, level, series, modality and situation filter the
                // query. The other arguments are null.
                DadosPesquisa = lsr.GetEscLocalSerie( null,
                                                      txtIdIntegracaoInst.Text,
                                                      ddlNivelEnsino.SelectedValue,
                                                      ddlSerie.SelectedValue,
                                                      ddlModalidadeEnsino.SelectedValue,
                                                      null,
                                                      null,
                                                      null,
                                                      rbSit.SelectedValue == "2" ? null : rbSit.SelectedValue);
                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtIdIntegracaoInst, Utilitarios.MensagemErro(ex));
            }
        }//Fim do método Consultar

        /// <summary>
        /// Chama o Grid para bind com datatable
        /// </summary>
        private void Bind()
        {
            try
            {
                grdConsulta.KeyFieldName = KeyField;
                grdConsulta.DataSource = DadosPesquisa;
                grdConsulta.DataBind();

                // Edit, delete and view are enabled only with the matching permission and at least
                // one row to act on.
                btnAlterar.Enabled = PermiteAlterar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnExcluir.Enabled = PermiteExcluir && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnVisualizar.Enabled = PermiteVisualizar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtIdIntegracaoInst, Utilitarios.MensagemErro(ex));
            }
        }//Fim do método Bind

        /// <summary>
        /// Excluir a Instituição do grid de consulta
        /// </summary>
        private void Excluir()
        {
            try
            {
                // The consult row is copied into a new ESCLOCALSERIE table because Excluir takes a
                // row of that type, not the consult row.
                DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTARow row = (DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTARow)this.grdConsulta.GetDataRow(this.grdConsulta.FocusedRowIndex);

                DsESCLOCALSERIE.ESCLOCALSERIEDataTable dt = new DsESCLOCALSERIE.ESCLOCALSERIEDataTable();

                // The two nulls fill the columns the consult row does not carry. The arguments
                // follow the table's column order.
                dt.AddESCLOCALSERIERow(row.IDLOCAL,
                                       row.IDSERIE,
                                       row.IDMODALIDADE,
                                       row.IDTURNO,
                                       null,
                                       null,
                                       row.ATVSAB,
                                       row.ATVDOM,
                                       row.ATVFER,
                                       row.SITUACAO);
                // AcceptChanges marks the new row Unchanged rather than Added before it is handed
                // to Excluir.
                dt.AcceptChanges();

                //Deleta o registro atual na coluna
                ESCLOCALSERIE lsr = new ESCLOCALSERIE();

                // dt[0] is the single row just built. The remaining arguments identify the
                // company, user, module, host and URL of the request.
                lsr.Excluir(dt[0],
                            IdEmpresaLogada.ToString(),
                            IdUsuarioLogado.ToString(),
                            SiglaModulo,
                            this.Page.Request.UserHostName,
                            this.Page.Request.Url.ToString()
                           );


                //Aceita a operação para poder realizar o bind
                row.Delete();
                // Delete on an unchanged row only marks it Deleted. AcceptChanges then removes it,
                // so Bind shows the grid without the row and without a new query.
                row.AcceptChanges();

                Bind();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtIdIntegracaoInst, Utilitarios.MensagemErro(ex));
            }

        }//Fim do método Excluir

        /// <summary>
        /// Armazena na session os campos da tela no momento
        /// </summary>
        private void GuardaFiltros()
        {
            try
            {
                //String que silge os campos da pesquisa
                FiltrosPesquisa = new string[6];

                // The position of each value must match the indices read in RecuperaFiltros.
                FiltrosPesquisa[0] = this.txtIdIntegracaoInst.Text;
                FiltrosPesquisa[1] = this.txtRazaoSocialInst.Text;
                FiltrosPesquisa[2] = this.ddlNivelEnsino.SelectedValue;
                FiltrosPesquisa[3] = this.ddlModalidadeEnsino.SelectedValue;
                FiltrosPesquisa[4] = this.ddlSerie.SelectedValue;
                FiltrosPesquisa[5] = rbSit.SelectedValue;

            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtIdIntegracaoInst, Utilitarios.MensagemErro(ex));
            }
        }//Fim do método GuardaFiltros

        /// <summary>
        /// Recupera da session os campos da tela
        /// </summary>
        private void RecuperaFiltros()
        {
            try
            {
                // FiltrosPesquisa is expected to have been filled by GuardaFiltros before leaving
                // for the edit page. Otherwise the indexing fails and the error is shown as an
                // alert.
                this.txtIdIntegracaoInst.Text = FiltrosPesquisa[0];
                this.txtRazaoSocialInst.Text = FiltrosPesquisa[1];

                ddlNivelEnsino.SelectedValue = FiltrosPesquisa[2];
                // The level must be selected and both dependent lists filled before their
                // SelectedValue is set, because the stored values are chosen from those items.
                if (ddlNivelEnsino.SelectedValue != string.Empty)
                {
                    this.CarregaModalidades(ddlNivelEnsino.SelectedValue);
                    this.CarregaSerieCurso(ddlNivelEnsino.SelectedValue);
                }
                ddlModalidadeEnsino.SelectedValue = FiltrosPesquisa[3];
                ddlSerie.SelectedValue = FiltrosPesquisa[4];
                rbSit.SelectedValue = FiltrosPesquisa[5];
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtIdIntegracaoInst, Utilitarios.MensagemErro(ex));
            }
        }//Fim do método RecuperaFiltros

        /// <summary>
        /// Método de validação de seleção pela codigoIntegracao
        /// </summary>
        private void ValidaIDItegracaoInstituicao(string idIntegracao)
        {
            try
            {
                if (!string.IsNullOrEmpty(idIntegracao))
                {
                    ESCLOCAL esc = new ESCLOCAL();

                    DsESCLOCAL.ESCLOCALDataTable dt = new DsESCLOCAL.ESCLOCALDataTable();
                    // The code typed by the user is passed as the integration id filter.
                    dt = esc.GetEscLocal(null, null, null, null, null, null, idIntegracao, null, null);

                    // Only the first matching institution's name is used.
                    if (dt.Rows.Count > 0)
                    {
                        txtRazaoSocialInst.Text = ((DsESCLOCAL.ESCLOCALRow)dt.Rows[0]).NOMEPESSOA;
                        ScriptManager.GetCurrent(Page).SetFocus(ddlNivelEnsino);
                    }
                    else
                    {
                        // Clears the name so it cannot stay paired with a code that matches
                        // nothing.
                        txtRazaoSocialInst.Text = string.Empty;
                        Utilitarios.Alerta(txtIdIntegracaoInst, "Nenhuma Instituição foi encontrada com o código digitado!");
                        ScriptManager.GetCurrent(Page).SetFocus(txtIdIntegracaoInst);
                    }
                }
                else
                {
                    txtRazaoSocialInst.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtIdIntegracaoInst, Utilitarios.MensagemErro(ex));
            }
        }//Fim do método ValidaIDItegracaoInstituicao


        #endregion
    }
}
