/*
 * Reads, saves and deletes message groups and their recipients in Oracle tables through the shared
 * helpers READ.Pesquisar and Utilitarios.Gravar. Queries assemble column, table, filter and
 * ordering fragments in StringBuilders, and CamposPesq2 carries typed search fields to Pesquisar,
 * which fills a typed DataTable. Before each write, an AUDITORIA object receives the logged-in
 * company, user, module, host and URL on the same connection, so audit parameters are set before
 * the data changes. Gravar and GravarDestinatario use the caller's connection and transaction,
 * while Excluir opens and commits its own. Each method rethrows any failure as a new Exception
 * carrying only the original message.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OracleClient;
using System.Data;
using System.Configuration;
using Utils.Classes;
using static Utils.Classes.READ;
using ControleAcesso.Classes.Auditoria;

namespace Configuracoes.Classes.MensagemGrupo
{
    public class MENSAGEMGRUPO
    {
        /// <summary>
        /// Lists message groups, filtering by exact numeric match on IDGRUPO and SITUACAO and by a
        /// substring match on DESCRICAO, with results ordered by DESCRICAO.
        /// </summary>
        public DsMENSAGEMGRUPO.MENSAGEMGRPDataTable GetMensagemGrupo(string codigo, string descricao, string situacao)
        {
            try
            {
                using (DsMENSAGEMGRUPO.MENSAGEMGRPDataTable dataTable = new DsMENSAGEMGRUPO.MENSAGEMGRPDataTable())
                {
                    // Each of the three slots maps one argument to a column, a bind parameter
                    // name, a field type and a comparison kind; Pesquisar turns these into the
                    // filter.
                    CamposPesq2 campos = new CamposPesq2(3);
                    campos.ListaCampos[0].NomeCampo = "IDGRUPO";
                    campos.ListaCampos[0].NomeParametro = "idGrupo";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.NUMERO;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[0].ValorPesquisa = codigo;
                    campos.ListaCampos[1].NomeCampo = "DESCRICAO";
                    campos.ListaCampos[1].NomeParametro = "descricao";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.TEXTO;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.CONTEM;
                    campos.ListaCampos[1].ValorPesquisa = descricao;
                    campos.ListaCampos[2].NomeCampo = "SITUACAO";
                    campos.ListaCampos[2].NomeParametro = "situacao";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.NUMERO;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[2].ValorPesquisa = situacao;

                    // query holds only the column list and from holds only the table name;
                    // Pesquisar receives them as separate fragments, so neither carries the SELECT
                    // or FROM keywords.
                    StringBuilder query = new StringBuilder();
                    StringBuilder from = new StringBuilder();

                    query.AppendLine(" IDGRUPO, ");
                    query.AppendLine(" DESCRICAO, ");
                    query.AppendLine(" SITUACAO ");

                    from.AppendLine(" MENSAGEMGRP ");

                    // The where argument is null because all filtering here comes from campos.
                    Utils.Classes.READ.Pesquisar(dataTable, from.ToString(), campos, query.ToString(), " DESCRICAO ", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);

                    return dataTable;
                }
            }
            catch (Exception ex)
            {
                // Wrapping in a new Exception keeps only the message text, so callers lose the
                // original exception type and inner stack.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Saves one group row inside a transaction owned by the caller and returns whatever string
        /// Utilitarios.Gravar produces; acao selects the kind of write.
        /// </summary>
        public string Gravar(DsMENSAGEMGRUPO.MENSAGEMGRPRow dr, AcoesPagina acao, OracleConnection cnx, OracleTransaction tran, decimal idEmpresaLogada, decimal idUsuarioLogado, string siglaModulo, string userHostName, string url)
        {
            try
            {
                int nuRecurso = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.DadosGeraisCad_Read;
                AUDITORIA auditoria = new AUDITORIA();
                // The caller's transaction is passed here, so the audit setup runs on the same
                // connection and transaction as the save that follows.
                auditoria.SetarParametrosAuditoriaOracle(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, userHostName, url, "s", cnx, nuRecurso, tran);
                return Utilitarios.Gravar(null, dr, acao, cnx, tran);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes one group row in its own connection and transaction, passing EXCLUIR to
        /// Utilitarios.Gravar, and commits only if that call returns without throwing.
        /// </summary>
        public void Excluir(DsMENSAGEMGRUPO.MENSAGEMGRPRow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    // tran stays null until BeginTransaction succeeds, so a failure in Open or the
                    // audit setup skips the rollback below.
                    OracleTransaction tran = null;

                    try
                    {
                        cnx.Open();
                        int nuRecurso = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.DadosGeraisCad_Read;
                        AUDITORIA auditoria = new AUDITORIA();
                        // Unlike Gravar, this audit call happens before the transaction begins and
                        // gets no transaction argument.
                        auditoria.SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", cnx, nuRecurso);
                        tran = cnx.BeginTransaction();

                        Utilitarios.Gravar(null, dr, AcoesPagina.EXCLUIR, cnx, tran);

                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rolls back only a transaction that was actually started, then rethrows;
                        // the outer catch wraps the message again.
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

        /// <summary>
        /// Loads every recipient of one group, adding a composite key, a readable type label and
        /// the recipient's display name for each row.
        /// </summary>
        public DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable GetDestinatarioFindByIDGrupo(string codigo)
        {
            try
            {
                using (DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable dataTable = new DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable())
                {
                    CamposPesq2 campos = new CamposPesq2(3);
                    campos.ListaCampos[0].NomeCampo = "MGD.IDGRUPO";
                    campos.ListaCampos[0].NomeParametro = "idGrupo";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.NUMERO;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[0].ValorPesquisa = codigo;

                    StringBuilder query = new StringBuilder();
                    StringBuilder from = new StringBuilder();
                    StringBuilder orderBy = new StringBuilder();

                    query.AppendLine(" MGD.IDGRUPODEST, ");
                    query.AppendLine(" MGD.IDGRUPO, ");
                    query.AppendLine(" MGD.TIPO, ");
                    query.AppendLine(" MGD.IDUSUARIO, ");
                    query.AppendLine(" MGD.IDDEPARTAMENTO, ");
                    query.AppendLine(" MGD.IDLOCAL, ");
                    // CHAVE joins the id that matches TIPO with a type letter, e.g. TIPO 'D' with
                    // IDDEPARTAMENTO 12 yields "12;D"; any TIPO other than 'D' or 'E' is treated
                    // as a user.
                    query.AppendLine(" CASE WHEN (MGD.TIPO = 'D') THEN MGD.IDDEPARTAMENTO || ';D' ");
                    query.AppendLine("       WHEN MGD.TIPO = 'E' THEN MGD.IDLOCAL || ';E' ");
                    query.AppendLine("       ELSE MGD.IDUSUARIO || ';U' END AS CHAVE, ");
                    query.AppendLine("  CASE WHEN (MGD.TIPO = 'D') THEN 'DEPARTAMENTO' ");
                    query.AppendLine("       WHEN (MGD.TIPO = 'E') THEN 'ESCOLA' ");
                    query.AppendLine("         ELSE 'USUÁRIO' END AS TIPONOME, ");
                    // NOME comes from a correlated subquery on the department, the school's person
                    // record, or the user, depending on TIPO.
                    query.AppendLine("  CASE WHEN(TIPO = 'D') THEN (SELECT D.DESCRICAO FROM DEPARTAMENTO D WHERE D.IDDEPARTAMENTO = MGD.IDDEPARTAMENTO) ");
                    query.AppendLine("       WHEN(TIPO = 'E') THEN (SELECT P.NOMEPESSOA FROM ESCLOCAL EL INNER JOIN PESSOA P ON EL.IDPESSOA = P.IDPESSOA WHERE EL.IDLOCAL = MGD.IDLOCAL) ");
                    query.AppendLine("       ELSE (SELECT U.NOMECOMPLETO FROM USUARIO U WHERE U.IDUSUARIO = MGD.IDUSUARIO) END AS NOME ");

                    from.AppendLine(" MENSAGEMGRPDEST MGD");

                    // The ordering repeats the NOME expression instead of using the alias, so rows
                    // sort by display name across all recipient types.
                    orderBy.AppendLine(" CASE WHEN(TIPO = 'D') THEN (SELECT D.DESCRICAO FROM DEPARTAMENTO D WHERE D.IDDEPARTAMENTO = MGD.IDDEPARTAMENTO) ");
                    orderBy.AppendLine("       WHEN(TIPO = 'E') THEN (SELECT P.NOMEPESSOA FROM ESCLOCAL EL INNER JOIN PESSOA P ON EL.IDPESSOA = P.IDPESSOA WHERE EL.IDLOCAL = MGD.IDLOCAL) ");
                    orderBy.AppendLine("       ELSE (SELECT U.NOMECOMPLETO FROM USUARIO U WHERE U.IDUSUARIO = MGD.IDUSUARIO) END ");

                    Utils.Classes.READ.Pesquisar(dataTable, from.ToString(), campos, query.ToString(), orderBy.ToString(), null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);

                    return dataTable;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists active departments ('D'), schools ('E') or users ('U') as candidate recipient rows
        /// shaped like MENSAGEMGRPDEST, with zero in the ids that do not apply and zero IDGRUPO and
        /// IDGRUPODEST.
        /// </summary>
        public DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable GetDestinatario(string tipo, string nome)
        {
            try
            {
                using (DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable dataTable = new DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable())
                {
                    CamposPesq2 campos = new CamposPesq2(0);
                    StringBuilder query = new StringBuilder();
                    StringBuilder from = new StringBuilder();
                    StringBuilder where = new StringBuilder();
                    StringBuilder orderBy = new StringBuilder();
                    // The name filter is concatenated into the SQL text rather than bound, so
                    // single quotes are doubled first; e.g. O'Neil becomes O''Neil inside the LIKE
                    // literal.
                    string nomeFiltro = (nome ?? string.Empty).Replace("'", "''");

                    // Each branch fills the same nine output columns so the rows fit the same
                    // DataTable whichever source table is read.
                    if (tipo == "D")
                    {
                        query.AppendLine(" 0 AS IDGRUPODEST, ");
                        query.AppendLine(" 0 AS IDGRUPO, ");
                        query.AppendLine(" 'D' AS TIPO, ");
                        query.AppendLine(" 0 AS IDUSUARIO, ");
                        query.AppendLine(" D.IDDEPARTAMENTO, ");
                        query.AppendLine(" 0 AS IDLOCAL, ");
                        query.AppendLine(" D.IDDEPARTAMENTO || ';D' AS CHAVE, ");
                        query.AppendLine(" 'DEPARTAMENTO' AS TIPONOME, ");
                        query.AppendLine(" D.DESCRICAO AS NOME ");

                        from.AppendLine(" DEPARTAMENTO D ");

                        where.AppendLine(" D.SITUACAO = 1 ");
                        // A null nome is not equal to string.Empty, so it still adds LIKE '%%',
                        // which matches every non-null description.
                        if (nome != string.Empty)
                            where.AppendLine(" AND D.DESCRICAO LIKE '%" + nomeFiltro + "%' ");

                        orderBy.AppendLine(" D.DESCRICAO ");

                    }
                    else if (tipo == "E")
                    {
                        query.AppendLine(" 0 AS IDGRUPODEST, ");
                        query.AppendLine(" 0 AS IDGRUPO, ");
                        query.AppendLine(" 'E' AS TIPO, ");
                        query.AppendLine(" 0 AS IDUSUARIO, ");
                        query.AppendLine(" 0 AS IDDEPARTAMENTO, ");
                        query.AppendLine(" EL.IDLOCAL, ");
                        query.AppendLine(" EL.IDLOCAL || ';E' AS CHAVE, ");
                        query.AppendLine(" 'ESCOLA' AS TIPONOME, ");
                        query.AppendLine(" P.NOMEPESSOA as NOME ");

                        from.AppendLine(" ESCLOCAL EL ");
                        from.AppendLine(" INNER JOIN PESSOA P ON P.IDPESSOA = EL.IDPESSOA ");

                        where.AppendLine(" EL.SITUACAO = 1 ");
                        if (nome != string.Empty)
                            where.AppendLine(" AND P.NOMEPESSOA LIKE '%" + nomeFiltro + "%' ");

                        orderBy.AppendLine(" P.NOMEPESSOA ");

                    }
                    else if (tipo == "U")
                    {
                        query.AppendLine(" 0 AS IDGRUPODEST, ");
                        query.AppendLine(" 0 AS IDGRUPO, ");
                        query.AppendLine(" 'U' AS TIPO, ");
                        query.AppendLine(" U.IDUSUARIO, ");
                        query.AppendLine(" 0 AS IDDEPARTAMENTO, ");
                        query.AppendLine(" 0 AS IDLOCAL, ");
                        query.AppendLine(" U.IDUSUARIO || ';U' AS CHAVE, ");
                        query.AppendLine(" 'USUÁRIO' AS TIPONOME, ");
                        query.AppendLine(" U.NOMECOMPLETO AS NOME ");

                        from.AppendLine(" USUARIO U ");

                        where.AppendLine(" U.SITUACAO = 1");
                        if (nome != string.Empty)
                            where.AppendLine(" AND U.NOMECOMPLETO LIKE '%" + nomeFiltro + "%' ");

                        orderBy.AppendLine(" U.NOMECOMPLETO ");
                    }

                    // An unrecognized tipo matches no branch, so Pesquisar is called with empty
                    // column, table and where text.
                    Utils.Classes.READ.Pesquisar(dataTable, from.ToString(), campos, query.ToString(), orderBy.ToString(), where.ToString(), ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);

                    return dataTable;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Saves the recipient table inside the caller's transaction, first linking newly added
        /// rows to the given group.
        /// </summary>
        public void GravarDestinatario(string idGrupo, DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable dt, AcoesPagina acao, OracleConnection cnx, OracleTransaction tran, decimal idEmpresaLogada, decimal idUsuarioLogado, string siglaModulo, string userHostName, string url)
        {
            try
            {
                int nuRecurso = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.UsuariosCad_Read;
                AUDITORIA auditoria = new AUDITORIA();

                // Only rows in the Added state whose IDGRUPO is zero or less are changed, such as
                // candidates copied from GetDestinatario with IDGRUPO 0; existing and deleted rows
                // are left alone.
                foreach (DataRow dr in dt.Select("IDGRUPO <= 0", "", DataViewRowState.Added))
                {
                    // idGrupo is a string assigned to the IDGRUPO column, so the DataRow must
                    // convert it to that column's type, and a non-numeric value fails here.
                    dr["IDGRUPO"] = idGrupo;
                }

                auditoria.SetarParametrosAuditoriaOracle(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, userHostName, url, "s", cnx, nuRecurso, tran);

                // The whole table is handed over at once, so its added, modified and deleted rows
                // are presumably written together under the caller's transaction.
                Utilitarios.Gravar(dt, cnx, tran);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
