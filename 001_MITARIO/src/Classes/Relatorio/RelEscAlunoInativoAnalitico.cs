/*
 * Builds the detailed report of inactive students from a filled RELESCALUNO table. Rows are
 * grouped by institution and each student line shows personal data, card and card user. The title
 * and the user and school-year header lines are read from the table's first row through
 * RelFiltros.
 */
using DevExpress.XtraReports.UI;

namespace Escolar.Classes.Relatorio
{
    // Relatorio analitico dos alunos inativos: alunos com cartao na instituicao e sem matricula no ano letivo.
    public class RelEscAlunoInativoAnalitico : XtraReport
    {
        public RelEscAlunoInativoAnalitico(DsRELESCALUNO.RELESCALUNODataTable dt)
        {
            DataSource = dt;
            // With an empty table the title is null. No header parameter is added, because
            // RelFiltros.Adicionar needs at least one row and a non-null value.
            DisplayName = RelFiltros.Titulo(dt);
            RelFiltros.Adicionar(this, dt, "NOMEUSUARIO", "Usuário", null);
            RelFiltros.Adicionar(this, dt, "ANOLETIVO", "Ano Letivo", null);

            GroupFields.Add(new XRColumn("NOMEINSTITUICAO", "Instituição"));

            // The count summary on NOMEPESSOA gives the number of students listed.
            Columns.Add(new XRColumn("NOMEPESSOA", "Aluno", null, SummaryFunc.Count));
            Columns.Add(new XRColumn("DATANASCIMENTO", "Nascimento", "dd/MM/yyyy"));
            Columns.Add(new XRColumn("NOMEMAE", "Mãe"));
            Columns.Add(new XRColumn("RGNUMERO", "RG"));
            Columns.Add(new XRColumn("CPF", "CPF"));
            Columns.Add(new XRColumn("CODCARTAO", "Cartão"));
            Columns.Add(new XRColumn("IDINTEGRACAOUSUARIO", "Usuário do Cartão"));
        }
    }
}
