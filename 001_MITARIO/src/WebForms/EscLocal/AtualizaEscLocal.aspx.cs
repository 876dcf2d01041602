/*
 * Code-behind of a pop-up form where the logged-in user edits the school location whose id is in
 * the session: the location record, its person's main address, cellular and commercial phones, and
 * principal and alternative e-mails. On first load it reads the company's default country and UF
 * parameters, then fills the controls from the location, address, phone and e-mail queries. The
 * location id, person id, country and UF are kept in ViewState so the save postback can use them.
 * Saving checks required fields and the CNPJ, then writes the location and each contact record in
 * one Oracle transaction on one connection, and closes the pop-up with a client script only after
 * the commit. Exceptions inside the load and save routines become an alert on the name box instead
 * of propagating.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OracleClient;
using System.Configuration;
using Utils.Classes;
using Utils.Controls;
using Escolar.Library.MasterPages;
using Escolar.Classes;
using Configuracoes.Classes.EscLocal;
using Configuracoes.Classes.Parametro;
using static Configuracoes.Classes.Dominio;
using Configuracoes.Classes.PessoaEndereco;
using Configuracoes.Classes.PessoaTelefone;
using Configuracoes.Classes.PessoaEnderecoEletronico;
using Configuracoes.Classes.Municipio;

namespace Escolar.WebForms.EscLocal
{
    /// <summary>
    /// Between the first load and the save postback, state is held only in the ViewState-backed
    /// properties below and in the controls' own posted values.
    /// </summary>
    public class AtualizaEscLocal : Utils.Classes.CadastroBase
    {
        /// <summary>
        /// The text boxes hold the location fields (names, CNPJ, INEP code, contact) and the
        /// person's address, phones and e-mails; PreparaAlteracao fills them and Salvar reads them
        /// back.
        /// </summary>
        protected Label lbNomeRSocial;
        protected TextBoxUtils txtNomeRSocial;
        protected Label Label19;
        protected TextBoxUtils txtNomeFantasia;
        protected Label Label21;
        protected TextBoxUtils txtCNPJ;
        protected Label Label1;
        protected TextBoxUtils TxtCodINEP;
        protected Label Label4;
        protected DropDownListUtils ddlMunicipio;
        protected Label Label12;
        protected TextBoxUtils txtLogradouro;
        protected Label Label18;
        protected TextBoxUtils txtNumero;
        protected Label Label20;
        protected TextBoxUtils txtBairro;
        protected Label Label22;
        protected TextBoxUtils txtComplemento;
        protected Label Label23;
        protected TextBoxUtils txtCEP;
        protected Label Label3;
        protected TextBoxUtils txtNomeContato;
        protected Label Label5;
        protected TextBoxUtils txtDepartamentoContato;
        protected Label Label8;
        protected TextBoxUtils txtFoneCelularContato;
        protected Label Label6;
        protected TextBoxUtils txtFoneComercial;
        protected Label Label9;
        protected TextBoxUtils txtEmailPrincipal;
        protected Label Label10;
        protected TextBoxUtils txtEmailAlternativo;
        protected DevExpress.Web.ASPxButton btnSalvar;
        protected DevExpress.Web.ASPxButton btnFechar;

        /// <summary>
        /// Holds the location id read from the session at load time; the getter casts whatever
        /// GetViewState returns straight to decimal, with no empty fallback like the string
        /// properties have.
        /// </summary>
        private decimal idLocal
        {
            set { Utils.Classes.Utilitarios.AddViewState(ViewState, "idLocal", value); }
            get { return (decimal)Utils.Classes.Utilitarios.GetViewState(ViewState, "idLocal", false); }
        }
        /// <summary>
        /// Set to 0 at the start of PreparaAlteracao and replaced by the location's IDPESSOA when
        /// the location row exists; every address, phone and e-mail query and every new contact row
        /// uses it.
        /// </summary>
        private decimal idPessoa
        {
            set { Utils.Classes.Utilitarios.AddViewState(ViewState, "idPessoa", value); }
            get { return (decimal)Utils.Classes.Utilitarios.GetViewState(ViewState, "idPessoa", false); }
        }
        /// <summary>
        /// Starts as the company's PAISPADRAO parameter and is overwritten by the stored address's
        /// country when there is one; the getter returns string.Empty when nothing is stored, which
        /// Convert.ToDecimal rejects with a FormatException.
        /// </summary>
        private string idPaisPadrao
        {
            set { Utils.Classes.Utilitarios.AddViewState(ViewState, "idPaisPadrao", value); }
            get { return (Utils.Classes.Utilitarios.GetViewState(ViewState, "idPaisPadrao", false) != null ? (string)Utils.Classes.Utilitarios.GetViewState(ViewState, "idPaisPadrao", false) : string.Empty); }
        }
        /// <summary>
        /// Same life cycle as idPaisPadrao, using UFPADRAO; Salvar writes it upper-cased into the
        /// address row.
        /// </summary>
        private string UFPadrao
        {
            set { Utils.Classes.Utilitarios.AddViewState(ViewState, "UFPadrao", value); }
            get { return (Utils.Classes.Utilitarios.GetViewState(ViewState, "UFPadrao", false) != null ? (string)Utils.Classes.Utilitarios.GetViewState(ViewState, "UFPadrao", false) : string.Empty); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Builds the title from the first word of the user's name, for example "X Y" gives "X,
            // a" and, after the line below, "X, atualize os dados cadastrais...".
            string[] partesNome = SessionsRep.GetSession(this.Page, Sessoes.NomeUsuario_Logado).ToString().Split(' ');
            ((PopUpCadastro)this.Master).Titulo = (partesNome.Length != 0) ? partesNome[0] + ", a" : "A";
            ((PopUpCadastro)this.Master).Titulo += "tualize os dados cadastrais da instituição de ensino.";

            // Loading from the database runs only on the first request; on the save postback the
            // controls keep the user's edits and must not be refilled.
            if (!IsPostBack)
            {
                // ObtemParametros must run first, because PreparaAlteracao converts idPaisPadrao
                // to decimal to load municipalities when the person has no address.
                ObtemParametros();
                PreparaAlteracao();
                txtNomeRSocial.Focus();
            }
        }

        #region "Eventos"
        
        protected void btnSalvar_Click(object sender, EventArgs e)
        {
            // Salvar closes the pop-up itself, but only after a successful commit; validation or
            // database errors leave it open with an alert.
            Salvar();
        }

        protected void btnFechar_Click(object sender, EventArgs e)
        {
            Fechar();
        }

        #endregion

        #region "Metodos Privados"

        /// <summary>
        /// Obtém os Parametros
        /// </summary>
        private void ObtemParametros()
        {
            PARAMETRO dadosParam = new PARAMETRO();
            // Both defaults are looked up for the logged company and stored as strings in
            // ViewState; PreparaAlteracao may replace them with the stored address's values.
            idPaisPadrao = dadosParam.GetValorParametro(IdEmpresaLogada.ToString(), null, null, "VTMANAGER", "PAISPADRAO", null);
            UFPadrao = dadosParam.GetValorParametro(IdEmpresaLogada.ToString(), null, null, "VTMANAGER", "UFPADRAO", null);
        }

        /// <summary>
        /// Carrega os Municipios
        /// </summary>
        /// <param name="IdPais"></param>
        /// <param name="UF"></param>
        private void CarregaMunicipio(decimal IdPais, string UF)
        {
            MUNICIPIO dados = new MUNICIPIO();

            // Clearing first keeps a reload from appending a second copy of the list.
            ddlMunicipio.Items.Clear();
            // Item values are municipality ids: PreparaAlteracao matches them against IDMUNICIPIO
            // with FindByValue and Salvar converts the selected value back with Convert.ToDecimal.
            ddlMunicipio.Items.AddRange(dados.GetListaMunicipio(null, null, IdPais.ToString(), UF, "1", null));
        }

        /// <summary>
        /// Carrega as informaçoes para Atualizar o Local
        /// </summary>
        private void PreparaAlteracao()
        {
            // Each section below fills its controls in turn, so an exception part-way shows the
            // alert and leaves the sections already run filled and the rest empty.
            try
            {
                idLocal = Convert.ToDecimal(SessionsRep.GetSession(this.Page, Sessoes.IdLocalEsc_Logado));
                idPessoa = 0;

                //Obtem o ID da Pessoa
                ESCLOCAL dEscLocal = new ESCLOCAL();
                var dtESCLOCAL = dEscLocal.GetEscLocal(idLocal.ToString(), null, null, null, null, null, null, null, null);

                // With no location row, idPessoa stays 0 and the address, phone and e-mail queries
                // below run with "0".
                if (dtESCLOCAL.Rows.Count > 0)
                {
                    idPessoa = dtESCLOCAL[0].IDPESSOA;
                    txtNomeRSocial.Text = dtESCLOCAL[0].NOMEPESSOA;
                    txtNomeFantasia.Text = dtESCLOCAL[0].NOMEFANTASIA;
                    // The typed row accessors throw on DBNull, so nullable columns are tested
                    // first; NOMEPESSOA and NOMEFANTASIA are read without a test.
                    if (!dtESCLOCAL[0].IsCNPJNull())
                        txtCNPJ.Text = dtESCLOCAL[0].CNPJ;
                    if (!dtESCLOCAL[0].IsIDINEPNull())
                        TxtCodINEP.Text = dtESCLOCAL[0].IDINEP;
                    if (!dtESCLOCAL[0].IsDEPARTAMENTOCONTATONull())
                        txtDepartamentoContato.Text = dtESCLOCAL[0].DEPARTAMENTOCONTATO;
                    if (!dtESCLOCAL[0].IsNOMECONTATONull())
                        txtNomeContato.Text = dtESCLOCAL[0].NOMECONTATO;
                }

                //Obtem os Dados do endereço da pessoa
                PESSOAENDERECO pe = new PESSOAENDERECO();
                // Uses exactly the same arguments as the query in Salvar, so the address shown
                // here is the one that Salvar updates; only the first row is used.
                var dtPESSOAENDERECO = pe.getPessoaEnderecoGenerico(idPessoa.ToString(), null, null, null, null, null, null, null, null, null, null, null, "1", "1", "2");
                if (dtPESSOAENDERECO.Rows.Count > 0)
                {
                    var drPESSOAENDERECO = dtPESSOAENDERECO[0];

                    //carrega municipio e estado
                    CarregaMunicipio(drPESSOAENDERECO.IDPAIS, drPESSOAENDERECO.UF);
                    //o endereço é salvo com o país e a UF da lista de municípios carregada
                    idPaisPadrao = drPESSOAENDERECO.IDPAIS.ToString();
                    UFPadrao = drPESSOAENDERECO.UF;
                    // If the stored municipality is not in the list loaded for that country and
                    // UF, the dropdown's selection is left as it was.
                    ListItem selection = ddlMunicipio.Items.FindByValue(drPESSOAENDERECO.IDMUNICIPIO.ToString());
                    if (selection != null)
                    {
                        ddlMunicipio.SelectedValue = selection.Value;
                    }

                    // DBNull columns are shown as empty boxes; Salvar later stores an empty
                    // complement as null but the other address fields as empty text.
                    txtLogradouro.Text = (!drPESSOAENDERECO.IsLOGRADOURONull() ? drPESSOAENDERECO.LOGRADOURO : string.Empty);
                    txtNumero.Text = (!drPESSOAENDERECO.IsNUMERONull() ? drPESSOAENDERECO.NUMERO : string.Empty);
                    txtBairro.Text = (!drPESSOAENDERECO.IsBAIRRONull() ? drPESSOAENDERECO.BAIRRO : string.Empty);
                    txtComplemento.Text = (!drPESSOAENDERECO.IsCOMPLEMENTONull() ? drPESSOAENDERECO.COMPLEMENTO : string.Empty);
                    txtCEP.Text = (!drPESSOAENDERECO.IsCEPNull() ? drPESSOAENDERECO.CEP : string.Empty);
                }
                else
                {
                    //carrega municipio e estado
                    CarregaMunicipio(Convert.ToDecimal(idPaisPadrao), UFPadrao);
                }
                
                //Obtem os Dados do Telefone da pessoa
                PESSOATELEFONE pt = new PESSOATELEFONE();
                // The type argument is null, so every phone of the person comes back and the loop
                // sorts them by TIPO.
                DataTable dtPESSOATELEFONE = pt.getPessoaTelefoneGenerico(idPessoa.ToString(), null, null, null, null, "1");
                if (dtPESSOATELEFONE.Rows.Count > 0)
                {
                    for (int j = 0; j < dtPESSOATELEFONE.Rows.Count; j++)
                    {
                        // The enum member's GetHashCode gives its integer value, which is compared
                        // as text with the TIPO column; if several rows share a type, the last one
                        // read fills the box.
                        if (dtPESSOATELEFONE.Rows[j]["TIPO"].ToString() == DomTipoTelefone.COMERCIAL.GetHashCode().ToString())
                        {
                            txtFoneComercial.Text = dtPESSOATELEFONE.Rows[j]["TELEFONE"].ToString();
                        }
                        else if (dtPESSOATELEFONE.Rows[j]["TIPO"].ToString() == DomTipoTelefone.CELULAR.GetHashCode().ToString())
                        {
                            txtFoneCelularContato.Text = dtPESSOATELEFONE.Rows[j]["TELEFONE"].ToString();
                        }
                    }
                }

                //Obtem os Dados do Email da pessoa
                PESSOAENDERECOELETRONICO pee = new PESSOAENDERECOELETRONICO();
                // The principal argument is null here, so both principal and alternative e-mails
                // are loaded and split by the PRINCIPAL column below.
                DataTable dtPESSOAENDERECOELETRONICO = pee.getPessoaEnderecoEletronicoGenerico(idPessoa.ToString(), null, null, DomTipoEnderecoEletronico.EMAIL.GetHashCode().ToString(), null, "1");
                if (dtPESSOAENDERECOELETRONICO.Rows.Count > 0)
                {
                    for (int j = 0; j < dtPESSOAENDERECOELETRONICO.Rows.Count; j++)
                    {
                        // PRINCIPAL equal to 1 goes to the principal box and any other value to
                        // the alternative box; later rows overwrite earlier ones.
                        if (Convert.ToDecimal(dtPESSOAENDERECOELETRONICO.Rows[j]["PRINCIPAL"]) == 1)
                            txtEmailPrincipal.Text = dtPESSOAENDERECOELETRONICO.Rows[j]["DESCRICAO"].ToString();
                        else
                            txtEmailAlternativo.Text = dtPESSOAENDERECOELETRONICO.Rows[j]["DESCRICAO"].ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                // The alert is anchored on the name box and shows the text MensagemErro builds
                // from the exception.
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(exc));
            }
        }

        /// <summary>
        /// Salva as Alterações realizadas
        /// </summary>
        private void Salvar()
        {
            // This try catches both the validation path and exceptions rethrown by the
            // transaction's catch below.
            try
            {
                // An empty string from ValidaPreenchimento is treated as valid; any text is shown
                // to the user and nothing is written.
                string msgVal = Utilitarios.ValidaPreenchimento(this.Page);
                // The CNPJ is checked only when typed; an empty box passes and is stored as null
                // below.
                if (txtCNPJ.Text != string.Empty && !Validacoes.ValidarCnpj(txtCNPJ.Text))
                {
                    // With msgVal empty the result is " - O C.N.P.J. Informado é Inválido!"; with
                    // msgVal "A" it is "A" followed by the two characters backslash and n, then
                    // that same message.
                    msgVal = (msgVal.Equals(string.Empty)) ? " - O C.N.P.J. Informado é Inválido!" : msgVal + "\\n - O C.N.P.J. Informado é Inválido!";
                }

                if (msgVal == string.Empty)
                {
                    // The using block disposes the connection even when the catch below rethrows.
                    using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ToString()))
                    {
                        // Declared outside the try so the catch can test it; if Open fails, oTR is
                        // still null and no rollback is attempted.
                        OracleTransaction oTR = null;

                        try
                        {
                            //Abre a conexão e inicia a transação
                            conn.Open();
                            // Every write below receives conn and oTR, so the location, address,
                            // phones and e-mails are committed or rolled back together.
                            oTR = conn.BeginTransaction();

                            //ESCOLAR
                            DsESCLOCAL.ESCLOCALRow dEscLocal = null;
                            ESCLOCAL tEscLocal = new ESCLOCAL();
                            // The row is read again rather than reused from load time; an empty
                            // result makes [0] throw, which rolls back and reaches the outer
                            // alert.
                            dEscLocal = tEscLocal.GetEscLocal(idLocal.ToString(), null, null, null, null, null, null, null, null)[0];

                            // The test uses the raw text but stores the trimmed upper-case value,
                            // so a box holding only spaces stores an empty string rather than
                            // null.
                            if(TxtCodINEP.Text != string.Empty)
                            {
                                dEscLocal.IDINEP = TxtCodINEP.Text.Trim().ToUpper();
                            }
                            else
                            {
                                dEscLocal.SetIDINEPNull();
                            }

                            // SITUACAO is written as 1 on every save, whatever value the row held
                            // before.
                            dEscLocal.SITUACAO = (decimal)1;

                            dEscLocal.NOMEPESSOA = txtNomeRSocial.Text.Trim().ToUpper();
                            dEscLocal.NOMEFANTASIA = txtNomeFantasia.Text.Trim().ToUpper();
                            // The CNPJ is stored exactly as typed, without the Trim and ToUpper
                            // applied to the name fields.
                            if (txtCNPJ.Text != string.Empty)
                            {
                                dEscLocal.CNPJ = txtCNPJ.Text;
                            }
                            else 
                            {
                                dEscLocal.SetCNPJNull();
                            }
                            if (txtNomeContato.Text != string.Empty)
                            {
                                dEscLocal.NOMECONTATO = txtNomeContato.Text.Trim().ToUpper();
                            }
                            else
                            {
                                dEscLocal.SetNOMECONTATONull();
                            }
                            if (txtDepartamentoContato.Text != string.Empty)
                            {
                                dEscLocal.DEPARTAMENTOCONTATO = txtDepartamentoContato.Text.Trim().ToUpper();
                            }
                            else
                            {
                                dEscLocal.SetDEPARTAMENTOCONTATONull();
                            }

                            // Written together with the AlteraDadosEscLocal_Login session entry,
                            // which is set to "N" only after the commit.
                            dEscLocal.ATTDADOSPRXLOGIN = 0;
                            dEscLocal.IDUSUARIOREGISTRO = (decimal)IdUsuarioLogado;

                            // The update runs as an Alterar action on the shared connection and
                            // transaction, passing the company, the user, the "CF" code, the
                            // request host name and the URL.
                            tEscLocal.Gravar(dEscLocal, AcoesPagina.Alterar, conn, oTR, (decimal)IdEmpresaLogada, (decimal)IdUsuarioLogado, "CF", this.Page.Request.UserHostName, this.Page.Request.Url.ToString());

                            //PESSOA ENDERECO
                            PESSOAENDERECO pe = new PESSOAENDERECO();
                            DsPESSOAENDERECO.PESSOAENDERECODataTable dtPESSOAENDERECO = new DsPESSOAENDERECO.PESSOAENDERECODataTable();
                            // The query result is merged into a typed table so typed accessors and
                            // NewPESSOAENDERECORow can be used; MissingSchemaAction.Ignore drops
                            // columns the typed table does not define.
                            dtPESSOAENDERECO.Merge(pe.getPessoaEnderecoGenerico(idPessoa.ToString(), null, null, null, null, null, null, null, null, null, null, null, "1", "1", "2"), false, MissingSchemaAction.Ignore);

                            // No stored address means a new row built entirely from the form;
                            // otherwise only the first row is updated and its PRINCIPAL, TIPO and
                            // SITUACAO keep their stored values.
                            if (dtPESSOAENDERECO.Rows.Count == 0)
                            {
                                DsPESSOAENDERECO.PESSOAENDERECORow drPESSOAENDERECO = dtPESSOAENDERECO.NewPESSOAENDERECORow();
                                drPESSOAENDERECO.IDPESSOA = idPessoa;
                                drPESSOAENDERECO.IDPESSOAENDERECO = 0;
                                drPESSOAENDERECO.PRINCIPAL = (decimal)1;
                                drPESSOAENDERECO.TIPO = (decimal)2;
                                drPESSOAENDERECO.SITUACAO = (decimal)1;
                                drPESSOAENDERECO.BAIRRO = txtBairro.Text.ToUpper();
                                drPESSOAENDERECO.CEP = txtCEP.Text;
                                if (txtComplemento.Text != string.Empty)
                                {
                                    drPESSOAENDERECO.COMPLEMENTO = txtComplemento.Text.ToUpper();
                                }
                                else
                                {
                                    drPESSOAENDERECO.SetCOMPLEMENTONull();
                                }
                                // An empty selected value makes Convert.ToDecimal throw a
                                // FormatException, which rolls back the location update already
                                // sent.
                                drPESSOAENDERECO.IDMUNICIPIO = Convert.ToDecimal(ddlMunicipio.SelectedValue);
                                // Uses the country and UF that the municipality list was loaded
                                // with, so the saved municipality, country and UF are consistent.
                                drPESSOAENDERECO.IDPAIS = Convert.ToDecimal(idPaisPadrao);
                                drPESSOAENDERECO.LOGRADOURO = txtLogradouro.Text.ToUpper();
                                drPESSOAENDERECO.NUMERO = txtNumero.Text.ToUpper();
                                drPESSOAENDERECO.UF = UFPadrao.ToUpper();                                

                                dtPESSOAENDERECO.AddPESSOAENDERECORow(drPESSOAENDERECO);

                            }
                            else
                            {
                                // Address text is upper-cased but not trimmed, unlike the
                                // location's name fields.
                                dtPESSOAENDERECO[0].BAIRRO = txtBairro.Text.ToUpper();
                                dtPESSOAENDERECO[0].CEP = txtCEP.Text;
                                if (txtComplemento.Text != string.Empty)
                                {
                                    dtPESSOAENDERECO[0].COMPLEMENTO = txtComplemento.Text.ToUpper();
                                }
                                else
                                {
                                    dtPESSOAENDERECO[0].SetCOMPLEMENTONull();
                                }
                                dtPESSOAENDERECO[0].IDMUNICIPIO = Convert.ToDecimal(ddlMunicipio.SelectedValue);
                                dtPESSOAENDERECO[0].IDPAIS = Convert.ToDecimal(idPaisPadrao);
                                dtPESSOAENDERECO[0].LOGRADOURO = txtLogradouro.Text.ToUpper();
                                dtPESSOAENDERECO[0].NUMERO = txtNumero.Text.ToUpper();
                                dtPESSOAENDERECO[0].UF = UFPadrao.ToUpper();
                            }

                            // The new or changed row is written on the same connection and
                            // transaction as the location.
                            pe.AtualizarPessoaEndereco(dtPESSOAENDERECO, conn, oTR);

                            //TELEFONE                            
                            PESSOATELEFONE pt = new PESSOATELEFONE();
                            DsPESSOATELEFONE.PESSOATELEFONEDataTable dtPESSOATELEFONE = new DsPESSOATELEFONE.PESSOATELEFONEDataTable();

                            // Only cellular phones are loaded here, so the first row below is a
                            // cellular one.
                            dtPESSOATELEFONE.Merge(pt.getPessoaTelefoneGenerico(idPessoa.ToString(), null, null, DomTipoTelefone.CELULAR.GetHashCode().ToString(), null, "1"), false, MissingSchemaAction.Ignore);
                            // Four cases: no row and text adds a row; a row and text updates its
                            // number; a row and an empty box sets its SITUACAO to 0; no row and an
                            // empty box writes nothing.
                            if (dtPESSOATELEFONE.Rows.Count != 0 || !string.IsNullOrEmpty(txtFoneCelularContato.Text))
                            {
                                if (dtPESSOATELEFONE.Rows.Count == 0 && !string.IsNullOrEmpty(txtFoneCelularContato.Text))
                                {
                                    DsPESSOATELEFONE.PESSOATELEFONERow drPESSOATELEFONE = dtPESSOATELEFONE.NewPESSOATELEFONERow();
                                    drPESSOATELEFONE.IDPESSOA = idPessoa;
                                    drPESSOATELEFONE.SetIDPESSOAENDERECONull();
                                    drPESSOATELEFONE.IDPESSOATELEFONE = 0;
                                    drPESSOATELEFONE.TELEFONE = txtFoneCelularContato.Text;
                                    drPESSOATELEFONE.TIPO = (decimal)DomTipoTelefone.CELULAR.GetHashCode();
                                    drPESSOATELEFONE.SITUACAO = (decimal)1;
                                    dtPESSOATELEFONE.AddPESSOATELEFONERow(drPESSOATELEFONE);
                                }
                                else if (dtPESSOATELEFONE.Rows.Count > 0 && !string.IsNullOrEmpty(txtFoneCelularContato.Text))
                                {
                                    dtPESSOATELEFONE[0].TELEFONE = txtFoneCelularContato.Text;
                                }
                                else
                                {
                                    // Reached only when a row exists and the box is empty, because
                                    // the outer test excludes no row with empty text; the row is
                                    // kept with SITUACAO 0 rather than removed.
                                    dtPESSOATELEFONE[0].SITUACAO = (decimal)0;
                                }
                                pt.AtualizarPessoaTelefone(dtPESSOATELEFONE, conn, oTR);
                            }

                            // A fresh table keeps the commercial rows apart from the cellular rows
                            // already written.
                            dtPESSOATELEFONE = new DsPESSOATELEFONE.PESSOATELEFONEDataTable();
                            // Same four-case logic as the cellular phone, filtered by the
                            // COMERCIAL type.
                            dtPESSOATELEFONE.Merge(pt.getPessoaTelefoneGenerico(idPessoa.ToString(), null, null, DomTipoTelefone.COMERCIAL.GetHashCode().ToString(), null, "1"), false, MissingSchemaAction.Ignore);
                            if (dtPESSOATELEFONE.Rows.Count != 0 || !string.IsNullOrEmpty(txtFoneComercial.Text))
                            {
                                if (dtPESSOATELEFONE.Rows.Count == 0 && !string.IsNullOrEmpty(txtFoneComercial.Text))
                                {
                                    DsPESSOATELEFONE.PESSOATELEFONERow drPESSOATELEFONE = dtPESSOATELEFONE.NewPESSOATELEFONERow();
                                    drPESSOATELEFONE.IDPESSOA = idPessoa;
                                    drPESSOATELEFONE.SetIDPESSOAENDERECONull();
                                    drPESSOATELEFONE.IDPESSOATELEFONE = 0;
                                    drPESSOATELEFONE.TELEFONE = txtFoneComercial.Text;
                                    drPESSOATELEFONE.TIPO = (decimal)DomTipoTelefone.COMERCIAL.GetHashCode();
                                    drPESSOATELEFONE.SITUACAO = (decimal)1;
                                    dtPESSOATELEFONE.AddPESSOATELEFONERow(drPESSOATELEFONE);
                                }
                                else if (dtPESSOATELEFONE.Rows.Count > 0 && !string.IsNullOrEmpty(txtFoneComercial.Text))
                                {
                                    dtPESSOATELEFONE[0].TELEFONE = txtFoneComercial.Text;
                                }
                                else
                                {
                                    // Emptying the commercial box sets SITUACAO 0 on the first
                                    // commercial row only; any further commercial rows are left
                                    // unchanged.
                                    dtPESSOATELEFONE[0].SITUACAO = (decimal)0;
                                }
                                pt.AtualizarPessoaTelefone(dtPESSOATELEFONE, conn, oTR);
                            }

                            //EMAIL
                            PESSOAENDERECOELETRONICO pee = new PESSOAENDERECOELETRONICO();
                            DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICODataTable dtPESSOAENDERECOELETRONICO = new DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICODataTable();

                            // The fifth argument "1" here pairs with the PRINCIPAL value 1 given
                            // to a new row below, so only principal e-mails are matched.
                            dtPESSOAENDERECOELETRONICO.Merge(pee.getPessoaEnderecoEletronicoGenerico(idPessoa.ToString(), null, null, DomTipoEnderecoEletronico.EMAIL.GetHashCode().ToString(), "1", "1"), false, MissingSchemaAction.Ignore);
                            if (dtPESSOAENDERECOELETRONICO.Rows.Count != 0 || !string.IsNullOrEmpty(txtEmailPrincipal.Text))
                            {
                                if (dtPESSOAENDERECOELETRONICO.Rows.Count == 0 && !string.IsNullOrEmpty(txtEmailPrincipal.Text))
                                {
                                    DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICORow drPESSOAENDERECOELETRONICO = dtPESSOAENDERECOELETRONICO.NewPESSOAENDERECOELETRONICORow();
                                    drPESSOAENDERECOELETRONICO.IDPESSOA = idPessoa;
                                    drPESSOAENDERECOELETRONICO.IDPESSOAENDERECOELETRONICO = 0;
                                    // E-mails are stored lower-cased; phones are stored exactly as
                                    // typed.
                                    drPESSOAENDERECOELETRONICO.DESCRICAO = txtEmailPrincipal.Text.ToLower();
                                    drPESSOAENDERECOELETRONICO.TIPO = (decimal)DomTipoEnderecoEletronico.EMAIL.GetHashCode();
                                    drPESSOAENDERECOELETRONICO.SITUACAO = (decimal)1;
                                    drPESSOAENDERECOELETRONICO.PRINCIPAL = (decimal)1;
                                    dtPESSOAENDERECOELETRONICO.AddPESSOAENDERECOELETRONICORow(drPESSOAENDERECOELETRONICO);
                                }
                                else if (dtPESSOAENDERECOELETRONICO.Rows.Count > 0 && !string.IsNullOrEmpty(txtEmailPrincipal.Text))
                                {
                                    dtPESSOAENDERECOELETRONICO[0].DESCRICAO = txtEmailPrincipal.Text.ToLower();
                                }
                                else
                                {
                                    // Emptying the principal box sets SITUACAO 0 on the first
                                    // principal row instead of deleting it.
                                    dtPESSOAENDERECOELETRONICO[0].SITUACAO = (decimal)0;
                                }
                                pee.AtualizarPessoaEnderecoEletronico(dtPESSOAENDERECOELETRONICO, conn, oTR);
                            }

                            dtPESSOAENDERECOELETRONICO = new DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICODataTable();
                            // The fifth argument "0" pairs with the PRINCIPAL value 0 given to a
                            // new alternative row below.
                            dtPESSOAENDERECOELETRONICO.Merge(pee.getPessoaEnderecoEletronicoGenerico(idPessoa.ToString(), null, null, DomTipoEnderecoEletronico.EMAIL.GetHashCode().ToString(), "0", "1"), false, MissingSchemaAction.Ignore);
                            if (dtPESSOAENDERECOELETRONICO.Rows.Count != 0 || !string.IsNullOrEmpty(txtEmailAlternativo.Text))
                            {
                                if (dtPESSOAENDERECOELETRONICO.Rows.Count == 0 && !string.IsNullOrEmpty(txtEmailAlternativo.Text))
                                {
                                    DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICORow drPESSOAENDERECOELETRONICO = dtPESSOAENDERECOELETRONICO.NewPESSOAENDERECOELETRONICORow();
                                    drPESSOAENDERECOELETRONICO.IDPESSOA = idPessoa;
                                    drPESSOAENDERECOELETRONICO.IDPESSOAENDERECOELETRONICO = 0;
                                    drPESSOAENDERECOELETRONICO.DESCRICAO = txtEmailAlternativo.Text.ToLower();
                                    drPESSOAENDERECOELETRONICO.TIPO = (decimal)DomTipoEnderecoEletronico.EMAIL.GetHashCode();
                                    drPESSOAENDERECOELETRONICO.SITUACAO = (decimal)1;
                                    drPESSOAENDERECOELETRONICO.PRINCIPAL = (decimal)0;
                                    dtPESSOAENDERECOELETRONICO.AddPESSOAENDERECOELETRONICORow(drPESSOAENDERECOELETRONICO);
                                }
                                else if (dtPESSOAENDERECOELETRONICO.Rows.Count > 0 && !string.IsNullOrEmpty(txtEmailAlternativo.Text))
                                {
                                    dtPESSOAENDERECOELETRONICO[0].DESCRICAO = txtEmailAlternativo.Text.ToLower();
                                }
                                else
                                {
                                    dtPESSOAENDERECOELETRONICO[0].SITUACAO = (decimal)0;
                                }
                                // Same four-case logic as the principal e-mail, applied to the
                                // first alternative row.
                                pee.AtualizarPessoaEnderecoEletronico(dtPESSOAENDERECOELETRONICO, conn, oTR);
                            }

                            //Commita os dados
                            oTR.Commit();

                            // Set only after Commit, so a failed save leaves the session entry
                            // unchanged.
                            SessionsRep.AddSession(this.Page, Sessoes.AlteraDadosEscLocal_Login, "N");
                        }
                        catch { if (oTR != null) oTR.Rollback(); throw; }
                    }

                    //fecha o formulario
                    Fechar();
                }
                else
                {
                    // The messages gathered from the required-field check and the CNPJ check are
                    // shown together and the pop-up stays open.
                    Utilitarios.Alerta(txtNomeRSocial, msgVal);
                }
            }
            catch (Exception exc)
            {
                // Errors from the transaction arrive here after the rollback; the pop-up is not
                // closed.
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(exc));
            }
        }

        /// <summary>
        /// Fecha o Formulario
        /// </summary>
        private void Fechar()
        {
            // The script hides the pop-up from the parent window, so this page only closes when
            // hosted in a frame whose parent defines popUp.
            string script = string.Empty;
            script = @"
                function Retorno() 
                {
                    window.parent.popUp.Hide();
                };
                Retorno();";
            // The key includes ClientID, so registering it twice on the same request emits the
            // script only once; passing true wraps it in script tags, and it runs when the page
            // reaches the browser.
            Page.ClientScript.RegisterStartupScript(GetType(), "Retorno_" + this.ClientID, script, true);
        }

        #endregion
    }
}
