/*
 * Drives a request form built on DevExpress controls. The first load takes the company group from
 * the session user and empties the dependent combos: company, trajetões, line, station and
 * vigência. It also reads three parameters into hidden fields: the request year, then the previous
 * and current emission dates keyed by that year. Afterwards each combo refills on its own
 * callback, and the panel callback checks the chosen vigência against the stored year. Errors go
 * to the browser through the grid's cpPopup_Mensagem property instead of being thrown.
 */
using Configuracoes.Classes.Parametro;
using ControleAcesso.Classes.Usuarios;
using DevExpress.Web;
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using static Configuracoes.Classes.Parametro.DsPARAMETRO;

namespace Configuracoes.formularios {
    public partial class SolicitacaoValeTransporte : System.Web.UI.Page {
        /// <summary>
        /// Set on every request, postbacks and callbacks included, before the first-load check.
        /// </summary>
        public String MenuPaiTitulo;

        protected void Page_Load(object sender, EventArgs e) {
            MenuPaiTitulo = Utils.Classes.ETC.CriarMenuPai(Request);

            // Only the first load runs this block; postbacks and callbacks rely on the hidden
            // fields posted back and on each combo's callback handler.
            if (!this.IsPostBack) {
                this.cmbGrupoEmpresas.DataBind();

                try {
                    // If Session["Usuario"] is absent, the cast yields null and the member access
                    // throws. The catch then falls back to group value 1045 and leaves the title
                    // unchanged.
                    this.cmbGrupoEmpresas.Value = ((UsuarioAutenticaoCookie)Session["Usuario"]).IDGRUPOEMPRESA;
                    this.Page.Title += " - " + ((UsuarioAutenticaoCookie)Session["Usuario"]).NOMEGRUPOEMPRESA;
                } catch {
                    this.cmbGrupoEmpresas.Value = "1045";
                }

                // CarregarCombo rebinds and then empties cmbEmpresa, so it is bound again right
                // after, but only when a group value is set.
                this.CarregarCombo();
                if (this.cmbGrupoEmpresas.Value != null) this.cmbEmpresa.DataBind();
                this.CarregarDados();
                this.hfSomentezSelecao.Value = "S";
            }
        }

        /// <summary>
        /// Each dependent combo is bound, then its items are cleared and its value set to null. The
        /// page therefore starts with nothing chosen in them until their callbacks rebind them.
        /// </summary>
        public void CarregarCombo() {
            this.cmbGrupoEmpresas.DataBind();

            this.cmbEmpresa.DataBind();
            this.cmbEmpresa.Items.Clear();
            this.cmbEmpresa.Value = null;
            this.cmbTrajetoes.DataBind();
            this.cmbTrajetoes.Items.Clear();
            this.cmbTrajetoes.Value = null;
            this.cmbLinhaView.DataBind();
            this.cmbLinhaView.Items.Clear();
            this.cmbLinhaView.Value = null;
            this.cmbEstacao.DataBind();
            this.cmbEstacao.Items.Clear();
            this.cmbEstacao.Value = null;
            this.cmbVigencia.DataBind();
            this.cmbVigencia.Items.Clear();
            this.cmbVigencia.Value = null;
        }

        /// <summary>
        /// The three lookups run in this order because the second and third are keyed by the year
        /// the first one returns. When a lookup finds no rows, each foreach leaves its hidden field
        /// unchanged; when it finds several, the field keeps the last one.
        /// </summary>
        public void CarregarDados() {
            try {
                PARAMETRO w_Parametro = new PARAMETRO();

                string w_IDEMPRESA = ((UsuarioAutenticaoCookie)Session["Usuario"]).IDEMPRESA;
                string w_ANO = Convert.ToString(DateTime.Now.Year);
                string w_IDPARAMETRO = "";
                
                w_IDPARAMETRO = "ANOSOLICITACAOVT";
                // The request year itself is looked up under the current calendar year, with an
                // empty parameter name.
                foreach (DsPARAMETRO.PARAMETRORow w_PARAMETRORow in w_Parametro.GetParametro(w_IDEMPRESA, PARAMETRO.SiglaModuloPadrao, "ANOSOLICITACAOVT", PARAMETRO.GrupoParametroPadrao, "", w_ANO))
                    this.hfAnoVigente.Value = w_PARAMETRORow.VALORPARAMETRO;

                // Guarda a data de emissão anterior
                w_ANO = Convert.ToString(Convert.ToInt32(this.hfAnoVigente.Value) - 1);
                // Example: if ANOSOLICITACAOVT holds 2024, this lookup uses ANO 2023 and the next
                // one uses 2024. An empty or non-numeric year makes Convert.ToInt32 throw, so both
                // date lookups are skipped.
                w_IDPARAMETRO = "DTEMISSAOVTANTERIOR";
                foreach (DsPARAMETRO.PARAMETRORow w_PARAMETRORow in w_Parametro.GetParametro(w_IDEMPRESA, PARAMETRO.SiglaModuloPadrao, w_IDPARAMETRO, PARAMETRO.GrupoParametroPadrao, "", w_ANO))
                    this.hfDataEmissaoAnterior.Value = w_PARAMETRORow.VALORPARAMETRO;

                // Guarda a data de emissão atual
                w_ANO = Convert.ToString(Convert.ToInt32(this.hfAnoVigente.Value));
                w_IDPARAMETRO = "DTEMISSAOVT";
                foreach (DsPARAMETRO.PARAMETRORow w_PARAMETRORow in w_Parametro.GetParametro(w_IDEMPRESA, PARAMETRO.SiglaModuloPadrao, w_IDPARAMETRO, PARAMETRO.GrupoParametroPadrao, "", w_ANO))
                    this.hfDataEmissaoAtual.Value = w_PARAMETRORow.VALORPARAMETRO;

            } catch (Exception w_Exception) {
                // Any failure, including a missing session user, becomes a client popup message.
                // The page still renders with whatever hidden fields were filled before the error.
                this.gvDados.JSProperties["cpPopup_Mensagem"] = "Ocorreu um erro ao pesquisar (" + w_Exception.Message + ")";
            }
        }

