/*
 * Student card search popup. Pesquisar queries cards for the current school year into the session
 * table "cartoes", and the grid binds from that table on every postback so its rows and focused
 * row persist. Selecionar sends the chosen row, and Voltar sends null, to the callback function on
 * the parent window named in the CallBack parameter. That name is read on first load and kept in
 * view state. Cards with status 0 or 2 are labelled BLOQUEADO and painted red.
 */
using Escolar.Classes;
using Escolar.Classes.EscAluno;
using DevExpress.Web;
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using Utils.Classes;

namespace Escolar.WebForms.PopUp
{
    public partial class PopUpPesqEscAluno : ConsultaBase
    {
        /// <summary>
        /// Set only on first load; OK reads it on a later postback.
        /// </summary>
        private string funcaoRetorno
        {
            get { return (string)Utilitarios.GetViewState(this.ViewState, "funcaoRetorno", false); }
            set { Utilitarios.AddViewState(this.ViewState, "funcaoRetorno", value); }
        }

        /// <summary>
        /// Held in session so search results outlive postbacks until the next Consultar replaces
        /// them.
        /// </summary>
        private DsESCALUNO.ESCALUNOCARTAO_CONSULTADataTable cartoes { get { return Utilitarios.GetSession<DsESCALUNO.ESCALUNOCARTAO_CONSULTADataTable>(this.Page, "cartoes"); } set { Utilitarios.AddSession(this.Page, "cartoes", value); } }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            ((Escolar.Library.MasterPages.PopUp)this.Master).Titulo = "Pesquisar Alunos";

            // Pressing Enter in any of these four boxes clicks btnPesquisar.
            Utilitarios.AddEnterActionTextBox(txtCodCartao, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtCodigoUsuario, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtNomeAluno, btnPesquisar);
            Utilitarios.AddEnterActionTextBox(txtDataNasc, btnPesquisar);

            // Page_Load runs before the button click handlers, so the grid already holds the
            // session rows when btnSelecionar reads its focused row.
            if (IsPostBack)
            {
                Bind();
            }
            else
            {
                funcaoRetorno = Utilitarios.GetParametro<string>("CallBack", TypeCode.String);

                txtNomeAluno.Focus();
            }
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            // Blocks only a fully empty search. Ticking chkEscola with every box blank is enough
            // to run Consultar.
            if ((!chkEscola.Checked) &&
                (txtCodigoUsuario.Text == string.Empty) && (txtCodCartao.Text == string.Empty) && (txtNomeAluno.Text == string.Empty) && (txtDataNasc.Text == string.Empty))
            {
                Utilitarios.Alerta(txtCodCartao, "Utilize pelo menos 1 campo para pesquisar!");
                txtNomeAluno.Focus();
            }
            else
                Consultar();
        }

        protected void btnSelecionar_Click(object sender, EventArgs e)
        {
            if (grdConsulta.FocusedRowIndex != -1)
                OK(grdConsulta.FocusedRowIndex);
            else
                Utilitarios.Alerta(txtCodCartao, "Selecione na lista um registro!");
        }

        protected void btnVoltar_Click(object sender, EventArgs e)
        {
            // Passing -1 makes OK send null to the callback instead of a row.
            OK(-1);
        }

        private void Consultar()
        {
            try
            {
                ESCALUNO objAluno = new ESCALUNO();

                // A card code takes priority: when one is typed, the other fields and the school
                // checkbox are ignored.
                if (txtCodCartao.Text != string.Empty)
                {
                    cartoes = objAluno.GetEscAlunoCartao(null,
                                                         txtCodCartao.Text,
                                                         null,
                                                         null,
                                                         null,
                                                         SessionsRep.GetSession(Page, Sessoes.AnoLetivoVigente).ToString());
                }
                else
                {
                    // Without a card code, the remaining fields are sent as typed, and the logged
                    // school id is added only when chkEscola is checked. Both branches filter by
                    // the school year held in session.
                    cartoes = objAluno.GetEscAlunoCartao(txtCodigoUsuario.Text,
                                                         string.Empty,
                                                         txtNomeAluno.Text,
                                                         txtDataNasc.Text,
                                                         chkEscola.Checked ? SessionsRep.GetSession(Page, Sessoes.IdLocalEsc_Logado).ToString() : null,
                                                         SessionsRep.GetSession(Page, Sessoes.AnoLetivoVigente).ToString());
                }
                Bind();
            }
            catch (Exception erro)
            {
                Utilitarios.Alerta(txtCodCartao, Utilitarios.MensagemErro(erro));
            }
        }

