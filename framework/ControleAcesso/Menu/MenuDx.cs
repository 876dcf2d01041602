// Builds the DevExpress menu from the user's menu rows: a tree by IDMENUPAI, plus "Início", "Alterar Senha" and "Sair".
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using ControleAcesso.Classes.Menu;
using DevExpress.Web;

namespace ControleAcesso.Classes
{
    /// <summary>
    /// Keeps the menu control and the two fixed URLs; each CarregarMenu call rebuilds the items
    /// from them.
    /// </summary>
    public class MenuDx
    {
        private readonly ASPxMenu menu;
        private readonly string urlInicial;
        private readonly string urlTrocaSenha;

        public MenuDx(ASPxMenu menu, object opcoes, string urlInicial, string urlTrocaSenha)
        {
            this.menu = menu;
            this.urlInicial = urlInicial;
            this.urlTrocaSenha = urlTrocaSenha;
        }

        /// <summary>
        /// The menu is cleared first, so calling this again replaces the items instead of adding to
        /// them.
        /// </summary>
        public void CarregarMenu(DsMENU.CarregaMenuDataTable itens, Page pagina, string siglaModulo, object opcoes)
        {
            menu.Items.Clear();
            menu.Items.Add(Item("Início", "Inicio", urlInicial));

            // An empty siglaModulo keeps every row. Sorting by ORDEM, then IDMENU, sets the order
            // of both top-level items and children.
            DataRow[] linhas = itens.Select(string.IsNullOrEmpty(siglaModulo) ? "" : "SIGLAMODULO = '" + siglaModulo + "'", "ORDEM, IDMENU");
            Dictionary<decimal, MenuItem> porId = new Dictionary<decimal, MenuItem>();
            // The first pass makes an item for every row, so the second pass finds a parent even
            // when it sorts after its child.
            foreach (DsMENU.CarregaMenuRow linha in linhas)
                porId[linha.IDMENU] = Item(linha.IsDESCRICAONull() ? "" : linha.DESCRICAO, linha.IDMENU.ToString(),
                    linha.IsURLNull() ? null : linha.URL);
            foreach (DsMENU.CarregaMenuRow linha in linhas)
            {
                MenuItem pai;
                // A row with no parent, or whose parent is not among the filtered rows, goes to
                // the top level rather than being dropped.
                if (!linha.IsIDMENUPAINull() && porId.TryGetValue(linha.IDMENUPAI, out pai))
                    pai.Items.Add(porId[linha.IDMENU]);
                else
                    menu.Items.Add(porId[linha.IDMENU]);
            }

            // These fixed items always come after the database items.
            menu.Items.Add(Item("Alterar Senha", "AlterarSenha", urlTrocaSenha));
            menu.Items.Add(Item("Sair", "Sair", null));
        }

        /// <summary>
        /// Name is IDMENU as text for database items and a fixed word for the fixed ones. A null or
        /// empty URL leaves NavigateUrl unset.
        /// </summary>
        private static MenuItem Item(string texto, string nome, string url)
        {
            MenuItem item = new MenuItem();
            item.Text = texto;
            item.Name = nome;
            if (!string.IsNullOrEmpty(url))
                item.NavigateUrl = Resolver(url);
            return item;
        }

        // "~/x" and "/x" are relative to the application's root; other URLs stay as they are.
        private static string Resolver(string url)
        {
            string raiz = (HttpRuntime.AppDomainAppVirtualPath ?? "/").TrimEnd('/');
            if (url.StartsWith("~/"))
                return raiz + url.Substring(1);
            if (url.StartsWith("/"))
                return raiz + url;
            return url;
        }
    }
}
