/*
 * Edits one telephone row of a person inside a typed DataTable kept in session, from a popup shown
 * by a parent window. The phone can optionally be linked to one of the person's addresses, which
 * are read from a second session table. On the first request the person id and, when editing, the
 * phone id move from the query string into session. The type list and the address dropdown are
 * filled before the form is prepared for a new row or loaded from the existing one. Saving writes
 * the row into the session table, clears the stored phone id, and then closes the popup through a
 * parent callback or reloads the page for another entry. A mask choice switches the phone text box
 * between phone formatting and plain integer formatting.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Data.OracleClient;
using Utils.Classes;
using Utils.Controls;
using Configuracoes.Classes;
using Configuracoes.Classes.PessoaTelefone;
using Configuracoes.Classes.PessoaEndereco;
using Configuracoes.Library.MasterPages;

namespace Configuracoes.WebForms.PopUp
{
    /// <summary>
    /// Classe responsável por Cadastrar registros para a tabela "PESSOATELEFONE".
    /// </summary>
    public partial class PopUpCadTelefone : CadastroBase
    {
        /// <summary>
        /// Uses the same session key as the electronic address popup, so both read whichever person
        /// id was set last.
        /// </summary>
        private decimal idPessoa
        {
            get { return Utilitarios.GetSession<decimal>(Page, "idPessoa", false); }
            set { Utilitarios.AddSession(this, "idPessoa", value); }
        }

        /// <summary>
        /// Phone id under edit, stored as a nullable decimal. Without a stored value, each read
        /// recomputes a temporary key from the table.
        /// </summary>
        private decimal idPessoaTelefone
        {
            get
            {
                // Example of the fallback below: keys 3 and 7 give MIN 3, Math.Min with 0 gives 0,
                // and the new key is -1. Once that row is added, MIN is -1 and the next key is -2.
                if (Utilitarios.GetSession<decimal?>(Page, "idPessoaTelefone", false).HasValue)
                {
                    return Utilitarios.GetSession<decimal>(Page, "idPessoaTelefone", false);
                }
                else
                {
                    // telefone novo: chave negativa que nenhuma linha tem (ao gravar, o banco dá a chave)
                    return Math.Min(0m, this.pessoaTelefone.Compute("MIN(IDPESSOATELEFONE)", string.Empty) as decimal? ?? 0m) - 1;
                }
            }
            set { Utilitarios.AddSession<decimal?>(this, "idPessoaTelefone", value); }
        }

        /// <summary>
        /// Phone rows of the person, read from session under "pessoaTelefone". This page adds and
        /// edits rows in it but never assigns it.
        /// </summary>
        private DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable pessoaTelefone
        {
            get { return (DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable)Session["pessoaTelefone"]; }
            set { Session.Add("pessoaTelefone", value); }
        }

        /// <summary>
        /// Address rows of the person; this page uses them only to fill the address dropdown.
        /// </summary>
        private DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable pessoaEndereco
        {
            get { return (DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable)Session["pessoaEndereco"]; }
            set { Session.Add("pessoaEndereco", value); }
        }
        //***************************************************************

        #region "Eventos da Tela"

        protected void Page_Load(object sender, EventArgs e)
        {
            ((PopUpCadastro)Master).Titulo = Utilitarios.GetAcao() == AcoesPagina.Alterar ? "Alterar Telefone" : "Incluir Telefone"; ;

            // Only the first request reads the query string and fills the lists; postbacks keep
            // control state and session values.
            if (!IsPostBack)
            {
                // A missing IdPessoa becomes 0, because Convert.ToDecimal returns 0 for a null
                // string.
                this.idPessoa = Convert.ToDecimal(Request.QueryString["IdPessoa"]);

                // Without an id in the query string, the stored session value stays; the close and
                // save paths clear it beforehand.
                if (Request.QueryString["IdPessoaTelefone"] != null)
                {
                    this.idPessoaTelefone = Convert.ToDecimal(Request.QueryString["IdPessoaTelefone"]);
                }

                // Both lists must be filled before PreparaAlteracao, which selects the type and
                // looks up the linked address among the dropdown items.
                CarregaTipoTelefone();
                CarregaEndereco();

                // Any action other than Incluir is handled as editing.
                if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
                {
                    PreparaInclusao();
                }
                else
                {
                    PreparaAlteracao();
                }
                ScriptManager.GetCurrent(Page).SetFocus(txtTelefone);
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
            // Clearing the stored phone id keeps it from being picked up by the next opening of
            // the popup.
            Utilitarios.AddSession(this, "idPessoaTelefone", null);
            string scriptFechar = string.Empty;

            scriptFechar = @"
                function Retorno() 
                {
                    window.parent.popUp.Hide();
                    window.parent.CallBackAtualizaForm(this);
                };
                Retorno();";
            // The startup script hides the parent's popUp control and calls the parent's
            // CallBackAtualizaForm once the response loads.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "Retorno_" + this.ClientID, scriptFechar, true);
        }

        protected void rbMascara_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected mask value is parsed as an int: 1 gives phone formatting and any other
            // number gives plain integer formatting.
            FormataTelefone(int.Parse(rbMascara.SelectedValue));
        }
        #endregion

        //***************************************************************

        #region "Métodos"
        //PreparaInclusao do Formulário
        private void PreparaInclusao()
        {
            try
            {
                // Unlike the electronic address popup, this sets no field default besides the type
                // chosen in CarregaTipoTelefone.
                Utilitarios.PreparaInclusao(Page);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtTelefone, Utilitarios.MensagemErro(ex));
            }
        }

        //PreparaAlteracao do Formulário
        private void PreparaAlteracao()
        {
            try
            {
                // Finds the row by person id plus phone id. If no row matches, linha is null, the
                // first read throws, and the catch shows an alert.
                DsPESSOATELEFONE.PESSOATELEFONE_CONSULTARow linha = this.pessoaTelefone.FindByIDPESSOAIDPESSOATELEFONE(this.idPessoa, this.idPessoaTelefone);

                txtTelefone.Text = linha.TELEFONE;
                rbTipo.SelectedValue = linha.TIPO.ToString();
                rbSituacao.SelectedValue = linha.SITUACAO.ToString();

                // The address link is optional. When the stored address id is not among the
                // dropdown items, the selection stays on the blank first item.
                if (!linha.IsIDPESSOAENDERECONull())
                {
                    ListItem item = ddlEnderecoRel.Items.FindByValue(linha.IDPESSOAENDERECO.ToString());
                    if (item != null)
                    {
                        ddlEnderecoRel.SelectedValue = item.Value;
                    }
                }

                // Parentheses, spaces and hyphens are removed before the digits are counted. A
                // two-digit area code in parentheses followed by eight digits with a hyphen leaves
                // 10 digits, so phone formatting (1) is used; any other length, such as 11, gives
                // integer formatting (0).
                FormataTelefone(linha.TELEFONE.Replace("(", "").Replace(")", "").Replace(" ", "").Replace("-", "").Length == 10 ? 1 : 0);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtTelefone, Utilitarios.MensagemErro(ex));
            }
        }

        //Prepara os dados para serem salvos
        private void Salvar(bool fechar)
        {
            String validacao;

            // An empty string means every required field passed; otherwise the text is the message
            // shown.
            validacao = Utilitarios.ValidaPreenchimento(Page);

            if (validacao == string.Empty)
            {
                try
                {
                    if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
                    {
                        DsPESSOATELEFONE.PESSOATELEFONE_CONSULTARow linha = this.pessoaTelefone.NewPESSOATELEFONE_CONSULTARow();

                        linha.IDPESSOA = this.idPessoa;
                        // With no stored id this reads a negative temporary key, computed before
                        // the row is added.
                        linha.IDPESSOATELEFONE = this.idPessoaTelefone;
                        // The phone text is stored as it comes from the text box, with no case or
                        // format change here.
                        linha.TELEFONE = this.txtTelefone.Text;
                        linha.TIPO = Decimal.Parse(this.rbTipo.SelectedValue);
                        linha.DESCTIPO = this.rbTipo.SelectedItem.Text;
                        linha.SITUACAO = Decimal.Parse(this.rbSituacao.SelectedValue);

                        // The blank first dropdown item has an empty value and means "no linked
                        // address", so both the id and its description are set to null.
                        if (this.ddlEnderecoRel.SelectedValue.Equals(String.Empty))
                        {
                            linha.SetIDPESSOAENDERECONull();
                            linha.SetDESCENDERECONull();
                        }
                        else
                        {
                            linha.IDPESSOAENDERECO = Decimal.Parse(this.ddlEnderecoRel.SelectedValue);
                            // The description copies the dropdown text, in the form
                            // CarregaEndereco builds.
                            linha.DESCENDERECO = this.ddlEnderecoRel.SelectedItem.Text;
                        }

                        this.pessoaTelefone.AddPESSOATELEFONE_CONSULTARow(linha);
                    }
                    else if (Utilitarios.GetAcao() == AcoesPagina.Alterar)
                    {
                        // Each assignment repeats the key lookup; the keys do not change in
                        // between, so all of them hit the same row.
                        this.pessoaTelefone.FindByIDPESSOAIDPESSOATELEFONE(this.idPessoa, this.idPessoaTelefone).TELEFONE = this.txtTelefone.Text;
                        this.pessoaTelefone.FindByIDPESSOAIDPESSOATELEFONE(this.idPessoa, this.idPessoaTelefone).TIPO = Decimal.Parse(this.rbTipo.SelectedValue);
                        this.pessoaTelefone.FindByIDPESSOAIDPESSOATELEFONE(this.idPessoa, this.idPessoaTelefone).DESCTIPO = this.rbTipo.SelectedItem.Text;
                        this.pessoaTelefone.FindByIDPESSOAIDPESSOATELEFONE(this.idPessoa, this.idPessoaTelefone).SITUACAO = Decimal.Parse(this.rbSituacao.SelectedValue);

                        // Same rule as on insert: the blank item clears the link, and any other
                        // item replaces both id and description.
                        if (this.ddlEnderecoRel.SelectedValue.Equals(String.Empty))
                        {
                            this.pessoaTelefone.FindByIDPESSOAIDPESSOATELEFONE(this.idPessoa, this.idPessoaTelefone).SetIDPESSOAENDERECONull();
                            this.pessoaTelefone.FindByIDPESSOAIDPESSOATELEFONE(this.idPessoa, this.idPessoaTelefone).SetDESCENDERECONull();
                        }
                        else
                        {
                            this.pessoaTelefone.FindByIDPESSOAIDPESSOATELEFONE(this.idPessoa, this.idPessoaTelefone).IDPESSOAENDERECO = Decimal.Parse(this.ddlEnderecoRel.SelectedValue);
                            this.pessoaTelefone.FindByIDPESSOAIDPESSOATELEFONE(this.idPessoa, this.idPessoaTelefone).DESCENDERECO = this.ddlEnderecoRel.SelectedItem.Text;
                        }
                    }
                    // Clearing the phone id makes the next inclusion compute a fresh temporary
                    // key.
                    Utilitarios.AddSession(this, "idPessoaTelefone", null);
                    Salvo(fechar);
                }
                catch (Exception ex)
                {
                    Utilitarios.Alerta(this.txtTelefone, Utilitarios.MensagemErro(ex));
                }
            }
            else
            {
                Utilitarios.Alerta(this.txtTelefone, validacao);
            }
        }

        //Direciona para a próxima tela após o Salvar
        private void Salvo(bool fechar)
        {
            // The session id was already cleared by Salvar, so closing only registers the parent
            // callback script.
            if (fechar)
            {
                string scriptFechar = string.Empty;

                scriptFechar = @"
                function Retorno() 
                {
                    window.parent.popUp.Hide();
                    window.parent.CallBackAtualizaForm(this);
                };
                Retorno();";
                ScriptManager.RegisterStartupScript(this, this.GetType(), "Retorno_" + this.ClientID, scriptFechar, true);
            }
            else
            {
                ((PopUpCadastro)Master).Salvo = true;
                // The master is marked as saved, and the page reloads in Incluir mode with only
                // IdPessoa, so the form opens empty for another phone.
                Response.Redirect(Utilitarios.Redirecionar(Page.Request.Path, AcoesPagina.Incluir, "IdPessoa", idPessoa.ToString()));
            }
        }

        //Carrega Endereco
        private void CarregaEndereco()
        {
            // The list is rebuilt from scratch with a blank item first, so a phone can stay
            // unlinked.
            ddlEnderecoRel.Items.Clear();
            ListItem item = new ListItem("", "");
            ddlEnderecoRel.Items.Add(item);
            foreach (DataRow endereco in this.pessoaEndereco)
            {
                // Item text is municipality, " / ", UF, a space and the street. The value is the
                // address id, which Salvar parses back to decimal.
                item = new ListItem(endereco["NOMEMUNICIPIO"].ToString() + " / " + endereco["UF"].ToString() + " " + endereco["LOGRADOURO"].ToString(), endereco["IDPESSOAENDERECO"].ToString());
                ddlEnderecoRel.Items.Add(item);
            }
        }

        //Formata o telefone para ter hfen ou nao
        private void FormataTelefone(int comMascara)
        {
            // The mask choice only switches the text box formatting; the stored text is whatever
            // the box returns.
            txtTelefone.Formato = comMascara == 1 ? TextBoxUtils.Formatacao.Telefone : TextBoxUtils.Formatacao.Inteiro;
        }

        //Carrega Tipo Telefone
        private void CarregaTipoTelefone()
        {
            rbTipo.Items.Clear();
            rbTipo.Items.AddRange(Dominio.GetDominio(Dominio.Dominios.DomTipoTelefone));
            // COMERCIAL is preselected using its enum value turned into text, matching the radio
            // item values.
            rbTipo.SelectedValue = Dominio.DomTipoTelefone.COMERCIAL.GetHashCode().ToString();
        }

        #endregion
    }
}