        private void Bind()
        {
            try
            {
                grdConsulta.KeyFieldName = "CODCARTAO";
                
                grdConsulta.DataSource = cartoes;

                grdConsulta.DataBind();

                // Selecionar stays disabled until a search returns at least one row; a null or
                // empty result disables it.
                btnSelecionar.Enabled = ((cartoes != null) && (cartoes.Rows.Count > 0));
            }
            catch (Exception erro)
            {
                Utilitarios.Alerta(txtCodCartao, Utilitarios.MensagemErro(erro));
            }
        }

        public void OK(int index)
        {
            string script = string.Empty;

            // Uses the same name filter as the confirmation popup: any character outside letters,
            // digits, _, $ and dots empties the name.
            string funcao = Regex.IsMatch(funcaoRetorno ?? string.Empty, @"^[A-Za-z0-9_$.]*$") ? funcaoRetorno : string.Empty;

            if (index != -1)
            {
                // The returned object carries the card code, the user integration id and the name
                // from the focused row. Each value is escaped with JavaScriptStringEncode so
                // quotes in a name keep the literal intact.
                script = @"
                function Retorno() { var retorno = {
                    value: '" + HttpUtility.JavaScriptStringEncode(grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)["CODCARTAo"].ToString()) + @"',
                    codusuario: '" + HttpUtility.JavaScriptStringEncode(grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)["IDINTEGRACAOUSUARIO"].ToString()) + @"',
                    text: '" + HttpUtility.JavaScriptStringEncode(grdConsulta.GetDataRow(grdConsulta.FocusedRowIndex)["NOMEPESSOA"].ToString()) + @"'}; 
                window.parent.popUp.Hide();
                eval('window.parent." + funcao + @"(this, retorno);');
                }; 
                Retorno();";
            }
            else
            {
                // Voltar path: the popup closes and the callback receives null.
                script = @"
                function Retorno() 
                {  
                window.parent.popUp.Hide();
                eval('window.parent." + funcao + @"(this, null);');
                }; 
                Retorno();";
            }

            //Executa o Script
            ScriptManager.RegisterStartupScript(this, this.GetType(), "Retorno_" + ClientID, script, true);
        }

        protected void grdConsulta_CustomColumnDisplayText(object sender, ASPxGridViewColumnDisplayTextEventArgs e)
        {
            if (e.Column.FieldName == "SITUACAOCARTAO")
            {
                // Status "0" or "2" shows BLOQUEADO; any other value, such as "1", shows ATIVO.
                if ((e.Value.ToString() == "0") || (e.Value.ToString() == "2"))
                {
                    e.DisplayText = "BLOQUEADO";
                }
                else
                {
                    e.DisplayText = "ATIVO";
                }
            }
        }

        protected void grdConsulta_HtmlRowPrepared(object sender, DevExpress.Web.ASPxGridViewTableRowEventArgs e)
        {
            // Only data rows carry a SITUACAOCARTAO value; header, group and footer rows are
            // skipped.
            if (e.RowType != DevExpress.Web.GridViewRowType.Data)
                return;

            int SITUACAOCARTAO = Convert.ToInt32(e.GetValue("SITUACAOCARTAO"));
            // Uses the same codes as the display text, so every BLOQUEADO row is also painted
            // Tomato.
            if (SITUACAOCARTAO == 0 || SITUACAOCARTAO == 2)
            {
                e.Row.BackColor = System.Drawing.Color.Tomato;
            }
        }
    }
}
