// Page action carried as ?acao=<int> and passed to Utilitarios.Gravar; each spelling the code uses is an alias of one value.
namespace Utils.Classes
{
    public enum AcoesPagina
    {
        // no action: a fresh list (a menu link carries no acao)
        Nenhum = 0, Nenhuma = 0, Nada = 0, Padrao = 0, Cancelar = 0, Nulo = 0,
        // back to the list: restore the filters and query again
        Consultar = 1, Inicio = 1, Voltar = 1, Pesquisar = 1,
        // insert
        Incluir = 2, INCLUIR = 2, Inserir = 2, apIncluir = 2, Salvar = 2,
        // update (ConsultaOUTROS: the recipient confirms reading a message; Gravar: ConfirmPreCadastro saves the pre-cadastro it read)
        Alterar = 3, Editar = 3, Update = 3, ConsultaOUTROS = 3, Gravar = 3,
        // delete
        Excluir = 4, EXCLUIR = 4, Delete = 4, Apagar = 4,
        // view / open
        Visualizar = 5, Consulta = 5, Abrir = 5, ACEITAR = 5
    }
}
