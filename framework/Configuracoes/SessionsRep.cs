// Session values of Configuracoes, each kept under its Sessoes member's name (shared with Escolar.Classes.SessionsRep).
using System.Web.UI;

namespace Configuracoes.Classes
{
    public static class SessionsRep
    {
        public static object GetSession(Page pagina, Sessoes chave)
        {
            return pagina.Session[chave.ToString()];
        }

        public static void AddSession(Page pagina, Sessoes chave, object valor)
        {
            pagina.Session[chave.ToString()] = valor;
        }
    }
}
