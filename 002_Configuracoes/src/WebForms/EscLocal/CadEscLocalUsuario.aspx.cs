/*
 * Lets the user relate users to the educational institution whose id arrives in the query string
 * "Id", staging every change in a typed table kept in session and writing it to Oracle only on
 * save. On first load it fills the user drop-down and loads the existing relations into that
 * table; on postbacks it only rebinds the grid from it. Adding, deleting and changing the
 * situation only alter rows of the session table. Salvar then sends deleted, modified and added
 * rows in one transaction and returns to the query page. Rows are found by KEYFIELD, the
 * institution id followed by the user id as text.
 */
using Configuracoes.Classes.EscLocalUsuario;
using static ControleAcesso.Classes.DominioCA;
using ControleAcesso.Classes.Auditoria;
using Lib;
using System;
using System.Data;
using System.Collections;
using System.Configuration;
using System.Data.OracleClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Utils.Classes;

namespace Configuracoes.WebForms.EscLocal
{
    public partial class CadEscLocalUsuario : CadastroBase
    {
        /// <summary>
        /// Target of both exits. Sending action Consultar with the same Id makes that page restore
        /// its filters, rerun its search and focus this institution's row.
        /// </summary>
        public const string PaginaConsulta = "/WebForms/EscLocal/ConsEscLocal.aspx";

        /// <summary>
        /// Session-backed table that holds all unsaved work, so additions, deletions and situation
        /// edits survive postbacks until Salvar or the next first load.
        /// </summary>
        private DsESCLOCALUSUARIO.ESCLOCALUSUARIO_CONSULTADataTable dados
        {
            get { return Utilitarios.GetSession<DsESCLOCALUSUARIO.ESCLOCALUSUARIO_CONSULTADataTable>(this.Page, "escLocalUsuario", false); }
            set { Utilitarios.AddSession<DsESCLOCALUSUARIO.ESCLOCALUSUARIO_CONSULTADataTable>(this.Page, "escLocalUsuario", value); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Library.MasterPages.Cadastro)this.Master).Titulo = "Relacionar Usuários a Instituição de Ensino [" + Convert.ToString(Request.QueryString["Desc"]) + "]";

            // The drop-down is filled before the relations are loaded. The relations load replaces
            // the session table, so pending changes from an earlier visit are discarded.
            if (!IsPostBack)
            {
                CarregarUsuarios();

                AtualizarItens();

                ScriptManager.GetCurrent(this.Page).SetFocus(ddlUsuario);
            }
            else
            {
                // Necessário para manter a grade atualizada depois de um postback
                BindItens();
            }
        }

        protected void btnSalvarFechar_Click(object sender, EventArgs e)
        {
            Salvar();
        }

        protected void btnFechar_Click(object sender, EventArgs e)
        {
            this.Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", Request.QueryString["Id"]));
        }

        protected void btnAddUsuario_Click(object sender, EventArgs e)
        {
            // An empty value is the blank first item that CarregarUsuarios adds, meaning no user
            // was chosen.
            if (!string.IsNullOrEmpty(ddlUsuario.SelectedValue)) // se algum registro foi escolhido
            {
                // The display text is passed on because AdicionarUsuario splits the name and CPF
                // back out of it.
                AdicionarUsuario(decimal.Parse(ddlUsuario.SelectedValue), ddlUsuario.SelectedItem.Text);
            }
            else
            {
                Utilitarios.Alerta(ddlUsuario, "Selecione o Usuário !");
            }
        }

        protected void btnExcluir_Click(object sender, EventArgs e)
        {
            ExcluiItemListagem();
        }

