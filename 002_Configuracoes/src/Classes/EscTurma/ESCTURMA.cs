/*
 * Reads, lists, saves and deletes class records (ESCTURMA) and their timetable rows (ESCTURMAHOR)
 * in an Oracle database. Each query describes its filters as CamposPesq2 entries and passes them,
 * with FROM and column text, to READ.Pesquisar, which fills a typed DsESCTURMA table. The
 * drop-down list is built from the class query. Every write first calls
 * AUDITORIA.SetarParametrosAuditoriaOracle on the connection and then Utilitarios.Gravar with the
 * row and an action. Both Gravar overloads run on a connection and transaction owned by the
 * caller, while Excluir opens its own connection, begins a transaction, and commits or rolls back
 * itself.
 */
using Configuracoes.Classes.EscSerie;
using Configuracoes.Classes.EscTurno;
using ControleAcesso.Classes.PlataformaWeb;
using DevExpress.Web;
using System;
using System.Configuration;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;

namespace Configuracoes.Classes.EscTurma
{
    /// <summary>
    /// The class holds no fields, so each call builds its own filter list and audit object, and
    /// Excluir builds its own connection.
    /// </summary>
    public class ESCTURMA
    {
        #region consultas
        /// <summary>
        /// Returns the classes that match the given ids and code, all passed as strings. Callers
        /// pass null for the filters they do not need, as
        /// GetListaEscTurmaByLocalSerieModalidadeTurno does.
        /// </summary>
        public DsESCTURMA.ESCTURMA_CONSULTADataTable GetEscTurma(string idTurma, string idLocal, string idIntegracaoLocal, string idNivel, string idSerie, string idModalidade, string idTurno, string codTurma)
        {
            try
            {
                using (DsESCTURMA.ESCTURMA_CONSULTADataTable dt = new DsESCTURMA.ESCTURMA_CONSULTADataTable())
                {
                    //--***** NOVA ESTRUTURA DO WHERE DE PARAMETROS
                    Utils.Classes.READ.CamposPesq2 campos = new Utils.Classes.READ.CamposPesq2(8);
                    // There are eight slots, one per filter. Index 2 filters the level through the
                    // series join and index 7 filters the local's integration id, so both depend
                    // on the joins below. Every id is compared as Int with IgualA, while the class
                    // code at index 6 is a String with TipoPesquisa Nenhum.
                    campos.ListaCampos[0].NomeCampo = "T.IDTURMA"; campos.ListaCampos[0].NomeParametro = "idturma"; campos.ListaCampos[0].ValorPesquisa = idTurma; campos.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.Int; campos.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IgualA;
                    campos.ListaCampos[1].NomeCampo = "T.IDLOCAL"; campos.ListaCampos[1].NomeParametro = "idlocal"; campos.ListaCampos[1].ValorPesquisa = idLocal; campos.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.Int; campos.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IgualA;
                    campos.ListaCampos[2].NomeCampo = "N.IDNIVEL"; campos.ListaCampos[2].NomeParametro = "idnivel"; campos.ListaCampos[2].ValorPesquisa = idNivel; campos.ListaCampos[2].TipoCampo = Utils.Classes.READ.DomTipoCampo.Int; campos.ListaCampos[2].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IgualA;
                    campos.ListaCampos[3].NomeCampo = "T.IDSERIE"; campos.ListaCampos[3].NomeParametro = "idserie"; campos.ListaCampos[3].ValorPesquisa = idSerie; campos.ListaCampos[3].TipoCampo = Utils.Classes.READ.DomTipoCampo.Int; campos.ListaCampos[3].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IgualA;
                    campos.ListaCampos[4].NomeCampo = "T.IDMODALIDADE"; campos.ListaCampos[4].NomeParametro = "idmodalidade"; campos.ListaCampos[4].ValorPesquisa = idModalidade; campos.ListaCampos[4].TipoCampo = Utils.Classes.READ.DomTipoCampo.Int; campos.ListaCampos[4].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IgualA;
                    campos.ListaCampos[5].NomeCampo = "T.IDTURNO"; campos.ListaCampos[5].NomeParametro = "idturno"; campos.ListaCampos[5].ValorPesquisa = idTurno; campos.ListaCampos[5].TipoCampo = Utils.Classes.READ.DomTipoCampo.Int; campos.ListaCampos[5].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IgualA;
                    campos.ListaCampos[6].NomeCampo = "T.CODTURMA"; campos.ListaCampos[6].NomeParametro = "codturma"; campos.ListaCampos[6].ValorPesquisa = codTurma; campos.ListaCampos[6].TipoCampo = Utils.Classes.READ.DomTipoCampo.String; campos.ListaCampos[6].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Nenhum;
                    campos.ListaCampos[7].NomeCampo = "L.IDINTEGRACAO"; campos.ListaCampos[7].NomeParametro = "idintegracao"; campos.ListaCampos[7].ValorPesquisa = idIntegracaoLocal;
                    campos.ListaCampos[7].TipoCampo = Utils.Classes.READ.DomTipoCampo.Int;
                    campos.ListaCampos[7].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IgualA;


                    //--***** NOVA ESTRUTURA FROM DA CONSULTA
                    StringBuilder froms = new StringBuilder();
                    // These are inner joins, so a class is returned only when its local, series,
                    // modality and shift combination exists in ESCLOCALSERIE and the matching
                    // local, series, modality, level and the local's PESSOA rows all exist. A
                    // class that lacks any of these rows is left out of the result.
                    froms.AppendLine(@"ESCTURMA T ");
                    froms.AppendLine(@"INNER JOIN ESCLOCALSERIE LS ON (T.IDLOCAL = LS.IDLOCAL) AND (T.IDSERIE = LS.IDSERIE) AND (T.IDMODALIDADE = LS.IDMODALIDADE) AND (T.IDTURNO = LS.IDTURNO)  ");
                    froms.AppendLine(@"INNER JOIN ESCLOCAL L ON (LS.IDLOCAL = L.IDLOCAL) ");
                    froms.AppendLine(@"INNER JOIN ESCSERIE S ON (LS.IDSERIE = S.IDSERIE) ");
                    froms.AppendLine(@"INNER JOIN ESCMODALIDADE M ON (LS.IDMODALIDADE = M.IDMODALIDADE) ");
                    froms.AppendLine(@"INNER JOIN ESCNIVEL N ON (S.IDNIVEL = N.IDNIVEL) ");
                    froms.AppendLine(@"INNER JOIN PESSOA P ON (L.IDPESSOA = P.IDPESSOA) ");

                    //--***** SELECT DA CONSULTA
                    StringBuilder sel = new StringBuilder();
                    sel.AppendLine(@"T.IDTURMA, T.IDLOCAL, T.IDSERIE, T.IDMODALIDADE, T.IDTURNO, T.CODTURMA, T.OBSERVACAO, ");
                    sel.AppendLine(@"S.IDNIVEL, N.DESCRICAO AS DESCRICAONIVEL, ");
                    // DESCRICAODETALHADA takes one of two shapes. When the series has a TIPOCURSO,
                    // it is built from the course name: with TIPOCURSO 2, GRAUACADEMICO 1 and no
                    // CODCURSO it becomes NOMECURSO followed by ' | TIPO: GRADUAÇÃO | GRAU:
                    // BACHARELADO | TURNO: ' and the shift text. Any TIPOCURSO other than 1 or 2
                    // reads SEQUENCIAL. Otherwise it is built from the series description, the old
                    // series in brackets, the modality and the shift.
                    sel.AppendLine(@"CASE WHEN S.TIPOCURSO IS NOT NULL THEN ");
                    sel.AppendLine(@"          LS.NOMECURSO || ");
                    sel.AppendLine(@"          CASE WHEN LS.CODCURSO IS NOT NULL THEN ' | CÓD.: ' || LS.CODCURSO ELSE '' END || ");
                    sel.AppendLine(@"          ' | TIPO: ' || CASE WHEN S.TIPOCURSO = 1 THEN 'EXTENSÃO' WHEN S.TIPOCURSO = 2 THEN 'GRADUAÇÃO' ELSE 'SEQUENCIAL'  END || ");
                    sel.AppendLine(@"          CASE WHEN S.GRAUACADEMICO = 1 THEN ' | GRAU: BACHARELADO' WHEN GRAUACADEMICO = 2 THEN ' | GRAU: LICENCIATURA' WHEN GRAUACADEMICO = 3 THEN ' | GRAU: TECNOLOGO' ELSE '' END || ");
                    // The shift text comes from the database function GETTURNOESCOLAR applied to
                    // LS.IDTURNO, because ESCTURNO is not joined.
                    sel.AppendLine(@"          ' | TURNO: ' || GETTURNOESCOLAR(LS.IDTURNO) ");
                    sel.AppendLine(@"    ELSE ");
                    sel.AppendLine(@"          S.DESCRICAO || ");
                    sel.AppendLine(@"          CASE WHEN S.SERIEANTIGA IS NULL THEN '' ELSE ' [' || S.SERIEANTIGA || ']' END || ");
                    sel.AppendLine(@"          ' | MOD.: ' || M.DESCRICAO || ");
                    sel.AppendLine(@"          ' | TURNO: ' || GETTURNOESCOLAR(LS.IDTURNO) ");
                    sel.AppendLine(@"END AS DESCRICAODETALHADA, ");
                    // NOMELOCAL is the name of the PESSOA row linked to the local, not a column of
                    // ESCLOCAL.
                    sel.AppendLine(@"P.NOMEPESSOA AS NOMELOCAL, L.IDINTEGRACAO AS IDINTEGRACAOLOCAL ");

                    //***** MONTANDO OS PARAMETROS ANTERIORES
                    Utils.Classes.READ.Pesquisar(dt, froms.ToString(), campos, sel.ToString(), "N.IDNIVEL, T.IDMODALIDADE, T.IDSERIE, T.IDTURNO, T.CODTURMA", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown as a plain Exception that carries only the message, so
                // callers do not see the original exception type or stack trace.
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region listas dedrop-down
        public ListItem[] GetListaEscTurmaByLocalSerieModalidadeTurno(string idLocal, string idSerie, string idModalidade, string idTurno)
        {
            // Reuses GetEscTurma with only the local, series, modality and shift set, so the list
            // goes through the same joins and filters. IDTURMA and CODTURMA are the column names
            // handed to MontaListaDropDown.
            return Utils.Classes.Utilitarios.MontaListaDropDown(GetEscTurma(null, idLocal, null, null, idSerie, idModalidade, idTurno, null), "IDTURMA", "CODTURMA");
        }
        #endregion

        #region gravacao e delecao
        /// <summary>
        /// Writes one class row with the given action on the caller's connection and transaction.
        /// It neither opens, commits nor rolls back, so the caller must do that, and several
        /// writes, such as a class and its timetable row, can share one transaction.
        /// </summary>
        public string Gravar(DsESCTURMA.ESCTURMARow dr,
                              AcoesPagina acao,
                              System.Data.OracleClient.OracleConnection cnx,
                              System.Data.OracleClient.OracleTransaction tran,
                              decimal idEmpresaLogada, decimal idUsuarioLogado, string siglaModulo, string userHostName, string url)
        {

            try
            {
                // Before the write, the audit parameters are set on the same connection and
                // transaction and tagged with the Turma functionality.
                int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.Turma;
                ControleAcesso.Classes.Auditoria.AUDITORIA auditoria = new ControleAcesso.Classes.Auditoria.AUDITORIA();
                auditoria.SetarParametrosAuditoriaOracle(idEmpresaLogada.ToString(),
                    idUsuarioLogado.ToString(), siglaModulo,
                    userHostName, url, "s", cnx, funcionalidade, tran);

                return Utils.Classes.Utilitarios.Gravar(null,
                    dr, acao, cnx, tran);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes a class row inside its own connection and transaction, so it cannot be combined
        /// with other writes. Here the ids arrive as strings, while Gravar takes decimals and
        /// converts them.
        /// </summary>
        public void Excluir(DsESCTURMA.ESCTURMARow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (System.Data.OracleClient.OracleConnection cnx = new System.Data.OracleClient.OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    // The transaction is declared before the try so that the catch can tell
                    // whether it was begun.
                    System.Data.OracleClient.OracleTransaction tran = null;
                    try
                    {
                        cnx.Open();
                        int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.Turma;
                        ControleAcesso.Classes.Auditoria.AUDITORIA auditoria = new ControleAcesso.Classes.Auditoria.AUDITORIA();
                        // The audit parameters are set after the connection opens and before
                        // BeginTransaction, so no transaction is passed here. If this call fails,
                        // tran is still null and no rollback is attempted.
                        auditoria.SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", cnx, funcionalidade);
                        tran = cnx.BeginTransaction();

                        // The action is fixed to Apagar, and the string that Gravar returns is
                        // discarded.
                        Utils.Classes.Utilitarios.Gravar(null, dr,
                            AcoesPagina.Apagar, cnx, tran);

                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rolls back only when BeginTransaction has run. The using block then
                        // disposes of the connection, and the outer catch wraps the message a
                        // second time.
                        if (tran != null)
                            tran.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion


        #region TABELA ESCTURMAHOR
        /// <summary>
        /// Returns the ESCTURMAHOR rows for one class. Each row has IDTURMA plus 21 columns, made
        /// from seven prefixes (DOM, SEG, TER, QUA, QUI, SEX, SAB), each with the suffixes MAT, VES
        /// and NOT.
        /// </summary>
        public DsESCTURMA.ESCTURMAHORDataTable GetEscTurmaHor(string idTurma)
        {
            try
            {
                using (DsESCTURMA.ESCTURMAHORDataTable dt = new DsESCTURMA.ESCTURMAHORDataTable())
                {
                    //--***** NOVA ESTRUTURA DO WHERE DE PARAMETROS
                    Utils.Classes.READ.CamposPesq2 campos = new Utils.Classes.READ.CamposPesq2(1);
                    // The column name is unqualified because this query reads ESCTURMAHOR alone,
                    // with no alias.
                    campos.ListaCampos[0].NomeCampo = "IDTURMA";
                    campos.ListaCampos[0].NomeParametro = "idturma";
                    campos.ListaCampos[0].ValorPesquisa = idTurma;
                    campos.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.Int;
                    campos.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IgualA;

                    //--***** NOVA ESTRUTURA FROM DA CONSULTA
                    StringBuilder froms = new StringBuilder();
                    froms.AppendLine(@" ");

                    //--***** SELECT DA CONSULTA
                    StringBuilder sel = new StringBuilder();
                    sel.AppendLine(@" ");

                    //***** MONTANDO OS PARAMETROS ANTERIORES
                    Utils.Classes.READ.Pesquisar(dt,
                    "ESCTURMAHOR", campos, "IDTURMA, DOM_MAT, DOM_VES, DOM_NOT, SEG_MAT, SEG_VES, SEG_NOT, TER_MAT, TER_VES, TER_NOT, QUA_MAT, QUA_VES, QUA_NOT, QUI_MAT, QUI_VES, QUI_NOT, SEX_MAT, SEX_VES, SEX_NOT, SAB_MAT, SAB_VES, SAB_NOT", null, null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Writes a timetable row under the TurmaHor functionality, using the caller's connection
        /// and transaction like the ESCTURMA overload. It has no try/catch, so exceptions reach the
        /// caller with their original type.
        /// </summary>
        public string Gravar(DsESCTURMA.ESCTURMAHORRow dr,
                              AcoesPagina acao,
                              System.Data.OracleClient.OracleConnection cnx,
                              System.Data.OracleClient.OracleTransaction tran,
                              decimal idEmpresaLogada, decimal idUsuarioLogado, string siglaModulo, string userHostName, string url)
        {
            int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.TurmaHor;
            ControleAcesso.Classes.Auditoria.AUDITORIA auditoria = new ControleAcesso.Classes.Auditoria.AUDITORIA();
            auditoria.SetarParametrosAuditoriaOracle(idEmpresaLogada.ToString(),
                idUsuarioLogado.ToString(), siglaModulo,
                userHostName, url, "s", cnx, funcionalidade, tran);

            return Utils.Classes.Utilitarios.Gravar(null,
                dr, acao, cnx, tran);
        }
        #endregion
    }
}
