/*
 * Reads, saves and deletes school location records (ESCLOCAL rows joined to their person and
 * legal-entity rows) in an Oracle database. GetEscLocal builds eight filter fields, a fixed column
 * list and a join, then hands them to READ.Pesquisar, which fills a typed DataTable. A sort clause
 * from the caller is checked against a whitelist first. Gravar sets audit context on a connection
 * and transaction that the caller owns, then passes the write to Utilitarios.Gravar. Excluir opens
 * its own connection, sets audit context and deletes the row inside its own transaction.
 */
using ControleAcesso.Classes;
using ControleAcesso.Classes.Auditoria;
using System;
using System.Configuration;
using System.Data.OracleClient;
using System.Text;
using System.Web.UI;
using System.Web;
using Utils.Classes;
using System.Data.SqlClient;
using static Utils.Classes.READ;

namespace Configuracoes.Classes.EscLocal
{
    public class ESCLOCAL
    {
        /// <summary>
        /// Whitelist of sort columns, matching the select list in GetEscLocal, including the
        /// computed alias DESCRICAOESFERA. A column added to that select list is accepted as a sort
        /// key only once it is also added here.
        /// </summary>
        private static readonly string[] ColunasOrdenacao =
        {
            "L.IDLOCAL", "L.IDINTEGRACAO", "L.IDINEP", "L.ESFERA", "L.ORIGEM", "L.SITUACAO",
            "P.IDPESSOA", "P.NOMEPESSOA", "P.IDEMPRESA", "P.IDUSUARIOREGISTRO", "P.ORIGEMCADASTRO", "P.OBSERVACAO",
            "J.NOMEFANTASIA", "J.CNPJ", "J.NOMECONTATO", "J.DEPARTAMENTOCONTATO",
            "DESCRICAOESFERA", "L.ATTDADOSPRXLOGIN", "L.HABPRECADASTROALUNO", "L.ANOLETIVOVIGENTE"
        };

