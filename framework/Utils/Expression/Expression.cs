// Namespace Utils.Expression: imported by ConsMensagemUsuario.aspx.cs, nothing in it is used.
namespace Utils.Expression
{
    internal static class Expression { }
}
