// The logged-in user as the transit-pass (VT) pages read it from Session["Usuario"].
namespace ControleAcesso.Classes.Usuarios
{
    public class UsuarioAutenticaoCookie
    {
        public string IDEMPRESA { get; set; }
        public string IDGRUPOEMPRESA { get; set; }
        public string NOMEGRUPOEMPRESA { get; set; }
    }
}
