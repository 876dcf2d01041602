// Namespaces of ControleAcesso that the code only imports.
namespace ControleAcesso.Classes.PlataformaWeb
{
    internal static class Placeholder { }
}

namespace ControleAcesso.Classes.DsTabelas
{
    internal static class Placeholder { }
}
