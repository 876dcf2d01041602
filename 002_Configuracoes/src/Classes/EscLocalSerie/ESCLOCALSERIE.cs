/*
 * Reads and writes the links between a school unit (local) and its series or courses, all over the
 * Oracle-provider connection string. The query methods fill typed DataSet tables through Utils
 * READ.Pesquisar, writing joins and computed description columns as SQL text, and the GetLista
 * methods turn those tables into dropdown ListItem arrays. Gravar and Excluir share one write
 * pattern: open a connection, set audit parameters on it, begin a transaction, hand a typed row to
 * Utilitarios.Gravar, then commit, or roll back and rethrow.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using ControleAcesso.Classes.Auditoria;
using Utils.Classes;
using static Utils.Classes.READ;
using System.Configuration;
using System.Web;

namespace Configuracoes.Classes.EscLocalSerie
{
    /// <summary>
    /// Has no fields; every method builds its own table or connection from the configured
    /// connection string.
    /// </summary>
    public class ESCLOCALSERIE
    {
        /// <summary>
        /// Pega as séries de uma unidade escolar pelO id da unidade
        /// </summary>
        public DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable GetEscLocalSerie(string idLocal, string idIntegracaoLocal, string idNivel, string idSerie, string idModalidade, string idTurno, string nomeCurso, string codCurso, string situacao)
        {
            try
            {
                using (DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable dt = new DsESCLOCALSERIE.ESCLOCALSERIE_CONSULTADataTable())
                {
                    // Nine filter entries, each bound to its own named parameter;
                    // idIntegracaoLocal, the second method argument, is the last entry and tests
                    // L.IDINTEGRACAO, which is why ESCLOCAL is joined.
                    CamposPesq2 campos = new CamposPesq2(9);

                    campos.ListaCampos[0].NomeCampo = "LS.IDLOCAL";
                    campos.ListaCampos[0].NomeParametro = "idlocal";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.INT;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[0].ValorPesquisa = idLocal;

                    campos.ListaCampos[1].NomeCampo = "N.IDNIVEL";
                    campos.ListaCampos[1].NomeParametro = "idnivel";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.INT;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[1].ValorPesquisa = idNivel;

                    campos.ListaCampos[2].NomeCampo = "LS.IDMODALIDADE";
                    campos.ListaCampos[2].NomeParametro = "idmodalidade";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.INT;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[2].ValorPesquisa = idModalidade;

                    campos.ListaCampos[3].NomeCampo = "LS.IDSERIE";
                    campos.ListaCampos[3].NomeParametro = "idserie";
                    campos.ListaCampos[3].TipoCampo = DomTipoCampo.INT;
                    campos.ListaCampos[3].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[3].ValorPesquisa = idSerie;

                    campos.ListaCampos[4].NomeCampo = "LS.IDTURNO";
                    campos.ListaCampos[4].NomeParametro = "idturno";
                    campos.ListaCampos[4].TipoCampo = DomTipoCampo.INT;
                    campos.ListaCampos[4].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[4].ValorPesquisa = idTurno;

                    // Course name and course code are the only text filters and use LIKE instead
                    // of equality; how the pattern is built from the value is left to Pesquisar.
                    campos.ListaCampos[5].NomeCampo = "LS.NOMECURSO";
                    campos.ListaCampos[5].NomeParametro = "nomeCurso";
                    campos.ListaCampos[5].TipoCampo = DomTipoCampo.VARCHAR2;
                    campos.ListaCampos[5].TipoPesquisa = DomTipoPesq.LIKE;
                    campos.ListaCampos[5].ValorPesquisa = nomeCurso;

                    campos.ListaCampos[6].NomeCampo = "LS.CODCURSO";
                    campos.ListaCampos[6].NomeParametro = "codCurso";
                    campos.ListaCampos[6].TipoCampo = DomTipoCampo.VARCHAR2;
                    campos.ListaCampos[6].TipoPesquisa = DomTipoPesq.LIKE;
                    campos.ListaCampos[6].ValorPesquisa = codCurso;

                    campos.ListaCampos[7].NomeCampo = "LS.SITUACAO";
                    campos.ListaCampos[7].NomeParametro = "situacao";
                    campos.ListaCampos[7].TipoCampo = DomTipoCampo.INT;
                    campos.ListaCampos[7].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[7].ValorPesquisa = situacao;

                    campos.ListaCampos[8].NomeCampo = "L.IDINTEGRACAO";
                    campos.ListaCampos[8].NomeParametro = "idintegracao";
                    campos.ListaCampos[8].TipoCampo = DomTipoCampo.INT;
                    campos.ListaCampos[8].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[8].ValorPesquisa = idIntegracaoLocal;

                    StringBuilder campoRetorno = new StringBuilder();
                    StringBuilder froms = new StringBuilder();

                    // NOMECURSO falls back to S.DESCRICAO when the unit's own course name is null;
                    // the turno name comes from the database function GETTURNOESCOLAR.
                    campoRetorno.Append("LS.IDLOCAL, LS.IDSERIE, LS.IDMODALIDADE, LS.IDTURNO, COALESCE(LS.NOMECURSO, S.DESCRICAO) AS NOMECURSO, LS.CODCURSO, LS.ATVSAB, LS.ATVDOM, LS.ATVFER, LS.SITUACAO, ");
                    campoRetorno.Append("S.DESCRICAO as DESCRICAOSERIE, M.DESCRICAO AS DESCRICAOMODALIDADE, S.IDNIVEL, N.DESCRICAO AS DESCRICAONIVEL, ");
                    campoRetorno.Append("GETTURNOESCOLAR(LS.IDTURNO) AS DESCRICAOTURNO, ");
                    // For TIPOCURSO 2 the degree is appended to the series description X:
                    // GRAUACADEMICO 1 gives 'X - BACHARELADO', 2 gives 'X - LICENCIATURA', and any
                    // other value, null included, 'X - TECNOLOGO'; TIPOCURSO 1 gives 'X -
                    // EXTENSÃO' and 3 gives 'X - SEQUENCIAL'.
                    campoRetorno.Append("CASE WHEN S.TIPOCURSO = 2 THEN ");
                    campoRetorno.Append("          S.DESCRICAO || ' - ' || CASE WHEN S.GRAUACADEMICO = 1 THEN 'BACHARELADO' WHEN S.GRAUACADEMICO = 2 THEN 'LICENCIATURA' ELSE 'TECNOLOGO' END ");
                    campoRetorno.Append("     WHEN S.TIPOCURSO IN (1,3) THEN S.DESCRICAO || ' - ' || CASE WHEN S.TIPOCURSO = 1 THEN 'EXTENSÃO' ELSE 'SEQUENCIAL' END ");
                    // The old series code is appended only when TIPOCURSO is null, e.g. '5º ANO'
                    // with SERIEANTIGA '4ª SÉRIE' gives '5º ANO - 4ª SÉRIE'; an unlisted TIPOCURSO
                    // such as 4 keeps the plain description.
                    campoRetorno.Append("     WHEN (S.TIPOCURSO IS NULL) AND (S.SERIEANTIGA IS NOT NULL) THEN S.DESCRICAO || ' - ' || S.SERIEANTIGA ");
                    campoRetorno.Append("     ELSE S.DESCRICAO ");
                    campoRetorno.Append("END AS DESCRICAOSERIEDETALHADA, ");
                    campoRetorno.Append("P.NOMEPESSOA AS NOMELOCAL, L.IDINTEGRACAO AS IDINTEGRACAOLOCAL, ");
                    // KEYFIELD joins the four key columns with semicolons, e.g. IDLOCAL 12,
                    // IDSERIE 5, IDMODALIDADE 1, IDTURNO 2 gives '12;5;1;2'; consumers must split
                    // on ';' in this order to recover the row key.
                    campoRetorno.Append("TO_CHAR(LS.IDLOCAL) ||';'|| TO_CHAR(LS.IDSERIE) ||';'|| TO_CHAR(LS.IDMODALIDADE) ||';'|| TO_CHAR(LS.IDTURNO) AS KEYFIELD ");

                    // All joins are inner, so a link is left out if its unit, series, modality,
                    // level or the unit's PESSOA row is missing; PESSOA supplies NOMELOCAL.
                    froms.Append("ESCLOCALSERIE LS ");
                    froms.Append("INNER JOIN ESCLOCAL L ON LS.IDLOCAL = L.IDLOCAL ");
                    froms.Append("INNER JOIN ESCSERIE S ON LS.IDSERIE = S.IDSERIE ");
                    froms.Append("INNER JOIN ESCMODALIDADE M ON LS.IDMODALIDADE = M.IDMODALIDADE ");
                    froms.Append("INNER JOIN ESCNIVEL N ON S.IDNIVEL = N.IDNIVEL ");
                    froms.Append("INNER JOIN PESSOA P ON L.IDPESSOA = P.IDPESSOA ");

                    // Null is passed where GetEscNivelByLocal passes its literal SQL condition, so
                    // filtering here comes from the nine parameter entries.
                    Utils.Classes.READ.Pesquisar(dt, froms.ToString(), campos, campoRetorno.ToString(), "N.IDNIVEL, LS.IDMODALIDADE, LS.IDSERIE, LS.IDTURNO", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Retorna os Níveis de uma unidade escolar
        /// </summary>
        public DsESCLOCALSERIE.ESCNIVELXLOCALDataTable GetEscNivelByLocal(string idLocal, string situacao)
        {
            try
            {
                using (DsESCLOCALSERIE.ESCNIVELXLOCALDataTable dt = new DsESCLOCALSERIE.ESCNIVELXLOCALDataTable())
                {
                    // No parameter entries are used; the level condition is written as literal SQL
                    // and passed in the argument the other queries leave null.
                    CamposPesq2 campos = new CamposPesq2(0);

                    StringBuilder filtro = new StringBuilder();

                    // Selects each ESCNIVEL level that has at least one series linked to the unit;
                    // with IN, a level appears once even when several of its series are linked.
                    filtro.AppendLine(" N.IDNIVEL IN (");
                    filtro.AppendLine("              SELECT DISTINCT(S.IDNIVEL)");
                    filtro.AppendLine("              FROM ESCLOCALSERIE LS ");
                    filtro.AppendLine("              INNER JOIN ESCSERIE S ON (LS.IDSERIE = S.IDSERIE)");
                    // Converting to Int64 before concatenating means only a number reaches the SQL
                    // text; a non-numeric value throws FormatException, and a null idLocal
                    // converts to 0, giving LS.IDLOCAL = 0.
                    filtro.AppendLine("              WHERE LS.IDLOCAL = " + Convert.ToInt64(idLocal));

                    // The status condition is added only for a non-empty value, e.g. idLocal '12'
                    // and situacao '1' give LS.IDLOCAL = 12 AND LS.SITUACAO = 1, while null or ''
                    // leaves status unrestricted.
                    if (!string.IsNullOrEmpty(situacao))
                    {
                        filtro.AppendLine("                 AND LS.SITUACAO = " + Convert.ToInt64(situacao));
                    }

                    filtro.AppendLine("             )");

                    Utils.Classes.READ.Pesquisar(dt, "ESCNIVEL N", campos, "N.IDNIVEL, N.DESCRICAO", "N.DESCRICAO", filtro.ToString(), ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Retorna os Níveis de uma unidade escolar em um formato de ListItem[]
        /// </summary>
        public ListItem[] GetListaEscNivelByLocal(string idLocal, string situacao)
        {
            return Utilitarios.MontaListaDropDown(GetEscNivelByLocal(idLocal, situacao), "IDNIVEL", "DESCRICAO");
        }

        /// <summary>
        /// Retorna as séries de uma Unidade Escolar
        /// </summary>
        public DsESCLOCALSERIE.ESCLOCALSERIEXLOCALDataTable GetEscLocalSerieByLocal(string idLocal, string idNivel, string situacao)
        {
            try
            {
                using (DsESCLOCALSERIE.ESCLOCALSERIEXLOCALDataTable dt = new DsESCLOCALSERIE.ESCLOCALSERIEXLOCALDataTable())
                {
                    // Three filters only; the level is tested on S.IDNIVEL, so ESCNIVEL need not
                    // be joined.
                    CamposPesq2 campos = new CamposPesq2(3);

                    campos.ListaCampos[0].NomeCampo = "LS.IDLOCAL";
                    campos.ListaCampos[0].NomeParametro = "idlocal";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.INT;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[0].ValorPesquisa = idLocal;

                    campos.ListaCampos[1].NomeCampo = "S.IDNIVEL";
                    campos.ListaCampos[1].NomeParametro = "idnivel";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.INT;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[1].ValorPesquisa = idNivel;

                    campos.ListaCampos[2].NomeCampo = "LS.SITUACAO";
                    campos.ListaCampos[2].NomeParametro = "situacao";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.INT;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[2].ValorPesquisa = situacao;

                    StringBuilder campoRetorno = new StringBuilder();
                    StringBuilder froms = new StringBuilder();

                    campoRetorno.AppendLine("LS.IDLOCAL, LS.IDSERIE, LS.IDMODALIDADE, LS.IDTURNO, LS.NOMECURSO, LS.CODCURSO, LS.ATVSAB, LS.ATVDOM, LS.ATVFER, LS.SITUACAO, ");
                    // When TIPOCURSO is set the text is course-oriented, e.g. NOMECURSO 'DIREITO',
                    // CODCURSO '10', TIPOCURSO 2, GRAUACADEMICO 1 gives 'DIREITO | CÓD.:10 | TIPO:
                    // GRADUAÇÃO | GRAU: BACHARELADO | TURNO: ' followed by the GETTURNOESCOLAR
                    // result.
                    campoRetorno.AppendLine("CASE WHEN S.TIPOCURSO IS NOT NULL THEN ");
                    campoRetorno.AppendLine("          LS.NOMECURSO || ");
                    campoRetorno.AppendLine("          CASE WHEN LS.CODCURSO IS NOT NULL THEN ' | CÓD.:' || LS.CODCURSO ELSE '' END || ");
                    // Any TIPOCURSO other than 1 or 2 is labelled SEQUENCIAL, while the code and
                    // grau parts become empty when their column is null or, for grau, outside 1 to
                    // 3.
                    campoRetorno.AppendLine("          ' | TIPO: ' || CASE WHEN S.TIPOCURSO = 1 THEN 'EXTENSÃO' WHEN S.TIPOCURSO = 2 THEN 'GRADUAÇÃO' ELSE 'SEQUENCIAL'  END || ");
                    campoRetorno.AppendLine("          CASE WHEN S.GRAUACADEMICO = 1 THEN ' | GRAU: BACHARELADO' WHEN GRAUACADEMICO = 2 THEN ' | GRAU: LICENCIATURA' WHEN GRAUACADEMICO = 3 THEN ' | GRAU: TECNOLOGO' ELSE '' END || ");
                    campoRetorno.AppendLine("          ' | TURNO: ' || GETTURNOESCOLAR(LS.IDTURNO) ");
                    // Without TIPOCURSO the text is series-oriented, e.g. '5º ANO', SERIEANTIGA
                    // '4ª SÉRIE', modality 'REGULAR' gives '5º ANO [4ª SÉRIE] | MOD.: REGULAR |
                    // TURNO: ' plus the turno name; the bracket part is dropped when SERIEANTIGA
                    // is null.
                    campoRetorno.AppendLine("     ELSE ");
                    campoRetorno.AppendLine("          S.DESCRICAO || ");
                    campoRetorno.AppendLine("          CASE WHEN S.SERIEANTIGA IS NULL THEN '' ELSE ' [' || S.SERIEANTIGA || ']' END || ");
                    campoRetorno.AppendLine("          ' | MOD.: ' || M.DESCRICAO || ");
                    campoRetorno.AppendLine("          ' | TURNO: ' || GETTURNOESCOLAR(LS.IDTURNO) ");
                    campoRetorno.AppendLine("END AS DESCRICAODETALHADA, ");
                    campoRetorno.AppendLine("TO_CHAR(LS.IDLOCAL) ||';'|| TO_CHAR(LS.IDSERIE) ||';'|| TO_CHAR(LS.IDMODALIDADE) ||';'|| TO_CHAR(LS.IDTURNO) AS KEYFIELD ");

                    froms.AppendLine("ESCLOCALSERIE LS ");
                    froms.AppendLine("INNER JOIN ESCSERIE S ON (LS.IDSERIE = S.IDSERIE) ");
                    froms.AppendLine("INNER JOIN ESCMODALIDADE M ON (LS.IDMODALIDADE = M.IDMODALIDADE) ");

                    Utils.Classes.READ.Pesquisar(dt, froms.ToString(), campos, campoRetorno.ToString(), "S.IDNIVEL, LS.IDMODALIDADE, LS.IDSERIE, LS.IDTURNO", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Retorna as séries de uma Unidade Escolar em um formato de ListItem[]
        /// </summary>
        public ListItem[] GetListaEscLocalSerieByLocal(string idLocal, string idNivel, string situacao)
        {
            // Each item's value is the 'IDLOCAL;IDSERIE;IDMODALIDADE;IDTURNO' string, not a single
            // id, so selection handlers must split it to get the keys.
            return Utilitarios.MontaListaDropDown(GetEscLocalSerieByLocal(idLocal, idNivel, situacao), "KEYFIELD", "DESCRICAODETALHADA");
        }

        public string Gravar(Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, AcoesPagina acao)
        {
            // The initial '0' only satisfies definite assignment; every failure rethrows, so a
            // returned value always comes from Utilitarios.Gravar.
            string id = "0";

            using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
            {
                OracleTransaction trans = null;

                try
                {
                    conn.Open();

                    int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.SeriesCursosInstEnsino;

                    // Audit parameters are set on this same open connection before
                    // BeginTransaction, so they are in place before any write; host name and URL
                    // come from the page's current request.
                    new AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", conn, funcionalidade);

                    trans = conn.BeginTransaction();

                    // An empty row of the typed ESCLOCALSERIE table carries the column layout; it
                    // goes with the page and action to Utilitarios.Gravar, which returns the id.
                    DataTable dt = new DsESCLOCALSERIE.ESCLOCALSERIEDataTable();
                    DataRow dr = dt.NewRow();

                    id = Utilitarios.Gravar(pagina, dr, acao, conn, trans);


                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // trans is still null when the failure came from opening the connection or
                    // setting audit parameters, and then there is nothing to roll back.
                    if (trans != null)
                    {
                        trans.Rollback();
                    }
                    // Rethrown as a plain Exception with the original message; the using block
                    // disposes the connection either way.
                    throw new Exception(ex.Message);
                }
            }

            return id;
        }

        /// <summary>
        /// Exclui os registros da tabela ESCLOCALSERIE
        /// </summary>
        public void Excluir(DsESCLOCALSERIE.ESCLOCALSERIERow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            // Takes host name and URL directly instead of a Page, and deletes the row passed in
            // rather than building a new one.
            try
            {
                using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    OracleTransaction trans = null;

                    try
                    {
                        conn.Open();

                        int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.SeriesCursosInstEnsino;

                        new AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", conn, funcionalidade);

                        trans = conn.BeginTransaction();

                        // Null is passed as the page, with dr and the EXCLUIR action; the id
                        // Utilitarios.Gravar returns is discarded.
                        Utilitarios.Gravar(null, dr, AcoesPagina.EXCLUIR, conn, trans);

                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (trans != null)
                        {
                            trans.Rollback();
                        }
                        throw new Exception(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // The outer catch wraps once more, so the caller still gets a plain Exception with
                // the original message.
                throw new Exception(ex.Message);
            }
        }
    }
}
