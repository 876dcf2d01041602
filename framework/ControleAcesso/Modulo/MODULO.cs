// The system's modules (MODULO: CA, CF, ES, VT), listed for the pages' module choice.
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;

namespace ControleAcesso.Classes.Modulo
{
    public class MODULO
    {
        // A blank item, then each module: Value = IDMODULO, Text = "SIGLA - DESCRICAO".
        public ListItem[] GetListaModulo(string idModulo, string sigla, string descricao, int situacao)
        {
            DataTable dt = new Filtros()
                .Add("M.IDMODULO = :IDMODULO", ":IDMODULO", idModulo)
                .Add("M.SIGLA = :SIGLA", ":SIGLA", sigla)
                .Add("UPPER(M.DESCRICAO) LIKE '%' || UPPER(:DESCRICAO) || '%'", ":DESCRICAO", descricao)
                .Add("M.SITUACAO = :SITUACAO", ":SITUACAO", situacao)
                .Preencher(new DataTable("MODULO"), "SELECT M.IDMODULO, M.SIGLA, M.DESCRICAO FROM MODULO M", "M.SIGLA");

            List<ListItem> lista = new List<ListItem> { new ListItem("", "") };
            foreach (DataRow linha in dt.Rows)
                lista.Add(new ListItem(linha["SIGLA"] + " - " + linha["DESCRICAO"], linha["IDMODULO"].ToString()));
            return lista.ToArray();
        }
    }
}
