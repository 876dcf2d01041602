/*
 * Edit form for a single message record. On the first request it fills the module list and then,
 * depending on the page action, either sets up an empty form, loads an existing row to edit, or
 * loads it read-only. Existing rows are looked up by the Id query-string value in the inherited
 * DadosPesquisa table. Saving validates the form and builds a new MENSAGEM row from the controls.
 * It hands that row, with an Oracle connection and transaction, to MENSAGEM.Gravar, then commits,
 * or rolls back on any exception. After a save the user goes back to the consultation page or
 * returns here in insert mode.
 */
namespace Configuracoes.WebForms.Mensagem
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using DevExpress.Data;
    using DevExpress.Data.Filtering;
    using DevExpress.Data.Linq;
    using DevExpress.Data.Linq.Helpers;
    using DevExpress.Web;
    using DevExpress.Web.Data;
    using Utils.Classes;
    using Utils.Controls;
    using Library.MasterPages;
    using Lib;
    using ControleAcesso.Classes.Modulo;

    public partial class CadMensagem : CadastroBase
    {        
        /// <summary>
        /// Target of the close and save-and-close redirects; also the base path for the Consultar
        /// action.
        /// </summary>
        public const string PaginaConsulta = "/WebForms/Mensagem/ConsMensagem.aspx";

        protected Label lblCodigo;
        protected TextBoxUtils txtCodigo;
        protected Label lblAssunto;
        protected TextBoxUtils txtAssunto;
        protected Label lblMensagem;
        protected DevExpress.Web.ASPxHtmlEditor.ASPxHtmlEditor heMensagem;
        protected Label lblDataExibicaoIni;
        protected TextBoxUtils txtDataexibicaoIni;
        protected AjaxControlToolkit.CalendarExtender txtDataUltFat_CalendarExtender;
        protected Label lblDataExibicaoFin;
        protected TextBoxUtils txtDataExibicaoFin;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender1;
        protected Label lblExibirPopUp;
        protected RadioButtonListUtils rbExibirPopUp;
        protected Label lblModulo;
        protected DropDownList ddlModulo;
        protected Label lblRecorrente;
        protected RadioButtonListUtils rbRecorrente;
        protected Label lblRecorrenteDia;
        protected TextBoxUtils txtRecorrenteDia;
        protected Label lblSituacao;
        protected RadioButtonListUtils rbSituacao;
        protected ASPxPopupControl popUp;
        protected ASPxButton btnSalvarNovo;
        protected ASPxButton btnSalvarFechar;
        protected ASPxButton btnHistorico;
        protected ASPxButton btnFechar;

        /// <summary>
        /// Read and written through the Utilitarios session helpers under the key "codigo".
        /// PreparaAlteracao sets it from the query string, and Salvar overwrites it with the value
        /// Gravar returns.
        /// </summary>
        string codigo
        {
            get { return Utilitarios.GetSession<string>(Page, "codigo", false); }
            set { Utilitarios.AddSession<string>(Page, "codigo", value); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request fills the form; on postbacks the controls keep the posted
            // values, and refilling here would overwrite the user's edits.
            if (!IsPostBack)
            {
                // Must run before the Prepara methods, because PreparaAlteracao and
                // PreparaInclusao set ddlModulo.SelectedValue, which has to match a loaded item.
                CarregarModulo();

                // Any action not listed leaves the controls as the markup defines them.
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
                    default:
                        break;
                }

                ScriptManager.GetCurrent(Page).SetFocus(txtAssunto);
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
            Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar));
        }

        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.Mensagem, "Histórico");
        }

        protected void rbRecorrente_SelectedIndexChanged(object sender, EventArgs e)
        {
            // "1" marks a recurring message; the day box is only editable in that case.
            if (rbRecorrente.SelectedValue == "1")
            {
                txtRecorrenteDia.Enabled = true;
                txtRecorrenteDia.Focus();
            }
            else
                txtRecorrenteDia.Enabled = false;            
        }

        /// <summary>
        /// The status filter passed to GetListaModulo is fixed at 1. A failure is shown as an alert
        /// instead of being thrown, so the page still renders.
        /// </summary>
        private void CarregarModulo()
        {
            int situacao = 1;

            try
            {
                MODULO objMODULO = new MODULO();
                ddlModulo.Items.AddRange(objMODULO.GetListaModulo(null, null, null, situacao));
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        private void PreparaAlteracao()
        {

            try
            {
                ((Cadastro)Master).Titulo = "Alterar Mensagem";

                // A missing Id, a non-numeric Id, a null DadosPesquisa or an Id not found in the
                // table each raise an exception here or on the next lines. The catch below turns
                // it into an alert.
                codigo = Page.Request.QueryString["Id"].ToString();
                Configuracoes.Classes.Mensagem.DsMENSAGEM.MENSAGEMRow rowm =
                ((Configuracoes.Classes.Mensagem.DsMENSAGEM.MENSAGEMDataTable)DadosPesquisa).FindByIDMENSAGEM(decimal.Parse(codigo));

                txtCodigo.Text = rowm.IDMENSAGEM.ToString();
                txtAssunto.Text = rowm.TITULO;
                heMensagem.Html = rowm.MENSAGEM;
                // Dates are written as dd/MM/yyyy; Salvar reads them back with DateTime.Parse, so
                // the two formats must agree.
                txtDataexibicaoIni.Text = rowm.DATAEXIBICAOINI.ToString("dd/MM/yyyy");
                txtDataExibicaoFin.Text = rowm.IsDATAEXIBICAOFINNull() ? string.Empty : rowm.DATAEXIBICAOFIN.ToString("dd/MM/yyyy");
                rbExibirPopUp.SelectedValue = rowm.EXIBIRPOPUP.ToString();                
                ddlModulo.SelectedValue = rowm.IsIDMODULONull() ? string.Empty : rowm.IDMODULO.ToString();
                rbRecorrente.SelectedValue = rowm.RECORRENTE.ToString();
                txtRecorrenteDia.Text = rowm.IsRECORRENTEDIANull() ? string.Empty : rowm.RECORRENTEDIA.ToString();
                // Only enables the day box; for non-recurring rows it keeps whatever state the
                // markup gives it.
                if (rowm.RECORRENTE == 1) { txtRecorrenteDia.Enabled = true; }
                rbSituacao.SelectedValue = rowm.SITUACAO.ToString();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Reuses PreparaAlteracao to fill the fields, then replaces the title and disables every
        /// input and both save buttons. Close and history stay usable. PreparaAlteracao catches its
        /// own errors, so the controls are disabled even if loading failed.
        /// </summary>
        private void PreparaVisualizacao()
        {
            try
            {
                PreparaAlteracao();

                ((Cadastro)Master).Titulo = "Visualizar Mensagem";
                
                txtCodigo.Enabled = false;
                txtAssunto.Enabled = false;
                heMensagem.Enabled = false;
                txtDataexibicaoIni.Enabled = false;
                txtDataExibicaoFin.Enabled = false;
                rbExibirPopUp.Enabled = false;                
                ddlModulo.Enabled = false;
                rbRecorrente.Enabled = false;
                txtRecorrenteDia.Enabled = false;
                rbSituacao.Enabled = false;

                btnSalvarFechar.Enabled = false;
                btnSalvarNovo.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        private void PreparaInclusao()
        {
            try
            {
                ((Cadastro)Master).Titulo = "Incluir Mensagem";

                txtCodigo.Text = string.Empty;
                txtAssunto.Text = string.Empty;
                heMensagem.Html = string.Empty;
                // New messages default to today as start date, no popup ("0"), not recurring ("0")
                // and situation "1".
                txtDataexibicaoIni.Text = DateTime.Now.ToString("dd/MM/yyyy");
                txtDataExibicaoFin.Text = string.Empty;
                rbExibirPopUp.SelectedValue = "0";
                ddlModulo.SelectedValue = string.Empty;
                rbRecorrente.SelectedValue = "0";
                txtRecorrenteDia.Text = string.Empty; txtRecorrenteDia.Enabled = false;
                rbSituacao.SelectedValue = "1";
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        private void Salvar(bool fechar)
        {
            // An empty result means the generic required-field check passed; the two checks below
            // append to it.
            string msg = Utilitarios.ValidaPreenchimento(Page);

            ///tratamento para verificar se o htmleditor.Html deve ser preenchido
            if (heMensagem.Html == string.Empty) { msg += msg != string.Empty ? "\\n - O campo Memsagem deve ser preenchido!" : " - O campo Memsagem deve ser preenchido!"; }
            // The C# literal holds a backslash followed by n, not a newline character. The
            // separator is only added when msg already has text. For example, with both fields
            // missing the result is " - O campo Memsagem ...\n - O campo Recorrente Dia ...", and
            // a single error has no leading separator.
            if (rbRecorrente.SelectedValue == "1" && txtRecorrenteDia.Text == string.Empty) { msg += msg != string.Empty ? "\\n - O campo Recorrente Dia deve ser preenchido!" : " - O campo Recorrente Dia deve ser preenchido!"; }

            if (msg == string.Empty)
            {
                // The using block disposes the connection on every exit, including the return
                // inside the catch.
                using (System.Data.OracleClient.OracleConnection con =
                    new System.Data.OracleClient.OracleConnection(
                    System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    // Starts as null so the catch can tell whether BeginTransaction ran; Open may
                    // throw before it.
                    System.Data.OracleClient.OracleTransaction tr = null;
                    try
                    {
                        con.Open();
                        tr = con.BeginTransaction();

                        // A fresh, detached row is filled from the controls; the cached row in
                        // DadosPesquisa is not modified.
                        var campos = new Configuracoes.Classes.Mensagem.DsMENSAGEM.MENSAGEMDataTable();
                        Configuracoes.Classes.Mensagem.DsMENSAGEM.MENSAGEMRow row = campos.NewMENSAGEMRow();

                        // Inserts send 0 as the key. Gravar also receives the action, and its
                        // returned value is what ends up in codigo.
                        if (Utilitarios.GetAcao() == AcoesPagina.Alterar) { row.IDMENSAGEM = Convert.ToInt32(txtCodigo.Text); }
                        else { row.IDMENSAGEM = 0; }
                                               
                        // Titles are always stored upper-case.
                        row.TITULO = txtAssunto.Text.ToUpper();
                        row.MENSAGEM = heMensagem.Html;
                        // Parsed with the server's current culture from the dd/MM/yyyy text. An
                        // empty end date becomes a database null.
                        row.DATAEXIBICAOINI = DateTime.Parse(txtDataexibicaoIni.Text);
                        if (txtDataExibicaoFin.Text != string.Empty) { row.DATAEXIBICAOFIN = DateTime.Parse(txtDataExibicaoFin.Text); }
                        else { row.SetDATAEXIBICAOFINNull(); }
                        row.EXIBIRPOPUP = Convert.ToInt16(rbExibirPopUp.SelectedValue);
                        // An empty module selection is stored as null rather than 0.
                        if (ddlModulo.SelectedValue != string.Empty) { row.IDMODULO = Convert.ToInt32(ddlModulo.SelectedValue); }
                        else { row.SetIDMODULONull(); }
                        row.RECORRENTE = Convert.ToInt32(rbRecorrente.SelectedValue);
                        // An empty day box stores null.
                        if (txtRecorrenteDia.Text != string.Empty) { row.RECORRENTEDIA = Convert.ToInt32(txtRecorrenteDia.Text); }
                        else { row.SetRECORRENTEDIANull(); }
                        row.SITUACAO = Convert.ToInt32(rbSituacao.SelectedValue);
                        
                        var objMENSAGEM = new Configuracoes.Classes.Mensagem.MENSAGEM();
                        // Besides the row, Gravar gets the open connection and transaction plus
                        // the company, user, module sigla, client host name and request URL.
                        codigo = objMENSAGEM.Gravar(row, Utilitarios.GetAcao(), con, tr,
                                            IdEmpresaLogada, IdUsuarioLogado, SiglaModulo,
                                            Page.Request.UserHostName, Page.Request.Url.ToString());
                        // Commit happens only after Gravar returns without throwing.
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rollback only if a transaction was started. The return skips the
                        // redirects, so the form keeps the entered values.
                        if (tr != null) tr.Rollback();
                        Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
                        return;
                    }
                }

                if (fechar)
                {
                    ((Cadastro)Master).Salvo = null;

                    // When editing, the same Id is passed back to the consultation page.
                    if (Request.QueryString["Id"] != null)
                    {
                        Response.Redirect(
                            Utilitarios.Redirecionar(PaginaConsulta,
                            AcoesPagina.Consultar, "Id", Request.QueryString["Id"]));
                    }
                    else
                        Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar));
                }
                else
                {
                    ((Cadastro)Master).Salvo = true;
                    // Save-and-new reloads this page in insert mode with Salvo set to true, which
                    // starts an empty form.
                    Response.Redirect(Utilitarios.Redirecionar(Page.Request.Path, AcoesPagina.Incluir));
                }
            }
            else
                Utilitarios.Alerta(txtCodigo, msg);
        }

        /// <summary>
        /// Opens the audit consultation page of the ControleAcesso module in a modal popup. The
        /// page is filtered by module sigla, functionality and the current record's Id.
        /// </summary>
        private void ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF
            funcionalidade,
            string tituloPopup)
        {
            try
            {
                System.Collections.Hashtable parametros = new System.Collections.Hashtable();

                parametros.Add("Sigla", SiglaModulo);
                parametros.Add("Func", funcionalidade.GetHashCode().ToString());
                // Taken from the query string, so it is null on an insert page that has no Id.
                parametros.Add("Id1", Request.QueryString["Id"]);
                parametros.Add("Titulo", tituloPopup);
                // Passes "n" under the key GeraPostBackVolta.
                parametros.Add("GeraPostBackVolta", "n");

                // Size arguments 450 and 770; the URL is built for another module with the
                // Consultar action and the parameters above.
                PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true, PopupVerticalAlign.WindowCenter, "Histórico", Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, parametros));
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }            
        }
    }
}
