/*
 * Lays out the pre-registration report from a filled ESCPRECADASTRO_REL table. Rows are grouped by
 * institution, and each line carries the student, guardian, documents, address, contact, chosen
 * card design and the pre-registration date.
 */
using DevExpress.XtraReports.UI;
using Escolar.Classes.EscPreCadastro;

namespace Escolar.Classes.Relatorio
{
    // Ficha dos pre-cadastros de aluno por instituicao.
    public class RelEscPreCadastro : XtraReport
    {
        public RelEscPreCadastro(DsESCPRECADASTRO.ESCPRECADASTRO_RELDataTable dt)
        {
            DataSource = dt;
            // Unlike the other reports here, the title is fixed text and is not read from a TITULO
            // column. An empty table still gets a title.
            DisplayName = "Pré-Cadastro de Aluno";

            GroupFields.Add(new XRColumn("NOMEINSTITUICAO", "Instituição"));

            // The count summary on IDPRECADASTRO gives the number of pre-registrations.
            Columns.Add(new XRColumn("IDPRECADASTRO", "Nº", null, SummaryFunc.Count));
            Columns.Add(new XRColumn("NOMEALUNO", "Aluno"));
            // Only the two date columns get a dd/MM/yyyy format. Every other value is shown as
            // stored.
            Columns.Add(new XRColumn("DATANASCIMENTO", "Nascimento", "dd/MM/yyyy"));
            Columns.Add(new XRColumn("SEXO", "Sexo"));
            Columns.Add(new XRColumn("NOMEMAE", "Mãe"));
            Columns.Add(new XRColumn("NOMERESPONSAVEL", "Responsável"));
            Columns.Add(new XRColumn("CPF", "CPF"));
            Columns.Add(new XRColumn("CERTIDAONASCIMENTO", "Certidão de Nascimento"));
            Columns.Add(new XRColumn("LOGRADOURO", "Logradouro"));
            Columns.Add(new XRColumn("NUMERO", "Número"));
            Columns.Add(new XRColumn("BAIRRO", "Bairro"));
            Columns.Add(new XRColumn("MUNICIPIO", "Município"));
            Columns.Add(new XRColumn("CEP", "CEP"));
            Columns.Add(new XRColumn("FONE1", "Telefone"));
            Columns.Add(new XRColumn("EMAIL", "E-mail"));
            Columns.Add(new XRColumn("NOMEDESIGNCARTAO", "Cartão"));
            Columns.Add(new XRColumn("DATAPRECADASTRO", "Data do Pré-Cadastro", "dd/MM/yyyy"));
        }
    }
}
