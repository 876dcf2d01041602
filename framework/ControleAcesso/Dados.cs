// ControleAcesso's data access: the Oracle provider's connection and commands with :name binds.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Text;

namespace ControleAcesso.Classes
{
    /// <summary>
    /// Every method takes SQL with :name placeholders and a flat list of name/value pairs.
    /// </summary>
    internal static class Dados
    {
        /// <summary>
        /// Returns a new, unopened connection on each call; the caller opens and disposes it.
        /// </summary>
        internal static OracleConnection Conexao()
        {
            return new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
        }

        // pares: ":NOME", valor, ":OUTRO", valor ...
        internal static DbCommand Comando(DbConnection cnx, DbTransaction tran, string sql, params object[] pares)
        {
            // The command is returned undisposed; the callers shown here dispose it with using.
            DbCommand cmd = cnx.CreateCommand();
            cmd.Transaction = tran;
            cmd.CommandText = sql;
            // Pairs are read two at a time, so the list must have an even length; an odd one
            // throws IndexOutOfRangeException at pares[i + 1]. A name that is not a string makes
            // the cast throw.
            for (int i = 0; i < pares.Length; i += 2)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = (string)pares[i];
                // Both null and "" bind as DBNull. Other values, such as decimal 5 or int 7, are
                // bound as given.
                p.Value = pares[i + 1] == null || pares[i + 1] as string == "" ? DBNull.Value : pares[i + 1];
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        /// <summary>
        /// Opens its own connection, so the query never joins a caller's transaction; the
        /// connection closes on exit, even after a failure. Returns the same table it was given, so
        /// calls can be chained.
        /// </summary>
        internal static T Preencher<T>(T dt, string sql, params object[] pares) where T : DataTable
        {
            using (OracleConnection cnx = Conexao())
            {
                cnx.Open();
                using (DbCommand cmd = Comando(cnx, null, sql, pares))
                using (DbDataReader dr = cmd.ExecuteReader())
                    dt.Load(dr);
            }
            return dt;
        }
    }

    // WHERE clause of the optional filters: a filter whose value is null or empty is left out.
    internal class Filtros
    {
        /// <summary>
        /// where accumulates " WHERE a AND b ..."; pares holds the name/value pairs in the order of
        /// the Add calls.
        /// </summary>
        private readonly StringBuilder where = new StringBuilder();
        private readonly List<object> pares = new List<object>();

        /// <summary>
        /// Add("U.LOGIN = :LOGIN", ":LOGIN", "") leaves both fields unchanged. A value of int 0 is
        /// kept.
        /// </summary>
        internal Filtros Add(string condicao, string parametro, object valor)
        {
            if (valor == null || valor as string == "")
                return this;
            where.Append(where.Length == 0 ? " WHERE " : " AND ").Append(condicao);
            pares.Add(parametro);
            pares.Add(valor);
            return this;
        }

        /// <summary>
        /// For conditions with no bind value: always appended, since there is no value that could
        /// drop them.
        /// </summary>
        internal Filtros Add(string condicao)
        {
            where.Append(where.Length == 0 ? " WHERE " : " AND ").Append(condicao);
            return this;
        }

        internal T Preencher<T>(T dt, string select, string orderBy) where T : DataTable
        {
            // With only a SIGLA filter this gives "SELECT ... FROM MODULO M WHERE M.SIGLA = :SIGLA
            // ORDER BY M.SIGLA". ORDER BY is always appended, so orderBy must not be empty.
            return Dados.Preencher(dt, select + where + " ORDER BY " + orderBy, pares.ToArray());
        }
    }
}
