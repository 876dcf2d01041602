// The companies (EMPRESA) that own users, parameters and data.
using System.Data;

namespace ControleAcesso.Classes.Empresa
{
    public class EMPRESA
    {
        public DataTable GetEmpresaByIDEmpresa(decimal idEmpresa)
        {
            return Dados.Preencher(new DataTable("EMPRESA"),
                "SELECT E.IDEMPRESA, E.RAZAOSOCIAL, E.APELIDO, E.SITUACAO FROM EMPRESA E WHERE E.IDEMPRESA = :IDEMPRESA",
                ":IDEMPRESA", idEmpresa);
        }
    }
}
