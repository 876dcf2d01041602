/*
 * Search popup for teaching institutions that sends the chosen row back to the page that opened
 * it. On first load it stores the CallBack query value in ViewState and focuses the code box; the
 * search button calls Consultar, which queries with the filter boxes, keeps the result table in
 * session and binds the grid. Every postback rebinds the grid from that session table. Selecting
 * or going back calls OK, which registers a startup script that hides the parent's popUp and calls
 * the stored parent function with the row's values or with null.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DevExpress.Web;
namespace Configuracoes.WebForms.PopUp
{
    public partial class PopUpPesqEscLocal : Utils.Classes.ConsultaBase
    {
        /// <summary>
        /// Result of the last search, kept in session under "local" so that Bind can refill the
        /// grid on each postback without querying again.
        /// </summary>
        private Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable local
        {
            get { return Utils.Classes.Utilitarios.GetSession<Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable>(this, "local", false); }
            set { Utils.Classes.Utilitarios.AddSession<Configuracoes.Classes.EscLocal.DsESCLOCAL.ESCLOCALDataTable>(this, "local", value); }
        }
        /// <summary>
        /// Name of the parent window's JavaScript function that receives the result. It is set only
        /// on the first load and kept in ViewState across postbacks.
        /// </summary>
        private string funcaoRetorno
        {
            get { return (string)Utils.Classes.Utilitarios.GetViewState(base.ViewState, "funcaoRetorno", false, null); }
            set { Utils.Classes.Utilitarios.AddViewState(base.ViewState, "funcaoRetorno", value); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Library.MasterPages.PopUp)this.Master).Titulo = "Pesquisar Instituições de Ensino";

            Utils.Classes.Utilitarios.AddEnterActionTextBox(txtCodigoInt, btnPesquisar);
            Utils.Classes.Utilitarios.AddEnterActionTextBox(txtRazaoSocial, btnPesquisar);
            Utils.Classes.Utilitarios.AddEnterActionTextBox(txtNomeFantasia, btnPesquisar);

            if (IsPostBack)
            {
                // Postbacks rebind from the session table before the click handlers run, and the
                // first-load setup below is skipped.
                this.Bind();
                return;
            }
            this.funcaoRetorno = Utils.Classes.Utilitarios.GetParametro<string>("CallBack", TypeCode.String);
            ScriptManager.GetCurrent(this.Page).SetFocus(this.txtCodigoInt);

        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            Consultar();
        }

        protected void btnSelecionar_Click(object sender, EventArgs e)
        {
            // FocusedRowIndex is -1 when no grid row is focused, so the user gets an alert and
            // nothing is returned.
            if (this.grdConsulta.FocusedRowIndex != -1)
            {
                this.OK(this.grdConsulta.FocusedRowIndex);
                return;
            }
            Utils.Classes.Utilitarios.Alerta(this.txtCodigoInt, "Selecione na lista um registro!");
        }

        protected void btnVoltar_Click(object sender, EventArgs e)
        {
            // Passing -1 takes the branch in OK that sends null to the parent function.
            this.OK(-1);
        }

        private void Consultar()
        {
            try
            {
                Configuracoes.Classes.EscLocal.ESCLOCAL objEscLocal = new Configuracoes.Classes.EscLocal.ESCLOCAL();
                // The text boxes supply the name, trade name, CNPJ and integration-code filters,
                // and the result replaces the session table.
                local = objEscLocal.GetEscLocal(null, null, txtRazaoSocial.Text, txtNomeFantasia.Text, txtCNPJ.Text, null, txtCodigoInt.Text, "1", "P.NOMEPESSOA");
                Bind();
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigoInt, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        private void Bind()
        {
            try
            {
                // The key field has to be set again on every bind because the grid is rebuilt on
                // each request.
                this.grdConsulta.KeyFieldName = "IDLOCAL";
                this.grdConsulta.DataSource = local;
                grdConsulta.DataBind();
                // The select button is enabled only when the table exists and has at least one
                // row.
                btnSelecionar.Enabled = local != null && local.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(txtCodigoInt, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        public void OK(int index)
        {
            string script = string.Empty;
            // The parent function name is kept only if every character is a letter, digit,
            // underscore, dollar sign or dot. Any other value becomes an empty string.
            string funcao = Regex.IsMatch(this.funcaoRetorno ?? string.Empty, @"^[A-Za-z0-9_$.]*$") ? this.funcaoRetorno : string.Empty;
            // index only chooses between the two scripts. The four values are read from the grid's
            // focused row and each is encoded as a JavaScript string.
            if (index != -1)
            {
                script += @"
                function Retorno() { var retorno = {
                    value: '" + HttpUtility.JavaScriptStringEncode(this.grdConsulta.GetDataRow(this.grdConsulta.FocusedRowIndex)["IDLOCAL"].ToString()) + @"',
                    idintegracao: '" + HttpUtility.JavaScriptStringEncode(this.grdConsulta.GetDataRow(this.grdConsulta.FocusedRowIndex)["IDINTEGRACAO"].ToString()) + @"',
                    anoletivo: '" + HttpUtility.JavaScriptStringEncode(this.grdConsulta.GetDataRow(this.grdConsulta.FocusedRowIndex)["ANOLETIVOVIGENTE"].ToString()) + @"',
                    text: '" + HttpUtility.JavaScriptStringEncode(this.grdConsulta.GetDataRow(this.grdConsulta.FocusedRowIndex)["NOMEPESSOA"].ToString()) + @"'}; 
                window.parent.popUp.Hide();
                eval('window.parent." + funcao + "(this, retorno);');\r\n                }; \r\n                Retorno();";
            }
            else
            {
                script += @"
                function Retorno() 
                {  
                window.parent.popUp.Hide();
                eval('window.parent." + funcao + "(this, null);');\r\n                }; \r\n                Retorno();";
            }
            ScriptManager.RegisterStartupScript(this, base.GetType(), "Retorno_" + this.ClientID, script, true);
        }
    }
}
