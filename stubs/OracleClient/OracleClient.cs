// Stand-in for System.Data.OracleClient: the Oracle provider's types over MySqlConnector, talking to MariaDB in Oracle mode.
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using MySqlConnector;

namespace System.Data.OracleClient
{
    public class OracleConnection : DbConnection
    {
        internal readonly MySqlConnection Inner = new MySqlConnection();

        public OracleConnection() { }
        public OracleConnection(string connectionString) { ConnectionString = connectionString; }

        // Keeps the keys MySqlConnector knows (drops Provider, Unicode, ...); one session = one transaction, as in Oracle.
        public override string ConnectionString
        {
            get { return Inner.ConnectionString; }
            // Keys that MySqlConnector does not accept are silently dropped in this stub.
            // System.Data.OracleClient instead throws ArgumentException for a keyword it does not
            // support.
            set
            {
                var src = new DbConnectionStringBuilder { ConnectionString = value };
                var b = new MySqlConnectionStringBuilder { AllowUserVariables = true, IgnoreCommandTransaction = true };
                foreach (string key in src.Keys)
                    try { b[key] = src[key]; } catch (ArgumentException) { }
                Inner.ConnectionString = b.ConnectionString;
            }
        }
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }

        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public override void Open() { Inner.Open(); }
        public override void Close() { Inner.Close(); }
        public new OracleTransaction BeginTransaction() { return new OracleTransaction(this, Inner.BeginTransaction()); }
        public new OracleCommand CreateCommand() { return new OracleCommand(null, this); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new OracleTransaction(this, Inner.BeginTransaction(isolationLevel));
        }
        protected override DbCommand CreateDbCommand() { return CreateCommand(); }
        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public class OracleTransaction : DbTransaction
    {
        internal readonly MySqlTransaction Inner;
        private readonly OracleConnection connection;

        internal OracleTransaction(OracleConnection connection, MySqlTransaction inner) { this.connection = connection; Inner = inner; }
        protected OracleTransaction(OracleTransaction other) : this(other.connection, other.Inner) { }

        public new OracleConnection Connection { get { return connection; } }
        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        public override void Commit() { Inner.Commit(); }
        public override void Rollback() { Inner.Rollback(); }
        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    // Parameters are MySqlParameters seen as DbParameter (CreateParameter, Parameters.Add); ":name", "name" and "@name" all bind :name.
    public class OracleCommand : DbCommand
    {
        private readonly MySqlCommand inner = new MySqlCommand();
        private OracleConnection connection;
        private OracleTransaction transaction;

        public OracleCommand() { }
        public OracleCommand(string commandText, OracleConnection connection) { CommandText = commandText; this.connection = connection; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return inner.CommandType; } set { inner.CommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get { return connection; } set { connection = (OracleConnection)value; } }
        protected override DbTransaction DbTransaction { get { return transaction; } set { transaction = (OracleTransaction)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }

        public override void Cancel() { inner.Cancel(); }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }

        public override int ExecuteNonQuery() { return Ready().ExecuteNonQuery(); }
        public override object ExecuteScalar() { return Ready().ExecuteScalar(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return Ready().ExecuteReader(behavior); }

        private MySqlCommand Ready()
        {
            inner.Connection = connection == null ? null : connection.Inner;
            inner.Transaction = transaction == null ? null : transaction.Inner;
            // In this stub, plain-text commands are rewritten by OracleSql on every execution, and
            // parameter names starting with ':' are renamed to start with '@'.
            // System.Data.OracleClient sends the command text to the server unchanged.
            inner.CommandText = CommandType == CommandType.Text ? OracleSql.Translate(CommandText) : CommandText;
            foreach (MySqlParameter p in inner.Parameters)
                if (p.ParameterName.StartsWith(":")) p.ParameterName = "@" + p.ParameterName.Substring(1);
            return inner;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter() { }
        public OracleDataAdapter(OracleCommand selectCommand) { SelectCommand = selectCommand; }
        public OracleDataAdapter(string selectCommandText, OracleConnection connection) : this(new OracleCommand(selectCommandText, connection)) { }
    }

    // Provider factory, registered in web.config as "OracleClient.Stub" for SqlDataSource (ProviderName="OracleClient.Stub").
    public sealed class OracleClientFactory : DbProviderFactory
    {
        public static readonly OracleClientFactory Instance = new OracleClientFactory();
        public override DbConnection CreateConnection() { return new OracleConnection(); }
        public override DbCommand CreateCommand() { return new OracleCommand(); }
        /// <summary>
        /// This stub returns a MySqlParameter, not the OracleParameter that
        /// System.Data.OracleClient's factory gives. So Oracle-only members such as OracleType are
        /// not available on what it creates.
        /// </summary>
        public override DbParameter CreateParameter() { return new MySqlParameter(); }
        public override DbDataAdapter CreateDataAdapter() { return new OracleDataAdapter(); }
    }

    // Rewrites what MariaDB's Oracle mode refuses: bind variables :name -> @name, one-argument TO_CHAR(x) -> CAST(x AS CHAR).
    internal static class OracleSql
    {
        public static string Translate(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            var sb = new StringBuilder(sql.Length + 16);
            var castEnds = new HashSet<int>();
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'' || c == '"')
                {
                    int end = QuoteEnd(sql, i);
                    sb.Append(sql, i, end - i);
                    i = end - 1;
                }
                else if (c == ':' && i + 1 < sql.Length && (char.IsLetter(sql[i + 1]) || sql[i + 1] == '_')
                         && (i == 0 || !IsWord(sql[i - 1]) && sql[i - 1] != ':'))
                    sb.Append('@');
                else if (castEnds.Remove(i))
                    sb.Append(" AS CHAR)");
                else if ((c == 'T' || c == 't') && (i == 0 || !IsWord(sql[i - 1]) && sql[i - 1] != '.')
                         && string.Compare(sql, i, "TO_CHAR", 0, 7, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    int open = i + 7;
                    while (open < sql.Length && char.IsWhiteSpace(sql[open])) open++;
                    bool comma = false;
                    int close = open < sql.Length && sql[open] == '(' ? MatchParen(sql, open, out comma) : -1;
                    if (close < 0 || comma) { sb.Append(sql, i, 7); i += 6; continue; }
                    sb.Append("CAST(");
                    castEnds.Add(close);
                    i = open;
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        private static bool IsWord(char c) { return char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#'; }

        private static int QuoteEnd(string s, int start)
        {
            char q = s[start];
            for (int j = start + 1; j < s.Length; j++)
            {
                if (q == '\'' && s[j] == '\\') j++;
                else if (s[j] == q)
                {
                    if (j + 1 < s.Length && s[j + 1] == q) j++;
                    else return j + 1;
                }
            }
            return s.Length;
        }

        // Index of the ')' matching s[open]; comma tells whether the call has more than one argument.
        private static int MatchParen(string s, int open, out bool comma)
        {
            comma = false;
            int depth = 0;
            for (int j = open; j < s.Length; j++)
            {
                char c = s[j];
                if (c == '\'' || c == '"') j = QuoteEnd(s, j) - 1;
                else if (c == '(') depth++;
                else if (c == ')' && --depth == 0) return j;
                else if (c == ',' && depth == 1) comma = true;
            }
            return -1;
        }
    }
}
