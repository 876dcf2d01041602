// Page base classes: the logged user/company/module from the session and the search data shared by list and edit pages.
using System;
using System.Data;
using System.Threading;
using System.Web.UI;

namespace Utils.Classes
{
    public class Base : Page
    {
        public int IdUsuarioLogado { get { return Convert.ToInt32(Session["IdUsuario_Logado"] ?? 0); } }
        public int IdEmpresaLogada { get { return Convert.ToInt32(Session["IdEmpresa_Logado"] ?? 0); } }
        public string NomeUsuarioLogado { get { return Convert.ToString(Session["NomeUsuario_Logado"]); } }
        public string NomeEmpresaLogada { get { return Convert.ToString(Session["NomeEmpresa_Logado"]); } }

        public string SiglaModulo
        {
            get
            {
                string sigla = Convert.ToString(Session["Sigla_Modulo"]);
                return sigla == string.Empty ? "ES" : sigla;
            }
        }

        // Result of the last search of a list page, read by the edit page it opens.
        public DataTable DadosPesquisa
        {
            get { return Session["Dados_Pesquisa"] as DataTable; }
            set { Session["Dados_Pesquisa"] = value; }
        }

        // Mono may deliver the abort of Response.End only after the page's own catch blocks have run on: a page whose
        // response was ended (a download) renders nothing after it.
        protected override void Render(HtmlTextWriter writer)
        {
            if ((Thread.CurrentThread.ThreadState & ThreadState.AbortRequested) == 0)
                base.Render(writer);
        }
    }

    public class CadastroBase : Base { }

    public class ConsultaBase : Base
    {
        // Filters of the list page, restored when the edit page sends the user back.
        public string[] FiltrosPesquisa
        {
            get { return Session["Filtros_Pesquisa"] as string[]; }
            set { Session["Filtros_Pesquisa"] = value; }
        }

        // Rights on this page, set by Seguranca.ControlaAcesso on the first load and kept across postbacks.
        public bool PermiteIncluir { get { return Permite("PermiteIncluir"); } internal set { ViewState["PermiteIncluir"] = value; } }
        public bool PermiteAlterar { get { return Permite("PermiteAlterar"); } internal set { ViewState["PermiteAlterar"] = value; } }
        public bool PermiteExcluir { get { return Permite("PermiteExcluir"); } internal set { ViewState["PermiteExcluir"] = value; } }
        public bool PermiteVisualizar { get { return Permite("PermiteVisualizar"); } internal set { ViewState["PermiteVisualizar"] = value; } }

        // IDs of the page-specific buttons the user may use; null = no restriction.
        public string[] BotoesAcaoEspecifica
        {
            get { return ViewState["BotoesAcaoEspecifica"] as string[]; }
            internal set { ViewState["BotoesAcaoEspecifica"] = value; }
        }

        private bool Permite(string chave)
        {
            return ViewState[chave] is bool && (bool)ViewState[chave];
        }
    }
}
