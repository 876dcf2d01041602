// The audit trail: passes who/where/what to the database session (@AUD_* variables read by Utilitarios.Gravar,
// which writes the AUDITORIA rows) and reads a record's history back.
using System.Collections.Generic;
using System.Data.Common;

namespace ControleAcesso.Classes.Auditoria
{
    /// <summary>
    /// Holds no state, so a new instance can serve each call. Writing and reading are independent:
    /// writers call a SetarParametrosAuditoria method, and history pages call GetAuditoria or
    /// GetAuditoriaComposta.
    /// </summary>
    public class AUDITORIA
    {
        /// <summary>
        /// The LEFT JOIN keeps an audit row whose IDUSUARIO is null or has no USUARIO row; such a
        /// row has a null NOMEUSUARIO.
        /// </summary>
        private const string Consulta =
            "SELECT A.IDAUDITORIA, A.DATAHORA, U.NOMECOMPLETO AS NOMEUSUARIO, A.OPERACAO, A.HOSTNAME, A.TABELA, A.DADOS " +
            "FROM AUDITORIA A LEFT JOIN USUARIO U ON U.IDUSUARIO = A.IDUSUARIO";
        /// <summary>
        /// Newest first; IDAUDITORIA breaks ties between rows written with the same DATAHORA.
        /// </summary>
        private const string Ordem = "A.DATAHORA DESC, A.IDAUDITORIA DESC";
        /// <summary>
        /// Keys are the school's address, phone and e-mail functionalities (13, 14, 15); values are
        /// the tables whose rows are audited under CF_ESCOLA (7). Filtrar uses the keys to redirect
        /// a search and the values to exclude those tables from the general tab.
        /// </summary>
        private static readonly Dictionary<int, string> TabelasEscola = new Dictionary<int, string>
        {
            { (int)DominioCA.DomFuncionalidadeModuloCF.CF_ENDERECO, "PESSOAENDERECO" },
            { (int)DominioCA.DomFuncionalidadeModuloCF.CF_TELEFONE, "PESSOATELEFONE" },
            { (int)DominioCA.DomFuncionalidadeModuloCF.CF_EMAIL_HOMEPAGE, "PESSOAENDERECOELETRONICO" }
        };

        /// <summary>
        /// Runs the SET with no transaction.
        /// </summary>
        public void SetarParametrosAuditoria(string idEmpresa, string idUsuario, string siglaModulo, string hostName, string url,
            string s, DbConnection cnx, int funcionalidade)
        {
            SetarParametrosAuditoriaOracle(idEmpresa, idUsuario, siglaModulo, hostName, url, s, cnx, funcionalidade, null);
        }

        public void SetarParametrosAuditoriaOracle(string idEmpresa, string idUsuario, string siglaModulo, string hostName, string url,
            string s, DbConnection cnx, int funcionalidade)
        {
            SetarParametrosAuditoriaOracle(idEmpresa, idUsuario, siglaModulo, hostName, url, s, cnx, funcionalidade, null);
        }

        public void SetarParametrosAuditoriaOracle(string idEmpresa, string idUsuario, string siglaModulo, string hostName, string url,
            string s, DbConnection cnx, int funcionalidade, DbTransaction tran)
        {
            using (DbCommand cmd = Dados.Comando(cnx, tran,
                "SET @AUD_IDEMPRESA = :IDEMPRESA, @AUD_IDUSUARIO = :IDUSUARIO, @AUD_SIGLAMODULO = :SIGLAMODULO, " +
                "@AUD_HOSTNAME = :HOSTNAME, @AUD_URL = :URL, @AUD_IDFUNCIONALIDADE = :IDFUNCIONALIDADE",
                ":IDEMPRESA", Numero(idEmpresa), ":IDUSUARIO", Numero(idUsuario), ":SIGLAMODULO", siglaModulo,
                ":HOSTNAME", hostName, ":URL", url, ":IDFUNCIONALIDADE", funcionalidade))
                cmd.ExecuteNonQuery();
        }

        // History of one record of one functionality: each key given must equal the audited row's key at that position
        // (a row with fewer keys matches on the keys it has).
        public DsAUDITORIA.AUDITORIADataTable GetAuditoria(string idAuditoria, string idEmpresa, string idUsuario,
            string siglaModulo, decimal funcionalidade, string tabela, string operacao, string hostName, string url,
            string id1, string id2, string id3, string id4, string id5, string id6)
        {
            // The six keys go, in order, to CHAVE1..CHAVE6; a null or blank key adds no condition.
            return Filtrar(idAuditoria, idEmpresa, idUsuario, siglaModulo, funcionalidade, tabela, operacao, hostName, url,
                new[] { id1, id2, id3, id4, id5, id6 });
        }

