/*
 * Builds the detailed absent-students report from an audit detail table, grouped by institution,
 * level, series and class in that nesting order. Each line is one enrolment with student, birth
 * date, mother, card and school year. The title and the user, date-range and base-date header
 * lines come from the first row, and a header line is added only when its column exists and holds
 * a value.
 */
using DevExpress.XtraReports.UI;
using Escolar.Classes.EscAuditoriaSelrinor;

namespace Escolar.Classes.Relatorio
{
    // Relatorio analitico dos alunos ausentes: matriculados que nao constam nos arquivos de frequencia.
    public class RelEscAlunosAusentes : XtraReport
    {
        public RelEscAlunosAusentes(DsESCAUDITORIAARQ.RELESCAUDITORIAARQDETDataTable dt)
        {
            DataSource = dt;
            DisplayName = RelFiltros.Titulo(dt);
            RelFiltros.Adicionar(this, dt, "NOMEUSUARIO", "Usuário", null);
            RelFiltros.Adicionar(this, dt, "DATAINIFILTRO", "Data Inicial", "dd/MM/yyyy");
            RelFiltros.Adicionar(this, dt, "DATAFIMFILTRO", "Data Final", "dd/MM/yyyy");
            RelFiltros.Adicionar(this, dt, "DATABASE", "Data Base", "dd/MM/yyyy");

            // GroupFields are added outermost first. Reordering these four lines changes the group
            // nesting.
            GroupFields.Add(new XRColumn("NOMEINSTITUICAO", "Instituição"));
            GroupFields.Add(new XRColumn("DESCRICAONIVEL", "Nível"));
            GroupFields.Add(new XRColumn("DESCRICAOSERIE", "Série"));
            GroupFields.Add(new XRColumn("CODTURMA", "Turma"));

            // The count summary on CODMATRICULA gives the number of absent enrolments in each
            // group.
            Columns.Add(new XRColumn("CODMATRICULA", "Matrícula", null, SummaryFunc.Count));
            Columns.Add(new XRColumn("NOMEPESSOA", "Aluno"));
            Columns.Add(new XRColumn("DATANASCIMENTO", "Nascimento", "dd/MM/yyyy"));
            Columns.Add(new XRColumn("NOMEMAE", "Mãe"));
            Columns.Add(new XRColumn("CODCARTAO", "Cartão"));
            Columns.Add(new XRColumn("ANOLETIVO", "Ano Letivo"));
        }
    }
}
