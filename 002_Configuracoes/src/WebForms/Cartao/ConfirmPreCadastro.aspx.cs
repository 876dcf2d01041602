/*
 * Looks up a pre-registration by protocol number, shows it in an editable panel, and on
 * confirmation validates the edits, saves them and activates the record in a second Oracle
 * database. Page_Load fills the municipality list once per visit. btnExibir_Click parses the
 * protocol and calls Exibir, which stores the found table in view state and locks the lookup
 * controls. Confirmar later edits that stored row, so it depends on Exibir having run on an
 * earlier postback. The save and the activation use two nested transactions: the inner commits
 * only when activation returns a numeric user code, and the outer commits only after the inner
 * succeeds.
 */
using Configuracoes.Classes;
using Configuracoes.Classes.Municipio;
using Configuracoes.Classes.PreCadastro;
using System;
using System.Configuration;
using System.Data.OracleClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using static Configuracoes.Classes.Dominio;

namespace Configuracoes.WebForms.Cartao
{
    public partial class ConfirmPreCadastro : Utils.Classes.CadastroBase
    {
        #region Propriedades

        /// <summary>
        /// Keeps the table loaded by Exibir across postbacks under the view-state key
        /// "dadosPreCadastro", so Confirmar can edit the same row on a later request; the cast
        /// requires that anything stored under that key is this table type.
        /// </summary>
        private DsPRECADASTRO.PRECADASTRODataTable dadosPreCadastro
        {
            get => (DsPRECADASTRO.PRECADASTRODataTable)Utils.Classes.Utilitarios.GetViewState(ViewState, "dadosPreCadastro");
            set => Utils.Classes.Utilitarios.AddViewState(ViewState, "dadosPreCadastro", value);
        }

        #endregion

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                ((Configuracoes.Library.MasterPages.Cadastro)Master).Titulo = "Confirmação de 1 Via, 2 Via e Vínculo do Site";

                // Pressing Enter in the protocol box is tied to btnExibir, so typing a number and
                // pressing Enter runs the lookup.
                Utils.Classes.Utilitarios.AddEnterActionTextBox(txtProtocolo, btnExibir);

