using ControleAcesso.Classes.Menu;
using ControleAcesso.Classes.Usuario;
using DevExpress.Web;
using Escolar.Classes;
using System;
using System.Data;

namespace Escolar.Library.UserControls
{
    public class UCMenuDevExpress : System.Web.UI.UserControl
    {
        private const String Modulo = "ES";

        protected ASPxMenu ASPxMenu1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                //Carrega Menu
                DsMENU.CarregaMenuDataTable dtMenu = new DsMENU.CarregaMenuDataTable();

                //Só obtem os dados do banco, caso a seção esteja vazia
                if (SessionsRep.GetSession(Page, Sessoes.Menu) == null)
                {
                    USUARIO usuario = new USUARIO();
                    SessionsRep.AddSession(Page, Sessoes.Menu, usuario.GetItemAcessoByUsuario(Convert.ToDecimal(SessionsRep.GetSession(Page, Sessoes.IdUsuario_Logado)), SessionsRep.GetSession(Page, Sessoes.IdEmpresa_Logado).ToString(), null));
                }

                //Obtem os dados da Seção e joga em uma datatable para que em seguida, seja carregado no MENU
                DataRow[] rows = ((DsMENU.CarregaMenuDataTable)SessionsRep.GetSession(Page, Sessoes.Menu)).Select("SIGLAMODULO = '" + Modulo + "'");
                dtMenu.BeginLoadData();
                foreach (DataRow row in rows)
                {
                    dtMenu.LoadDataRow(row.ItemArray, false);
                }
                dtMenu.EndLoadData();

                ControleAcesso.Classes.MenuDx menuDx = new ControleAcesso.Classes.MenuDx(this.ASPxMenu1, null, "~/Default.aspx", "~/WebForms/Senha/ManutencaoSenha.aspx");
                menuDx.CarregarMenu(dtMenu, Page, Modulo, null);

                //Sempre que carregar a página, deve-se obter a sessão novamente, pois o CarregaMenu pode alterar as informações da sessão
                dtMenu = (DsMENU.CarregaMenuDataTable)SessionsRep.GetSession(Page, Sessoes.Menu);
            }
        }

        protected void ASPxMenu1_ItemClick(object source, MenuItemEventArgs e)
        {
            if (e.Item.Text == "Sair")
            {
                Session.Clear();
                Response.Redirect("~/Login/Login.aspx");
            }
        }
    }
}
