/*
 * Runs a page where staff look up a pre-registration by its numeric protocol, review and edit the
 * loaded data, and then confirm it. The row that was looked up is kept in view state, so it is
 * still there on the later confirm postback. The lookup fills the form and locks the protocol box,
 * and clearing the form unlocks it. Confirming first runs validation rules that depend on the
 * student's age and on which documents were given. It then updates the row over one Oracle
 * connection and activates the record over a second one, and it commits both transactions only
 * when the activation returns a numeric code.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Utils.Classes;
using DevExpress.Web;
using System.Data.OracleClient;
using Escolar.Classes.EscPreCadastro;
using Configuracoes.Classes;

namespace Escolar.WebForms.EscPreCadastro
{
    /// <summary>
    /// Uses IdUsuarioLogado and NomeUsuarioLogado, which are not declared here, when saving and
    /// activating a record.
    /// </summary>
    public class ConfirmEscPreCadastro : Utils.Classes.CadastroBase
    {
        #region [ Controles ]

        /// <summary>
        /// Fields bound to the page markup. Captions such as Label3 or Label18 are never read by
        /// this code. Only the TextBoxUtils, DropDownListUtils and RadioButtonListUtils fields
        /// carry data.
        /// </summary>
        protected System.Web.UI.WebControls.Label lblCodigoProtocolo;
        protected Utils.Controls.TextBoxUtils txtProtocolo;
        protected DevExpress.Web.ASPxButton btnExibir;
        protected System.Web.UI.WebControls.Panel pnlPreCadastro;
        protected System.Web.UI.WebControls.Label lblPasso1;
        protected System.Web.UI.WebControls.Label lblInstituicao;
        protected Utils.Controls.TextBoxUtils txtInstituicao;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label lblNome;
        protected Utils.Controls.TextBoxUtils txtNome;
        protected System.Web.UI.WebControls.Label lblSexo;
        protected Utils.Controls.RadioButtonListUtils rbSexo;
        protected System.Web.UI.WebControls.Label lblDataNasc;
        protected Utils.Controls.TextBoxUtils txtDataNasc;
        protected System.Web.UI.WebControls.Label Label18;
        protected Utils.Controls.TextBoxUtils txtRGNumero;
        protected System.Web.UI.WebControls.Label Label20;
        protected Utils.Controls.DropDownListUtils ddlRGOrgao;
        protected System.Web.UI.WebControls.Label Label19;
        protected Utils.Controls.TextBoxUtils txtRGUF;
        protected System.Web.UI.WebControls.Label Label5;
        protected Utils.Controls.TextBoxUtils txtCPF;
        protected System.Web.UI.WebControls.Label Label1;
        protected Utils.Controls.TextBoxUtils txtCertidaoNascimento;
        protected System.Web.UI.WebControls.Label lblNomeMae;
        protected Utils.Controls.TextBoxUtils txtNomeMae;
        protected System.Web.UI.WebControls.Label Label7;
        protected Utils.Controls.TextBoxUtils txtRgMaeNumero;
        protected System.Web.UI.WebControls.Label Label9;
        protected Utils.Controls.DropDownListUtils ddlRGMaeOrgao;
        protected System.Web.UI.WebControls.Label Label8;
        protected Utils.Controls.TextBoxUtils txtRgMaeUf;
        protected System.Web.UI.WebControls.Label Label10;
        protected Utils.Controls.TextBoxUtils txtNomePai;
        protected System.Web.UI.WebControls.Label Label17;
        protected Utils.Controls.TextBoxUtils txtNomeResp;
        protected System.Web.UI.WebControls.Label Label14;
        protected Utils.Controls.TextBoxUtils txtRGRespNumero;
        protected System.Web.UI.WebControls.Label Label16;
        protected Utils.Controls.DropDownListUtils ddlRGRespOrgao;
        protected System.Web.UI.WebControls.Label Label15;
        protected Utils.Controls.TextBoxUtils txtRGRespUF;
        protected System.Web.UI.WebControls.Label Label2;
        protected Utils.Controls.TextBoxUtils txtCpfResponsavel;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label lblMunicipio;
        protected Utils.Controls.DropDownListUtils ddlMunicipio;
        protected System.Web.UI.WebControls.Label lblLogradouro;
        protected Utils.Controls.TextBoxUtils txtLogradouro;
        protected System.Web.UI.WebControls.Label lblNumero;
        protected Utils.Controls.TextBoxUtils txtNumero;
        protected System.Web.UI.WebControls.Label lblBairro;
        protected Utils.Controls.TextBoxUtils txtBairro;
        protected System.Web.UI.WebControls.Label lblComplemento;
        protected Utils.Controls.TextBoxUtils txtComplemento;
        protected System.Web.UI.WebControls.Label lblCEP;
        protected Utils.Controls.TextBoxUtils txtCEP;
        protected System.Web.UI.WebControls.Label Label21;
        protected System.Web.UI.WebControls.Label lblFone1;
        protected Utils.Controls.TextBoxUtils txtFone1;
        protected System.Web.UI.WebControls.Label lblFone2;
        protected Utils.Controls.TextBoxUtils txtFone2;
        protected System.Web.UI.WebControls.Label Label22;
        protected Utils.Controls.TextBoxUtils txtEmail;
        protected DevExpress.Web.ASPxButton btnConfirmar;
        protected DevExpress.Web.ASPxButton btnCancelar;

        #endregion

        #region [ Atributos ]

        /// <summary>
        /// The pre-registration table loaded by Exibir, stored in view state under the key
        /// dadosPreCadastro. It is still available when Confirmar runs on a later postback, and
        /// Confirmar edits its first row in place before saving it.
        /// </summary>
        private DsESCPRECADASTRO.ESCPRECADASTRODataTable dadosPreCadastro
        {
            get { return (DsESCPRECADASTRO.ESCPRECADASTRODataTable)Utilitarios.GetViewState(ViewState, "dadosPreCadastro", false, null); }
            set { Utilitarios.AddViewState(ViewState, "dadosPreCadastro", value); }
        }

        #endregion

        #region [ Métodos ]

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                ((Escolar.Library.MasterPages.Cadastro)Master).Titulo = "Confirmação de Pré-Cadastro";

                // Makes Enter in the protocol box trigger btnExibir. This is registered on every
                // load, not only the first.
                Utilitarios.AddEnterActionTextBox(txtProtocolo, btnExibir);

                // The municipality list is filled only on the first request, with country 1 and
                // the UF read from the UFPadrao app setting. It has to be filled before Exibir
                // runs, because Exibir selects an item in ddlMunicipio by value.
                if (!IsPostBack)
                {
                    //carrega municipios
                    CarregaMunicipio(1, ConfigurationManager.AppSettings["UFPadrao"].ToString());

                    ScriptManager.GetCurrent(Page).SetFocus(txtProtocolo);
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading is shown as an alert anchored to btnExibir instead of
                // breaking the page.
                Utilitarios.Alerta(btnExibir, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Checks the protocol text and shows the matching record. An empty box and a non-numeric
        /// box each get their own alert.
        /// </summary>
        protected void btnExibir_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(txtProtocolo.Text))
            {
                try
                {
                    // If Convert.ToDecimal fails, control reaches the bare catch below. For
                    // example, "12a" produces the prompt to enter a number.
                    decimal idProtocolo = Convert.ToDecimal(txtProtocolo.Text);

                    // This inner try keeps errors raised by Exibir away from the outer catch, so a
                    // lookup failure shows its own message and not the "not a number" prompt.
                    try
                    {
                        this.Exibir(idProtocolo);
                    }
                    catch (Exception ex)
                    {
                        Utilitarios.Alerta(btnExibir, Utilitarios.MensagemErro(ex));
                    }

                }
                catch
                {
                    Utilitarios.Alerta(btnExibir, "Preencha o campo Código do Protocolo com um Número!");
                }

            }
            else
            {
                Utilitarios.Alerta(btnExibir, "Preencha o campo Código do Protocolo !");
            }
        }

        protected void btnConfirmar_Click(object sender, EventArgs e)
        {
            // Validation, saving and activation all happen in Confirmar, which shows its own
            // alerts.
            Confirmar();
        }

        protected void btnCancelar_Click(object sender, EventArgs e)
        {
            // Cancelling clears the form and unlocks the protocol lookup. The row in view state is
            // not discarded here.
            this.LimpaForm();
        }

        /// <summary>
        /// Replaces the items of ddlMunicipio with the list returned for the given country and UF.
        /// Existing items are cleared first, so calling it twice does not duplicate entries.
        /// </summary>
        private void CarregaMunicipio(decimal IdPais, string UF)
        {
            try
            {
                ESCPRECADASTRO objBLL = new ESCPRECADASTRO();
                ListItem[] dt = objBLL.GetListaMunicipio(null, null, IdPais.ToString(), UF, "1", null);

                this.ddlMunicipio.Items.Clear();
                this.ddlMunicipio.Items.AddRange(dt);
            }

            catch (Exception ex)
            {
                // Rethrows with only the message. Page_Load catches it and shows it as an alert.
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Returns true only when some item of the EscUF domain has Text exactly equal to uf. The
        /// match is case-sensitive, which is why every caller upper-cases its input first. For
        /// example, "sp" becomes "SP" and passes only if the domain lists "SP".
        /// </summary>
        private bool ValidarUF(string uf)
        {
            bool isUF = false;

            ListItem[] dtUF = Dominio.GetDominio(Dominio.Dominios.EscUF);
            foreach (ListItem dr in dtUF)
            {
                if (dr.Text == uf)
                {
                    isUF = true;
                    break;
                }
            }
            return isUF;

        }

        /// <summary>
        /// Loads the pre-registration for a protocol and, when it is still pending, copies it into
        /// the form and locks the lookup controls.
        /// </summary>
        private void Exibir(decimal idPreCadastro)
        {
            try
            {
                ESCPRECADASTRO objBLL = new ESCPRECADASTRO();

                // The table is stored through the view-state property so that Confirmar can read
                // and update the same row later.
                dadosPreCadastro = objBLL.GetEscPreCadastro(idPreCadastro.ToString(), null, null, null);
                // A report-shaped copy of the same record is put in session under
                // RELESCPRECADASTRO_DADOS for other code to read. It is stored whether or not a
                // record was found.
                Session["RELESCPRECADASTRO_DADOS"] = objBLL.GetEscPreCadastroRel(idPreCadastro.ToString(), null, null, null);

                // A null table or an empty table is treated the same way: both lead to the "not
                // found" alert below.
                if (dadosPreCadastro != null && dadosPreCadastro.Rows.Count > 0)
                {
                    // Only status 0 fills the form. Status 1 means already activated, status 2
                    // means replaced by a newer pre-registration, and any other value shows
                    // nothing and leaves the panel hidden.
                    if (dadosPreCadastro[0].STATUS == 0)
                    {
                        Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable dtLocal = new Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable();

                        Configuracoes.Classes.EscLocal.ESCLOCAL objLocal = new Configuracoes.Classes.EscLocal.ESCLOCAL();

                        // The institution name shown is NOMEFANTASIA from the first row of the
                        // local returned for the record's IDLOCAL.
                        dtLocal = objLocal.GetEscLocal(dadosPreCadastro[0].IDLOCAL.ToString(), null, null, null, null, null, null, null, null);

                        txtInstituicao.Text = dtLocal[0].NOMEFANTASIA;
                        // Name, sex, birth date, mother's name and the address columns below are
                        // read without null checks. The optional columns further down are guarded,
                        // because typed DataSet accessors throw StrongTypingException when the
                        // column holds DBNull.
                        txtNome.Text = dadosPreCadastro[0].NOMEALUNO.ToUpper();
                        rbSexo.SelectedValue = dadosPreCadastro[0].SEXO;
                        // The birth date is shown as day/month/year. Confirmar later parses it
                        // back from this box.
                        txtDataNasc.Text = dadosPreCadastro[0].DATANASCIMENTO.ToString("dd/MM/yyyy");
                        txtNomeMae.Text = dadosPreCadastro[0].NOMEMAE.ToUpper();

                        //endereco
                        ddlMunicipio.SelectedValue = dadosPreCadastro[0].IDMUNICIPIO.ToString().ToUpper();
                        txtLogradouro.Text = dadosPreCadastro[0].LOGRADOURO.ToUpper();
                        txtNumero.Text = dadosPreCadastro[0].NUMERO.ToUpper();
                        txtBairro.Text = dadosPreCadastro[0].BAIRRO.ToUpper();
                        txtCEP.Text = dadosPreCadastro[0].CEP.ToUpper();
                        // FONE1 always goes through the landline formatter. FONE2 below picks a
                        // formatter by its length.
                        txtFone1.Text = Utilitarios.FormataTelefoneConDDD(dadosPreCadastro[0].FONE1);

                        if (!dadosPreCadastro[0].IsRGNUMERONull())
                        {
                            txtRGNumero.Text = dadosPreCadastro[0].RGNUMERO;
                        }

                        if (!dadosPreCadastro[0].IsRGORGAONull())
                        {
                            ddlRGOrgao.SelectedValue = dadosPreCadastro[0].RGORGAO.ToString();
                        }

                        if (!dadosPreCadastro[0].IsRGUFNull())
                        {
                            txtRGUF.Text = dadosPreCadastro[0].RGUF;
                        }

                        if (!dadosPreCadastro[0].IsCPFNull())
                        {
                            txtCPF.Text = Utils.Classes.Utilitarios.FormataCPF(dadosPreCadastro[0].CPF);
                        }

                        if (!dadosPreCadastro[0].IsCERTIDAONASCIMENTONull())
                        {
                            txtCertidaoNascimento.Text = dadosPreCadastro[0].CERTIDAONASCIMENTO;
                        }

                        if (!dadosPreCadastro[0].IsRGMAENUMERONull())
                        {
                            txtRgMaeNumero.Text = dadosPreCadastro[0].RGMAENUMERO;
                        }

                        if (!dadosPreCadastro[0].IsRGMAEORGAONull())
                        {
                            ddlRGMaeOrgao.SelectedValue = dadosPreCadastro[0].RGMAEORGAO.ToString();
                        }

                        if (!dadosPreCadastro[0].IsRGMAEUFNull())
                        {
                            txtRgMaeUf.Text = dadosPreCadastro[0].RGMAEUF;
                        }

                        if (!dadosPreCadastro[0].IsNOMEPAINull())
                        {
                            txtNomePai.Text = dadosPreCadastro[0].NOMEPAI;
                        }

                        if (!dadosPreCadastro[0].IsNOMERESPONSAVELNull())
                        {
                            txtNomeResp.Text = dadosPreCadastro[0].NOMERESPONSAVEL;
                        }

                        if (!dadosPreCadastro[0].IsRGRESPONSAVELNUMERONull())
                        {
                            txtRGRespNumero.Text = dadosPreCadastro[0].RGRESPONSAVELNUMERO;
                        }

                        if (!dadosPreCadastro[0].IsRGRESPONSAVELORGAONull())
                        {
                            ddlRGRespOrgao.SelectedValue = dadosPreCadastro[0].RGRESPONSAVELORGAO.ToString();
                        }

                        if (!dadosPreCadastro[0].IsRGRESPONSAVELUFNull())
                        {
                            txtRGRespUF.Text = dadosPreCadastro[0].RGRESPONSAVELUF;
                        }

                        if (!dadosPreCadastro[0].IsCPFRESPONSAVELNull())
                        {
                            txtCpfResponsavel.Text = Utils.Classes.Utilitarios.FormataCPF(dadosPreCadastro[0].CPFRESPONSAVEL);
                        }

                        if (!dadosPreCadastro[0].IsFONE2Null())
                        {
                            // An 11-character stored number, such as 11987654321, is formatted as
                            // a mobile number with area code. Any other length uses the landline
                            // format.
                            if (dadosPreCadastro[0].FONE2.Length == 11)
                            {
                                txtFone2.Text = Utilitarios.FormataTelefoneCelularConDDD(dadosPreCadastro[0].FONE2);
                            }
                            else
                            {
                                txtFone2.Text = Utilitarios.FormataTelefoneConDDD(dadosPreCadastro[0].FONE2);
                            }
                        }

                        if (!dadosPreCadastro[0].IsEMAILNull())
                        {
                            txtEmail.Text = dadosPreCadastro[0].EMAIL;
                        }

                        if (!dadosPreCadastro[0].IsCOMPLEMENTONull())
                        {
                            txtComplemento.Text = dadosPreCadastro[0].COMPLEMENTO.ToUpper();
                        }

                        // Locks the form to this record. The protocol box and btnExibir stay
                        // disabled until LimpaForm re-enables them, which stops a second lookup
                        // from replacing the view-state row while it is being edited.
                        pnlPreCadastro.Visible = true;
                        btnCancelar.Enabled = true;
                        btnConfirmar.Enabled = true;
                        txtProtocolo.Enabled = false;
                        btnExibir.Enabled = false;
                    }
                    else if (dadosPreCadastro[0].STATUS == 1)
                    {
                        Utilitarios.Alerta(btnExibir, "O pré-cadastro encontrado com esse código já foi ativado !");
                        txtProtocolo.Focus();
                    }
                    else if (dadosPreCadastro[0].STATUS == 2)
                    {
                        Utilitarios.Alerta(btnExibir, "O pré-cadastro encontrado com esse código foi cancelado. Existe um pré-cadastro mais recente !");
                        txtProtocolo.Focus();
                    }
                }
                else
                {
                    Utilitarios.Alerta(btnExibir, "Nenhum pré-cadastro encontrado!");
                    txtProtocolo.Focus();
                }
            }
            catch (Exception ex)
            {
                // Rethrows only the message. btnExibir_Click turns it into an alert.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Marks which fields must be filled before Confirmar calls Utilitarios.ValidaPreenchimento
        /// on the page. Name, sex, birth date, mother's name, the address and the first phone are
        /// always required. The document fields depend on age.
        /// </summary>
        private void ControlaCamposObrigatorios (DateTime? dtNasc) {

            ddlMunicipio.Required = true;
            txtNome.Required = true;
            rbSexo.Required = true;
            txtDataNasc.Required = true;
            txtNomeMae.Required = true;           

            ddlMunicipio.Required = true;
            txtLogradouro.Required = true;
            txtNumero.Required = true;
            txtBairro.Required = true;
            txtCEP.Required = true;
            txtFone1.Required = true;

            // With no birth date, neither set of document fields is marked. Under 18, as computed
            // by calculaIdade against now, the guardian's name, RG number, issuer, UF and CPF
            // become required. At 18 or older, the student's own RG number, issuer, UF and CPF
            // become required.
            if (dtNasc.HasValue)
                if (ESCPRECADASTRO.calculaIdade(dtNasc.Value , DateTime.Now) < 18)
                {
                    txtNomeResp.Required = true;
                    txtRGRespNumero.Required = true;
                    ddlRGRespOrgao.Required = true;
                    txtRGRespUF.Required = true;
                    txtCpfResponsavel.Required = true;
                }
                else
                {
                    txtRGNumero.Required = true;
                    ddlRGOrgao.Required = true;
                    txtRGUF.Required = true;
                    txtCPF.Required = true;
                }
        }

        /// <summary>
        /// Validates the form, writes the edited values into the stored row, saves it, and
        /// activates it in the second database. Every error ends as an alert, never as an exception
        /// leaving the page.
        /// </summary>
        private void Confirmar()
        {
            try
            {

                DateTime? dtNasc = null;

                // An empty date leaves dtNasc null, so no age-based fields are required. A date
                // that cannot be converted stops here with its own alert, before any other check
                // runs.
                if (txtDataNasc.Text != string.Empty)
                {
                    try
                    {
                        dtNasc = Convert.ToDateTime(txtDataNasc.Text);
                    }
                    catch
                    {
                        Utilitarios.Alerta(btnCancelar, "A Data de Nascimento informada é inválida!");
                        return;
                    }
                }

                ControlaCamposObrigatorios(dtNasc);

                // Starts from the message built by ValidaPreenchimento. The checks below append
                // their messages to it, and an empty result means everything passed.
                string validacao = Utilitarios.ValidaPreenchimento(this.Page);

                if (txtCPF.Text != string.Empty && !Validacoes.ValidarCPF(txtCPF.Text))
                {
                    // Each message is joined with a two-character backslash-n sequence, not a real
                    // newline. For example, an invalid CPF followed by an invalid e-mail gives " -
                    // O C.P.F. Informado é Inválido!\n - O E-Mail Informado é Inválido!".
                    validacao = validacao.Equals("") ? " - O C.P.F. Informado é Inválido!" : validacao + "\\n - O C.P.F. Informado é Inválido!";
                }

                if (txtCpfResponsavel.Text != string.Empty && !Validacoes.ValidarCPF(txtCpfResponsavel.Text))
                {
                    validacao = validacao.Equals("") ? " - O C.P.F. do Responsável Informado é Inválido!" : validacao + "\\n - O C.P.F. do Responsável Informado é Inválido!";
                }

                if (txtEmail.Text != string.Empty && !Validacoes.ValidarEmail(txtEmail.Text))
                {
                    validacao = validacao.Equals("") ? " - O E-Mail Informado é Inválido!" : validacao + "\\n - O E-Mail Informado é Inválido!";
                }

                // Each of the three UF boxes is upper-cased and checked against the EscUF domain
                // through ValidarUF.
                if (!ValidarUF(txtRGUF.Text.ToUpper()))
                {
                    validacao = validacao.Equals("") ? " - A UF do RG Informado é Inválido!" : validacao + "\\n - A UF do RG Informado é Inválido!";
                }

                if (!ValidarUF(txtRgMaeUf.Text.ToUpper()))
                {
                    validacao = validacao.Equals("") ? " - A UF do RG da Mãe Informado é Inválido!" : validacao + "\\n - A UF do RG da Mãe Informado é Inválido!";
                }

                if (!ValidarUF(txtRGRespUF.Text.ToUpper()))
                {
                    validacao = validacao.Equals("") ? " - A UF do RG do Responsável Informado é Inválido!" : validacao + "\\n - A UF do RG do Responsável Informado é Inválido!";
                }

                // At least one document is required. The error is added only when the birth
                // certificate is empty, the RG is incomplete (number, issuer or UF missing), and
                // the CPF is empty. For example, an RG number without a UF and with no CPF or
                // certificate fails.
                if (txtCertidaoNascimento.Text == string.Empty)
                {
                    if (txtRGNumero.Text == string.Empty || ddlRGOrgao.SelectedValue == string.Empty || txtRGUF.Text == string.Empty)
                    {
                        if (txtCPF.Text == string.Empty)
                        {
                            validacao = validacao.Equals("") ? " - Pelo menos um documento deve ser informado (RG, CPF ou Certidão de Nascimento)" : validacao + "\\n - Pelo menos um documento deve ser informado (RG, CPF ou Certidão de Nascimento)";
                        }
                    }
                }

                // Nothing is written to the row unless every check passed.
                if (validacao == string.Empty)
                {
                    string matricula;
                    ESCPRECADASTRO objBLL = new ESCPRECADASTRO();

                    // Uses the first row of the table kept in view state since Exibir, so its key
                    // and its IDLOCAL come from the looked-up record.
                    DsESCPRECADASTRO.ESCPRECADASTRORow drPreCadastro = dadosPreCadastro[0];

                    drPreCadastro.NOMEALUNO = Utilitarios.TextoJusto(txtNome.Text.ToUpper());
                    // The box already converted successfully earlier in this method, so this parse
                    // is expected to succeed.
                    drPreCadastro.DATANASCIMENTO = DateTime.Parse(txtDataNasc.Text);
                    drPreCadastro.SEXO = rbSexo.SelectedValue;
                    drPreCadastro.NOMEMAE = Utilitarios.TextoJusto(txtNomeMae.Text.ToUpper());

                    // Every optional field follows this pattern: a filled box sets the column, and
                    // an empty box sets it to DBNull so that no empty string is stored.
                    if (txtRgMaeNumero.Text != string.Empty)
                    {
                        drPreCadastro.RGMAENUMERO = Utilitarios.TextoJusto(txtRgMaeNumero.Text.ToUpper());
                    }
                    else 
                    {
                        drPreCadastro.SetRGMAENUMERONull();
                    }

                    if (txtRgMaeUf.Text != string.Empty)
                    {
                        drPreCadastro.RGMAEUF = Utilitarios.TextoJusto(txtRgMaeUf.Text.ToUpper());
                    }
                    else 
                    { 
                        drPreCadastro.SetRGMAEUFNull();
                    }

                    if (ddlRGMaeOrgao.SelectedValue != string.Empty)
                    {
                        // Issuer values are stored as Int16 codes taken from the dropdown's
                        // SelectedValue.
                        drPreCadastro.RGMAEORGAO = Convert.ToInt16(ddlRGMaeOrgao.SelectedValue);
                    }
                    else 
                    {
                        drPreCadastro.SetRGMAEORGAONull();
                    }

                    if (txtNomePai.Text != string.Empty)
                    {
                        drPreCadastro.NOMEPAI = Utilitarios.TextoJusto(txtNomePai.Text.ToUpper());
                    }
                    else 
                    {
                        drPreCadastro.SetNOMEPAINull();
                    }

                    if (txtNomeResp.Text != string.Empty)
                    {
                        drPreCadastro.NOMERESPONSAVEL = Utilitarios.TextoJusto(txtNomeResp.Text.ToUpper());
                    }
                    else 
                    {
                        drPreCadastro.SetNOMERESPONSAVELNull();
                    }

                    if (txtRGRespNumero.Text != string.Empty)
                    {
                        drPreCadastro.RGRESPONSAVELNUMERO = Utilitarios.TextoJusto(txtRGRespNumero.Text.ToUpper());
                    }
                    else 
                    {
                        drPreCadastro.SetRGRESPONSAVELNUMERONull();
                    }
                    
                    if (txtRGRespUF.Text != string.Empty)
                    {
                        drPreCadastro.RGRESPONSAVELUF = Utilitarios.TextoJusto(txtRGRespUF.Text.ToUpper());
                    }
                    else 
                    {
                        drPreCadastro.SetRGRESPONSAVELUFNull();
                    }

                    if (ddlRGRespOrgao.SelectedValue != string.Empty)
                    {
                        drPreCadastro.RGRESPONSAVELORGAO = Convert.ToInt16(ddlRGRespOrgao.SelectedValue);
                    }
                    else 
                    {
                        drPreCadastro.SetRGRESPONSAVELORGAONull();
                    }

                    if (txtCpfResponsavel.Text != string.Empty)
                    {
                        // Dots and hyphens are stripped, so "123.456.789-09" is stored as
                        // "12345678909".
                        drPreCadastro.CPFRESPONSAVEL = txtCpfResponsavel.Text.Replace(".", "").Replace("-", "");
                    }
                    else
                    {
                        drPreCadastro.SetCPFRESPONSAVELNull();
                    }
                    if (txtRGNumero.Text != string.Empty)
                    {
                        drPreCadastro.RGNUMERO = Utilitarios.TextoJusto(txtRGNumero.Text.ToUpper());
                    }
                    else 
                    { 
                        drPreCadastro.SetRGNUMERONull();
                    }

                    if (txtRGUF.Text != string.Empty)
                    {
                        drPreCadastro.RGUF = Utilitarios.TextoJusto(txtRGUF.Text.ToUpper());
                    }
                    else 
                    { 
                        drPreCadastro.SetRGUFNull();
                    }

                    if (ddlRGOrgao.Text != string.Empty)
                    {
                        drPreCadastro.RGORGAO = Convert.ToInt16(ddlRGOrgao.SelectedValue);
                    }
                    else 
                    { 
                        drPreCadastro.SetRGORGAONull();
                    }

                    if (txtCPF.Text != string.Empty)
                    {
                        drPreCadastro.CPF = txtCPF.Text.Replace(".", "").Replace("-", "");
                    }
                    else 
                    {
                        drPreCadastro.SetCPFNull();
                    }

                    if (txtCertidaoNascimento.Text != string.Empty)
                    {
                        // The birth certificate is only trimmed and upper-cased. Unlike the other
                        // text fields, it does not go through TextoJusto.
                        drPreCadastro.CERTIDAONASCIMENTO = txtCertidaoNascimento.Text.Trim().ToUpper();
                    }
                    else 
                    { 
                        drPreCadastro.SetCERTIDAONASCIMENTONull(); 
                    }

                    //endereco
                    drPreCadastro.IDMUNICIPIO = Int16.Parse(ddlMunicipio.SelectedValue);
                    drPreCadastro.LOGRADOURO = Utilitarios.TextoJusto(txtLogradouro.Text.ToUpper());
                    drPreCadastro.NUMERO = Utilitarios.TextoJusto(txtNumero.Text.ToUpper());
                    drPreCadastro.BAIRRO = Utilitarios.TextoJusto(txtBairro.Text.ToUpper());
                    // The CEP is stored exactly as typed, with no stripping.
                    drPreCadastro.CEP = txtCEP.Text;

                    if (txtComplemento.Text != string.Empty)
                    {
                        drPreCadastro.COMPLEMENTO = Utilitarios.TextoJusto(txtComplemento.Text.ToUpper());
                    }
                    else 
                    { 
                        drPreCadastro.SetCOMPLEMENTONull();
                    }

                    // Parentheses, hyphens and spaces are removed, so "(11) 3456-7890" is stored
                    // as "1134567890".
                    drPreCadastro.FONE1 = txtFone1.Text.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");

                    if (txtFone2.Text != string.Empty)
                    {
                        drPreCadastro.FONE2 = txtFone2.Text.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
                    }
                    else 
                    { 
                        drPreCadastro.SetFONE2Null();
                    }

                    if (txtEmail.Text != string.Empty)
                    {
                        drPreCadastro.EMAIL = Utilitarios.TextoJusto(txtEmail.Text);
                    }
                    else 
                    { 
                        drPreCadastro.SetEMAILNull();
                    }

                    // Records the logged-in user as the one who made this change.
                    drPreCadastro.IDUSUARIOCADASTRO = Convert.ToDecimal(IdUsuarioLogado);

                    // First connection. The row update runs inside this transaction and is not
                    // committed until activation on the second connection has succeeded.
                    using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                    {
                        OracleTransaction tn = null;
                        try
                        {
                            conn.Open();
                            tn = conn.BeginTransaction();

                            // Saves the edited row as an update, using the connection and
                            // transaction opened above.
                            objBLL.Gravar(drPreCadastro, AcoesPagina.Update, conn, tn);

                            // Second connection, with its own transaction. It is opened inside the
                            // first so that a failure here can still roll back the first update.
                            using (OracleConnection connprodata = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringPRODATA"].ConnectionString))
                            {
                                OracleTransaction tnprodata = null;

                                try
                                {
                                    connprodata.Open();
                                    tnprodata = connprodata.BeginTransaction();

                                    Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable dtEscLocal = new Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable();
                                    Configuracoes.Classes.EscLocal.ESCLOCAL objEscLocal = new Configuracoes.Classes.EscLocal.ESCLOCAL();
                                    // The activation needs the local's IDINTEGRACAO and the
                                    // municipality's UF and name. Both are looked up by id, and
                                    // the first row of each result is used.
                                    dtEscLocal = objEscLocal.GetEscLocal(drPreCadastro.IDLOCAL.ToString(), null, null, null, null, null, null, null, null);

                                    Configuracoes.Classes.Municipio.MUNICIPIO objMunicipio = new Configuracoes.Classes.Municipio.MUNICIPIO();
                                    Configuracoes.Classes.Municipio.DsMUNICIPIO.MUNICIPIODataTable dtMunicipio = new Configuracoes.Classes.Municipio.DsMUNICIPIO.MUNICIPIODataTable();
                                    dtMunicipio = objMunicipio.GetMunicipio(drPreCadastro.IDMUNICIPIO.ToString(), null, null, null, null, null);

                                    // Null columns are passed as null. An RG issuer equal to the
                                    // SSP domain value becomes "SSP", one equal to SJ becomes
                                    // "SJ", and any other value becomes "Outros". The operator's
                                    // name is cut to 20 characters, so a 25-character name passes
                                    // only its first 20.
                                    matricula = ESCPRECADASTRO.AtivarPreCadastro(Convert.ToDecimal(dtEscLocal[0].IDINTEGRACAO), drPreCadastro.NOMEALUNO, drPreCadastro.DATANASCIMENTO, drPreCadastro.SEXO, drPreCadastro.NOMEMAE, drPreCadastro.IsNOMEPAINull() ? null : drPreCadastro.NOMEPAI, drPreCadastro.IsNOMERESPONSAVELNull() ? null : drPreCadastro.NOMERESPONSAVEL, drPreCadastro.IsRGNUMERONull() ? null : drPreCadastro.RGNUMERO, drPreCadastro.IsRGUFNull() ? null : drPreCadastro.RGUF, drPreCadastro.IsRGORGAONull() ? null : (drPreCadastro.RGORGAO == (decimal)Configuracoes.Classes.Dominio.DomOrgaoEmissorRG.SSP ? "SSP" : (drPreCadastro.RGORGAO == (decimal)Configuracoes.Classes.Dominio.DomOrgaoEmissorRG.SJ ? "SJ" : "Outros")), drPreCadastro.IsCPFNull() ? null : drPreCadastro.CPF, drPreCadastro.IsCERTIDAONASCIMENTONull() ? null : drPreCadastro.CERTIDAONASCIMENTO, dtMunicipio[0].UF, dtMunicipio[0].NOME, drPreCadastro.LOGRADOURO, drPreCadastro.NUMERO, drPreCadastro.BAIRRO, drPreCadastro.CEP, drPreCadastro.IsCOMPLEMENTONull() ? null : drPreCadastro.COMPLEMENTO, drPreCadastro.FONE1, drPreCadastro.IsFONE2Null() ? null : drPreCadastro.FONE2, drPreCadastro.IsEMAILNull() ? null : drPreCadastro.EMAIL, drPreCadastro.IDINTEGRACAODESIGN, NomeUsuarioLogado.Length <= 20 ? NomeUsuarioLogado : NomeUsuarioLogado.Substring(0, 20), connprodata, tnprodata);

                                    // The activation returns the new code as text. Only text that
                                    // parses as Int32 counts as success. Any other text is thrown
                                    // as the error message, which rolls back both transactions.
                                    if (Int32.TryParse(matricula, out int nInt))
                                    {
                                        tnprodata.Commit();
                                    }
                                    else
                                    {
                                        throw new Exception(matricula);
                                    }
                                }

                                catch (Exception ex)
                                {
                                    // Rolls back the second transaction and rethrows. The outer
                                    // catch then rolls back the first transaction.
                                    if (tnprodata != null)
                                        tnprodata.Rollback();
                                    throw new Exception(ex.Message);
                                }

                                finally 
                                {
                                    // The second connection is closed whether activation succeeded
                                    // or failed.
                                    connprodata.Close();
                                }

                            }
                            // The first transaction is committed only after the second one has
                            // committed, and only on the path where the activation code was
                            // numeric.
                            tn.Commit();

                            //Limpa formulário
                            LimpaForm();
                            // The form is cleared before the alert, so the page returns to lookup
                            // mode while showing the returned code.
                            Utilitarios.Alerta(btnExibir, "O usuário foi exportado para o sistema VT Web Admin com o código de usuário: " + matricula);

                        }
                        catch (Exception ex)
                        {
                            // Undoes the row update for any failure on either connection, then
                            // rethrows only the message for the outermost catch.
                            if (tn != null)
                                tn.Rollback();
                            throw new Exception(ex.Message);
                        }
                        finally
                        {
                            conn.Close();
                        }
                    }
                }
                else
                {
                    // Shows every validation problem together in one alert, and nothing is saved.
                    Utilitarios.Alerta(btnExibir, validacao);
                }
            }
            catch (Exception ex)
            {
                // Any rethrown failure reaches the user as an alert anchored to btnCancelar, using
                // only the exception's message.
                Utilitarios.Alerta(btnCancelar, ex.Message);
            }
        }

        /// <summary>
        /// Empties every field and reverses the locking done by Exibir: the panel is hidden,
        /// confirm and cancel are disabled, and the protocol lookup is enabled again. The
        /// view-state table is left in place until the next Exibir replaces it.
        /// </summary>
        private void LimpaForm()
        {
            txtInstituicao.Text = string.Empty;
            txtNome.Text = string.Empty;
            // SelectedIndex -1 leaves the sex radio list with no selection.
            rbSexo.SelectedIndex = -1;
            txtDataNasc.Text = string.Empty;
            txtRGNumero.Text = string.Empty;
            ddlRGOrgao.SelectedValue = string.Empty;
            txtRGUF.Text = string.Empty;
            txtCPF.Text = string.Empty;
            txtCertidaoNascimento.Text = string.Empty;
            txtNomeMae.Text = string.Empty;
            txtRgMaeNumero.Text = string.Empty;
            ddlRGMaeOrgao.SelectedValue = string.Empty;
            txtRgMaeUf.Text = string.Empty;
            txtNomePai.Text = string.Empty;
            txtNomeResp.Text = string.Empty;
            txtRGRespNumero.Text = string.Empty;
            ddlRGRespOrgao.SelectedValue = string.Empty;
            txtRGRespUF.Text = string.Empty;
            txtCpfResponsavel.Text = string.Empty;
            ddlMunicipio.SelectedValue = string.Empty; 
            txtLogradouro.Text = string.Empty;
            txtNumero.Text = string.Empty;
            txtBairro.Text = string.Empty; 
            txtComplemento.Text = string.Empty;
            txtCEP.Text = string.Empty;
            txtFone1.Text = string.Empty;
            txtFone2.Text = string.Empty;
            txtEmail.Text = string.Empty;

            pnlPreCadastro.Visible = false;
            btnConfirmar.Enabled = false;
            btnCancelar.Enabled = false;
            btnExibir.Enabled = true;
            txtProtocolo.Enabled = true;
            // Puts focus back in the protocol box so the next lookup can be typed at once.
            txtProtocolo.Focus();
        }

        #endregion
    }
}