        /// <summary>
        /// Each combo callback rebinds only its own combo; a binding failure becomes the
        /// cpPopup_Mensagem property on gvDados, which the client reads.
        /// </summary>
        protected void cmbEmpresa_Callback(object sender, CallbackEventArgsBase e) {
            try {
                cmbEmpresa.DataBind();
            } catch (Exception) {
                this.gvDados.JSProperties["cpPopup_Mensagem"] = "Ocorreu um erro ao pesquisar as empresas do grupo selecionado.";
            }
        }

        protected void cmbTrajetoes_Callback(object sender, CallbackEventArgsBase e) {
            try {
                cmbTrajetoes.DataBind();
            } catch (Exception) {
                this.gvDados.JSProperties["cpPopup_Mensagem"] = "Ocorreu um erro ao pesquisar os trajetões.";
            }
        }

        protected void cmbLinhaView_Callback(object sender, CallbackEventArgsBase e) {
            try {
                cmbLinhaView.DataBind();
            } catch (Exception) {
                this.gvDados.JSProperties["cpPopup_Mensagem"] = "Ocorreu um erro ao pesquisar as linhas.";
            }
        }

        protected void cmbEstacao_Callback(object sender, CallbackEventArgsBase e) {
            try {
                cmbEstacao.DataBind();
            } catch (Exception) {
                this.gvDados.JSProperties["cpPopup_Mensagem"] = "Ocorreu um erro ao pesquisar as estações.";
            }
        }

        protected void cpCadastro_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e) {
            // The check runs only for VALIDA_ANO_VIGENTE and only when both the stored year and a
            // vigência are present. It parses the combo's Text, not its Value, and sets a message
            // only when the two years differ.
            if (e.Parameter == "VALIDA_ANO_VIGENTE") {
                if (this.hfAnoVigente.Value != null) {
                    if (this.cmbVigencia.Value != null) {
                        int w_AnoVigente = Convert.ToInt32(this.hfAnoVigente.Value); // 2023
                        int w_AnoVigenteCombo = Convert.ToInt32(this.cmbVigencia.Text); // 2023

                        if (w_AnoVigente != w_AnoVigenteCombo) {
                            this.gvDados.JSProperties["cpPopup_Mensagem"] = "O período selecionado não é um ano vigente para a solicitação.";
                        }
                    }
                }
            }
            // Both labels are reset to 0,00 on every callback of this panel, whatever parameter
            // was sent.
            this.lblEquilibrio.InnerText = "0,00";
            this.lblGasto.InnerText = "0,00";
        }
        protected void gvDados_DataBinding(object sender, EventArgs e) {
            // The grid takes sqdsDados as its source each time it data-binds, so every bind reads
            // from that data source.
            gvDados.DataSource = sqdsDados;
        }

        protected void cmbVigencia_Callback(object sender, CallbackEventArgsBase e) {
            // Rebinds cmbVigencia, whose Text cpCadastro_Callback later parses as a year for the
            // comparison with hfAnoVigente.
            try {
                cmbVigencia.DataBind();
            } catch (Exception) {
                this.gvDados.JSProperties["cpPopup_Mensagem"] = "Ocorreu um erro ao pesquisar as operações da conta bancária SAP.";
            }
        }

    }
}