        protected void grdItem_RowUpdating(object sender, DevExpress.Web.Data.ASPxDataUpdatingEventArgs e)
        {
            // The key is the KEYFIELD value, since BindItens sets it as the grid key.
            this.EditarLinha(e.Keys["KEYFIELD"].ToString(), Convert.ToDecimal(e.NewValues["SITUACAO"]));
            // Cancelled so the grid does not apply the update itself. The new situation is already
            // in the session table and the grid was rebound.
            e.Cancel = true;
        }

        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            // The popup lists audit history for this functionality, filtered by the institution
            // Id.
            this.ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.InstituicoesEnsino, "Usuários da Instituição");
        }

        #region Funções auxiliares

        private void AtualizarItens()
        {
            try
            {
                // Recupera o Id passado através da QueryString
                string idEscola = Request.QueryString["Id"];

                ESCLOCALUSUARIO escLocalUsuario = new ESCLOCALUSUARIO();

                // Loads the stored relations of this institution. They arrive unchanged, so only
                // later edits show up in GetChanges.
                this.dados = escLocalUsuario.GetEscLocalUsuario(idEscola, null, null);

                BindItens();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.btnExcluir, Utilitarios.MensagemErro(ex));
            }
        }

        private void AdicionarUsuario(decimal idUsuario, string nomeCompleto)
        {
            // --recuperar os dados através dos parametros--
            decimal idEscola = decimal.Parse(Request.QueryString["Id"]);
            
            // com o campo KEYFIELD composto pelo IDLOCAL e IDUSUARIO, so pode ser adicionar o usuario se ele ainda não foi relacioando
            if (this.dados.FindByKEYFIELD(idEscola.ToString() + idUsuario.ToString()) == null)
            {
                // The text has the form built by CarregarUsuarios. " | CPF: " is 8 characters, so
                // for "Ana | CPF: 123" indexCPF is 3, cpf is "123" and the name is "Ana". A user
                // without CPF stores "NÃO CADASTRADO" as the CPF.
                int indexCPF = nomeCompleto.IndexOf(" | CPF: ");
                string cpf = nomeCompleto.Remove(0, indexCPF + 8);
                nomeCompleto = nomeCompleto.Substring(0, indexCPF);

                // The new row is in the Added state with SITUACAO 1, so Salvar sends it with the
                // added group.
                this.dados.AddESCLOCALUSUARIO_CONSULTARow(
                                                idEscola,               // IDLOCAL,
                                                idUsuario,              // IDUSUARIO,
                                                1,                      // SITUACAO,
                                                nomeCompleto,           // NOMECOMPLETO,
                                                cpf,                    // CPF,
                                                Request.QueryString["Desc"].ToString(), // NOMEPESSOA
                                                idEscola.ToString() + idUsuario.ToString(), // campo chave composto pelo IDLOCAL e IDUSUARIO
                                                1,                      // Temporario,
                                                1                       // Consultado
                                            );

                // Resets the drop-down to no selection.
                this.ddlUsuario.SelectedIndex = -1;

                BindItens();
            }
            else
            {
                Utilitarios.Alerta(this.ddlUsuario, "Usuário já Relacionado na Instituição de Ensino !");
            }
        }

        /// <summary>
        /// Atualiza a consulta na tela.
        /// </summary>
        private void BindItens()
        {
            try
            {
                // Must be KEYFIELD, the column searched by FindByKEYFIELD and read back in
                // grdItem_RowUpdating.
                grdItem.KeyFieldName = "KEYFIELD";
                grdItem.DataSource = this.dados;
                grdItem.DataBind();

                // Delete is only available while the table has rows.
                this.btnExcluir.Enabled = (this.dados != null && this.dados.Rows.Count > 0);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.ddlUsuario, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Chama Usuarios
        /// </summary>
        private void CarregarUsuarios()
        {
            try
            {
                ControleAcesso.Classes.Usuario.USUARIO usuario = new ControleAcesso.Classes.Usuario.USUARIO();
                int idEmpresa = this.IdEmpresaLogada;
                // Lists the users returned for the logged company. These are the only ones that
                // can be chosen.
                ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable dtUsuario = usuario.GetUsuarioExternoNaoRelacionado(idEmpresa.ToString());

                ddlUsuario.Items.Clear();
                // Blank entry with an empty value, so nothing is selected by default.
                ddlUsuario.Items.Add(new ListItem("", ""));

                foreach (ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIORow usu in dtUsuario)
                {
                    // The " | CPF: " separator is what AdicionarUsuario splits on, so both places
                    // must use the same text.
                    if (!usu.IsCPFNull())
                        ddlUsuario.Items.Add(new ListItem(usu.NOMECOMPLETO + " | CPF: " + usu.CPF, usu.IDUSUARIO.ToString()));
                    else
                        ddlUsuario.Items.Add(new ListItem(usu.NOMECOMPLETO + " | CPF: NÃO CADASTRADO", usu.IDUSUARIO.ToString()));
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.ddlUsuario, Utilitarios.MensagemErro(ex));
            }
        }

        private void Salvar()
        {
            // GetChanges returns null when nothing was added, edited or deleted. In that case no
            // database work is done and the page just redirects.
            DataTable dtDadosTela = this.dados.GetChanges();
            if (dtDadosTela != null)
            {
                // Foi necessário passar os valores para um dataset que seja modificável
                DsESCLOCALUSUARIO.ESCLOCALUSUARIODataTable escLocalUsuario = new DsESCLOCALUSUARIO.ESCLOCALUSUARIODataTable();
                // Merge with preserveChanges keeps each row's Added, Modified or Deleted state, so
                // the state filters below still work. Columns the target table lacks are ignored.
                escLocalUsuario.Merge(dtDadosTela, true, MissingSchemaAction.Ignore);

                using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    OracleTransaction transacao = null;

                    try
                    {
                        conn.Open();
                        transacao = conn.BeginTransaction();

                        int funcionalidade = (int)DomFuncionalidadeModuloCF.InstituicoesEnsino;
                        AUDITORIA auditoria = new AUDITORIA();
                        // The audit parameters go on the same connection and transaction before
                        // any write, so the writes are logged with the logged company, user,
                        // module, host and URL.
                        auditoria.SetarParametrosAuditoriaOracle(
                            this.IdEmpresaLogada.ToString(),
                            this.IdUsuarioLogado.ToString(),
                            this.SiglaModulo, this.Page.Request.UserHostName,
                            this.Page.Request.Url.ToString(),
                            "s", conn, funcionalidade, transacao);

                        ESCLOCALUSUARIO objESCLOCALUSUARIO = new ESCLOCALUSUARIO();
                        // Each row state is passed to Gravar as its own batch, in the order
                        // deleted, modified, added. All batches share one transaction, so they
                        // commit or roll back together.
                        DataTable dtDados = escLocalUsuario.GetChanges(DataRowState.Deleted);
                        if (dtDados != null)
                            objESCLOCALUSUARIO.Gravar(dtDados, conn, transacao);
                        dtDados = escLocalUsuario.GetChanges(DataRowState.Modified);
                        if (dtDados != null)
                            objESCLOCALUSUARIO.Gravar(dtDados, conn, transacao);
                        dtDados = escLocalUsuario.GetChanges(DataRowState.Added);
                        if (dtDados != null)
                            objESCLOCALUSUARIO.Gravar(dtDados, conn, transacao);

                        transacao.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The transaction is still null if Open or BeginTransaction failed.
                        // Returning keeps the user on the page with the session table intact, so
                        // saving can be retried.
                        if (transacao != null)
                            transacao.Rollback();
                        Utilitarios.Alerta(this.ddlUsuario, Utilitarios.MensagemErro(ex));
                        return;
                    }
                }
            }

            ((Library.MasterPages.Cadastro)this.Master).Salvo = null;

            // Reached after a successful save or when there was nothing to save.
            this.Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", Request.QueryString["Id"]));
        }

        /// <summary>
        /// Exclui a linha da grid escolhida
        /// </summary>
        private void ExcluiItemListagem()
        {
            try
            {
                // Stays null when no row is selected. Each selected row appends ";" and its
                // IDUSUARIO, giving for example ";12;34".
                string selectedItens = null;
                
                // Grava todas as chaves das linhas selecionadas em um array (considerando que pode ser múltipla-seleção na grid)
                for (int i = 0; i < grdItem.VisibleRowCount; i++)
                {
                    if (grdItem.Selection.IsRowSelected(i))
                    {
                        selectedItens += ";" + grdItem.GetRowValues(i, new string[] { "IDUSUARIO" });
                    }
                }

                // exclui, caso haja algo a ser excluido
                if (selectedItens != null)
                {
                    // Splitting ";12;34" gives "", "12" and "34". The leading empty entry is
                    // skipped by the check below.
                    string[] arrSelectedItens = selectedItens.Split(';');
                    foreach (string item in arrSelectedItens)
                    {
                        if (item.Trim() != "")
                        {
                            // Rebuilds KEYFIELD from the query Id and the user id, so Id "5" and
                            // user "12" give "512". Delete marks loaded rows as Deleted for Salvar
                            // and removes rows added in this session outright.
                            this.dados.FindByKEYFIELD(Request.QueryString["Id"] + item).Delete();
                        }
                    }
                }

                BindItens();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.ddlUsuario, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Altera a situação da linha da grid escolhida
        /// </summary>
        /// <param name="compositeKey"></param>
        /// <param name="situacao"></param>
        private void EditarLinha(string compositeKey, decimal situacao)
        {
            try
            {
                // A loaded row becomes Modified and is written with the modified batch. A row
                // added in this session stays Added.
                this.dados.FindByKEYFIELD(compositeKey).SITUACAO = situacao;

                // Closes the grid's edit form before rebinding.
                grdItem.CancelEdit();
                BindItens();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.ddlUsuario, Utilitarios.MensagemErro(ex));
            }
        }

        private void ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF funcionalidade, string tituloPopup)
        {
            // Query parameters for the audit query page. Id1 carries the institution id.
            Hashtable parametros = new Hashtable();
            parametros.Add("Sigla", this.SiglaModulo);
            parametros.Add("Func", ((int)funcionalidade).ToString());
            parametros.Add("Id1", Request.QueryString["Id"]);
            parametros.Add("Titulo", tituloPopup);
            parametros.Add("GeraPostBackVolta", "n");

            // Opens the audit query page of the ControleAcesso module in a modal popup.
            PopUpModalDX.CriarPopupModal(this.popUp, 450, 770, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Histórico",
                Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, parametros)
            );
        }

        #endregion
    }
}
