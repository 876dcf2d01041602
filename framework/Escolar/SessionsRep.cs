// Session values of the school module, each kept under its enum member's name (shared with Configuracoes.Classes.SessionsRep).
using System.Web.UI;

namespace Escolar.Classes
{
    /// <summary>
    /// Each member's name is used as the session key through ToString, so renaming a member changes
    /// the key and loses values stored under the old name.
    /// </summary>
    public enum Sessoes
    {
        IdUsuario_Logado,
        NomeUsuario_Logado,
        LoginUsuario_Logado,
        IdEmpresa_Logado,
        NomeEmpresa_Logado,
        DataHora_Logon,
        Menu,
        AlteraSenha_Login,
        AlteraDadosEscLocal_Login,
        IdLocalEsc_Logado,
        NomeLocalEsc_Logado,
        AnoLetivoVigente,
        Mensagem_Usuario,
        Sigla_Modulo
    }

    public static class SessionsRep
    {
        public static object GetSession(Page pagina, Sessoes chave)
        {
            // Returns null when nothing has been stored under the key.
            return pagina.Session[chave.ToString()];
        }

        public static void AddSession(Page pagina, Sessoes chave, object valor)
        {
            // Overwrites any value already stored under the same key.
            pagina.Session[chave.ToString()] = valor;
        }
    }
}
