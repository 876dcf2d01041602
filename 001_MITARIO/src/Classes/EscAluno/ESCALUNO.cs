/*
 * Reads student-card and class-enrolment rows from the Oracle provider database, and writes a
 * matriculation's class. The two query methods work the same way. Each fills a fixed-size
 * READ.CamposPesq2 with one filter slot per argument and builds the select list and join chain as
 * text. It then passes all of that, with the configured connection string, to READ.Pesquisar,
 * which fills the typed table that is returned. Enturmar writes only inside the connection and
 * transaction it is given. Opening, committing or rolling them back is left to the caller.
 */
using System.Configuration;
using System.Data.OracleClient;
using System.Data;
using System.Text;
using System;
using Utils.Classes;
using static Utils.Classes.READ;

namespace Escolar.Classes.EscAluno
{
    public class ESCALUNO
    {
        #region GetEscAlunoCartao
        // Cartoes dos alunos matriculados no ano letivo (pesquisa de alunos), filtrados pelos campos informados.
        public DsESCALUNO.ESCALUNOCARTAO_CONSULTADataTable GetEscAlunoCartao(string codUsuario, string codCartao, string nomeAluno,
                                                                            string dataNasc, string idLocal, string anoLetivo)
        {
            // Any failure, including one raised inside READ.Pesquisar, is rethrown as a plain
            // Exception carrying only the message. The original exception type and inner exception
            // do not reach the caller.
            try
            {
                using (DsESCALUNO.ESCALUNOCARTAO_CONSULTADataTable dt = new DsESCALUNO.ESCALUNOCARTAO_CONSULTADataTable())
                {
                    #region Campos da pesquisa
                    // The slot count (6) must match the indexes 0 to 5 filled below. A new filter
                    // needs both a larger count and its own index.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(6);

                    campos.ListaCampos[0].NomeCampo = "EAC.IDINTEGRACAOUSUARIO";
                    campos.ListaCampos[0].NomeParametro = "codUsuario";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.Numero;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[0].ValorPesquisa = codUsuario;

                    campos.ListaCampos[1].NomeCampo = "EAC.CODCARTAO";
                    campos.ListaCampos[1].NomeParametro = "codCartao";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.Texto;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[1].ValorPesquisa = codCartao;

                    // The student name is the only filter here that matches by CONTEM. Every other
                    // slot matches with IGUAL.
                    campos.ListaCampos[2].NomeCampo = "P.NOMEPESSOA";
                    campos.ListaCampos[2].NomeParametro = "nomeAluno";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.Texto;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.CONTEM;
                    campos.ListaCampos[2].ValorPesquisa = nomeAluno;

                    // dataNasc arrives as text and is tagged as a Data field. Turning it into a
                    // date is left to READ.
                    campos.ListaCampos[3].NomeCampo = "PF.DATANASCIMENTO";
                    campos.ListaCampos[3].NomeParametro = "dataNasc";
                    campos.ListaCampos[3].TipoCampo = DomTipoCampo.Data;
                    campos.ListaCampos[3].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[3].ValorPesquisa = dataNasc;

                    campos.ListaCampos[4].NomeCampo = "EAC.IDLOCAL";
                    campos.ListaCampos[4].NomeParametro = "idLocal";
                    campos.ListaCampos[4].TipoCampo = DomTipoCampo.Numero;
                    campos.ListaCampos[4].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[4].ValorPesquisa = idLocal;

                    // The year filter sits on the enrolment table. A card only appears when its
                    // student has an enrolment in that year.
                    campos.ListaCampos[5].NomeCampo = "EM.ANOLETIVO";
                    campos.ListaCampos[5].NomeParametro = "anoLetivo";
                    campos.ListaCampos[5].TipoCampo = DomTipoCampo.Numero;
                    campos.ListaCampos[5].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[5].ValorPesquisa = anoLetivo;
                    #endregion

                    StringBuilder sqlCampos = new StringBuilder();
                    StringBuilder sqlTabelas = new StringBuilder();

                    // DISTINCT is needed because the ESCMATRICULA join yields one row per
                    // enrolment. No EM column is selected, so a student with two enrolments in the
                    // year would otherwise show the same card row twice.
                    sqlCampos.Append("DISTINCT P.IDPESSOA, P.NOMEPESSOA, PF.DATANASCIMENTO, PF.SEXO, PF.NOMEMAE, EAC.IDALUNO, EAC.CODCARTAO, ");
                    // PESSOA is joined twice. P is the student, and PL is the person row of the
                    // school reached through ESCLOCAL, which supplies NOMEESCOLA.
                    sqlCampos.Append("EAC.IDLOCAL, PL.NOMEPESSOA AS NOMEESCOLA, EAC.IDINTEGRACAOUSUARIO, EAC.IDINTEGRACAOPROVIDER AS CODESCOLA, ");
                    sqlCampos.Append("EAC.SITUACAO AS SITUACAOCARTAO");

                    // Every join is INNER. A card whose student lacks a PESSOAFISICA row, an
                    // enrolment or a matching ESCLOCAL is left out of the result.
                    sqlTabelas.Append("PESSOA P ");
                    sqlTabelas.Append("INNER JOIN PESSOAFISICA PF ON P.IDPESSOA = PF.IDPESSOA ");
                    sqlTabelas.Append("INNER JOIN ESCALUNO EA ON EA.IDPESSOA = P.IDPESSOA ");
                    sqlTabelas.Append("INNER JOIN ESCALUNOCARTAO EAC ON EAC.IDALUNO = EA.IDALUNO ");
                    sqlTabelas.Append("INNER JOIN ESCMATRICULA EM ON EM.IDALUNO = EA.IDALUNO ");
                    sqlTabelas.Append("INNER JOIN ESCLOCAL EL ON EAC.IDLOCAL = EL.IDLOCAL ");
                    sqlTabelas.Append("INNER JOIN PESSOA PL ON EL.IDPESSOA = PL.IDPESSOA");

                    // P.NOMEPESSOA goes in the sort position. Null is passed where
                    // GetEscEnturmacao passes its extra condition.
                    READ.Pesquisar(dt, sqlTabelas.ToString(), campos, sqlCampos.ToString(), "P.NOMEPESSOA", null,
                        ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region Enturmação

        /// <summary>
        /// Matrículas do ano letivo: as da turma idTurma, ou as das turmas da série da escola (idLocal, idSerie, idModalidade, idTurno)
        /// que não são a turma idTurmaOutra.
        /// </summary>
        public DsESCALUNO.ESCENTURMACAODataTable GetEscEnturmacao(string idLocal, string idSerie, string idModalidade, string idTurno, string idTurma, string idTurmaOutra, string anoLetivo)
        {
            try
            {
                using (DsESCALUNO.ESCENTURMACAODataTable dt = new DsESCALUNO.ESCENTURMACAODataTable())
                {
                    // All six slots use READ.DomTipoCampo.Int with IgualA. The four class
                    // attributes filter ESCTURMA (ET), while the class and year filter the
                    // enrolment (EM).
                    READ.CamposPesq2 campos = new READ.CamposPesq2(6);
                    campos.ListaCampos[0].NomeCampo = "ET.IDLOCAL"; campos.ListaCampos[0].NomeParametro = "idlocal"; campos.ListaCampos[0].ValorPesquisa = idLocal; campos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.Int; campos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.IgualA;
                    campos.ListaCampos[1].NomeCampo = "ET.IDSERIE"; campos.ListaCampos[1].NomeParametro = "idserie"; campos.ListaCampos[1].ValorPesquisa = idSerie; campos.ListaCampos[1].TipoCampo = READ.DomTipoCampo.Int; campos.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.IgualA;
                    campos.ListaCampos[2].NomeCampo = "ET.IDMODALIDADE"; campos.ListaCampos[2].NomeParametro = "idmodalidade"; campos.ListaCampos[2].ValorPesquisa = idModalidade; campos.ListaCampos[2].TipoCampo = READ.DomTipoCampo.Int; campos.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.IgualA;
                    campos.ListaCampos[3].NomeCampo = "ET.IDTURNO"; campos.ListaCampos[3].NomeParametro = "idturno"; campos.ListaCampos[3].ValorPesquisa = idTurno; campos.ListaCampos[3].TipoCampo = READ.DomTipoCampo.Int; campos.ListaCampos[3].TipoPesquisa = READ.DomTipoPesq.IgualA;
                    campos.ListaCampos[4].NomeCampo = "EM.IDTURMA"; campos.ListaCampos[4].NomeParametro = "idturma"; campos.ListaCampos[4].ValorPesquisa = idTurma; campos.ListaCampos[4].TipoCampo = READ.DomTipoCampo.Int; campos.ListaCampos[4].TipoPesquisa = READ.DomTipoPesq.IgualA;
                    campos.ListaCampos[5].NomeCampo = "EM.ANOLETIVO"; campos.ListaCampos[5].NomeParametro = "anoletivo"; campos.ListaCampos[5].ValorPesquisa = anoLetivo; campos.ListaCampos[5].TipoCampo = READ.DomTipoCampo.Int; campos.ListaCampos[5].TipoPesquisa = READ.DomTipoPesq.IgualA;

                    StringBuilder froms = new StringBuilder();
                    froms.AppendLine("ESCMATRICULA EM ");
                    froms.AppendLine("INNER JOIN ESCTURMA ET ON EM.IDTURMA = ET.IDTURMA ");
                    froms.AppendLine("INNER JOIN ESCALUNO EA ON EM.IDALUNO = EA.IDALUNO ");
                    froms.AppendLine("INNER JOIN PESSOA P ON EA.IDPESSOA = P.IDPESSOA ");
                    froms.AppendLine("INNER JOIN PESSOAFISICA PF ON P.IDPESSOA = PF.IDPESSOA ");

                    // ET.CODTURMA comes from the joined class. It lets the result be grouped and
                    // sorted by class code even though the enrolment only holds IDTURMA.
                    string sel = "EM.IDMATRICULA, EM.IDALUNO, EM.IDTURMA, EM.CODMATRICULA, EM.ANOLETIVO, EM.CODCARTAO, P.NOMEPESSOA, PF.DATANASCIMENTO, ET.CODTURMA";

                    // With idTurmaOutra null or empty, no extra condition is sent.
                    string filtro = null;
                    if (!string.IsNullOrEmpty(idTurmaOutra))
                        filtro = "EM.IDTURMA <> " + Convert.ToInt64(idTurmaOutra);

                    // Rows come sorted by class code, then by student name within each class.
                    READ.Pesquisar(dt, froms.ToString(), campos, sel, "ET.CODTURMA, P.NOMEPESSOA", filtro, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Grava a turma da matrícula (ESCMATRICULA.IDTURMA) na transação dada.
        /// </summary>
        public void Enturmar(DsESCALUNO.ESCENTURMACAORow row, AcoesPagina acao, OracleConnection conn, OracleTransaction tran)
        {
            // The table carries just the key and the new class. Only these two values of the
            // ESCENTURMACAO row reach Utilitarios.Gravar.
            DataTable matricula = new DataTable("ESCMATRICULA");
            matricula.Columns.Add("IDMATRICULA", typeof(decimal));
            matricula.Columns.Add("IDTURMA", typeof(decimal));

            // Rows.Add returns the new DataRow, and that row is what Gravar receives. There is no
            // try/catch here, so errors reach the caller unchanged, and the caller owns the
            // transaction.
            Utilitarios.Gravar(null, matricula.Rows.Add(row.IDMATRICULA, row.IDTURMA), acao, conn, tran);
        }

        #endregion
    }
}