        /// <summary>
        /// Returns the order-by text unchanged when every comma-separated term is valid, and
        /// otherwise throws ArgumentException. Null, empty or whitespace-only input is returned as
        /// it is.
        /// </summary>
        private static string ValidarOrderBy(string orderBy)
        {
            if (string.IsNullOrWhiteSpace(orderBy))
                return orderBy;

            foreach (string termo in orderBy.Split(','))
            {
                // Removing empty entries tolerates extra spaces, tabs and line breaks. An empty
                // term, such as one left by a trailing comma, gives zero parts and fails.
                string[] partes = termo.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // A term passes when it has one or two tokens and the first token equals a
                // whitelisted column, case-insensitively, either in full or without the text up to
                // the dot. A second token, if present, must be ASC or DESC. For example,
                // "nomepessoa desc" matches P.NOMEPESSOA once its prefix is dropped. For
                // "DESCRICAOESFERA", IndexOf returns -1, so Substring(0) compares the whole name.
                // "P.NOMEPESSOA NULLS LAST" has four tokens and is rejected.
                bool valido = partes.Length >= 1 && partes.Length <= 2
                    && Array.Exists(ColunasOrdenacao, c => string.Equals(c, partes[0], StringComparison.OrdinalIgnoreCase)
                        || string.Equals(c.Substring(c.IndexOf('.') + 1), partes[0], StringComparison.OrdinalIgnoreCase))
                    && (partes.Length == 1
                        || string.Equals(partes[1], "ASC", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(partes[1], "DESC", StringComparison.OrdinalIgnoreCase));
                if (!valido)
                    throw new ArgumentException("Ordenação inválida.", nameof(orderBy));
            }
            // The caller's own string is returned rather than a rebuilt one, so the text that was
            // checked is exactly the text that is used.
            return orderBy;
        }
        /// <summary>
        /// Each argument becomes the search value of one filter field, and READ.Pesquisar decides
        /// how that value is applied. A null orderBy sorts by P.NOMEPESSOA.
        /// </summary>
        public DsESCLOCAL.ESCLOCALDataTable GetEscLocal(string idLocal, string idPessoa, string nomePessoa,
         string nomeFantasia, string cnpj, string idINEP, string idIntegracao, string situacao, string orderBy)
        {
            try
            {
                using (DsESCLOCAL.ESCLOCALDataTable dtPesq = new DsESCLOCAL.ESCLOCALDataTable())
                {
                    // The argument 8 matches the eight fields set below, at indexes 0 to 7.
                    CamposPesq2 campos = new CamposPesq2(8);
                    campos.ListaCampos[0].NomeCampo = "L.IDLOCAL";
                    campos.ListaCampos[0].NomeParametro = "idlocal";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.NUMERICO;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[0].ValorPesquisa = idLocal;

                    campos.ListaCampos[1].NomeCampo = "L.IDPESSOA";
                    campos.ListaCampos[1].NomeParametro = "idpessoa";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.NUMERICO;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[1].ValorPesquisa = idPessoa;

                    campos.ListaCampos[2].NomeCampo = "P.NOMEPESSOA";
                    campos.ListaCampos[2].NomeParametro = "nomepessoa";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.TEXTO;
                    // Name-like text fields use CONTEM for partial matches, while identifier
                    // fields such as L.IDLOCAL and L.IDINTEGRACAO use IGUAL.
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.CONTEM;
                    campos.ListaCampos[2].ValorPesquisa = nomePessoa;

                    campos.ListaCampos[3].NomeCampo = "J.NOMEFANTASIA";
                    campos.ListaCampos[3].NomeParametro = "nomefantasia";
                    campos.ListaCampos[3].TipoCampo = DomTipoCampo.TEXTO;
                    campos.ListaCampos[3].TipoPesquisa = DomTipoPesq.CONTEM;
                    campos.ListaCampos[3].ValorPesquisa = nomeFantasia;

                    campos.ListaCampos[4].NomeCampo = "J.CNPJ";
                    campos.ListaCampos[4].NomeParametro = "cnpj";
                    campos.ListaCampos[4].TipoCampo = DomTipoCampo.TEXTO;
                    campos.ListaCampos[4].TipoPesquisa = DomTipoPesq.CONTEM;
                    campos.ListaCampos[4].ValorPesquisa = cnpj;

                    campos.ListaCampos[5].NomeCampo = "L.IDINTEGRACAO";
                    campos.ListaCampos[5].NomeParametro = "idintegracao";
                    campos.ListaCampos[5].TipoCampo = DomTipoCampo.TEXTO;
                    campos.ListaCampos[5].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[5].ValorPesquisa = idIntegracao;

                    campos.ListaCampos[6].NomeCampo = "L.SITUACAO";
                    campos.ListaCampos[6].NomeParametro = "situacao";
                    campos.ListaCampos[6].TipoCampo = DomTipoCampo.NUMERICO;
                    campos.ListaCampos[6].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[6].ValorPesquisa = situacao;

                    campos.ListaCampos[7].NomeCampo = "L.IDINEP";
                    campos.ListaCampos[7].NomeParametro = "idinep";
                    campos.ListaCampos[7].TipoCampo = DomTipoCampo.TEXTO;
                    campos.ListaCampos[7].TipoPesquisa = DomTipoPesq.CONTEM;
                    campos.ListaCampos[7].ValorPesquisa = idINEP;

                    StringBuilder result = new StringBuilder();
                    StringBuilder tabelas = new StringBuilder();
                    result.Append("L.IDLOCAL, L.IDINTEGRACAO, L.IDINEP, L.ESFERA, L.ORIGEM, L.SITUACAO, ");
                    result.Append("P.IDPESSOA, P.NOMEPESSOA, P.IDEMPRESA, P.IDUSUARIOREGISTRO, P.ORIGEMCADASTRO, P.OBSERVACAO, ");
                    result.Append("J.NOMEFANTASIA, J.CNPJ, J.NOMECONTATO, J.DEPARTAMENTOCONTATO, ");
                    // The CASE maps ESFERA values 1, 2 and 3 to labels. Any other value, including
                    // null, becomes PARTICULAR.
                    result.Append("CASE WHEN L.ESFERA = 1 THEN 'MUNICIPAL' WHEN L.ESFERA = 2 THEN 'ESTADUAL' WHEN L.ESFERA = 3 THEN 'FEDERAL ' ELSE 'PARTICULAR' END AS DESCRICAOESFERA, L.ATTDADOSPRXLOGIN, L.HABPRECADASTROALUNO, L.ANOLETIVOVIGENTE ");
                    // With inner joins, only persons that have both a PESSOAJURIDICA row and an
                    // ESCLOCAL row are returned.
                    tabelas.Append(" PESSOA P ");
                    tabelas.Append(" INNER JOIN PESSOAJURIDICA J ON P.IDPESSOA = J.IDPESSOA ");
                    tabelas.Append(" INNER JOIN ESCLOCAL L ON P.IDPESSOA = L.IDPESSOA ");

                    // The aliases P, J and L used in the filters, select list and sort all depend
                    // on this join text.
                    READ.Pesquisar(dtPesq, tabelas.ToString(), campos, result.ToString(), (orderBy == null ? "P.NOMEPESSOA" : ValidarOrderBy(orderBy)), null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dtPesq;
                }
            }
            catch (Exception ex)
            {
                // Only the message is carried over. The original exception type, stack trace and
                // inner exception are not kept.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The caller owns cnx and tran, and this method neither opens, commits nor rolls them
        /// back. The audit parameters are set with the same transaction as the write. The return
        /// value is whatever Utilitarios.Gravar returns.
        /// </summary>
        public string Gravar(DsESCLOCAL.ESCLOCALRow dr, AcoesPagina acao, OracleConnection cnx,
            OracleTransaction tran, decimal idEmpresaLogada, decimal idUsuarioLogado, string siglaModulo, string userHostName, string url)
        {
            try
            {
                // The CF_ESCOLA code tags audit entries from both Gravar and Excluir with the same
                // functionality.
                int funcionalidade = (int)DominioCA.DomFuncionalidadeModuloCF.CF_ESCOLA;
                new AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo,
                    userHostName, url, "s", cnx, funcionalidade, tran);

                return Utilitarios.Gravar(null, dr, acao, cnx, tran);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void Excluir(DsESCLOCAL.ESCLOCALRow dr, string idEmpresaLogada, string idUsuarioLogado,
            string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    OracleTransaction tran = null;
                    try
                    {
                        cnx.Open();
                        int funcionalidade = (int)DominioCA.DomFuncionalidadeModuloCF.CF_ESCOLA;

                        // Audit context is set on the open connection before the transaction
                        // starts, so no transaction is passed here, unlike in Gravar.
                        new AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo,
                            hostname, urlPagina, "s", cnx, funcionalidade);

                        tran = cnx.BeginTransaction();
                        Utilitarios.Gravar(null, dr, AcoesPagina.EXCLUIR, cnx, tran);

                        // The commit is reached only when the delete call returns without
                        // throwing.
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        // tran is still null when opening the connection or setting audit context
                        // fails, because that happens before BeginTransaction. In that case there
                        // is nothing to roll back.
                        if (tran != null)
                            tran.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // The outer catch wraps once more, so the message reaches the caller unchanged but
                // inside a second plain Exception.
                throw new Exception(ex.Message);
            }
        }        
    }
}
