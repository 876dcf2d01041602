// The Configuracoes pages' master pages are the Escolar ones (one set of masters serves both parts).
namespace Configuracoes.Library.MasterPages
{
    public class Cadastro : Escolar.Library.MasterPages.Cadastro { }
    public class Consulta : Escolar.Library.MasterPages.Consulta { }
    public class PopUp : Escolar.Library.MasterPages.PopUp { }
    public class PopUpCadastro : Escolar.Library.MasterPages.PopUpCadastro { }
}