                // The municipality list is filled only on the first request, so later postbacks do
                // not rebuild it and reset the user's selection.
                if (!IsPostBack)
                {
                    // Country id 1 and the default UF from appSettings "UFPadrao" select the
                    // municipalities; a missing setting makes ToString throw, and that error is
                    // shown by the catch below.
                    CarregaMunicipio(1, ConfigurationManager.AppSettings["UFPadrao"].ToString());

                    ScriptManager.GetCurrent(Page).SetFocus(txtProtocolo);
                }
            }
            catch (Exception ex)
            {
                // Load errors are shown as an alert anchored on btnExibir and do not escape the
                // page.
                Utils.Classes.Utilitarios.Alerta(btnExibir,
                    Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        protected void btnExibir_Click(object sender, EventArgs e)
        {
            // Only an empty string is rejected here; text such as "12a" passes and fails at the
            // conversion below.
            if (!string.IsNullOrEmpty(txtProtocolo.Text))
            {
                try
                {
                    // A non-numeric value throws and is caught by the outer bare catch, which
                    // shows the "must be a number" alert.
                    decimal idPreCadastro = Convert.ToDecimal(txtProtocolo.Text);

                    // This inner try keeps lookup errors separate, so they show their own message
                    // instead of the numeric-format alert.
                    try
                    {
                        Exibir(idPreCadastro);
                    }
                    catch (Exception ex)
                    {
                        Utils.Classes.Utilitarios.Alerta(btnExibir,
                            Utils.Classes.Utilitarios.MensagemErro(ex));
                    }
                }
                catch
                {
                    Utils.Classes.Utilitarios.Alerta(btnExibir,
                            "Preencha o campo Código do Protocolo com um Número!");
                }
            }
            else
            {
                Utils.Classes.Utilitarios.Alerta(btnExibir,
                    "Preencha o campo Código do Protocolo !");
            }
        }

        protected void btnConfirmar_Click(object sender, EventArgs e)
        {
            Confirmar();
        }

        protected void btnCancelar_Click(object sender, EventArgs e)
        {
            LimpaForm();
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Replaces every item in ddlMunicipio with the list for the given country and UF; failures
        /// are rethrown with the same message for the caller's catch to display.
        /// </summary>
        private void CarregaMunicipio(decimal IdPais, string UF)
        {
            try
            {
                MUNICIPIO classMunicipio = new MUNICIPIO();

                ListItem[] dados = classMunicipio.GetListaMunicipio(null, null, IdPais.ToString(), UF, "1", null);

                ddlMunicipio.Items.Clear();
                ddlMunicipio.Items.AddRange(dados);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Case-sensitive exact match of uf against the Text of each DomUF domain item; Confirmar
        /// upper-cases the input before calling.
        /// </summary>
        private Boolean ValidarUF(string uf)
        {
            foreach (ListItem item in GetDominio(Dominios.DomUF))
            {
                if (item.Text == uf)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the pre-registration and, only when its STATUS is 0, fills the panel; statuses 1
        /// and 2 get their own alerts, and any other STATUS value leaves the page unchanged.
        /// </summary>
        private void Exibir(decimal idPreCadastro)
        {
            try
            {
                PRECADASTRO classPreCadastro = new PRECADASTRO();
                // The result is stored in view state before it is checked, so an empty or null
                // result also replaces what an earlier lookup left there.
                dadosPreCadastro = classPreCadastro.getPreCadastro(idPreCadastro.ToString());
                if (dadosPreCadastro != null && dadosPreCadastro.Rows.Count > 0)
                {

                    if (dadosPreCadastro[0].STATUS == 0)
                    {
                        // Option "1" is chosen when the row has no ISS_ID and "2" when it has one.
                        rbVia.SelectedValue = dadosPreCadastro[0].IsISS_IDNull() ? "1" : "2";
                        // Builds the card code from three columns with zero padding; for example
                        // ISS_ID 3, CD_ID 4 and CRD_SNR 1234 give "3.04.00001234".
                        txtCodCartao.Text = dadosPreCadastro[0].IsISS_IDNull() ? "" : dadosPreCadastro[0].ISS_ID.ToString() + "." + dadosPreCadastro[0].CD_ID.ToString().PadLeft(2, '0') + "." + dadosPreCadastro[0].CRD_SNR.ToString().PadLeft(8, '0');
                        txtCodUsuario.Text = dadosPreCadastro[0].IsUSR_IDNull() ? "" : dadosPreCadastro[0].USR_ID.ToString();
                        txtNome.Text = dadosPreCadastro[0].NOME.ToUpper();
                        rbSexo.SelectedValue = dadosPreCadastro[0].SEXO;
                        // Written as dd/MM/yyyy; Confirmar reads it back with Convert.ToDateTime
                        // and DateTime.Parse, which use the current culture.
                        txtDataNasc.Text = dadosPreCadastro[0].DATANASCIMENTO.ToString("dd/MM/yyyy");
                        txtNomeMae.Text = dadosPreCadastro[0].NOMEMAE.ToUpper();
                        // The municipality id must be among the items loaded by CarregaMunicipio
                        // for the default UF for the selection to apply.
                        ddlMunicipio.SelectedValue = dadosPreCadastro[0].IDMUNICIPIO.ToString().ToUpper();
                        txtLogradouro.Text = dadosPreCadastro[0].LOGRADOURO.ToUpper();
                        txtNumero.Text = dadosPreCadastro[0].NUMERO.ToUpper();
                        txtBairro.Text = dadosPreCadastro[0].BAIRRO.ToUpper();
                        txtCEP.Text = dadosPreCadastro[0].CEP.ToUpper();
                        txtFone1.Text = dadosPreCadastro[0].FONE1;
                        txtLocalRet.Text = dadosPreCadastro[0].IsLOCALRETNull() ? "" : dadosPreCadastro[0].LOCALRET.ToUpper();

                        // Optional columns are read only after their Is...Null check, because
                        // typed DataSet getters throw on DBNull; null columns leave the control's
                        // current text.
                        if (!dadosPreCadastro[0].IsRGNUMERONull()) txtRGNumero.Text = dadosPreCadastro[0].RGNUMERO;
                        if (!dadosPreCadastro[0].IsRGORGAONull()) ddlRGOrgao.SelectedValue = dadosPreCadastro[0].RGORGAO.ToString();
                        if (!dadosPreCadastro[0].IsRGUFNull()) txtRGUF.Text = dadosPreCadastro[0].RGUF;
                        if (!dadosPreCadastro[0].IsCPFNull()) txtCPF.Text = Utils.Classes.Utilitarios.FormataCPF(dadosPreCadastro[0].CPF);
                        if (!dadosPreCadastro[0].IsNOMEPAINull()) txtNomePai.Text = dadosPreCadastro[0].NOMEPAI;
                        if (!dadosPreCadastro[0].IsFONE2Null()) txtFone2.Text = dadosPreCadastro[0].FONE2;
                        if (!dadosPreCadastro[0].IsEMAILNull()) txtEmail.Text = dadosPreCadastro[0].EMAIL;
                        if (!dadosPreCadastro[0].IsCOMPLEMENTONull()) txtComplemento.Text = dadosPreCadastro[0].COMPLEMENTO.ToUpper();

                        // Shows the panel and disables the protocol lookup, so the row held in
                        // view state stays the one being edited until LimpaForm reverses this.
                        pnlPreCadastro.Visible = true;
                        btnCancelar.Enabled = true;
                        btnConfirmar.Enabled = true;
                        
                        txtProtocolo.Enabled = false;
                        btnExibir.Enabled = false;
                    }
                    else if (dadosPreCadastro[0].STATUS == 1)
                    {
                        Utils.Classes.Utilitarios.Alerta(btnExibir,
                        "O pré-cadastro encontrado com esse código já foi ativado !");
                        txtProtocolo.Focus();
                    }
                    else if (dadosPreCadastro[0].STATUS == 2)
                    {
                        Utils.Classes.Utilitarios.Alerta(btnExibir,
                            "O pré-cadastro encontrado com esse código foi cancelado. Existe um pré-cadastro mais recente !");
                        txtProtocolo.Focus();
                    }
                }
                else
                {
                    Utils.Classes.Utilitarios.Alerta(btnExibir,
                        "Nenhum pré-cadastro encontrado!");
                    txtProtocolo.Focus();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Marks the mandatory fields as required just before Confirmar calls ValidaPreenchimento,
        /// which reports the required fields left empty.
        /// </summary>
        private void ControlaCamposObrigatorios()
        {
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
            txtRGNumero.Required = true;
            ddlRGOrgao.Required = true;
            txtRGUF.Required = true;
            txtCPF.Required = true;
        }

        /// <summary>
        /// Validates the form, copies the values into the stored row, saves it, and then activates
        /// it in the second database inside nested transactions.
        /// </summary>
        private void Confirmar()
        {
            try
            {
                // The date is checked first and returns early with its own alert; an empty date
                // passes here and is left to the required-field check.
                if (txtDataNasc.Text != string.Empty)
                {
                    try
                    {
                        Convert.ToDateTime(txtDataNasc.Text);
                    }
                    catch
                    {
                        Utils.Classes.Utilitarios.Alerta(btnCancelar, "A Data de Nascimento informada é inválida!");

                        return;
                    }
                }
                ControlaCamposObrigatorios();

                // Problems are collected into one message; each extra entry is joined with the two
                // characters backslash and n rather than a real line break.
                string mensagem = Utils.Classes.Utilitarios.ValidaPreenchimento(Page);

                if (txtCPF.Text != string.Empty)
                    if (!Utils.Classes.Validacoes.ValidarCPF(txtCPF.Text))
                    {
                        // For example, with no required-field errors, an invalid CPF and an
                        // invalid e-mail give " - O C.P.F. Informado é Inválido!\\n - O E-Mail
                        // Informado é Inválido!".
                        mensagem = mensagem.Equals(string.Empty)
                         ? " - O C.P.F. Informado é Inválido!" : mensagem + "\\n - O C.P.F. Informado é Inválido!";
                    }

                if (txtEmail.Text != string.Empty)
                    if (!Utils.Classes.Validacoes.ValidarEmail(txtEmail.Text))
                    {
                        mensagem = mensagem.Equals(string.Empty)
                         ? " - O E-Mail Informado é Inválido!" : mensagem + "\\n - O E-Mail Informado é Inválido!";
                    }

                // Runs even when the RG UF box is empty, checking the upper-cased text against the
                // UF domain.
                if (!ValidarUF(txtRGUF.Text.ToUpper()))
                {
                    mensagem = mensagem.Equals(string.Empty)
                 ? " - A UF do RG Informado é Inválido!" : mensagem + "\\n - A UF do RG Informado é Inválido!";
                }

                // Nothing is written unless every check above added no message.
                if (mensagem == string.Empty)
                {
                    string novoCodUsuario;
                    PRECADASTRO classPreCadastro = new PRECADASTRO();

                    // Edits the row held in the view-state table, so dadosPreCadastro must hold at
                    // least one row loaded by Exibir.
                    DsPRECADASTRO.PRECADASTRORow row = dadosPreCadastro[0];

                    row.NOME = Utils.Classes.Utilitarios.TextoJusto(txtNome.Text.ToUpper());
                    row.DATANASCIMENTO = DateTime.Parse(txtDataNasc.Text);
                    row.SEXO = rbSexo.SelectedValue;
                    row.NOMEMAE = Utils.Classes.Utilitarios.TextoJusto(txtNomeMae.Text.ToUpper());
                    if (txtNomePai.Text != string.Empty)
                        row.NOMEPAI = Utils.Classes.Utilitarios.TextoJusto(txtNomePai.Text.ToUpper());
                    else
                        row.SetNOMEPAINull();
                    if (txtRGNumero.Text != string.Empty)
                        row.RGNUMERO = Utils.Classes.Utilitarios.TextoJusto(txtRGNumero.Text.ToUpper());
                    else
                        row.SetRGNUMERONull();
                    if (txtRGUF.Text != string.Empty)
                        row.RGUF = Utils.Classes.Utilitarios.TextoJusto(txtRGUF.Text.ToUpper());
                    else
                        row.SetRGUFNull();
                    if (ddlRGOrgao.Text != string.Empty)
                        row.RGORGAO = Convert.ToInt16(ddlRGOrgao.SelectedValue);
                    else
                        row.SetRGORGAONull();
                    // The CPF is stored as digits only; "123.456.789-09" becomes "12345678909".
                    if (txtCPF.Text != string.Empty)
                        row.CPF = txtCPF.Text.Replace(".", "").Replace("-", "");
                    else
                        row.SetCPFNull();
                    row.IDMUNICIPIO = short.Parse(ddlMunicipio.SelectedValue);
                    row.LOGRADOURO = Utils.Classes.Utilitarios.TextoJusto(txtLogradouro.Text.ToUpper());
                    row.NUMERO = Utils.Classes.Utilitarios.TextoJusto(txtNumero.Text.ToUpper());
                    row.BAIRRO = Utils.Classes.Utilitarios.TextoJusto(txtBairro.Text.ToUpper());
                    row.CEP = txtCEP.Text;
                    if (txtComplemento.Text != string.Empty)
                        row.COMPLEMENTO = Utils.Classes.Utilitarios.TextoJusto(txtComplemento.Text.ToUpper());
                    else
                        row.SetCOMPLEMENTONull();
                    // Phones lose parentheses, hyphens and spaces; "(11) 9876-5432" becomes
                    // "1198765432".
                    row.FONE1 = txtFone1.Text.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
                    if (txtFone2.Text != string.Empty)
                        row.FONE2 = txtFone2.Text.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
                    else
                        row.SetFONE2Null();
                    if (txtEmail.Text != string.Empty)
                        row.EMAIL = Utils.Classes.Utilitarios.TextoJusto(txtEmail.Text);
                    else
                        row.SetEMAILNull();
                    // Records the logged-in user from the base page as the one who made this
                    // change.
                    row.IDUSUARIOCADASTRO = IdUsuarioLogado;

                    // First connection and transaction: the edited row is saved here but committed
                    // only after the activation below succeeds.
                    using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                    {
                        OracleTransaction trans = null;
                        try
                        {
                            conn.Open();
                            trans = conn.BeginTransaction();

                            classPreCadastro.Gravar(row, Utils.Classes.AcoesPagina.Gravar, conn, trans);

                            // Nested second connection; an error here rolls back its transaction
                            // and is rethrown, so the outer catch also rolls back the saved row.
                            using (OracleConnection connPRODATA = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringPRODATA"].ConnectionString))
                            {
                                OracleTransaction transPRODATA = null;

                                try
                                {
                                    connPRODATA.Open();
                                    transPRODATA = connPRODATA.BeginTransaction();

                                    #region Ativar Pré-Cadastro

                                    MUNICIPIO classMunicipio = new MUNICIPIO();
                                    DsMUNICIPIO.MUNICIPIODataTable dadosMunicipio = new DsMUNICIPIO.MUNICIPIODataTable();
                                    // Reads the selected municipality to pass its UF and name to
                                    // the activation; this expects at least one row.
                                    dadosMunicipio = classMunicipio.GetMunicipio(row.IDMUNICIPIO.ToString(), null, null, null, null, null);

                                    // RGORGAO is sent as "SSP" or "SJ" when it equals that enum
                                    // member's value (GetHashCode of an int enum is its value) and
                                    // "Outros" otherwise; a null CD_ID sends 4, and the user name
                                    // is cut to its first 20 characters.
                                    novoCodUsuario = PRECADASTRO.AtivarPreCadastro(row.NOME, row.DATANASCIMENTO, row.SEXO, row.NOMEMAE, row.IsNOMEPAINull() ? null : row.NOMEPAI,
                                                                                          row.IsRGNUMERONull() ? null : row.RGNUMERO, row.IsRGUFNull() ? null : row.RGUF,
                                                                         row.IsRGORGAONull() ? null : (row.RGORGAO == (decimal)DomOrgaoEmissorRG.SSP.GetHashCode()) ? "SSP" : (row.RGORGAO == (decimal)DomOrgaoEmissorRG.SJ.GetHashCode()) ? "SJ" : "Outros",
                                                                                          row.IsCPFNull() ? null : row.CPF,
                                                                         dadosMunicipio[0].UF, dadosMunicipio[0].NOME,
                                                                                          row.LOGRADOURO, row.NUMERO, row.BAIRRO, row.CEP, row.IsCOMPLEMENTONull() ? null : row.COMPLEMENTO, row.FONE1, row.IsFONE2Null() ? null : row.FONE2, row.IsEMAILNull() ? null : row.EMAIL, row.IsUSR_IDNull() ? (decimal?)null : row.USR_ID,
                                                                                          row.IsCD_IDNull() ? 4 : row.CD_ID,
                                                                                          base.NomeUsuarioLogado.Length > 20 ? base.NomeUsuarioLogado.Substring(0, 20) : base.NomeUsuarioLogado,
                                                                                          connPRODATA, transPRODATA);

                                    int codUsuario;

                                    // A numeric result such as "1532" is the new user code and
                                    // commits; any other text becomes the exception message, which
                                    // rolls both transactions back.
                                    if (Int32.TryParse(novoCodUsuario, out codUsuario))
                                        transPRODATA.Commit();
                                    else
                                        throw new System.Exception(novoCodUsuario);

                                    #endregion
                                }
                                catch (Exception ex)
                                {
                                    // The null check covers a failure in Open, before
                                    // BeginTransaction has set transPRODATA.
                                    transPRODATA?.Rollback();
                                    throw new System.Exception(ex.Message);
                                }
                                finally
                                {
                                    connPRODATA.Close();
                                    connPRODATA.Dispose();
                                }
                            }

                            // The outer commit comes only after the inner one, and the form is
                            // cleared only after both succeed.
                            trans.Commit();
                            LimpaForm();

                            // The alert reports the user code returned by the activation.
                            Utils.Classes.Utilitarios.Alerta(btnExibir, "O usuário foi exportado para o sistema VT Web Admin com o código de usuário: " + novoCodUsuario);
                        }
                        catch (Exception ex)
                        {
                            // Undoes the save of the edited row whenever the activation or the
                            // commit fails.
                            trans?.Rollback();
                            throw new System.Exception(ex.Message);
                        }
                        finally
                        {
                            conn.Close();
                            conn.Dispose();
                        }
                    }
                }
                else
                {
                    Utils.Classes.Utilitarios.Alerta(btnExibir, mensagem);
                }
            }
            catch (Exception ex)
            {
                // Any error from this method is shown as its message in an alert anchored on
                // btnCancelar.
                Utils.Classes.Utilitarios.Alerta(btnCancelar, ex.Message);
            }
        }

        /// <summary>
        /// Empties the panel's fields, leaving txtProtocolo's text and the stored dadosPreCadastro
        /// table as they are; the next Exibir replaces the table.
        /// </summary>
        private void LimpaForm()
        {
            txtNome.Text = string.Empty;
            rbSexo.SelectedIndex = -1;
            txtDataNasc.Text = string.Empty;
            txtRGNumero.Text = string.Empty;
            ddlRGOrgao.SelectedValue = string.Empty;
            txtRGUF.Text = string.Empty;
            txtCPF.Text = string.Empty;
            txtNomeMae.Text = string.Empty;
            txtNomePai.Text = string.Empty;
            ddlMunicipio.SelectedValue = string.Empty;
            txtLogradouro.Text = string.Empty;
            txtNumero.Text = string.Empty;
            txtBairro.Text = string.Empty;
            txtComplemento.Text = string.Empty;
            txtCEP.Text = string.Empty;
            txtFone1.Text = string.Empty;
            txtFone2.Text = string.Empty;
            txtEmail.Text = string.Empty;
            txtCodCartao.Text = string.Empty;
            txtCodUsuario.Text = string.Empty;
            rbVia.SelectedIndex = -1;

            // Hides the panel, disables confirm and cancel, and unlocks the protocol lookup,
            // reversing what Exibir does on STATUS 0.
            pnlPreCadastro.Visible = false;
            btnConfirmar.Enabled = false;
            btnCancelar.Enabled = false;

            btnExibir.Enabled = true;
            txtProtocolo.Enabled = true;
            txtProtocolo.Focus();
        }

        #endregion
    }
}
