/*
 * Edit form for a series/course record, set up on first load in include, alter or view mode
 * according to the page action. Alter and view find the row for the query-string "Id" in
 * DadosPesquisa and fill the form. They then rebuild the cascading controls: the chosen level
 * decides whether the course-type list is filled and whether the old-series field is enabled, and
 * the chosen course type decides the academic-degree list. Salvar adds two conditional checks to
 * the common validation, writes through ESCSERIE.Gravar and redirects either to the consult page
 * or to a blank include form. The history button opens an audit popup for the same query-string
 * Id.
 */
using static ControleAcesso.Classes.DominioCA;
using System;
using System.Collections;
using System.Data;
using System.Web.UI;
using Utils.Classes;

namespace Configuracoes.WebForms.EscSerieCurso
{
    public partial class CadEscSerieCurso : CadastroBase
    {
        #region VARIáVEIS
        /// <summary>
        /// Target of the Fechar and save-and-close redirects, which always pass the Voltar action.
        /// </summary>
        public const string PaginaConsulta = "/WebForms/EscSerieCurso/ConsEscSerieCurso.aspx";

        /// <summary>
        /// A new page instance handles each request, so this only holds a value within the request
        /// that sets it: the query-string Id in alter/view, or Gravar's return value in Salvar.
        /// </summary>
        private decimal codigo;
        #endregion
        #region EVENTOS
        protected void Page_Load(object sender, EventArgs e)
        {
            // Mode setup runs only on the first request, so postbacks keep what the user has
            // changed instead of reloading the record.
            if (!IsPostBack)
            {
                // Any other action leaves the controls as the markup defines them.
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
            // Passing the Id back lets the consult page position its grid on the record that was
            // open.
            if (Request.QueryString["Id"] != null)
            {
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Voltar, "Id", Request.QueryString["Id"]));
                return;
            }

            Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Voltar, null));
        }
        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            ChamaPopupHistorico(DomFuncionalidadeModuloCF.SÉRIES_CURSOS, "Séries e Cursos");
        }
        protected void ddlNivelEnsino_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The dependent controls are rebuilt first, so the focus targets below are already
            // enabled or disabled for the new level.
            ControlaItensDependentesNivel();

            // Matching is done on the upper-cased display text, so "Ensino Fundamental" and
            // "ENSINO FUNDAMENTAL" both match.
            if (ddlNivelEnsino.SelectedItem.Text.ToUpper() == "ENSINO FUNDAMENTAL")
            {
                ScriptManager.GetCurrent(Page).SetFocus(txtSerieAntiga);
                return;
            }

            if (ddlNivelEnsino.SelectedItem.Text.ToUpper() == "ENSINO SUPERIOR")
            {
                ScriptManager.GetCurrent(Page).SetFocus(ddlTipoCurso);
                return;
            }

            // For any other level, focus stays on the level list.
            ScriptManager.GetCurrent(Page).SetFocus(ddlNivelEnsino);
        }
        protected void ddlTipoCurso_SelectedIndexChanged(object sender, EventArgs e)
        {
            CarregaGrauAcademico();

            // Only graduation enables the degree list, so only then does focus move to it.
            if (ddlTipoCurso.SelectedItem.Text.ToUpper() == "GRADUAÇÃO")
                ScriptManager.GetCurrent(Page).SetFocus(ddlGrauAcademico);
        }
        #endregion
        #region MÉTODOS
        private void PreparaAlteracao()
        {
            try
            {
                ((Configuracoes.Library.MasterPages.Cadastro)Master).Titulo = "Alterar Séries/Cursos";

                // Convert.ToDecimal yields 0 for a missing Id and throws for a non-numeric one;
                // any exception in these steps ends up as an alert.
                codigo = Convert.ToDecimal(Request.QueryString["Id"]);
                Configuracoes.Classes.EscSerie.DsESCSERIE.ESCSERIERow dr = ((Configuracoes.Classes.EscSerie.DsESCSERIE.ESCSERIEDataTable)DadosPesquisa).FindByIDSERIE(codigo);
                Utilitarios.PreparaAlteracao(this.Page, dr);

                // Levels are loaded with a null situation argument here, unlike the "1" that
                // inclusion passes.
                CarregaNiveis(null);

                // The level must be selected before ControlaItensDependentesNivel, which reads it
                // to fill the course types. The course type must be set before
                // CarregaGrauAcademico, which reads it in turn. Changing this order would leave
                // the dependent lists empty or wrong.
                ddlNivelEnsino.SelectedValue = dr.IDNIVEL.ToString();
                ControlaItensDependentesNivel();

                // Without a course type on the row, the course-type list keeps whatever
                // CarregaTipoCursoSuperior left selected.
                if (!dr.IsDESCRICAOTIPOCURSONull())
                    ddlTipoCurso.SelectedValue = dr.TIPOCURSO.ToString();

                CarregaGrauAcademico();

                if (!dr.IsGRAUACADEMICONull())
                    ddlGrauAcademico.SelectedValue = dr.GRAUACADEMICO.ToString();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }
        /// <summary>
        /// Same loading sequence as PreparaAlteracao. The dependent loaders check for the
        /// Visualizar action and leave their controls disabled, and the save buttons are switched
        /// off at the end.
        /// </summary>
        private void PreparaVisualizacao()
        {
            try
            {
                ((Configuracoes.Library.MasterPages.Cadastro)Master).Titulo = "Visualizar Séries/Cursos";

                codigo = Convert.ToDecimal(Request.QueryString["Id"]);
                Configuracoes.Classes.EscSerie.DsESCSERIE.ESCSERIERow dr = ((Configuracoes.Classes.EscSerie.DsESCSERIE.ESCSERIEDataTable)DadosPesquisa).FindByIDSERIE(codigo);
                Utilitarios.PreparaVisualizacao(this.Page, dr);

                CarregaNiveis(null);

                ddlNivelEnsino.SelectedValue = dr.IDNIVEL.ToString();
                ControlaItensDependentesNivel();

                if (!dr.IsDESCRICAOTIPOCURSONull())
                    ddlTipoCurso.SelectedValue = dr.TIPOCURSO.ToString();

                CarregaGrauAcademico();

                if (!dr.IsGRAUACADEMICONull())
                    ddlGrauAcademico.SelectedValue = dr.GRAUACADEMICO.ToString();

                btnSalvarFechar.Enabled = false;
                btnSalvarNovo.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }
        /// <summary>
        /// Inclusion has no query-string Id, so the history button is disabled.
        /// </summary>
        private void PreparaInclusao()
        {
            try
            {
                ((Configuracoes.Library.MasterPages.Cadastro)Master).Titulo = "Incluir Séries/Cursos";

                // Carrega Niveis
                CarregaNiveis("1");

                Utilitarios.PreparaInclusao(Page);
                btnHistorico.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }
        /// <summary>
        /// Validates, saves, and then redirects. The redirects sit outside the try because
        /// Response.Redirect ends the request by throwing ThreadAbortException, which the general
        /// catch would otherwise intercept and show as an error.
        /// </summary>
        private void Salvar(bool fechar)
        {
            try
            {
                string result = string.Empty;
                Configuracoes.Classes.EscSerie.DsESCSERIE.ESCSERIEDataTable DT_SERIE = new Configuracoes.Classes.EscSerie.DsESCSERIE.ESCSERIEDataTable();
                DataRow dr = DT_SERIE.NewRow();

                // An empty new row of the series table is passed to the common validation together
                // with the page, which returns an accumulated message string.
                result = Utilitarios.ValidaPreenchimento(Page, dr);

                // The else means at most one of the two extra messages is added. Messages are
                // joined with a literal backslash-n, not a newline character: "X" plus the degree
                // message gives "X\n - O campo Grau Acadêmico deve ser Preenchido!".
                if (ddlGrauAcademico.Enabled && ddlGrauAcademico.SelectedValue == string.Empty)
                    result = result.Equals(string.Empty) ? " - O campo Grau Acadêmico deve ser Preenchido!" : result + "\\n - O campo Grau Acadêmico deve ser Preenchido!";
                else
                    if (txtSerieAntiga.Enabled && txtSerieAntiga.Text == string.Empty)
                        result = result.Equals(string.Empty) ? " - O campo Série Antiga deve ser Preenchido!" : result + "\\n - O campo Série Antiga deve ser Preenchido!";

                if (result == string.Empty)
                {
                    Configuracoes.Classes.EscSerie.ESCSERIE eo_serie = new Configuracoes.Classes.EscSerie.ESCSERIE();
                    // Text is upper-cased in the controls before Gravar, which receives the whole
                    // Page to read its values.
                    txtDescricao.Text = txtDescricao.Text.ToUpper();
                    txtSerieAntiga.Text = txtSerieAntiga.Text.ToUpper();
                    codigo = eo_serie.Gravar(Page, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo,
                                             Utilitarios.GetAcao());
                }
                else
                {
                    Utilitarios.Alerta(txtCodigo, result);
                    return;
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
                return;
            }

            if (fechar == true)
            {
                ((Configuracoes.Library.MasterPages.Cadastro)Master).Salvo = null;

                // A positive key returned by Gravar is passed back so the consult page can
                // position on the saved record.
                if (codigo > 0)
                {
                    Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Voltar, "Id", codigo.ToString()));
                    return;
                }

                // Redireciona para a Consulta de Séries/Cursos
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Voltar, null));
            }
            else
            {
                ((Configuracoes.Library.MasterPages.Cadastro)Master).Salvo = true;
                // Reloading the same path with the Incluir action gives a blank form for the next
                // record.
                Response.Redirect(Utilitarios.Redirecionar(Page.Request.Path, AcoesPagina.Incluir, null));
            }
        }
        /// <summary>
        /// Opens the audit consult page of the access-control module in a 450 by 770 modal. It
        /// passes the module sigla, the feature, the current query-string Id and the title as
        /// parameters.
        /// </summary>
        private void ChamaPopupHistorico(DomFuncionalidadeModuloCF funcionalidade, string tituloPopup)
        {
            try
            {
                Hashtable parametros = new Hashtable();
                parametros.Add("Sigla", SiglaModulo);
                parametros.Add("Func", funcionalidade.GetHashCode().ToString());
                parametros.Add("Id1", Request.QueryString["Id"]);
                parametros.Add("Titulo", tituloPopup);
                parametros.Add("GeraPostBackVolta", "n");
                Lib.PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true,
                                                 DevExpress.Web.PopupVerticalAlign.Middle, "Histórico",
                                                 Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Voltar, parametros));
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }
        /// <summary>
        /// Clears the level list before refilling it so repeated calls never duplicate items.
        /// Errors are rethrown as a plain Exception with only the message, and the calling method's
        /// catch shows that message as an alert.
        /// </summary>
        private void CarregaNiveis(string situacao)
        {
            try
            {
                Configuracoes.Classes.EscNivel.ESCNIVEL eo_nivel = new Configuracoes.Classes.EscNivel.ESCNIVEL();
                ddlNivelEnsino.Items.Clear();
                ddlNivelEnsino.Items.AddRange(eo_nivel.GetListaEscNivel(null, null, situacao));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Both dependent lists are cleared on every call, so a level change never leaves stale
        /// types or degrees. Types are listed only for "ENSINO SUPERIOR". In view mode they are
        /// listed without enabling the control.
        /// </summary>
        private void CarregaTipoCursoSuperior()
        {
            try
            {
                ddlTipoCurso.Items.Clear();
                ddlGrauAcademico.Items.Clear();

                if (ddlNivelEnsino.SelectedItem.Text.ToUpper() == "ENSINO SUPERIOR")
                {
                    ddlTipoCurso.Items.AddRange(Configuracoes.Classes.Dominio.GetDominio(Configuracoes.Classes.Dominio.Dominios.DomTipoCursoSuperior));

                    if (Utilitarios.GetAcao() != AcoesPagina.Visualizar)
                    {
                        ddlTipoCurso.Enabled = true;
                        ddlTipoCurso.Required = true;
                    }
                }
                else
                {
                    ddlTipoCurso.Enabled = false;
                    ddlTipoCurso.Required = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// The Items.Count guard matters because SelectedItem is null on an empty list, as it is
        /// for every level except higher education.
        /// </summary>
        private void CarregaGrauAcademico()
        {
            try
            {
                ddlGrauAcademico.Items.Clear();

                if (ddlTipoCurso.Items.Count > 0 && ddlTipoCurso.SelectedItem.Text.ToUpper() == "GRADUAÇÃO")
                {
                    ddlGrauAcademico.Items.AddRange(Configuracoes.Classes.Dominio.GetDominio(Configuracoes.Classes.Dominio.Dominios.DomGrauAcademico));
                    if (Utilitarios.GetAcao() != AcoesPagina.Visualizar)
                    {
                        ddlGrauAcademico.Enabled = true; ddlGrauAcademico.Required = true;
                    }
                }
                else
                {
                    ddlGrauAcademico.Enabled = false; ddlGrauAcademico.Required = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion
        #region MÉTODO: ControlaItensDependentesNivel
        /// <summary>
        /// Rebuilds everything that depends on the level. The old-series field becomes enabled and
        /// required only for "ENSINO FUNDAMENTAL" outside view mode; every other case disables it
        /// and makes it optional.
        /// </summary>
        private void ControlaItensDependentesNivel()
        {
            CarregaTipoCursoSuperior();

            if (ddlNivelEnsino.SelectedItem.Text.ToUpper() == "ENSINO FUNDAMENTAL" &&
                Utilitarios.GetAcao() != AcoesPagina.Visualizar)
            {
                txtSerieAntiga.Required = true;
                txtSerieAntiga.Enabled = true;
            }
            else
            {
                txtSerieAntiga.Required = false;
                txtSerieAntiga.Enabled = false;
            }
        }
        #endregion
    }
}
