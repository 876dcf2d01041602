/*
 * Popup page that lists the detail rows of one audit record, whose id arrives in the IdAuditoria
 * query string. Each request runs Consultar, which fetches the detail table and stores it in
 * session under "detalhe", and then bind, which feeds that session table to the grid keyed by
 * IDLINHADET. While rendering, the grid turns STATUS and IDMATRICULA codes into text. The Voltar
 * button only emits a client script that hides the popup in the parent window. Consultar, bind and
 * the Voltar handler each catch their own exceptions and show them as an alert on btnVoltar.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DevExpress.Web;
using Utils.Classes;
using Escolar.Classes.EscAuditoriaSelrinor;
using Escolar.Classes;

namespace Escolar.WebForms.PopUp
{
    public partial class PopUpAuditoriaSelrinorDet : System.Web.UI.Page
    {
        //BD da tabela principal da pagina. Inicialmente vazio, será preenchido na função Consultar()
        private DsESCAUDITORIAARQ.ESCAUDITORIAARQDETDataTable detalhe { get { return Utilitarios.GetSession<DsESCAUDITORIAARQ.ESCAUDITORIAARQDETDataTable>(this, "detalhe"); } set { Utilitarios.AddSession(this, "detalhe", value); } }


        /// <summary>
        /// There is no IsPostBack check, so the query repeats on every request. Consultar must run
        /// before bind because bind reads the session table that Consultar fills.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //Correção Global - Titulo
            ((Escolar.Library.MasterPages.PopUpCadastro)this.Master).Titulo = "Detalhes do arquivo";
            //Preenche o GRID na inicialização
            Consultar();
            bind();
        }
        protected void btnVoltar_Click(object sender, EventArgs e)
        {
            try
            {

                // The script runs inside the popup frame and calls window.parent.popUp.Hide, so
                // the parent page must expose a popUp object.
                string script = @"
                function Retorno() 
                {
                    window.parent.popUp.Hide();
                };
                Retorno();";

                //Executa o Script
                ScriptManager.RegisterStartupScript(this, this.GetType(), "Retorno_" + ClientID, script, true);
            }
            catch (Exception erro)
            {
                Utilitarios.Alerta(btnVoltar, Utilitarios.MensagemErro(erro));
            }
        }

        private void bind()
        {
            try
            {
                grdDetalhe.KeyFieldName = "IDLINHADET";
                // If Consultar failed, the grid binds whatever the session already held under
                // "detalhe".
                grdDetalhe.DataSource = detalhe;
                grdDetalhe.DataBind();
            }
            catch (Exception erro)
            {
                Utilitarios.Alerta(btnVoltar, Utilitarios.MensagemErro(erro));
            }
        }

        private void Consultar()
        {
            try
            {
                decimal idAuditoria;

                // A missing IdAuditoria converts to 0. Non-numeric text throws FormatException,
                // which ends in the alert below and leaves the previous session table in place.
                idAuditoria = Convert.ToDecimal(Request.QueryString["IdAuditoria"]);
                               
                // Only the id filter is given; the other four arguments are null. For example,
                // "15" becomes 15 and is passed on as "15".
                detalhe = ESCAUDITORIAARQ.GetEscAuditoriaSelrinorDet(idAuditoria.ToString(),
                                                                null,
                                                                null,
                                                                null,
                                                                null);
            }
            catch (Exception erro)
            {
                Utilitarios.Alerta(btnVoltar, Utilitarios.MensagemErro(erro));
            }
        }
      
        protected void grdDetalhe_CustomColumnDisplayText(object sender, ASPxGridViewColumnDisplayTextEventArgs e)
        {
            if (e.Column.FieldName == "STATUS")
            {
                // Only the text "0" shows ERRO; any other value, such as "1", shows SUCESSO.
                if (e.Value.ToString() == "0")
                {
                    e.DisplayText = "ERRO";
                }
                else
                {
                    e.DisplayText = "SUCESSO";
                }
            }
            else if (e.Column.FieldName == "IDMATRICULA")
            {
                // A database null renders as an empty string, so rows without an IDMATRICULA show
                // NÃO. Any other value shows SIM.
                if (e.Value.ToString() == "")
                {
                    e.DisplayText = "NÃO";
                }
                else
                {
                    e.DisplayText = "SIM";
                }
            }
        }
    }
}
