/*
 * Defines thirteen named integer keys, numbered 0 to 12 without gaps.
 */
namespace Configuracoes.Classes
{
   /// <summary>
   /// Each member's number is set explicitly, so reordering members keeps their values, but editing
   /// a number changes which member a stored value maps to.
   /// </summary>
   public enum Sessoes : int
    {
        IdUsuario_Logado      = 0,
        NomeUsuario_Logado    = 1,
        LoginUsuario_Logado   = 2,
        IdEmpresa_Logado      = 3,
        NomeEmpresa_Logado    = 4,
        DataHora_Logon        = 5,
        Dados_Pesquisa        = 6,
        Filtros_Pesquisa      = 7,
        Menu                  = 8,
        NumDias_Expiracao     = 9,
        AlteraSenha_Login     = 10,
        Sigla_Modulo          = 11,
        Mensagem_Usuario      = 12,
    }
}
