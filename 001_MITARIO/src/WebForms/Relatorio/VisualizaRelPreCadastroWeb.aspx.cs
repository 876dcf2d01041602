/*
 * Opens the same pre-registration report in the document viewer, built from the table in
 * Session["RELESCPRECADASTRO_DADOS"]. When that entry is absent the page opens nothing.
 */
using System;
using Escolar.Classes.Relatorio;

namespace Escolar.WebForms.Relatorio
{
    //Formulário de Cadastro do Relatório no Visualizador de Documentos
    public partial class VisualizaRelPreCadastroWeb : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["RELESCPRECADASTRO_DADOS"] != null)
            {
                RelEscPreCadastro rep = new RelEscPreCadastro((Escolar.Classes.EscPreCadastro.DsESCPRECADASTRO.ESCPRECADASTRO_RELDataTable)Session["RELESCPRECADASTRO_DADOS"]);

                DV.OpenReport(rep);
            }
        }
    }
}
