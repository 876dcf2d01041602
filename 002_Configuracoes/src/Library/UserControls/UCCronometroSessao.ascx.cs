/*
 * Declares an ASP.NET user control whose page-load and pre-render stages run no code of their own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Configuracoes.Library.UserControls
{
    public partial class UCCronometroSessao : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Pre-render runs after every load event, just before output is rendered.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
        }
    }
}
