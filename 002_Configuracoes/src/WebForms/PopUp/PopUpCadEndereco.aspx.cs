/*
 * Adds or edits one address of a person inside the address table kept in session under
 * "pessoaEndereco", shown in a popup. On the first request it reads the company's default country
 * and UF, takes the person and address ids from the query string, and fills the form for insertion
 * or editing. Changing the country or UF reloads the dependent UF and municipality lists. Saving
 * validates the page, writes the row into the session table, clears the session address id, and
 * then either closes the popup through script or reloads the page to insert another address.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;
using Utils.Controls;
using DevExpress.Web;
using AjaxControlToolkit;
using Configuracoes.Classes.PessoaEndereco;
using Configuracoes.Classes.Pais;
using Configuracoes.Classes.Municipio;
using Configuracoes.Library.MasterPages;
using Configuracoes.Classes.Parametro;
using static Configuracoes.Classes.PessoaEndereco.DsPESSOAENDERECO;

namespace Configuracoes.WebForms.PopUp
{
    public partial class PopUpCadEndereco : CadastroBase
    {
        protected Label Label3;
        protected DropDownListUtils ddlTipoEndereco;
        protected ListSearchExtender ListSearchExtender4;
        protected Label Label4;
        protected DropDownListUtils ddlPais;
        protected ListSearchExtender ListSearchExtender1;
        protected Label Label5;
        protected DropDownListUtils ddlUF;
        protected ListSearchExtender ListSearchExtender2;
        protected Label Label6;
        protected DropDownListUtils ddlMunicipio;
        protected ListSearchExtender ListSearchExtender3;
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
        protected Label Label1;
        protected RadioButtonListUtils rbPrincipal;
        protected Label Label2;
        protected RadioButtonListUtils rbSituacao;
        protected ASPxButton btnSalvarNovo;
        protected ASPxButton btnSalvarFechar;
        protected ASPxButton btnFechar;

        /// <summary>
        /// Kept in session, so every later request of the same session sees the person id read on
        /// the first load.
        /// </summary>
        private decimal idPessoa
        {
            get { return Utilitarios.GetSession<decimal>(Page, "idPessoa"); }
            set { Utilitarios.AddSession(this, "idPessoa", value); }
        }

        /// <summary>
        /// Worked example of the fallback key: existing keys 5 and 8 give MIN 5, Math.Min(0, 5) =
        /// 0, so the key is -1. Existing keys -1 and 7 give -2. An empty table makes Compute return
        /// DBNull, which "as decimal?" turns into null, so the key is again -1. It is recomputed on
        /// every read until a value is stored in session.
        /// </summary>
        private decimal idPessoaEndereco
        {
            // endereço novo: chave negativa que nenhuma linha tem (ao gravar, o banco dá a chave)
            get { return Utilitarios.GetSession<decimal?>(Page, "idPessoaEndereco") ?? Math.Min(0m, pessoaEndereco.Compute("MIN(IDPESSOAENDERECO)", string.Empty) as decimal? ?? 0m) - 1; }
            set { Utilitarios.AddSession(this, "idPessoaEndereco", value); }
        }

        /// <summary>
        /// The page never calls this setter: it reads the table already in session under this key
        /// and edits its rows in place.
        /// </summary>
        private DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable pessoaEndereco
        {
            get { return (DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable)Session["pessoaEndereco"]; }
            set { Session.Add("pessoaEndereco", value); }
        }

        /// <summary>
        /// Kept in ViewState, so it lasts only across postbacks of this page; an empty string means
        /// the parameter was not read yet.
        /// </summary>
        private string idPaisPadrao
        {
            get { return (string)Utilitarios.GetViewState(ViewState, "idPaisPadrao") ?? string.Empty; }
            set { Utilitarios.AddViewState(ViewState, "idPaisPadrao", value); }
        }

        private string UFPadrao
        {
            get { return (string)Utilitarios.GetViewState(ViewState, "UFPadrao") ?? string.Empty; }
            set { Utilitarios.AddViewState(ViewState, "UFPadrao", value); }
        }

        /// <summary>
        /// The title is set on every request, postbacks included, from the page action.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((PopUpCadastro)Master).Titulo = Utilitarios.GetAcao() == AcoesPagina.Alterar ? "Alterar Endereço" : "Incluir Endereço";

            if (!IsPostBack)
            {
                ObtemParametros();

                // A missing IdPessoa reaches Convert.ToDecimal as a null string, which gives 0.
                idPessoa = Convert.ToDecimal(Request.QueryString["IdPessoa"]);

                // The address id is stored only when the query string has one; otherwise the
                // getter falls back to the session value or the new negative key.
                if (Request.QueryString["IdPessoaEndereco"] != null)
                {
                    idPessoaEndereco = Convert.ToDecimal(Request.QueryString["IdPessoaEndereco"]);
                }

                // Any action other than Incluir goes down the edit path.
                if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
                {
                    PreparaInclusao();
                }
                else
                {
                    PreparaAlteracao();
                }

                ScriptManager.GetCurrent(Page).SetFocus(ddlTipoEndereco);
            }
            else
            {
                // On postbacks the country may have changed, so the CEP format is chosen again
                // from the current selection.
                FormataCEP();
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

        /// <summary>
        /// Clearing the session address id stops the next popup from reusing this address key.
        /// </summary>
        protected void btnFechar_Click(object sender, EventArgs e)
        {
            Utilitarios.AddSession(this, "idPessoaEndereco", null);

            string script = string.Empty;

            script = @"
                function Retorno() 
                {
                    window.parent.popUp.Hide();
                    window.parent.CallBackAtualizaForm(this);
                };
                Retorno();";

            // The script hides the parent's popup and calls the parent's CallBackAtualizaForm so
            // the parent form reloads; the key built from ClientID keeps the script from being
            // registered twice on one page.
            ScriptManager.RegisterStartupScript(Page, GetType(), "Retorno_" + ClientID, script, true);
        }

        protected void ddlPais_SelectedIndexChanged(object sender, EventArgs e)
        {
            atualizaUF(ddlPais.SelectedValue);
        }

        protected void ddlUF_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads municipalities for the chosen country and UF, then moves focus to the next
            // field in the cascade.
            CarregaMunicipio(decimal.Parse(ddlPais.SelectedValue), ddlUF.SelectedValue);
            ScriptManager.GetCurrent(Page).SetFocus(ddlMunicipio);
        }

        #region METODOS

        /// <summary>
        /// The order matters: the country list must be filled and the default country selected
        /// before atualizaUF, which fills UF and municipalities from that selection.
        /// </summary>
        private void PreparaInclusao()
        {
            try
            {
                Utilitarios.PreparaInclusao(Page);

                CarregaTipoEndereco();

                CarregaPais();
                // If the default country is not in the list, nothing is selected and atualizaUF
                // works with the list's current value.
                ListItem itemPais = ddlPais.Items.FindByValue(idPaisPadrao);
                if (itemPais != null)
                {
                    ddlPais.SelectedValue = itemPais.Value;
                }

                atualizaUF(ddlPais.SelectedValue);

                // Se não houver nenhum registro de endereço, devemos configurar a propriedade "Endereço Principal" da Pessoa para 
                // "Principal", utilizando como valor padrão o endereço inserido.
                rbPrincipal.SelectedValue = pessoaEndereco.Rows.Count == 0 ? "1" : "0";
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtBairro, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Loads every list, then selects the stored values. Each FindByValue guard keeps the
        /// list's current selection when a stored value is no longer offered.
        /// </summary>
        private void PreparaAlteracao()
        {
            try
            {
                CarregaTipoEndereco();

                CarregaPais();
                CarregaUF();

                // Looks the row up by the composite key (person, address). If no row matches, row
                // is null and the first member access throws, which ends in the alert below.
                var row = pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco);

                ListItem item = ddlPais.Items.FindByValue(row.IDPAIS.ToString());
                if (item != null)
                {
                    ddlPais.SelectedValue = item.Value;
                }

                if (!row.IsUFNull())
                {
                    item = ddlUF.Items.FindByValue(row.UF);
                    if (item != null)
                    {
                        ddlUF.SelectedValue = item.Value;
                    }
                }

                // An empty UF is passed as null, so for an address without UF the municipalities
                // are filtered by country alone.
                CarregaMunicipio(decimal.Parse(ddlPais.SelectedValue), ddlUF.SelectedValue != string.Empty ? ddlUF.SelectedValue : null);

                item = ddlMunicipio.Items.FindByValue(row.IDMUNICIPIO.ToString());
                if (item != null)
                {
                    ddlMunicipio.SelectedValue = item.Value;
                }

                txtLogradouro.Text = !row.IsLOGRADOURONull() ? row.LOGRADOURO : string.Empty;
                txtNumero.Text = !row.IsNUMERONull() ? row.NUMERO : string.Empty;
                txtBairro.Text = !row.IsBAIRRONull() ? row.BAIRRO : string.Empty;
                txtComplemento.Text = !row.IsCOMPLEMENTONull() ? row.COMPLEMENTO : string.Empty;
                txtCEP.Text = !row.IsCEPNull() ? row.CEP : string.Empty;

                rbPrincipal.SelectedValue = row.PRINCIPAL.ToString();
                rbSituacao.SelectedValue = row.SITUACAO.ToString();
                ddlTipoEndereco.SelectedValue = row.TIPO.ToString();

                // Matches atualizaUF: UF can be chosen only for the default country.
                ddlUF.Enabled = ddlPais.SelectedValue == idPaisPadrao;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtBairro, Utilitarios.MensagemErro(ex));
            }
        }

        private void CarregaTipoEndereco()
        {
            ddlTipoEndereco.Items.Clear();
            ddlTipoEndereco.Items.AddRange(Configuracoes.Classes.Dominio.GetDominio(Configuracoes.Classes.Dominio.Dominios.DomTipoEndereco));
            // The type starts on "2" for a new address; in edit mode PreparaAlteracao overwrites
            // it with the stored type.
            ddlTipoEndereco.SelectedValue = "2";
        }

        private void CarregaPais()
        {
            var objPais = new PAIS();

            ddlPais.Items.Clear();
            ddlPais.Items.AddRange(objPais.GetListaPaises(null, null, "1"));
        }

        private void CarregaUF()
        {
            ddlUF.Items.Clear();
            ddlUF.Items.AddRange(Configuracoes.Classes.Dominio.GetDominio(Configuracoes.Classes.Dominio.Dominios.DomUF));
        }

        private void CarregaMunicipio(decimal IdPais, string UF)
        {
            var objMunicipio = new MUNICIPIO();

            ddlMunicipio.Items.Clear();
            ddlMunicipio.Items.AddRange(objMunicipio.GetListaMunicipio(null, null, IdPais.ToString(), UF, "1", null));
        }

        /// <summary>
        /// Validation runs first; nothing is written when it returns a message, which is shown as
        /// an alert instead.
        /// </summary>
        private void Salvar(bool fechar)
        {
            string erro = Utilitarios.ValidaPreenchimento(Page);

            if (erro == string.Empty)
            {
                try
                {
                    if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
                    {
                        // The new row takes idPessoaEndereco, which for an insert is normally the
                        // negative key built in the property getter.
                        var row = pessoaEndereco.NewPESSOAENDERECO_CONSULTARow();

                        row.IDPESSOA = idPessoa;
                        row.IDPESSOAENDERECO = idPessoaEndereco;
                        row.IDPAIS = decimal.Parse(ddlPais.SelectedValue);
                        row.NOMEPAIS = ddlPais.SelectedItem.Text;

                        // With a foreign country the UF list was cleared, so SelectedValue is an
                        // empty string and UF is stored as that, not as null.
                        row.UF = ddlUF.SelectedValue;
                        row.IDMUNICIPIO = decimal.Parse(ddlMunicipio.SelectedValue);
                        row.NOMEMUNICIPIO = ddlMunicipio.SelectedItem.Text;
                        // Empty optional texts become null, but the street is stored as typed,
                        // even when empty.
                        row.LOGRADOURO = txtLogradouro.Text;
                        row.NUMERO = txtNumero.Text.Equals(string.Empty) ? null : txtNumero.Text;
                        row.BAIRRO = txtBairro.Text.Equals(string.Empty) ? null : txtBairro.Text;
                        row.COMPLEMENTO = txtComplemento.Text.Equals(string.Empty) ? null : txtComplemento.Text;
                        row.CEP = txtCEP.Text.Equals(string.Empty) ? null : txtCEP.Text;
                        row.SITUACAO = decimal.Parse(rbSituacao.SelectedValue);
                        row.PRINCIPAL = decimal.Parse(rbPrincipal.SelectedValue);
                        row.TIPO = decimal.Parse(ddlTipoEndereco.SelectedValue);
                        row.DESCTIPO = ddlTipoEndereco.SelectedItem.Text;

                        pessoaEndereco.AddPESSOAENDERECO_CONSULTARow(row);
                    }
                    else if (Utilitarios.GetAcao() == AcoesPagina.Alterar)
                    {
                        // Each assignment finds the same row again by (person, address); the key
                        // columns are not changed, so every lookup returns the same row.
                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).IDPAIS = decimal.Parse(ddlPais.SelectedValue);
                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).NOMEPAIS = ddlPais.SelectedItem.Text;

                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).UF = ddlUF.SelectedValue;
                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).IDMUNICIPIO = decimal.Parse(ddlMunicipio.SelectedValue);
                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).NOMEMUNICIPIO = ddlMunicipio.SelectedItem.Text;
                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).LOGRADOURO = txtLogradouro.Text;
                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).NUMERO = txtNumero.Text.Equals(string.Empty) ? null : txtNumero.Text;
                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).BAIRRO = txtBairro.Text.Equals(string.Empty) ? null : txtBairro.Text;
                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).COMPLEMENTO = txtComplemento.Text.Equals(string.Empty) ? null : txtComplemento.Text;
                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).CEP = txtCEP.Text.Equals(string.Empty) ? null : txtCEP.Text;
                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).SITUACAO = decimal.Parse(rbSituacao.SelectedValue);
                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).PRINCIPAL = decimal.Parse(rbPrincipal.SelectedValue);
                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).TIPO = decimal.Parse(ddlTipoEndereco.SelectedValue);
                        pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).DESCTIPO = ddlTipoEndereco.SelectedItem.Text;
                    }

                    // Clearing the id after saving makes the next insert build a new key instead
                    // of reusing this one.
                    Utilitarios.AddSession(this, "idPessoaEndereco", null);
                    Salvo(fechar);
                }
                catch (Exception ex)
                {
                    Utilitarios.Alerta(txtBairro, Utilitarios.MensagemErro(ex));
                }
            }
            else
            {
                Utilitarios.Alerta(txtBairro, erro);
            }
        }

        /// <summary>
        /// fechar true closes the popup and refreshes the parent, the same way btnFechar does;
        /// otherwise the page reloads in insert mode for the same person.
        /// </summary>
        private void Salvo(bool fechar)
        {
            if (fechar)
            {
                string script = string.Empty;

                script = @"
                function Retorno() 
                {
                    window.parent.popUp.Hide();
                    window.parent.CallBackAtualizaForm(this);
                };
                Retorno();";

                ScriptManager.RegisterStartupScript(Page, GetType(), "Retorno_" + ClientID, script, true);

                return;
            }

            ((PopUpCadastro)Master).Salvo = true;
            // The redirect keeps only IdPessoa in the query string, so the reloaded page starts
            // without an address id and builds a new negative key.
            Response.Redirect(Utilitarios.Redirecionar(Page.Request.Path, AcoesPagina.Incluir, "IdPessoa", idPessoa.ToString()));
        }

        /// <summary>
        /// Both defaults are read for the logged company; atualizaUF and FormataCEP compare against
        /// idPaisPadrao, and UFPadrao preselects the UF.
        /// </summary>
        private void ObtemParametros()
        {
            PARAMETRO objP = new PARAMETRO();

            idPaisPadrao = objP.GetValorParametro(IdEmpresaLogada.ToString(), null, null, "VTMANAGER", "PAISPADRAO", null);
            UFPadrao = objP.GetValorParametro(IdEmpresaLogada.ToString(), null, null, "VTMANAGER", "UFPADRAO", null);
        }

        /// <summary>
        /// There are three cases. An empty country clears both dependent lists. A country other
        /// than the default clears and disables UF and loads municipalities by country alone. The
        /// default country enables UF, loads it and, when the default UF is in the list, selects it
        /// and loads its municipalities.
        /// </summary>
        private void atualizaUF(string idPais)
        {
            // Example: if the default country is "1" and the user picks "5", the UF list is
            // emptied and disabled, and municipalities come from country 5 with no UF filter.
            if (idPais != string.Empty)
            {
                if (ddlPais.SelectedValue != idPaisPadrao)
                {
                    ddlUF.Items.Clear();
                    ddlUF.Enabled = false;
                    CarregaMunicipio(decimal.Parse(ddlPais.SelectedValue), null);
                    ScriptManager.GetCurrent(Page).SetFocus(ddlMunicipio);
                    return;
                }

                ddlUF.Enabled = true;
                CarregaUF();
                ListItem itemUF = ddlUF.Items.FindByValue(UFPadrao);

                // If the default UF is not in the list, the municipality list is not reloaded
                // here; the user must choose a UF, which fires ddlUF_SelectedIndexChanged.
                if (itemUF != null)
                {
                    ddlUF.SelectedValue = itemUF.Value;
                    CarregaMunicipio(decimal.Parse(ddlPais.SelectedValue), itemUF.Value);
                    ScriptManager.GetCurrent(Page).SetFocus(ddlUF);
                    return;
                }
            }
            else
            {
                ddlUF.Items.Clear();
                ddlMunicipio.Items.Clear();
            }
        }

        /// <summary>
        /// Picks the domestic CEP format only when the selected country equals the default country;
        /// any other value, an empty one included, gets the foreign format.
        /// </summary>
        private void FormataCEP()
        {
            txtCEP.Formato = ddlPais.SelectedValue != idPaisPadrao ? TextBoxUtils.Formatacao.CEPExterior : TextBoxUtils.Formatacao.CEP;
        }

        #endregion METODOS
    }
}
