/*
 * Drives a form that links an institution to a teaching level, modality, series or course and
 * shift, plus three activity radio lists and a status. On the first request the page action picks
 * the include, edit or view setup. Edit and view read the record from the base class's
 * DadosPesquisa, keyed by the Id query-string value. The institution comes from a typed
 * integration id, looked up when the text changes, or from a modal lookup. That lookup's client
 * callback fills the fields and clicks a hidden button so the server copies the id. The chosen
 * level drives the modality and series lists and whether the course fields are editable, and
 * saving validates, calls ESCLOCALSERIE.Gravar and redirects.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Utils.Classes;
using Utils.Controls;
using Configuracoes.Classes;
using Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIETableAdapters;

namespace Configuracoes.WebForms.EscLocalSerie
{
    public partial class CadEscLocalSerie : Utils.Classes.CadastroBase
    {
        /// <summary>
        /// Target of the close and save-and-close redirects, which add the record's Id when one is
        /// known.
        /// </summary>
        public const string PaginaConsulta = "/WebForms/EscLocalSerie/ConsEscLocalSerie.aspx";

        #region variaveis

        /// <summary>
        /// Key of the record being edited, as text. It is an instance field, so every request
        /// starts at "0". PreparaAlteracao sets it from the query string, and Salvar sets it from
        /// Gravar's return. The Carrega* loaders use it to find the stored row, so it must be set
        /// before they run in edit or view mode.
        /// </summary>
        private String codigo = "0";

        #endregion

        #region métodos

        #region Page_Load

        /// <summary>
        /// Setup runs only on the first request. Postbacks keep control state and only run their
        /// event handlers. An action outside the three cases leaves the form unloaded.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                switch (Utilitarios.GetAcao())
                {
                    case AcoesPagina.Incluir:
                        {
                            PreparaInclusao();
                            break;
                        }
                    case AcoesPagina.Alterar:
                        {
                            PreparaAlteracao();
                            break;
                        }
                    case AcoesPagina.Visualizar:
                        {
                            PreparaVisualizacao();
                            break;
                        }
                    default:
                        break;
                }

                // Focus starts on the integration id box in every mode, including view mode, where
                // that box is disabled.
                ScriptManager.GetCurrent(this.Page).SetFocus(txtIdIntegracaoInst);
            }
        }

        #endregion

        #region OnPreRender

        /// <summary>
        /// Sobrescrita o OnPreRender da página (para atribuir o Callback)
        /// </summary>
        /// <param name="e">EventArgs para conversão.</param>
        protected override void OnPreRender(EventArgs e)
        {
            // Rebuilt on every render because the control ClientIDs it embeds are only final at
            // this point. btnLupa opens the lookup popup with CallBackEscLocal named in its query
            // string.
            StringBuilder stb = new StringBuilder();

            stb.Append("<script language='javascript'>");
            stb.Append("function CallBackEscLocal(sender, e) {");
            stb.Append("if (e != null)");
            stb.Append("{");
            stb.Append("document.getElementById('" + this.txtRazaoSocialInst.ClientID + "').value  = e.text;");
            stb.Append("document.getElementById('" + this.txtIdIntegracaoInst.ClientID + "').value  = e.idintegracao;");
            stb.Append("document.getElementById('" + this.HiddenIdLocal.ClientID + "').value = e.value;");
            stb.Append("};");
            // The hidden-button click runs even when e is null, so closing the lookup without a
            // choice still posts back and copies the current hidden value.
            stb.Append("document.getElementById('" + this.btnGeraPostBack.ClientID + "').click();"); //Como o callback pressupõem um asp:dropdownlist, ao chamar a modal, chama um botão para funcionar o OnChange.
            stb.Append("}");
            stb.Append("</script>");

            // The last argument is false because the string already carries its own script tags.
            // The fixed "CallBack" key keeps the block from being registered twice in one render.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "CallBack", stb.ToString(), false);

            base.OnPreRender(e);
        }

        #endregion

        #region eventos

        #region OnClick dos Botões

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
            // Passes the incoming Id back to the consultation page when there is one, and
            // otherwise returns without a key.
            if (this.Request.QueryString["Id"] != null)
            {
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta,
                    AcoesPagina.Consultar, "Id", this.Request.QueryString["Id"]));
            }
            else
            {
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta,
                    AcoesPagina.Consultar, null));
            }


        }

        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            // In include mode this button is disabled, since ChamaPopupHistorico needs an existing
            // row.
            ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.SeriesCursosInstEnsino, "Séries ou Cursos da Instituição de Ensino");
        }

        #endregion

        #region OnClick das Imagens

        protected void btnLupa_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Opens the lookup in a 500-by-950 popup. The relative path climbs two folders from
            // this page's folder to reach WebForms/PopUp.
            Lib.PopUpModalDX.CriarPopupModal(popUp, 500, 950, true, true, DevExpress.Web.PopupVerticalAlign.TopSides, "", "../../WebForms/PopUp/PopUpPesqEscLocal.aspx?CallBack=CallBackEscLocal");
        }

        #endregion

        #region SelectedIndexChanged dos DropDowns

        /// <summary>
        /// Modality and series both reload from the level id, so the series list does not depend on
        /// the selected modality. Any failure shows as an alert next to the course code box.
        /// </summary>
        protected void ddlNivelEnsino_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CarregaModalidades(ddlNivelEnsino.SelectedValue);
                CarregaSeriesCursos(ddlNivelEnsino.SelectedValue);
                // Course fields follow the level's display text, not its id.
                HabilitaCursos(ddlNivelEnsino.SelectedItem.Text);
                ScriptManager.GetCurrent(this.Page).SetFocus(ddlModalidadeEnsino);
            }
            catch (Exception erro)
            {
                Utilitarios.Alerta(this.txtCodCurso, Utilitarios.MensagemErro(erro));
            }
        }

        #endregion

        #region outros

        //Utilizado para fazer o Callback da Index
        protected void btnGeraPostBack_Click(object sender, EventArgs e)
        {
            // The client callback wrote the id only into the hidden field, so this postback copies
            // it into the visible box.
            txtIdLocal.Text = HiddenIdLocal.Value;
        }

        protected void txtIdIntegracaoInst_TextChanged(object sender, EventArgs e)
        {
            // Fires whenever the typed id changes and replaces any institution picked through the
            // lookup.
            ValidaIDItegracaoInstituicao(txtIdIntegracaoInst.Text);
        }
        #endregion

        #endregion

        #region prepara pagina

        #region PreparaAlteracao

        /// <summary>
        /// Loads an existing record into the form and locks the four dropdowns that identify it, so
        /// only the institution, course fields and radio lists can change.
        /// </summary>
        private void PreparaAlteracao()
        {
            try
            {
                ((Configuracoes.Library.MasterPages.Cadastro)this.Master).Titulo = "Alterar Séries ou Cursos da Instituição de Ensino";
                // A missing or unknown Id leaves the lookup without a row. The exception from the
                // next lines is caught below and shown as an alert, leaving the form partly
                // filled.
                this.codigo = this.Request.QueryString["Id"];

                Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTARow linhaLocalSerie = ((Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable)this.DadosPesquisa).FindByKEYFIELD(this.codigo);

                HiddenIdLocal.Value = linhaLocalSerie.IDLOCAL.ToString();
                txtIdLocal.Text = linhaLocalSerie.IDLOCAL.ToString();
                txtIdIntegracaoInst.Text = linhaLocalSerie.IDINTEGRACAOLOCAL;
                txtRazaoSocialInst.Text = linhaLocalSerie.NOMELOCAL;

                // Each list must be filled before its SelectedValue is set, and modality and
                // series need the level first. The loaders append the stored value if the filtered
                // source lacks it, so these assignments find a matching item.
                CarregaNiveis();
                ddlNivelEnsino.SelectedValue = linhaLocalSerie.IDNIVEL.ToString();
                CarregaModalidades(ddlNivelEnsino.SelectedValue);
                ddlModalidadeEnsino.SelectedValue = linhaLocalSerie.IDMODALIDADE.ToString();
                CarregaSeriesCursos(ddlNivelEnsino.SelectedValue);
                ddlSerie.SelectedValue = linhaLocalSerie.IDSERIE.ToString();
                CarregaTurnos();
                ddlTurno.SelectedValue = linhaLocalSerie.IDTURNO.ToString();

                if (!linhaLocalSerie.IsCODCURSONull())
                {
                    txtCodCurso.Text = linhaLocalSerie.CODCURSO;
                }

                if (!linhaLocalSerie.IsNOMECURSONull())
                {
                    txtNomeCurso.Text = linhaLocalSerie.NOMECURSO;
                }

                rbAtvSab.SelectedValue = linhaLocalSerie.ATVSAB.ToString();
                rbAtvDom.SelectedValue = linhaLocalSerie.ATVDOM.ToString();
                rbAtvFer.SelectedValue = linhaLocalSerie.ATVFER.ToString();
                rbSituacao.SelectedValue = linhaLocalSerie.SITUACAO.ToString();

                // Runs after the level is selected so the course fields are enabled or disabled to
                // match the stored level.
                HabilitaCursos(ddlNivelEnsino.SelectedItem.Text);

                // These stay disabled on later postbacks through view state, so ddlNivelEnsino's
                // change handler cannot fire while editing.
                ddlNivelEnsino.Enabled = false;
                ddlModalidadeEnsino.Enabled = false;
                ddlSerie.Enabled = false;
                ddlTurno.Enabled = false;
            }
            catch (Exception erro)
            {
                Utilitarios.Alerta(this.txtCodCurso, Utilitarios.MensagemErro(erro));
            }
        }

        #endregion

        #region PreparaVisualizacao

        /// <summary>
        /// Reuses the edit setup, then replaces the title and disables the remaining inputs and
        /// both save buttons. btnHistorico stays usable, and ddlTurno is already locked by
        /// PreparaAlteracao.
        /// </summary>
        private void PreparaVisualizacao()
        {
            try
            {
                // Errors inside PreparaAlteracao are caught there, so the disabling below still
                // runs after a failed load.
                PreparaAlteracao();
                ((Configuracoes.Library.MasterPages.Cadastro)this.Master).Titulo = "Visualizar Séries ou Cursos da Instituição de Ensino";

                this.txtIdIntegracaoInst.Enabled = false;
                this.btnLupa.Enabled = false;
                this.ddlNivelEnsino.Enabled = false;
                this.ddlModalidadeEnsino.Enabled = false;
                this.ddlSerie.Enabled = false;
                this.txtCodCurso.Enabled = false;
                this.txtNomeCurso.Enabled = false;
                this.rbAtvSab.Enabled = false;
                this.rbAtvDom.Enabled = false;
                this.rbAtvFer.Enabled = false;
                this.rbSituacao.Enabled = false;

                this.btnSalvarFechar.Enabled = false;
                this.btnSalvarNovo.Enabled = false;
            }
            catch (Exception erro)
            {
                Utilitarios.Alerta(this.txtCodCurso, Utilitarios.MensagemErro(erro));
            }
        }

        #endregion

        #region PreparaInclusao

        /// <summary>
        /// Only levels and shifts are loaded. Modality and series stay empty until a level is
        /// chosen and its change handler fills them.
        /// </summary>
        private void PreparaInclusao()
        {
            try
            {
                ((Configuracoes.Library.MasterPages.Cadastro)this.Master).Titulo = "Incluir Séries ou Cursos da Instituição de Ensino";
                CarregaNiveis();

                CarregaTurnos();

                Utilitarios.PreparaInclusao(this.Page);

                // No saved record exists yet, so there is no row for the history lookup.
                this.btnHistorico.Enabled = false;
            }
            catch (Exception erro)
            {
                Utilitarios.Alerta(this.txtCodCurso, Utilitarios.MensagemErro(erro));
            }
        }

        #endregion

        #endregion

        #region prapara grava alteração

        #region Salvar
        /// <summary>
        /// Validates, saves, then redirects. With fechar true it goes to the consultation page, and
        /// with false it reloads this page in include mode. Validation or save errors show an alert
        /// and return without redirecting.
        /// </summary>
        private void Salvar(bool fechar)
        {
            try
            {
                string stbMensagem = string.Empty;

                // An empty string means every required control passed, and any other text is the
                // alert message.
                stbMensagem = Utils.Classes.Utilitarios.ValidaPreenchimento(this.Page);

                if (this.txtNomeCurso.Enabled && txtNomeCurso.Text == string.Empty)
                {
                    // Entries are joined with the two characters backslash and n (a verbatim
                    // string), not a newline character. For example, one prior error plus this
                    // check gives "<prior>\n - O campo Nome do Curso deve ser Preenchido!".
                    stbMensagem = stbMensagem.Equals(string.Empty) ? " - O campo Nome do Curso deve ser Preenchido!" : stbMensagem + @"\n - O campo Nome do Curso deve ser Preenchido!";
                }

                if (stbMensagem == string.Empty)
                {
                    Configuracoes.Classes.EscLocalSerie.ESCLOCALSERIE escLocalSerie = new Configuracoes.Classes.EscLocalSerie.ESCLOCALSERIE();

                    // Gravar receives the page instead of values, so the uppercase text is written
                    // back into the controls before the call.
                    txtNomeCurso.Text = txtNomeCurso.Text.ToUpper();
                    txtCodCurso.Text = txtCodCurso.Text.ToUpper();
                    // The returned key feeds the redirect below, and "0" there means no key to
                    // pass on.
                    codigo = escLocalSerie.Gravar(this.Page, this.IdEmpresaLogada.ToString(), this.IdUsuarioLogado.ToString(), this.SiglaModulo, Utilitarios.GetAcao());
                }
                else
                {
                    Utilitarios.Alerta(this.txtCodCurso, stbMensagem);
                    return;
                }
            }
            catch (Exception erro)
            {
                Utilitarios.Alerta(this.txtCodCurso, Utilitarios.MensagemErro(erro));
                return;
            }

            // The redirects sit outside the try because Response.Redirect ends the response with a
            // ThreadAbortException, which the general catch above would otherwise intercept.
            if (fechar)
            {
                ((Configuracoes.Library.MasterPages.Cadastro)this.Master).Salvo = null;

                // For example, a save returning "15" redirects to the consultation page with
                // Id=15, while "0" redirects without an Id.
                if (codigo != "0")
                {
                    Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta,
                    AcoesPagina.Consultar, "Id", codigo.ToString()));
                }
                else
                {
                    Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(PaginaConsulta,
                    AcoesPagina.Consultar, null));
                }
            }
            else
            {
                ((Configuracoes.Library.MasterPages.Cadastro)this.Master).Salvo = true;

                // Reloads this same path in include mode to start a new record. Salvo is set to
                // true, while save-and-close sets it to null.
                Response.Redirect(Utils.Classes.Utilitarios.Redirecionar(Page.Request.Path,
                    AcoesPagina.Incluir, null));
            }
        }
        #endregion

        #region chama Popup Histórico

        /// <summary>
        /// Opens the audit history for the current record in a 450-by-770 popup hosted by the
        /// ControleAcesso module. The record is identified by four ids taken from the row named in
        /// the Id query string.
        /// </summary>
        private void ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF funcionalidade, string tituloPopup)
        {
            try
            {
                Hashtable Parametros = new Hashtable();

                Parametros.Add("Sigla", this.SiglaModulo);
                // The functionality is passed as the string form of its GetHashCode value.
                Parametros.Add("Func", funcionalidade.GetHashCode().ToString());
                Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTARow linha;
                linha = ((Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable)this.DadosPesquisa).FindByKEYFIELD(Request.QueryString["Id"]);
                // Id1 to Id4 carry the local, series, modality and shift ids. These are the same
                // four values that PreparaAlteracao locks, and together they identify the record.
                Parametros.Add("Id1", linha.IDLOCAL.ToString());
                Parametros.Add("Id2", linha.IDSERIE.ToString()); // Série
                Parametros.Add("Id3", linha.IDMODALIDADE.ToString());
                Parametros.Add("Id4", linha.IDTURNO.ToString());
                Parametros.Add("Titulo", tituloPopup);
                Parametros.Add("GeraPostBackVolta", "n");


                Lib.PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Histórico", Utils.Classes.Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, Parametros));
            }
            catch (Exception erro)
            {

                Utilitarios.Alerta(this.txtCodCurso, Utilitarios.MensagemErro(erro));
            }
        }

        #endregion
        #endregion

        #region gerais

        #region Outros métodos

        #region CarregaNiveis

        /// <summary>
        /// Fills the level list from the source with filter "1". In edit or view mode it also
        /// guarantees the record's stored level is present.
        /// </summary>
        private void CarregaNiveis()
        {
            try
            {
                Classes.EscNivel.ESCNIVEL fonte = new Classes.EscNivel.ESCNIVEL();
                ddlNivelEnsino.Items.Clear();

                ddlNivelEnsino.Items.AddRange(fonte.GetListaEscNivel(null, null, "1"));

                // A stored level missing from the filtered list is appended from the row. For
                // example, a row with IDNIVEL 7 absent from the list adds an item with value "7"
                // and DESCRICAONIVEL as its text, so the later SelectedValue assignment succeeds.
                if (Utilitarios.GetAcao() != AcoesPagina.Incluir)
                {
                    ListItem item = ddlNivelEnsino.Items.FindByValue(((Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable)this.DadosPesquisa).FindByKEYFIELD(this.codigo).IDNIVEL.ToString());

                    if (item == null)
                    {
                        item = new ListItem();
                        item.Text = ((Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable)this.DadosPesquisa).FindByKEYFIELD(this.codigo).DESCRICAONIVEL;
                        item.Value = ((Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable)this.DadosPesquisa).FindByKEYFIELD(this.codigo).IDNIVEL.ToString();
                        ddlNivelEnsino.Items.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrown with only the message text. The callers catch it and show that text in
                // their alert.
                throw new Exception(ex.Message);
            }
        }

        #endregion

        #region CarregaModalidades

        /// <summary>
        /// Rebuilds the modality list for a level. An empty level id, such as the level list's
        /// blank choice, leaves the list cleared.
        /// </summary>
        private void CarregaModalidades(string idNivel)
        {
            try
            {
                ddlModalidadeEnsino.Items.Clear();

                // Checks against string.Empty only, so a null id would go on to the source query.
                if (idNivel != string.Empty)
                {
                    Classes.EscModalidade.ESCMODALIDADE fonte = new Classes.EscModalidade.ESCMODALIDADE();
                    ddlModalidadeEnsino.Items.AddRange(fonte.GetListaEscModalidade(null, null, idNivel, "1"));

                    if (Utilitarios.GetAcao() != AcoesPagina.Incluir)
                    {
                        // Same fallback as the level list: the stored modality is appended with
                        // DESCRICAOMODALIDADE when the filtered list lacks it.
                        ListItem item = ddlModalidadeEnsino.Items.FindByValue(((Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable)this.DadosPesquisa).FindByKEYFIELD(this.codigo).IDMODALIDADE.ToString());

                        if (item == null)
                        {
                            item = new ListItem();
                            item.Text = ((Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable)this.DadosPesquisa).FindByKEYFIELD(this.codigo).DESCRICAOMODALIDADE;
                            item.Value = ((Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable)this.DadosPesquisa).FindByKEYFIELD(this.codigo).IDMODALIDADE.ToString();
                            ddlModalidadeEnsino.Items.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion

        #region CarregaSeriesCursos

        /// <summary>
        /// Rebuilds the series list from the level id alone. An empty id leaves it cleared.
        /// </summary>
        private void CarregaSeriesCursos(string idNivel)
        {
            try
            {
                ddlSerie.Items.Clear();

                if (idNivel != string.Empty)
                {
                    Classes.EscSerie.ESCSERIE fonte = new Classes.EscSerie.ESCSERIE();
                    ddlSerie.Items.AddRange(fonte.GetListaEscSerie(null, null, idNivel, "1"));

                    if (Utilitarios.GetAcao() != AcoesPagina.Incluir)
                    {
                        // When absent, the stored series is appended using DESCRICAOSERIEDETALHADA
                        // as its text.
                        ListItem item = ddlSerie.Items.FindByValue(((Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable)this.DadosPesquisa).FindByKEYFIELD(this.codigo).IDSERIE.ToString());

                        if (item == null)
                        {
                            item = new ListItem();
                            item.Text = ((Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable)this.DadosPesquisa).FindByKEYFIELD(this.codigo).DESCRICAOSERIEDETALHADA;
                            item.Value = ((Configuracoes.Classes.EscLocalSerie.DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable)this.DadosPesquisa).FindByKEYFIELD(this.codigo).IDSERIE.ToString();
                            ddlSerie.Items.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion

        #region CarregaTurnos

        /// <summary>
        /// Shifts come from a fixed domain list. No fallback item is added, so the stored IDTURNO
        /// must exist in that domain for PreparaAlteracao's selection to succeed.
        /// </summary>
        private void CarregaTurnos()
        {
            try
            {
                ddlTurno.Items.Clear();

                ddlTurno.Items.AddRange(Configuracoes.Classes.Dominio.GetDominio(Dominio.Dominios.DomTurnoEscolar));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion

        #region HabilitaCursos

        /// <summary>
        /// Course code and name are editable, and the name is required, only for one level.
        /// </summary>
        private void HabilitaCursos(string descNivelEnsino)
        {
            try
            {

                // Case-insensitive exact match. "Ensino Superior" gives true, while "Ensino Médio"
                // or text with extra spaces gives false. Disabling does not clear text already
                // typed.
                txtCodCurso.Enabled = (descNivelEnsino.ToUpper() == "ENSINO SUPERIOR");
                txtNomeCurso.Enabled = txtCodCurso.Enabled;
                (this.txtNomeCurso as TextBoxUtils).Required = txtCodCurso.Enabled;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion

        #region ValidaIDItegracaoInstituicao

        /// <summary>
        /// Resolves a typed integration id to an institution and fills the name and both id
        /// holders. Empty input clears them silently, and an unknown id clears them and shows an
        /// alert.
        /// </summary>
        private void ValidaIDItegracaoInstituicao(string idIntegracao)
        {
            try
            {
                if (!string.IsNullOrEmpty(idIntegracao))
                {
                    Configuracoes.Classes.EscLocal.ESCLOCAL classeLocal = new Configuracoes.Classes.EscLocal.ESCLOCAL();
                    Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable dstLocal = new Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable();
                    // The id is the seventh filter argument, and the other filters are null.
                    dstLocal = classeLocal.GetEscLocal(null, null, null, null, null, null, idIntegracao, null, null);

                    // Only the first matching row is used when several share the id.
                    if (dstLocal.Rows.Count > 0)
                    {
                        txtRazaoSocialInst.Text = dstLocal[0].NOMEPESSOA;
                        HiddenIdLocal.Value = dstLocal[0].IDLOCAL.ToString();
                        txtIdLocal.Text = dstLocal[0].IDLOCAL.ToString();
                        ScriptManager.GetCurrent(this.Page).SetFocus(ddlNivelEnsino);
                    }
                    else
                    {
                        txtRazaoSocialInst.Text = string.Empty;
                        txtIdLocal.Text = string.Empty;
                        HiddenIdLocal.Value = string.Empty;
                        Utilitarios.Alerta(this.txtIdIntegracaoInst, "Nenhuma Instituição foi encontrada com o código digitado!");
                        ScriptManager.GetCurrent(this.Page).SetFocus(txtIdIntegracaoInst);
                    }
                }
                else
                {
                    // The integration id box itself is left as typed, which is empty in this
                    // branch.
                    txtRazaoSocialInst.Text = string.Empty;

                    txtIdLocal.Text = string.Empty;
                    HiddenIdLocal.Value = string.Empty;
                }

            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtIdIntegracaoInst, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        #endregion
        #endregion
        #endregion
        #endregion
    }
}
