/*
 * Builds two student reports for one school site from an Oracle database into the same typed
 * RELESCALUNO table. GetRelEscAlunoAtivo lists enrolled students, joining person, student, card,
 * enrollment, class, series, level, modality and site tables, and filtering on eight search
 * fields. GetRelEscAlunoInativo lists every student card at a site, optionally only those with no
 * enrollment in a given school year, returning NULL for the enrollment columns. Both hand a select
 * list, a FROM clause, the filter fields and the connection string named
 * ConnectionStringOracleProvider to Utils.Classes.READ.Pesquisar, which fills the table.
 */
namespace Escolar.Classes.Relatorio
{
    public class RELESCALUNO
    {
        /// <summary>
        /// Returns enrolled students matching site, level, series, modality, shift, class, school
        /// year and a range on the day the enrollment was generated.
        /// </summary>
        public DsRELESCALUNO.RELESCALUNODataTable GetRelEscAlunoAtivo(string idLocal, string idNivel, string idSerie,
                                                                      string idModalidade, string idTurno, string idTurma,
                                                                      string anoLetivo, string dataIni, string dataFim)
        {
            try
            {
                using (DsRELESCALUNO.RELESCALUNODataTable dt = new DsRELESCALUNO.RELESCALUNODataTable())
                {
                    // The size given here must cover every index filled below, 0 to 7; adding a
                    // ninth filter means raising it to 9.
                    Utils.Classes.READ.CamposPesq2 campos = new Utils.Classes.READ.CamposPesq2(8);
                    campos.ListaCampos[0].NomeCampo = "EL.IDLOCAL";
                    campos.ListaCampos[0].NomeParametro = "idlocal";
                    campos.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.Number;
                    campos.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Igual;
                    campos.ListaCampos[0].ValorPesquisa = idLocal;

                    campos.ListaCampos[1].NomeCampo = "EN.IDNIVEL";
                    campos.ListaCampos[1].NomeParametro = "idnivel";
                    campos.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.Number;
                    campos.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Igual;
                    campos.ListaCampos[1].ValorPesquisa = idNivel;

                    campos.ListaCampos[2].NomeCampo = "ET.IDSERIE";
                    campos.ListaCampos[2].NomeParametro = "idserie";
                    campos.ListaCampos[2].TipoCampo = Utils.Classes.READ.DomTipoCampo.Number;
                    campos.ListaCampos[2].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Igual;
                    campos.ListaCampos[2].ValorPesquisa = idSerie;

                    campos.ListaCampos[3].NomeCampo = "ET.IDMODAlidade";
                    campos.ListaCampos[3].NomeParametro = "idmodalidade";
                    campos.ListaCampos[3].TipoCampo = Utils.Classes.READ.DomTipoCampo.Number;
                    campos.ListaCampos[3].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Igual;
                    campos.ListaCampos[3].ValorPesquisa = idModalidade;

                    campos.ListaCampos[4].NomeCampo = "ET.IDTURNO";
                    campos.ListaCampos[4].NomeParametro = "idturno";
                    campos.ListaCampos[4].TipoCampo = Utils.Classes.READ.DomTipoCampo.Number;
                    campos.ListaCampos[4].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Igual;
                    campos.ListaCampos[4].ValorPesquisa = idTurno;

                    campos.ListaCampos[5].NomeCampo = "ET.IDTURMA";
                    campos.ListaCampos[5].NomeParametro = "idturma";
                    campos.ListaCampos[5].TipoCampo = Utils.Classes.READ.DomTipoCampo.Number;
                    campos.ListaCampos[5].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Igual;
                    campos.ListaCampos[5].ValorPesquisa = idTurma;

                    campos.ListaCampos[6].NomeCampo = "EM.ANOLETIVO";
                    campos.ListaCampos[6].NomeParametro = "anoletivo";
                    campos.ListaCampos[6].TipoCampo = Utils.Classes.READ.DomTipoCampo.Number;
                    campos.ListaCampos[6].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Igual;
                    campos.ListaCampos[6].ValorPesquisa = anoLetivo;

                    // TRUNC removes the time of day so the Entre range compares whole days: an
                    // enrollment generated at 14:30 on the day given as dataFim still falls inside
                    // the range.
                    campos.ListaCampos[7].NomeCampo = "TRUNC(EM.DATAHORAGERACAO)";
                    campos.ListaCampos[7].NomeParametro = "datageracao";
                    campos.ListaCampos[7].TipoCampo = Utils.Classes.READ.DomTipoCampo.Date;
                    campos.ListaCampos[7].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Entre;
                    campos.ListaCampos[7].ValorPesquisa = dataIni;
                    campos.ListaCampos[7].ValorPesquisaFinal = dataFim;

                    // The select list text goes to Pesquisar as the selected columns; its aliases
                    // must match the RELESCALUNO columns, and GetRelEscAlunoInativo must produce
                    // the same names.
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.AppendLine("EM.IDMATRICULA, ");
                    sb.AppendLine("EL.IDINTEGRACAO AS IDINTEGRACAOLOCAL, ");
                    sb.AppendLine("PL.NOMEPESSOA AS NOMEINSTITUICAO, ");
                    sb.AppendLine("EN.DESCRICAO AS DESCRICAONIVEL, ");
                    // Composite key of site, series, modality and shift joined by semicolons, so
                    // site 3, series 12, modality 1 and shift 2 yield "3;12;1;2".
                    sb.AppendLine("TO_CHAR(ELS.IDLOCAL) ||';'|| TO_CHAR(ELS.IDSERIE) ||';'|| TO_CHAR(ELS.IDMODALIDADE) ||';'|| TO_CHAR(ELS.IDTURNO) AS IDSERIE, ");
                    // A non-null TIPOCURSO selects a course-style label: TIPOCURSO 1 gives
                    // EXTENSÃO, 2 gives GRADUAÇÃO, any other value gives SEQUENCIAL. For example,
                    // TIPOCURSO 2, GRAUACADEMICO 1 and no CODCURSO give "NOMECURSO | TIPO:
                    // GRADUAÇÃO | GRAU: BACHARELADO | TURNO: ...".
                    sb.AppendLine("CASE WHEN ES.TIPOCURSO IS NOT NULL THEN ");
                    sb.AppendLine("          ELS.NOMECURSO || ");
                    sb.AppendLine("          CASE WHEN ELS.CODCURSO IS NOT NULL THEN ' | CÓD.:' || ELS.CODCURSO ELSE '' END || ");
                    sb.AppendLine("          ' | TIPO: ' || CASE WHEN ES.TIPOCURSO = 1 THEN 'EXTENSÃO' WHEN ES.TIPOCURSO = 2 THEN 'GRADUAÇÃO' ELSE 'SEQUENCIAL'  END || ");
                    sb.AppendLine("          CASE WHEN ES.GRAUACADEMICO = 1 THEN ' | GRAU: BACHARELADO' WHEN GRAUACADEMICO = 2 THEN ' | GRAU: LICENCIATURA' WHEN GRAUACADEMICO = 3 THEN ' | GRAU: TECNOLOGO' ELSE '' END || ");
                    sb.AppendLine("          ' | TURNO: ' || GETTURNOESCOLAR(ELS.IDTURNO) ");
                    // Otherwise the label is the series description, the old series in brackets
                    // when SERIEANTIGA is set, the modality description and the shift.
                    sb.AppendLine("     ELSE ");
                    sb.AppendLine("          ES.DESCRICAO || ");
                    sb.AppendLine("          CASE WHEN ES.SERIEANTIGA IS NULL THEN '' ELSE ' [' || ES.SERIEANTIGA || ']' END || ");
                    sb.AppendLine("          ' | MOD.: ' || EMOD.DESCRICAO || ");
                    sb.AppendLine("          ' | TURNO: ' || GETTURNOESCOLAR(ELS.IDTURNO) ");
                    sb.AppendLine("END AS DESCRICAOSERIE, ");
                    // Empty text rather than NULL when the class has no shift.
                    sb.AppendLine("CASE WHEN ET.IDTURNO IS NOT NULL THEN GETTURNOESCOLAR(ET.IDTURNO) ELSE '' END AS TURNO, ");
                    sb.AppendLine("EM.ANOLETIVO, ");
                    sb.AppendLine("ET.CODTURMA, ");
                    sb.AppendLine("P.NOMEPESSOA, ");
                    sb.AppendLine("PF.DATANASCIMENTO, ");
                    sb.AppendLine("PF.NOMEMAE, ");
                    sb.AppendLine("PF.RGNUMERO, ");
                    sb.AppendLine("PF.CPF, ");
                    sb.AppendLine("EM.CODMATRICULA, ");
                    sb.AppendLine("EAC.CODCARTAO, ");
                    sb.AppendLine("EAC.IDINTEGRACAOUSUARIO, ");
                    sb.AppendLine("GETCALENDARIOTURMA(ET.IDTURMA) AS CALENDARIOTURMA ");
                    
                    // All joins are inner, so a student appears only when every linked row exists,
                    // down to the site's owning person row PL.
                    System.Text.StringBuilder from = new System.Text.StringBuilder();
                    from.AppendLine("PESSOA P ");
                    from.AppendLine("INNER JOIN PESSOAFISICA PF ON P.IDPESSOA = PF.IDPESSOA ");
                    from.AppendLine("INNER JOIN ESCALUNO EA ON P.IDPESSOA = EA.IDPESSOA ");
                    from.AppendLine("INNER JOIN ESCALUNOCARTAO EAC ON EA.IDALUNO = EAC.IDALUNO ");
                    // Matching on both student and card code keeps only enrollments made under
                    // that card, so a student with two cards gets each card's enrollments
                    // separately.
                    from.AppendLine("INNER JOIN ESCMATRICULA EM ON EAC.IDALUNO = EM.IDALUNO AND EAC.CODCARTAO = EM.CODCARTAO ");
                    from.AppendLine("INNER JOIN ESCTURMA ET ON EM.IDTURMA = ET.IDTURMA ");
                    from.AppendLine("INNER JOIN ESCSERIE ES ON ET.IDSERIE = ES.IDSERIE ");
                    from.AppendLine("INNER JOIN ESCNIVEL EN ON ES.IDNIVEL = EN.IDNIVEL ");
                    from.AppendLine("INNER JOIN ESCMODALIDADE EMOD ON ET.IDMODALIDADE = EMOD.IDMODALIDADE ");
                    // The site-series row is matched on all four keys of the class (site, series,
                    // modality, shift); it supplies the course name and code used in
                    // DESCRICAOSERIE.
                    from.AppendLine("INNER JOIN ESCLOCALSERIE ELS ON ET.IDLOCAL = ELS.IDLOCAL AND ET.IDSERIE = ELS.IDSERIE AND ET.IDMODALIDADE = ELS.IDMODALIDADE AND ET.IDTURNO = ELS.IDTURNO ");
                    from.AppendLine("INNER JOIN ESCLOCAL EL ON ET.IDLOCAL = EL.IDLOCAL ");
                    from.AppendLine("INNER JOIN PESSOA PL ON EL.IDPESSOA = PL.IDPESSOA ");

                    // Arguments in order: target table, FROM clause, filter fields, select list,
                    // the column list of site name, level, series, modality, shift, class code and
                    // student name, no extra condition, and the connection string.
                    Utils.Classes.READ.Pesquisar(dt, from.ToString(), campos, sb.ToString(), "PL.NOMEPESSOA, EN.IDNIVEL, ET.IDSERIE, ET.IDMODALIDADE, ET.IDTURNO, ET.CODTURMA, P.NOMEPESSOA", null,
                                                 System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dt;
                }
            }
            catch (System.Exception erro)
            {
                // Rethrows a new Exception that keeps only the original message, so callers see
                // the text but not the original exception type.
                throw new System.Exception(erro.Message);
            }
        }

        /// <summary>
        /// Returns the cards registered at a site, each with its student's personal data. With a
        /// school year, it keeps only students who have no enrollment in that year.
        /// </summary>
        public DsRELESCALUNO.RELESCALUNODataTable GetRelEscAlunoInativo(string idLocal, string anoLetivo)
        {
            try
            {
                using (DsRELESCALUNO.RELESCALUNODataTable dt = new DsRELESCALUNO.RELESCALUNODataTable())
                {
                    // Only the site filter is built here; the school year is applied through the
                    // extra condition passed to Pesquisar.
                    Utils.Classes.READ.CamposPesq2 campos = new Utils.Classes.READ.CamposPesq2(1);

                    campos.ListaCampos[0].NomeCampo = "EL.IDLOCAL";
                    campos.ListaCampos[0].NomeParametro = "idlocal";
                    campos.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.Number;
                    campos.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Igual;
                    campos.ListaCampos[0].ValorPesquisa = idLocal;

                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    System.Text.StringBuilder from = new System.Text.StringBuilder();

                    // Enrollment, level, series, shift, year, class and calendar columns are NULL
                    // literals, so the select list keeps the same column names as the active
                    // report and fills the same typed table.
                    sb.AppendLine("NULL AS IDMATRICULA, ");
                    sb.AppendLine("EL.IDINTEGRACAO AS IDINTEGRACAOLOCAL, ");
                    sb.AppendLine("PL.NOMEPESSOA AS NOMEINSTITUICAO, ");
                    sb.AppendLine("NULL AS DESCRICAONIVEL, ");
                    sb.AppendLine("NULL AS IDSERIE, ");
                    sb.AppendLine("NULL AS DESCRICAOSERIE, ");
                    sb.AppendLine("NULL AS TURNO, ");
                    sb.AppendLine("NULL AS ANOLETIVO, ");
                    sb.AppendLine("NULL AS CODTURMA, ");
                    sb.AppendLine("P.NOMEPESSOA, ");
                    sb.AppendLine("PF.DATANASCIMENTO, ");
                    sb.AppendLine("PF.NOMEMAE, ");
                    sb.AppendLine("PF.RGNUMERO, ");
                    sb.AppendLine("PF.CPF, ");
                    sb.AppendLine("NULL AS CODMATRICULA, ");
                    sb.AppendLine("EAC.CODCARTAO, ");
                    sb.AppendLine("EAC.IDINTEGRACAOUSUARIO, ");
                    sb.AppendLine("NULL AS CALENDARIOTURMA ");

                    from.AppendLine("PESSOA P ");
                    from.AppendLine("INNER JOIN PESSOAFISICA PF ON P.IDPESSOA = PF.IDPESSOA ");
                    from.AppendLine("INNER JOIN ESCALUNO EA ON P.IDPESSOA = EA.IDPESSOA ");
                    from.AppendLine("INNER JOIN ESCALUNOCARTAO EAC ON EA.IDALUNO = EAC.IDALUNO ");
                    // The site comes from the card's own IDLOCAL rather than from a class, since
                    // no enrollment or class is joined here.
                    from.AppendLine("INNER JOIN ESCLOCAL EL ON EAC.IDLOCAL = EL.IDLOCAL ");
                    from.AppendLine("INNER JOIN PESSOA PL ON EL.IDPESSOA = PL.IDPESSOA ");

                    // An empty or null anoLetivo passes no condition, so every card at the site is
                    // listed. Otherwise Convert.ToInt32 turns it into a number placed in a NOT
                    // EXISTS subquery on ESCMATRICULA for that student and year. A non-numeric
                    // value makes Convert.ToInt32 throw before any query runs.
                    Utils.Classes.READ.Pesquisar(dt, from.ToString(), campos, sb.ToString(), "PL.NOMEPESSOA, P.NOMEPESSOA", string.IsNullOrEmpty(anoLetivo) ? null : "NOT EXISTS (SELECT 1 FROM ESCMATRICULA EM WHERE EM.IDALUNO = EA.IDALUNO AND EM.ANOLETIVO = " + System.Convert.ToInt32(anoLetivo) + ")",
                                                 System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dt;
                }
            }
            catch (System.Exception erro)
            {
                // Also receives the format error from converting anoLetivo, which is rethrown as a
                // plain Exception carrying the same message.
                throw new System.Exception(erro.Message);
            }
        }
    }
}