        // Same, for records keyed by several values given together as "k1,k2".
        public DsAUDITORIA.AUDITORIADataTable GetAuditoriaComposta(string idEmpresa, string idUsuario, string siglaModulo,
            decimal funcionalidade, string tabela, string operacao, string hostName, string url, string chaves)
        {
            // No IDAUDITORIA filter.
            return GetAuditoriaComposta(idEmpresa, idUsuario, siglaModulo, funcionalidade, tabela, operacao, hostName, url, chaves, null);
        }

        public DsAUDITORIA.AUDITORIADataTable GetAuditoriaComposta(string idEmpresa, string idUsuario, string siglaModulo,
            decimal funcionalidade, string tabela, string operacao, string hostName, string url, string chaves, string idAuditoria)
        {
            // A null chaves becomes "", which splits into one empty key and so adds no key
            // condition. "10, 20" gives CHAVE1 = '10' and CHAVE2 = '20' after trimming.
            return Filtrar(idAuditoria, idEmpresa, idUsuario, siglaModulo, funcionalidade, tabela, operacao, hostName, url,
                (chaves ?? "").Split(','));
        }

        /// <summary>
        /// Each argument left null, blank or unparseable (or 0 for funcionalidade) drops its
        /// condition and widens the search.
        /// </summary>
        private DsAUDITORIA.AUDITORIADataTable Filtrar(string idAuditoria, string idEmpresa, string idUsuario, string siglaModulo,
            decimal funcionalidade, string tabela, string operacao, string hostName, string url, string[] chaves)
        {
            // an institution's addresses, phones and e-mails are saved with it (ESCLOCAL sets CF_ESCOLA): their tabs read
            // the CF_ESCOLA rows of their table
            string tabelaEscola;
            // Applies only when the caller names no table: funcionalidade 14 (CF_TELEFONE) becomes
            // 7 with TABELA = 'PESSOATELEFONE'.
            if (tabela == null && TabelasEscola.TryGetValue((int)funcionalidade, out tabelaEscola))
            {
                funcionalidade = (int)DominioCA.DomFuncionalidadeModuloCF.CF_ESCOLA;
                tabela = tabelaEscola;
            }
            // An id that does not parse is dropped as a filter rather than failing, so idEmpresa
            // "x" searches every company.
            Filtros f = new Filtros()
                .Add("A.IDAUDITORIA = :IDAUDITORIA", ":IDAUDITORIA", Numero(idAuditoria))
                .Add("A.IDEMPRESA = :IDEMPRESA", ":IDEMPRESA", Numero(idEmpresa))
                .Add("A.IDUSUARIO = :IDUSUARIO", ":IDUSUARIO", Numero(idUsuario))
                .Add("A.SIGLAMODULO = :SIGLAMODULO", ":SIGLAMODULO", siglaModulo)
                .Add("A.IDFUNCIONALIDADE = :IDFUNCIONALIDADE", ":IDFUNCIONALIDADE", funcionalidade == 0 ? (object)null : funcionalidade)
                .Add("A.TABELA = :TABELA", ":TABELA", tabela)
                .Add("A.OPERACAO = :OPERACAO", ":OPERACAO", operacao)
                .Add("A.HOSTNAME = :HOSTNAME", ":HOSTNAME", hostName)
                .Add("A.URL = :URL", ":URL", url);
            // On the school's general tab (7 with no table), rows of the three child tables are
            // excluded with a NOT IN list. After a redirect tabela is set, so this step is
            // skipped.
            if (funcionalidade == (int)DominioCA.DomFuncionalidadeModuloCF.CF_ESCOLA && tabela == null)
                f.Add("A.TABELA NOT IN ('" + string.Join("', '", new List<string>(TabelasEscola.Values).ToArray()) + "')");
            // Keys past the sixth are ignored. An audit row whose CHAVEn is null passes that key's
            // test.
            for (int i = 0; i < chaves.Length && i < 6; i++)
                f.Add("(A.CHAVE" + (i + 1) + " IS NULL OR A.CHAVE" + (i + 1) + " = :CHAVE" + (i + 1) + ")",
                    ":CHAVE" + (i + 1), chaves[i] == null ? null : chaves[i].Trim());
            // Dados.Preencher opens a connection of its own, so the search runs outside any
            // caller's transaction.
            return f.Preencher(new DsAUDITORIA.AUDITORIADataTable(), Consulta, Ordem);
        }

        /// <summary>
        /// Returns the parsed decimal, boxed, or null for null, "" or text. Filtros and Comando
        /// both treat null as no value.
        /// </summary>
        private static object Numero(string valor)
        {
            decimal numero;
            return decimal.TryParse(valor, out numero) ? (object)numero : null;
        }
    }
}
