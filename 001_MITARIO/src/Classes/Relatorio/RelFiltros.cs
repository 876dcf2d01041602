using System.Data;
using DevExpress.XtraReports.UI;

namespace Escolar.Classes.Relatorio
{
    // Linhas de cabecalho dos relatorios: os filtros que a pagina grava na primeira linha dos dados.
    internal static class RelFiltros
    {
        internal static void Adicionar(XtraReport relatorio, DataTable dt, string campo, string descricao, string formato)
        {
            if (dt.Rows.Count > 0 && dt.Columns.Contains(campo) && !dt.Rows[0].IsNull(campo))
                relatorio.Parameters.Add(campo, descricao, dt.Rows[0][campo]).FormatString = formato;
        }

        internal static string Titulo(DataTable dt)
        {
            return dt.Rows.Count > 0 ? System.Convert.ToString(dt.Rows[0]["TITULO"]) : null;
        }
    }
}
