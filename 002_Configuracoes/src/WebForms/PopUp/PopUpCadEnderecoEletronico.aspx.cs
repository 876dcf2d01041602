/*
 * Edits one electronic address row of a person inside a typed DataTable kept in session, from a
 * popup shown by a parent window. On the first request the person id and, when editing, the row id
 * move from the query string into session. The type list is then filled, and the form is either
 * prepared for a new row or loaded from the matching row. Saving validates the fields, writes the
 * row into the session table, clears the stored row id, and then either closes the popup through a
 * parent callback or reloads the page for another new entry.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Data.OracleClient;
using Utils.Classes;
using Configuracoes.Classes;
using Configuracoes.Classes.PessoaEnderecoEletronico;
using Configuracoes.Library.MasterPages;

namespace Configuracoes.WebForms.PopUp
{
    /// <summary>
    /// Classe responsável por Cadastrar registros para a tabela "PESSOAENDERECOELETRONICO".
    /// </summary>
    public partial class PopUpCadEnderecoEletronico : CadastroBase
    {
        /// <summary>
        /// Person id kept in session under "idPessoa" so it survives postbacks; Page_Load sets it
        /// only on the first request.
        /// </summary>
        private decimal idPessoa
        {
            get { return Utilitarios.GetSession<Decimal>(Page, "idPessoa", false); }
            set { Utilitarios.AddSession(this, "idPessoa", value); }
        }

        /// <summary>
        /// Row id under edit. When the session holds no value, every read recomputes a temporary
        /// key from the table, so a new row must take the key from a single read.
        /// </summary>
        private decimal idPessoaEnderecoEletronico
        {
            get
            {
                // Example of the fallback below: with keys 5 and -2 in the table, MIN is -2, so
                // the new key is -3. With an empty table Compute returns DBNull, the "as decimal?"
                // cast gives null, and the key is -1.
                if (Utilitarios.GetSession<Decimal?>(Page, "idPessoaEnderecoEletronico", false).HasValue)
                {
                    return Utilitarios.GetSession<Decimal>(Page, "idPessoaEnderecoEletronico", false);
                }
                else
                {
                    // endereço novo: chave negativa que nenhuma linha tem (ao gravar, o banco dá a chave)
                    return Math.Min(0m, this.pessoaEnderecoEletronico.Compute("MIN(IDPESSOAENDERECOELETRONICO)", string.Empty) as decimal? ?? 0m) - 1;
                }
            }
            set { Utilitarios.AddSession(this, "idPessoaEnderecoEletronico", value); }
        }

        /// <summary>
        /// Address rows of the person, read from session under "pessoaEnderecoEletronico". This
        /// page adds and edits rows in it but never assigns it, so the table must already be in
        /// session when the popup opens.
        /// </summary>
        private DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable pessoaEnderecoEletronico
        {
            get { return (DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable)Session["pessoaEnderecoEletronico"]; }
            set { Session.Add("pessoaEnderecoEletronico", value); }
        }
        //***************************************************************

        #region "Eventos da Tela"

        protected void Page_Load(object sender, EventArgs e)
        {
            ((PopUpCadastro)Master).Titulo = Utilitarios.GetAcao() == AcoesPagina.Alterar ? "Alterar Endereço Eletrônico" : "Incluir Endereço Eletrônico"; ;

            // Only the first request reads the query string and fills the form; postbacks keep
            // control state and session values.
            if (!IsPostBack)
            {
                // A missing IdPessoa becomes 0, because Convert.ToDecimal returns 0 for a null
                // string.
                this.idPessoa = Convert.ToDecimal(Request.QueryString["IdPessoa"]);

                // When the id is absent, the session value is left as is. The close and save paths
                // clear it, so a new entry normally falls back to a temporary key.
                if (Request.QueryString["IdPessoaEnderecoEletronico"] != null)
                {
                    this.idPessoaEnderecoEletronico = Convert.ToDecimal(Request.QueryString["IdPessoaEnderecoEletronico"]);
                }

                // The type list must be filled before PreparaAlteracao, which sets
                // rbTipo.SelectedValue and needs that item to exist.
                CarregaTipoEmail();

                // Any action other than Incluir is handled as editing.
                if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
                {
                    PreparaInclusao();
                }
                else
                {
                    PreparaAlteracao();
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
            // Clearing the stored row id keeps it from being picked up by the next opening of the
            // popup when no id comes in the query string.
            Utilitarios.AddSession(this, "idPessoaEnderecoEletronico", null);
            string scriptFechar = string.Empty;

            scriptFechar = @"
                function Retorno() 
                {
                    window.parent.popUp.Hide();
                    window.parent.CallBackAtualizaForm(this);
                };
                Retorno();";
            // The startup script runs in the popup after the response loads; it hides the parent's
            // popUp control and calls the parent's CallBackAtualizaForm.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "Retorno_" + this.ClientID, scriptFechar, true);
        }
        #endregion

        //***************************************************************

        #region "Métodos"
        //PreparaInclusao do Formulário
        private void PreparaInclusao()
        {
            try
            {
                Utilitarios.PreparaInclusao(Page);
                // The person's first address defaults to principal ("1"), and later ones default
                // to not principal ("0").
                rbPrincipal.SelectedValue = pessoaEnderecoEletronico.Rows.Count == 0 ? "1" : "0";
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtDescricao, Utilitarios.MensagemErro(ex));
            }
        }

        //PreparaAlteracao do Formulário
        private void PreparaAlteracao()
        {
            try
            {
                // Finds the row by the pair of person id and row id. If no row matches, linha is
                // null, the first property read throws, and the catch shows the error as an alert.
                DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTARow linha = this.pessoaEnderecoEletronico.FindByIDPESSOAIDPESSOAENDERECOELETRONICO(this.idPessoa, this.idPessoaEnderecoEletronico);

                txtDescricao.Text = linha.DESCRICAO;
                // Stored numeric values are turned to strings so they match the radio item values.
                rbTipo.SelectedValue = linha.TIPO.ToString();
                rbPrincipal.SelectedValue = linha.PRINCIPAL.ToString();
                rbSituacao.SelectedValue = linha.SITUACAO.ToString();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtDescricao, Utilitarios.MensagemErro(ex));
            }
        }

        //Prepara os dados para serem salvos
        private void Salvar(bool fechar)
        {
            String validacao;

            // An empty string means every required field passed; any other text is the message
            // shown to the user.
            validacao = Utilitarios.ValidaPreenchimento(Page);

            if (validacao == string.Empty)
            {
                try
                {
                    // The email check applies only when the selected type equals the email value,
                    // built the same way CarregaTipoEmail builds it; other types accept any text.
                    if (rbTipo.SelectedValue == Dominio.DomTipoEnderecoEletronico.EMAIL.GetHashCode().ToString() && //Se for e-mail
                        !Validacoes.ValidarEmail(txtDescricao.Text))
                    {
                        Utilitarios.Alerta(this.txtDescricao, "E-mail Digitado é Inválido!");
                        // Returning here leaves the table and the stored row id unchanged so the
                        // user can correct the text.
                        return;
                    }

                    if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
                    {
                        // The new row gets the table's schema but is only added to the table
                        // further down.
                        DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTARow linha = this.pessoaEnderecoEletronico.NewPESSOAENDERECOELETRONICO_CONSULTARow();

                        linha.IDPESSOA = this.idPessoa;
                        // With no stored id this reads a negative temporary key, computed before
                        // the row is added so it differs from every existing key.
                        linha.IDPESSOAENDERECOELETRONICO = this.idPessoaEnderecoEletronico;
                        // The description is stored in lower case on both the insert and the
                        // update path.
                        linha.DESCRICAO = this.txtDescricao.Text.ToLower();
                        linha.TIPO = Decimal.Parse(this.rbTipo.SelectedValue);
                        linha.DESCTIPO = this.rbTipo.SelectedItem.Text;
                        linha.SITUACAO = Decimal.Parse(this.rbSituacao.SelectedValue);
                        linha.PRINCIPAL = Decimal.Parse(this.rbPrincipal.SelectedValue);

                        this.pessoaEnderecoEletronico.AddPESSOAENDERECOELETRONICO_CONSULTARow(linha);
                    }
                    else if (Utilitarios.GetAcao() == AcoesPagina.Alterar)
                    {
                        // Each field assignment repeats the key lookup. The keys do not change in
                        // between, so every assignment hits the same row.
                        this.pessoaEnderecoEletronico.FindByIDPESSOAIDPESSOAENDERECOELETRONICO(this.idPessoa, this.idPessoaEnderecoEletronico).DESCRICAO = this.txtDescricao.Text.ToLower();
                        this.pessoaEnderecoEletronico.FindByIDPESSOAIDPESSOAENDERECOELETRONICO(this.idPessoa, this.idPessoaEnderecoEletronico).TIPO = Decimal.Parse(this.rbTipo.SelectedValue);
                        this.pessoaEnderecoEletronico.FindByIDPESSOAIDPESSOAENDERECOELETRONICO(this.idPessoa, this.idPessoaEnderecoEletronico).DESCTIPO = this.rbTipo.SelectedItem.Text;
                        this.pessoaEnderecoEletronico.FindByIDPESSOAIDPESSOAENDERECOELETRONICO(this.idPessoa, this.idPessoaEnderecoEletronico).SITUACAO = Decimal.Parse(this.rbSituacao.SelectedValue);
                        this.pessoaEnderecoEletronico.FindByIDPESSOAIDPESSOAENDERECOELETRONICO(this.idPessoa, this.idPessoaEnderecoEletronico).PRINCIPAL = Decimal.Parse(this.rbPrincipal.SelectedValue);
                    }
                    // Clearing the row id makes the next inclusion compute a fresh temporary key.
                    Utilitarios.AddSession(this, "idPessoaEnderecoEletronico", null);
                    Salvo(fechar);
                }
                catch (Exception ex)
                {
                    Utilitarios.Alerta(this.txtDescricao, Utilitarios.MensagemErro(ex));
                }
            }
            else
            {
                Utilitarios.Alerta(this.txtDescricao, validacao);
            }
        }

        //Direciona para a próxima tela após o Salvar
        private void Salvo(bool fechar)
        {
            // Closing registers the same parent callback script as btnFechar. Otherwise the master
            // is marked as saved and the page reloads in Incluir mode.
            if (fechar)
            {
                Utilitarios.AddSession(this, "idPessoaEnderecoEletronico", null);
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
                // The redirect carries only IdPessoa, so the reloaded form has no row id and
                // prepares an empty inclusion.
                Response.Redirect(Utilitarios.Redirecionar(Page.Request.Path, AcoesPagina.Incluir, "IdPessoa", idPessoa.ToString()));
            }
        }

        //Carrega Tipo Email
        private void CarregaTipoEmail()
        {
            rbTipo.Items.Clear();
            // The radio list is rebuilt from the domain on each call; the email item is
            // preselected by its enum value turned into text.
            rbTipo.Items.AddRange(Dominio.GetDominio(Dominio.Dominios.DomTipoEnderecoEletronico));
            rbTipo.SelectedValue = Dominio.DomTipoEnderecoEletronico.EMAIL.GetHashCode().ToString();
        }
        #endregion
    }
}
