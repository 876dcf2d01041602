// Forms-authentication cookie, page rights from the user's menu rows (Session["Menu"]) and the menu's parent title.
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;

namespace Utils.Classes
{
    public static class Seguranca
    {
        public static void CriarCookieAutenticacao(Page pagina, string login, int minutos, string dadosUsuario)
        {
            FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, login, DateTime.Now, DateTime.Now.AddMinutes(minutos),
                false, dadosUsuario, FormsAuthentication.FormsCookiePath);
            HttpCookie cookie = new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket));
            cookie.Path = FormsAuthentication.FormsCookiePath;
            cookie.HttpOnly = true;
            pagina.Response.Cookies.Add(cookie);
        }

        // True when the request holds a valid, unexpired ticket and the session still has the logged user. The ticket's
        // AlteraSenha (re-issued as N by ManutencaoSenha once the password is changed) is put back in the session.
        public static bool ObterCookieAutenticacao(Page pagina)
        {
            HttpCookie cookie = pagina.Request.Cookies[FormsAuthentication.FormsCookieName];
            if (cookie == null || string.IsNullOrEmpty(cookie.Value)) return false;
            FormsAuthenticationTicket ticket;
            try { ticket = FormsAuthentication.Decrypt(cookie.Value); }
            catch (Exception) { return false; }
            if (ticket == null || ticket.Expired || pagina.Session["IdUsuario_Logado"] == null) return false;
            string alteraSenha = HttpUtility.ParseQueryString(ticket.UserData ?? string.Empty)["AlteraSenha"];
            if (alteraSenha != null) pagina.Session["AlteraSenha_Login"] = alteraSenha;
            return true;
        }

        // Sets the ConsultaBase page's rights from the menu rows whose URL is this page (INCLUIR/ALTERAR/EXCLUIR/VISUALIZAR = 1).
        // The optional column ACOESESPECIFICAS lists (comma-separated) the page-specific buttons allowed. No menu: back to login.
        public static void ControlaAcesso(Page pagina, DataTable menu)
        {
            if (menu == null)
            {
                pagina.Response.Redirect("~/Login/Login.aspx");
                return;
            }
            ConsultaBase consulta = (ConsultaBase)pagina;
            bool incluir = false, alterar = false, excluir = false, visualizar = false;
            string botoes = null;
            foreach (DataRow r in LinhasDaPagina(menu, pagina.Request.AppRelativeCurrentExecutionFilePath))
            {
                incluir |= Sim(r, "INCLUIR");
                alterar |= Sim(r, "ALTERAR");
                excluir |= Sim(r, "EXCLUIR");
                visualizar |= Sim(r, "VISUALIZAR");
                if (menu.Columns.Contains("ACOESESPECIFICAS") && r["ACOESESPECIFICAS"] != DBNull.Value)
                    botoes += "," + r["ACOESESPECIFICAS"];
            }
            consulta.PermiteIncluir = incluir;
            consulta.PermiteAlterar = alterar;
            consulta.PermiteExcluir = excluir;
            consulta.PermiteVisualizar = visualizar;
            consulta.BotoesAcaoEspecifica = botoes == null ? null : botoes.Replace(" ", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static bool HabilitaBotaoAcaoEspecifica(string[] botoes, string idBotao)
        {
            return botoes == null || Array.Exists(botoes, b => b.Equals(idBotao, StringComparison.OrdinalIgnoreCase));
        }

        // Menu rows whose URL is the given page (app-relative; a module prefix such as /Configuracoes/ before it is allowed).
        internal static DataRow[] LinhasDaPagina(DataTable menu, string caminho)
        {
            string atual = Caminho(caminho);
            return Array.FindAll(menu.Select(), r =>
            {
                string url = Caminho(Convert.ToString(r["URL"]));
                return url != "/" && atual.EndsWith(url, StringComparison.OrdinalIgnoreCase);
            });
        }

        private static string Caminho(string url)
        {
            url = (url ?? string.Empty).Trim();
            int q = url.IndexOf('?');
            if (q >= 0) url = url.Substring(0, q);
            url = url.TrimStart('~');
            return url.StartsWith("/") ? url : "/" + url;
        }

        private static bool Sim(DataRow r, string coluna)
        {
            return r.Table.Columns.Contains(coluna) && r[coluna] != DBNull.Value && Convert.ToDecimal(r[coluna]) == 1;
        }
    }

    public static class ETC
    {
        // Title (DESCRICAO) of the menu folder that holds the current page, from the session's menu rows; "" when unknown.
        public static string CriarMenuPai(HttpRequest request)
        {
            DataTable menu = HttpContext.Current.Session["Menu"] as DataTable;
            if (menu == null) return string.Empty;
            foreach (DataRow r in Seguranca.LinhasDaPagina(menu, request.AppRelativeCurrentExecutionFilePath))
                foreach (DataRow pai in menu.Select())
                    if (Convert.ToString(pai["IDMENU"]) == Convert.ToString(r["IDMENUPAI"]))
                        return Convert.ToString(pai["DESCRICAO"]);
            return string.Empty;
        }
    }
}
