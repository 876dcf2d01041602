/*
 * Searches school classes (turmas) by institution, teaching level, series/course and class code,
 * and routes to the class form for insert, edit and view. The institution is chosen either by
 * typing its integration code, resolved through ESCLOCAL, or through a lookup popup. The popup's
 * client callback fills the fields and clicks a hidden button to post back. Either path fills the
 * level list and then the series list. Consultar stores the result in DadosPesquisa and Bind shows
 * it in the grid. Before leaving for the form, GuardaFiltros saves the filters in FiltrosPesquisa;
 * when the page returns with the Consultar action, RecuperaFiltros restores them and the search
 * runs again.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Utils.Classes;

using Configuracoes.Classes.EscLocal;
using Configuracoes.Classes.EscLocalSerie;
using Configuracoes.Classes.EscTurma;
using EscTurmaDs = Configuracoes.Classes.EscTurma.DsESCTURMA;
using DevExpress.Web;
using Lib;
using Utils.Controls;

namespace Configuracoes.WebForms.EscTurma
{
    public partial class ConsEscTurma : ConsultaBase
    {
        public const string PaginaCadastro = "/WebForms/EscTurma/CadEscTurma.aspx";
        /// <summary>
        /// Grid key column; its value is passed as Id to the form on edit and view.
        /// </summary>
        public const string KeyField = "IDTURMA";

        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
            (Master as Configuracoes.Library.MasterPages.Consulta).Titulo = "Consultar Turmas";

            Utilitarios.AddEnterActionTextBox(txtIdIntegracaoInst, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtRazaoSocialInst, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtCodTurma, btnPesquisar);
            // Page_Load runs before the button handlers, so rebinding here on every postback gives
            // FocusedRowIndex and GetDataRow in those handlers the rows of DadosPesquisa.
            if (IsPostBack)
            {
                Bind();
                return;
            }

            Seguranca.ControlaAcesso(Page, (DataTable)Configuracoes.Classes.SessionsRep.GetSession(Page, Configuracoes.Classes.Sessoes.Menu));
            btnIncluir.Enabled = PermiteIncluir;

            // DadosPesquisa can still hold another page's table; that is replaced by an empty
            // class table. Only a class table combined with the Consultar action, as on a return
            // from the form, restores the filters and reruns the search.
            if (DadosPesquisa == null || !(DadosPesquisa is EscTurmaDs.ESCTURMA_CONSULTADataTable))
                DadosPesquisa = new EscTurmaDs.ESCTURMA_CONSULTADataTable();
            else
                if (Utilitarios.GetAcao() == AcoesPagina.Consultar)
                {
                    RecuperaFiltros();
                    Consultar();
                }

            ScriptManager.GetCurrent(Page).SetFocus(txtIdIntegracaoInst);
        }

        #endregion

        #region PreRender

        protected override void OnPreRender(EventArgs e)
        {
            StringBuilder vScript = new StringBuilder();
            // CallBackEscLocal is the name passed to the lookup popup in btnLupa_Click. It copies
            // e.text, e.value and e.idintegracao into the name box, the hidden local id and the
            // code box by their ClientIDs, then clicks btnGeraPostBack to post back.
            vScript.Append("<script language='javascript'>function CallBackEscLocal(sender, e) {");
            vScript.Append("if (e != null)");
            vScript.Append("{");
            vScript.Append("document.getElementById('" + txtRazaoSocialInst.ClientID + "').value  = e.text;");
            vScript.Append("document.getElementById('" + HiddenIdLocal.ClientID + "').value  = e.value;");
            vScript.Append("document.getElementById('" + txtIdIntegracaoInst.ClientID + "').value = e.idintegracao;");
            vScript.Append("document.getElementById('" + btnGeraPostBack.ClientID + "').click();");
            vScript.Append("}};");
            vScript.Append("</script>");
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "CallBack", vScript.ToString(), false);

            base.OnPreRender(e);

            // This runs on every render. With an Id, from a return from the form, the grid is
            // positioned on that key; otherwise it goes to the first page and first row.
            string Id = Request.QueryString["Id"];

            if (string.IsNullOrEmpty(Id))
            {
                grdConsulta.PageIndex = 0;
                grdConsulta.FocusedRowIndex = 0;
            }
            else
            {
                GridViewDX.PosicionaLinha(grdConsulta, Id);
            }

        }

        #endregion

        #region Botoes

        #region btnConsultar_Click

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            // Only the presence of text in the code box is checked here, not whether it matched an
            // institution.
            if (txtIdIntegracaoInst.Text != string.Empty)
                Consultar();
            else
            {
                Utilitarios.Alerta(txtIdIntegracaoInst, "Selecione uma Instituição de Ensino para a Consulta !");
                ScriptManager.GetCurrent(Page).SetFocus(txtIdIntegracaoInst);
            }
        }


        #endregion

        #region btnIncluir_Click

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            // The name box is filled only when a code or lookup resolved to an institution, so an
            // unknown code blocks inclusion.
            if (txtRazaoSocialInst.Text != string.Empty)
            {
                GuardaFiltros();
                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Incluir, "IdLocal", HiddenIdLocal.Value, "IdIntegracao", txtIdIntegracaoInst.Text, "NomeLocal", txtRazaoSocialInst.Text));
            }
            else
            {
                Utilitarios.Alerta(txtIdIntegracaoInst, "Selecione uma Instituição de Ensino para a Inclusão!");
                ScriptManager.GetCurrent(Page).SetFocus(txtIdIntegracaoInst);
            }
        }


        #endregion

        #region btnAlterar_Click

        protected void btnAlterar_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                // The focused row's institution is copied into the filter fields so the filters
                // saved next bring the search back to that row's institution.
                txtIdIntegracaoInst.Text = grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)["IDINTEGRACAOLOCAL"].ToString();
                txtRazaoSocialInst.Text = grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)["NOMELOCAL"].ToString();
                HiddenIdLocal.Value = grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)["IDLOCAL"].ToString();

                GuardaFiltros();

                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Alterar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
            {
                Utilitarios.Alerta(txtIdIntegracaoInst, "Selecione na lista o registro que deseja alterar!");
            }
        }


        #endregion

        #region btnExcluir_Click

        protected void btnExcluir_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                Excluir();
            }
            else
            {
                Utilitarios.Alerta(txtIdIntegracaoInst, "Selecione na lista o registro que deseja excluir!");
            }
        }


        #endregion

        #region btnVisualizar_Click

        protected void btnVisualizar_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
            {
                txtIdIntegracaoInst.Text = grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)["IDINTEGRACAOLOCAL"].ToString();
                txtRazaoSocialInst.Text = grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)["NOMELOCAL"].ToString();
                HiddenIdLocal.Value = grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)["IDLOCAL"].ToString();

                GuardaFiltros();

                Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Visualizar, "Id", grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)[KeyField].ToString()));
            }
            else
            {
                Utilitarios.Alerta(txtRazaoSocialInst, "Selecione na lista o registro que deseja visualizar!");
            }
        }

        #endregion

        #endregion

        #region btnLupa_Click

        /// <summary>
        /// The CallBack argument must match the function name registered in OnPreRender; renaming
        /// one requires renaming the other.
        /// </summary>
        protected void btnLupa_Click(object sender, ImageClickEventArgs e)
        {
            PopUpModalDX.CriarPopupModal(popUp, 500, 950, true, true, PopupVerticalAlign.TopSides, "",
                "../../WebForms/PopUp/PopUpPesqEscLocal.aspx?CallBack=CallBackEscLocal");
        }

        #endregion

        #region btnGeraPostBack_Click

        protected void btnGeraPostBack_Click(object sender, EventArgs e)
        {
            // The hidden field is set by the client callback just before this postback; if it is
            // empty, the lists are left as they are.
            if (!string.IsNullOrEmpty(HiddenIdLocal.Value))
            {
                CarregaNiveis(HiddenIdLocal.Value);
            }
        }

        #endregion

        #region ddlNivelEnsino_SelectedIndexChanged

        protected void ddlNivelEnsino_SelectedIndexChanged(object sender, EventArgs e)
        {
            CarregaSerieCurso(HiddenIdLocal.Value, ddlNivelEnsino.SelectedValue);
            ScriptManager.GetCurrent(Page).SetFocus(ddlNivelEnsino);
        }

        #endregion

        #region txtIdIntegracaoInst_TextChanged

        protected void txtIdIntegracaoInst_TextChanged(object sender, EventArgs e)
        {
            ValidaIDItegracaoInstituicao(txtIdIntegracaoInst.Text);
        }

        #endregion

        #region Funções

        private void CarregaNiveis(string idLocal)
        {
            try
            {
                Configuracoes.Classes.EscLocalSerie.ESCLOCALSERIE vESCLOCALSERIE = new Configuracoes.Classes.EscLocalSerie.ESCLOCALSERIE();
                ddlNivelEnsino.Items.Clear();
                ddlNivelEnsino.Items.AddRange(vESCLOCALSERIE.GetListaEscNivelByLocal(idLocal, null));
                // With exactly two items, the second one is selected and its series loaded. With
                // any other count, the series list is emptied so it never shows series from an
                // earlier level.
                if (ddlNivelEnsino.Items.Count == 2)
                {
                    ddlNivelEnsino.SelectedIndex = 1;
                    CarregaSerieCurso(idLocal, ddlNivelEnsino.SelectedValue);
                    ScriptManager.GetCurrent(Page).SetFocus(ddlSerie);
                }
                else
                {
                    ddlSerie.Items.Clear();
                    ScriptManager.GetCurrent(Page).SetFocus(ddlNivelEnsino);
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept; the exception goes on to the caller's catch, where it
                // becomes an alert.
                throw new Exception(ex.Message);
            }
        }/*CarregaNiveis*/

        private void CarregaSerieCurso(string idLocal, string idNivel)
        {
            try
            {
                // Cleared first, so a missing local id or level leaves the series list empty.
                ddlSerie.Items.Clear();
                if (!string.IsNullOrEmpty(idLocal) && !string.IsNullOrEmpty(idNivel))
                {
                    Configuracoes.Classes.EscLocalSerie.ESCLOCALSERIE vESCLOCALSERIE = new Configuracoes.Classes.EscLocalSerie.ESCLOCALSERIE();
                    ddlSerie.Items.AddRange(vESCLOCALSERIE.GetListaEscLocalSerieByLocal(idLocal, idNivel, null));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }/*CarregaSerieCurso*/

        private void Consultar()
        {
            try
            {
                // idTurma stays null, so this search never narrows by a single class id.
                string idLocalSerie = null, idSerieCurso = null, idModalidade = null, idTurno = null,
                        idLocal = HiddenIdLocal.Value, idNivel = ddlNivelEnsino.SelectedValue, idTurma = null,
                        codTurma = txtCodTurma.Text;

                if (ddlSerie.SelectedValue != string.Empty)
                {
                    // A series value packs four ids split by semicolons in a fixed order:
                    // local-series, series/course, modality, shift. For example, "12;3;1;2" gives
                    // idLocalSerie 12, idSerieCurso 3, idModalidade 1 and idTurno 2. Fewer than
                    // four parts throw, which ends in the alert below.
                    string[] vRetorno = ddlSerie.SelectedValue.Split(';');
                    idLocalSerie = vRetorno[0];
                    idSerieCurso = vRetorno[1];
                    idModalidade = vRetorno[2];
                    idTurno = vRetorno[3];
                }
                else
                {
                    // With no series chosen, the institution id is passed in the local-series
                    // parameter instead.
                    idLocalSerie = idLocal;
                }

                Configuracoes.Classes.EscTurma.ESCTURMA vESCTURMA = new Configuracoes.Classes.EscTurma.ESCTURMA();
                DadosPesquisa = vESCTURMA.GetEscTurma(idTurma, idLocalSerie, txtIdIntegracaoInst.Text, idNivel, idSerieCurso, idModalidade, idTurno, codTurma);

                Bind();
            }
            catch (Exception exc)
            {
                Utilitarios.Alerta(txtIdIntegracaoInst, Utilitarios.MensagemErro(exc));
            }
        }/*Consultar*/

        private void Bind()
        {
            try
            {
                grdConsulta.KeyFieldName = "IDTURMA";
                grdConsulta.DataSource = DadosPesquisa;
                grdConsulta.DataBind();

                // Each action needs both its permission and at least one row on display.
                btnAlterar.Enabled = PermiteAlterar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnExcluir.Enabled = PermiteExcluir && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
                btnVisualizar.Enabled = PermiteVisualizar && DadosPesquisa != null && DadosPesquisa.Rows.Count > 0;
            }
            catch (Exception exc)
            {
                Utilitarios.Alerta(txtIdIntegracaoInst, Utilitarios.MensagemErro(exc));
            }
        }/*Bind*/

        private void Excluir()
        {
            try
            {
                // The cast holds because DadosPesquisa is an ESCTURMA_CONSULTA table. The row is
                // copied into a one-row ESCTURMA table, and AcceptChanges marks it Unchanged
                // rather than Added before Excluir receives it.
                EscTurmaDs.ESCTURMA_CONSULTARow vRow = (EscTurmaDs.ESCTURMA_CONSULTARow)grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex);
                EscTurmaDs.ESCTURMADataTable vDs = new EscTurmaDs.ESCTURMADataTable();
                vDs.AddESCTURMARow(vRow.IDTURMA, vRow.IDLOCAL, vRow.IDSERIE, vRow.IDMODALIDADE, vRow.IDTURNO, vRow.CODTURMA, null, IdUsuarioLogado);
                vDs.AcceptChanges();

                Configuracoes.Classes.EscTurma.ESCTURMA vESCTURMA = new Configuracoes.Classes.EscTurma.ESCTURMA();
                vESCTURMA.Excluir(vDs[0], IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString());

                // On a Deleted row, AcceptChanges removes it from DadosPesquisa, so the grid drops
                // it without a new query.
                vRow.Delete();
                vRow.AcceptChanges();

                Bind();
            }
            catch (Exception exc)
            {
                Utilitarios.Alerta(txtIdIntegracaoInst, Utilitarios.MensagemErro(exc));
            }
        }/*Excluir*/

        private void GuardaFiltros()
        {
            try
            {
                // Array positions 0 to 5 must match the indexes that RecuperaFiltros reads back.
                FiltrosPesquisa = new string[] {
                    HiddenIdLocal.Value,
                    txtIdIntegracaoInst.Text,
                    txtRazaoSocialInst.Text,
                    ddlNivelEnsino.SelectedValue,
                    ddlSerie.SelectedValue,
                    txtCodTurma.Text
                };
            }
            catch (Exception exc)
            {
                Utilitarios.Alerta(txtIdIntegracaoInst, Utilitarios.MensagemErro(exc));
            }
        }

        private void RecuperaFiltros()
        {
            try
            {
                // The steps run in order so each SelectedValue is applied only after its list is
                // filled: local first, then levels, then series.
                HiddenIdLocal.Value = FiltrosPesquisa[0];
                txtIdIntegracaoInst.Text = FiltrosPesquisa[1];
                txtRazaoSocialInst.Text = FiltrosPesquisa[2];

                // CarregaNiveis may already select a level when only two items exist; the saved
                // level set next overrides that choice.
                CarregaNiveis(HiddenIdLocal.Value);
                ddlNivelEnsino.SelectedValue = FiltrosPesquisa[3];

                if (ddlNivelEnsino.SelectedValue != string.Empty)
                {
                    CarregaSerieCurso(HiddenIdLocal.Value, ddlNivelEnsino.SelectedValue);
                }
                ddlSerie.SelectedValue = FiltrosPesquisa[4];

                txtCodTurma.Text = FiltrosPesquisa[5];
            }
            catch (Exception exc)
            {
                Utilitarios.Alerta(txtIdIntegracaoInst, Utilitarios.MensagemErro(exc));
            }
        }

        private void ValidaIDItegracaoInstituicao(string idIntegracao)
        {
            try
            {
                // Both lists are cleared first so a changed code never keeps the levels or series
                // of the previous institution.
                ddlNivelEnsino.Items.Clear();
                ddlSerie.Items.Clear();

                if (!string.IsNullOrEmpty(idIntegracao))
                {
                    Configuracoes.Classes.EscLocal.ESCLOCAL vESCLOCAL = new Configuracoes.Classes.EscLocal.ESCLOCAL();
                    Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable lista = new Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable();

                    // Only the integration code filters this lookup; when several rows come back,
                    // the first one is used.
                    lista = vESCLOCAL.GetEscLocal(null, null, null, null, null, null, idIntegracao, null, null);

                    if (lista.Rows.Count > 0)
                    {
                        txtRazaoSocialInst.Text = lista[0].NOMEPESSOA;
                        HiddenIdLocal.Value = lista[0].IDLOCAL.ToString();
                        CarregaNiveis(HiddenIdLocal.Value);
                    }
                    else
                    {
                        // Clearing the name and hidden id makes inclusion refuse until a valid
                        // institution is chosen.
                        txtRazaoSocialInst.Text = string.Empty;
                        HiddenIdLocal.Value = string.Empty;

                        Utilitarios.Alerta(txtIdIntegracaoInst, "Nenhuma Instituição foi encontrada com o código digitado!");
                        ScriptManager.GetCurrent(Page).SetFocus(txtIdIntegracaoInst);
                    }
                }
                else
                {
                    txtRazaoSocialInst.Text = string.Empty;
                    HiddenIdLocal.Value = string.Empty;
                }

            }
            catch (Exception exc)
            {
                Utilitarios.Alerta(txtIdIntegracaoInst, Utilitarios.MensagemErro(exc));
            }
        }
        #endregion
    }
}
