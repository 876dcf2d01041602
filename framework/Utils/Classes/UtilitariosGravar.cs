// Utilitarios.Gravar: INSERT/UPDATE/DELETE of a row (or of each changed row of a table) on the table it names, plus its audit row.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Web.UI;
using Utils.Controls;

namespace Utils.Classes
{
    public static partial class Utilitarios
    {
        // With a page, the row (usually empty) takes the values of the page's bound controls; without one, the row's own values
        // are written. Only columns of the database table that are bound or set are written, the row found by the table's primary
        // key. A new row whose last key column is null or <= 0 gets NVL(MAX)+1 within the other key columns (also put in the row).
        // Returns the key values joined by ";".
        public static string Gravar(Control pagina, DataRow linha, AcoesPagina acao, DbConnection conexao, DbTransaction transacao)
        {
            // When this row has been deleted, its current values can no longer be read (ADO.NET
            // throws), so every value below comes from the Original version instead.
            DataTable tabela = linha.Table;
            bool excluida = linha.RowState == DataRowState.Deleted;
            Dictionary<string, object> valores = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn c in tabela.Columns)
            {
                object v = excluida ? linha[c, DataRowVersion.Original] : linha[c];
                // With a page, DBNull values are left out, so only columns that hold a value or
                // that a page control binds are written. Without a page, every column goes in,
                // nulls included.
                if (pagina == null || v != DBNull.Value) valores[c.ColumnName] = v;
            }
            if (pagina != null)
                foreach (ICampoUtils campo in Campos(pagina))
                    if (campo.Campo != string.Empty && tabela.Columns.Contains(campo.Campo))
                    {
                        DataColumn c = tabela.Columns[campo.Campo];
                        // A bound control's converted value replaces whatever the row held and is
                        // what gets written, even for a read-only column.
                        valores[c.ColumnName] = Converter(campo.Valor, c.DataType);
                        // The row itself is only updated when the column is writable and the value
                        // is either not DBNull or allowed to be null. Otherwise the DataRow
                        // assignment would throw ReadOnlyException or NoNullAllowedException.
                        if (!c.ReadOnly && (valores[c.ColumnName] != DBNull.Value || c.AllowDBNull))
                            linha[c] = valores[c.ColumnName];
                    }

            // An existing row is found by its original key.
            Dictionary<string, object> originais = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // A loaded row written without a page uses its Original values in the WHERE clause, so
            // a changed key still finds the stored record. With a page, or for an added row, the
            // originals are the values being written.
            foreach (DataColumn c in tabela.Columns)
                originais[c.ColumnName] = linha.HasVersion(DataRowVersion.Original) && pagina == null
                    ? linha[c, DataRowVersion.Original] : (valores.ContainsKey(c.ColumnName) ? valores[c.ColumnName] : DBNull.Value);

            DataColumn[] chave;
            string[] juntas;
            // Only table names listed in TabelasJuntas go through GravarJuntas. Every other table
            // is a single Executar that generates keys and writes its own audit row.
            string retorno = TabelasJuntas.TryGetValue(tabela.TableName, out juntas)
                ? GravarJuntas(tabela, juntas, valores, originais, acao, conexao, transacao, out chave)
                : Executar(tabela, valores, originais, acao, conexao, transacao, true, out chave);
            // A deleted row cannot be assigned to, so it never gets the key back.
            if (!excluida) PoeChave(linha, chave, valores);
            return retorno;
        }

        // Puts the key values written (a generated one included) in the row.
        private static void PoeChave(DataRow linha, DataColumn[] chave, Dictionary<string, object> valores)
        {
            object novo;
            // Only writable key columns whose string form differs are set. Assigning a read-only
            // column would throw.
            foreach (DataColumn c in chave)
                if (!c.ReadOnly && valores.TryGetValue(c.ColumnName, out novo) && !Igual(linha[c], novo))
                    linha[c] = novo;
        }

        // Typed tables whose row also carries the columns of the tables it joins by their key (ESCLOCAL: PESSOA + PESSOAJURIDICA).
        private static readonly Dictionary<string, string[]> TabelasJuntas = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "ESCLOCAL", new[] { "PESSOA", "PESSOAJURIDICA" } }
        };

        // Writes the joined tables first (the first one's new key goes on to the others and to the main table) and deletes them
        // last; each table's audit row is keyed by the main key and the joined one, which is also what it returns ("IDLOCAL;IDPESSOA").
        private static string GravarJuntas(DataTable tabela, string[] juntas, Dictionary<string, object> valores,
            Dictionary<string, object> originais, AcoesPagina acao, DbConnection conexao, DbTransaction transacao, out DataColumn[] chave)
        {
            // An insert or update runs PESSOA, PESSOAJURIDICA, then ESCLOCAL. A delete runs
            // ESCLOCAL, PESSOAJURIDICA, then PESSOA, so the main row goes before the rows it
            // joins.
            List<string> ordem = new List<string>(juntas) { tabela.TableName };
            if (acao == AcoesPagina.Excluir) ordem.Reverse();
            List<DataColumn> completa = new List<DataColumn>();
            Dictionary<string, List<string>> escritas = new Dictionary<string, List<string>>();
            foreach (string nome in ordem)
            {
                DataColumn[] k;
                escritas[nome] = new List<string>();
                // The valores dictionary is shared, so a key generated for PESSOA is already in it
                // when PESSOAJURIDICA and ESCLOCAL are written. Because that key is then greater
                // than 0, no new value is drawn for them. Passing escritas stops Executar from
                // auditing and collects the written columns instead.
                Executar(tabela, valores, originais, acao, conexao, transacao, true, out k, nome, escritas[nome]);
                // The main table's key columns go to the front and new joined-table keys go to the
                // back, with duplicates skipped. Example: PESSOA gives [IDPESSOA], PESSOAJURIDICA
                // adds nothing new, and ESCLOCAL inserts IDLOCAL at 0, giving [IDLOCAL, IDPESSOA].
                completa.InsertRange(nome == tabela.TableName ? 0 : completa.Count, Array.FindAll(k, c => !completa.Contains(c)));
            }
            chave = completa.ToArray();
            string operacao = acao == AcoesPagina.Incluir ? "INCLUSÃO" : acao == AcoesPagina.Alterar ? "ALTERAÇÃO" : "EXCLUSÃO";
            foreach (string nome in ordem)
                if (escritas[nome].Count > 0) Auditar(nome, operacao, chave, valores, escritas[nome], conexao, transacao);
            return ChaveTexto(chave, valores);
        }

        public static void Gravar(DataTable tabela, DbConnection conexao, DbTransaction transacao)
        {
            Gravar(tabela, conexao, transacao, true);
        }

        // Writes each changed row by its state (deleted, then modified, then added). gerarChave = false writes added rows with
        // the keys they carry; true gives a new key to those whose last key column is null or <= 0 (also put in the row).
        public static void Gravar(DataTable tabela, DbConnection conexao, DbTransaction transacao, bool gerarChave)
        {
            // A null table writes nothing.
            if (tabela == null) return;
            // Each pass scans all rows for one state. Deletes therefore reach the database before
            // inserts, so an added row that reuses a deleted row's key is inserted after that row
            // is gone.
            DataRowState[] ordem = { DataRowState.Deleted, DataRowState.Modified, DataRowState.Added };
            AcoesPagina[] acoes = { AcoesPagina.Excluir, AcoesPagina.Alterar, AcoesPagina.Incluir };
            for (int i = 0; i < ordem.Length; i++)
                foreach (DataRow linha in tabela.Rows)
                {
                    if (linha.RowState != ordem[i]) continue;
                    DataRowVersion versao = ordem[i] == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                    // Added rows have no Original version, so their originals are their current
                    // values.
                    DataRowVersion original = linha.HasVersion(DataRowVersion.Original) ? DataRowVersion.Original : versao;
                    Dictionary<string, object> valores = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    Dictionary<string, object> originais = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    foreach (DataColumn c in tabela.Columns)
                    {
                        valores[c.ColumnName] = linha[c, versao];
                        originais[c.ColumnName] = linha[c, original];
                    }
                    DataColumn[] chave;
                    // RowState is not reset here, so the rows keep their pending state after
                    // writing.
                    Executar(tabela, valores, originais, acoes[i], conexao, transacao, gerarChave, out chave);
                    if (ordem[i] == DataRowState.Added) PoeChave(linha, chave, valores);
                }
        }

        // The database table's primary key (in the typed table's key order when it declares one); else the typed table's key;
        // else its first column.
        private static DataColumn[] Chave(DataTable tabela, List<string> chaveBanco)
        {
            // The typed table's key columns that are also database key columns are kept in the
            // typed order. The remaining database key columns then follow in database order.
            List<DataColumn> chave = new List<DataColumn>();
            foreach (DataColumn c in tabela.PrimaryKey)
                if (chaveBanco.Contains(c.ColumnName.ToUpperInvariant())) chave.Add(c);
            foreach (string c in chaveBanco)
                if (tabela.Columns.Contains(c) && !chave.Contains(tabela.Columns[c])) chave.Add(tabela.Columns[c]);
            // All database key columns must exist in the typed table. Example: database key (A, C)
            // with no column C gives a count of 1 against 2, so the typed key is used; with no
            // typed key, the first column is used. A database table without a primary key takes
            // that fallback too. The last column of whichever key is chosen is the one that gets
            // generated.
            if (chave.Count == chaveBanco.Count && chave.Count > 0) return chave.ToArray();
            return tabela.PrimaryKey.Length > 0 ? tabela.PrimaryKey : new DataColumn[] { tabela.Columns[0] };
        }

        private static string Executar(DataTable tabela, Dictionary<string, object> valores, Dictionary<string, object> originais,
            AcoesPagina acao, DbConnection conexao, DbTransaction transacao, bool gerarChave, out DataColumn[] chave,
            string nome = null, List<string> escritas = null)
        {
            nome = nome ?? tabela.TableName;
            List<string> chaveBanco = new List<string>();
            List<string> colunas = new List<string>();
            // Only columns that exist in the database and have an entry in valores are written.
            // ColunasBanco returns upper-case names, but valores ignores case, so the lookup still
            // matches.
            foreach (string c in ColunasBanco(nome, conexao, transacao, chaveBanco))
                if (valores.ContainsKey(c)) colunas.Add(c);
            chave = Chave(tabela, chaveBanco);

            StringBuilder sql = new StringBuilder();
            List<object> parametros = new List<object>();
            string operacao;
            switch (acao)
            {
                case AcoesPagina.Incluir:
                    operacao = "INCLUSÃO";
                    DataColumn ultima = chave[chave.Length - 1];
                    object atual = valores.ContainsKey(ultima.ColumnName) ? valores[ultima.ColumnName] : DBNull.Value;
                    // Example: key (IDEMPRESA, SEQ) with IDEMPRESA=3 and SEQ=0 runs SELECT
                    // NVL(MAX(SEQ),0)+1 FROM T WHERE IDEMPRESA = :p0 with 3. A maximum of 7 gives
                    // SEQ=8. A single-column key has no WHERE clause, so the maximum is taken over
                    // the whole table.
                    if (gerarChave && Numerico(ultima.DataType) && (atual == DBNull.Value || Convert.ToDecimal(atual) <= 0))
                    {
                        List<object> pk = new List<object>();
                        // The leading key columns take their current values, falling back to the
                        // originals. Onde throws if any of them is DBNull.
                        string where = Onde(chave, chave.Length - 1, originais, valores, pk);
                        using (DbCommand cmd = Comando(conexao, transacao, "SELECT NVL(MAX(" + ultima.ColumnName + "),0)+1 FROM " + nome + where, pk))
                            valores[ultima.ColumnName] = Convert.ChangeType(cmd.ExecuteScalar(), ultima.DataType);
                        // The generated column is added when page mode left it out because it was
                        // null.
                        if (!colunas.Exists(c => c.Equals(ultima.ColumnName, StringComparison.OrdinalIgnoreCase))) colunas.Add(ultima.ColumnName);
                    }
                    // Placeholder :pN must sit at index N of parametros, because Comando names
                    // each parameter "p" plus its index. For that reason the UPDATE and Onde
                    // number their placeholders from parametros.Count.
                    sql.Append("INSERT INTO ").Append(nome).Append(" (").Append(string.Join(", ", colunas.ToArray())).Append(") VALUES (");
                    for (int i = 0; i < colunas.Count; i++)
                    {
                        sql.Append(i > 0 ? ", " : "").Append(":p").Append(i);
                        parametros.Add(valores[colunas[i]]);
                    }
                    sql.Append(")");
                    break;
                case AcoesPagina.Alterar:
                    operacao = "ALTERAÇÃO";
                    sql.Append("UPDATE ").Append(nome).Append(" SET ");
                    int n = 0;
                    foreach (string c in colunas)
                    {
                        // An unchanged key column is left out of SET. A changed one is set to its
                        // new value while the WHERE clause still matches the original, so the key
                        // itself gets updated.
                        if (Array.Exists(chave, k => k.ColumnName.Equals(c, StringComparison.OrdinalIgnoreCase))
                            && Igual(valores[c], originais[c])) continue;
                        sql.Append(n++ > 0 ? ", " : "").Append(c).Append(" = :p").Append(parametros.Count);
                        parametros.Add(valores[c]);
                    }
                    // With nothing to set, no statement runs and no audit row is written. Only the
                    // key text is returned.
                    if (n == 0) return ChaveTexto(chave, valores);
                    sql.Append(Onde(chave, chave.Length, originais, null, parametros));
                    break;
                case AcoesPagina.Excluir:
                    operacao = "EXCLUSÃO";
                    sql.Append("DELETE FROM ").Append(nome).Append(Onde(chave, chave.Length, originais, null, parametros));
                    break;
                default:
                    throw new ArgumentException("Ação '" + acao + "' não grava registros.");
            }
            using (DbCommand cmd = Comando(conexao, transacao, sql.ToString(), parametros))
                cmd.ExecuteNonQuery();
            // For an update, the audited columns are every column that was a candidate for
            // writing, not just the changed ones.
            if (escritas == null) Auditar(nome, operacao, chave, valores, colunas, conexao, transacao);
            else escritas.AddRange(colunas);
            return ChaveTexto(chave, valores);
        }

        // " WHERE K1 = :pN AND ..." over the first 'quantas' key columns (original values, or current ones when given).
        private static string Onde(DataColumn[] chave, int quantas, Dictionary<string, object> originais,
            Dictionary<string, object> atuais, List<object> parametros)
        {
            StringBuilder where = new StringBuilder();
            for (int i = 0; i < quantas; i++)
            {
                string c = chave[i].ColumnName;
                object v = atuais != null && atuais.ContainsKey(c) ? atuais[c] : originais[c];
                // Only DBNull is caught here, so a key that was never supplied fails before any
                // SQL runs.
                if (v == DBNull.Value) throw new Exception("A chave " + c + " da tabela " + chave[i].Table.TableName + " não foi informada.");
                where.Append(i == 0 ? " WHERE " : " AND ").Append(c).Append(" = :p").Append(parametros.Count);
                parametros.Add(v);
            }
            return where.ToString();
        }

        private static string ChaveTexto(DataColumn[] chave, Dictionary<string, object> valores)
        {
            List<string> partes = new List<string>();
            foreach (DataColumn c in chave)
                partes.Add(valores.ContainsKey(c.ColumnName) ? Convert.ToString(valores[c.ColumnName]) : string.Empty);
            return string.Join(";", partes.ToArray());
        }

        private static bool Numerico(Type t)
        {
            // A last key column of any other type, such as byte or float, is never generated.
            return t == typeof(decimal) || t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(double);
        }

        private static bool Igual(object a, object b)
        {
            // Values are compared by their string form in the current culture. So int 5 equals
            // decimal 5, and DBNull, null and "" are all equal to one another.
            return Convert.ToString(a) == Convert.ToString(b);
        }

        // Columns of the database table, in its order; its primary-key columns go into chave.
        private static List<string> ColunasBanco(string tabela, DbConnection conexao, DbTransaction transacao, List<string> chave)
        {
            List<string> colunas = new List<string>();
            // WHERE 1 = 0 returns no rows, only the schema. KeyInfo asks the provider to flag
            // primary-key columns.
            using (DbCommand cmd = Comando(conexao, transacao, "SELECT * FROM " + tabela + " WHERE 1 = 0", new List<object>()))
            using (DbDataReader leitor = cmd.ExecuteReader(CommandBehavior.KeyInfo))
            {
                DataTable esquema = leitor.GetSchemaTable();
                foreach (DataRow c in esquema.Rows)
                {
                    string nome = Convert.ToString(c["ColumnName"]).ToUpperInvariant();
                    colunas.Add(nome);
                    // If the provider gives no IsKey column, chave stays empty and Chave falls
                    // back to the typed table's key.
                    if (esquema.Columns.Contains("IsKey") && c["IsKey"] is bool && (bool)c["IsKey"]) chave.Add(nome);
                }
            }
            return colunas;
        }

        private static DbCommand Comando(DbConnection conexao, DbTransaction transacao, string sql, List<object> parametros)
        {
            DbCommand cmd = conexao.CreateCommand();
            cmd.Transaction = transacao;
            cmd.CommandText = sql;
            for (int i = 0; i < parametros.Count; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "p" + i;
                // A null value is sent as DBNull.
                p.Value = parametros[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        // One AUDITORIA row per write, when SetarParametrosAuditoria* put the audit context (@AUD_*) on this connection.
        private static void Auditar(string tabela, string operacao, DataColumn[] chave, Dictionary<string, object> valores,
            List<string> colunas, DbConnection conexao, DbTransaction transacao)
        {
            // (other databases written through Gravar, e.g. PRODATA, hold no AUDITORIA table)
            using (DbCommand ctx = Comando(conexao, transacao, "SELECT @AUD_IDFUNCIONALIDADE FROM DUAL", new List<object>()))
                if (ctx.ExecuteScalar() == DBNull.Value) return;
            // The parameters are p0 for the table, p1 for the operation, p2 to p7 for six key
            // slots and p8 for the data. Key columns past the sixth are dropped, and unused slots
            // are null.
            List<object> parametros = new List<object> { tabela, operacao };
            for (int i = 0; i < 6; i++)
                parametros.Add(i < chave.Length ? Corta(Convert.ToString(valores[chave[i].ColumnName]), 100) : null);
            StringBuilder dados = new StringBuilder();
            // The data is written as "COL=value; COL2=value2" and cut to 4000 characters.
            foreach (string c in colunas)
                dados.Append(dados.Length > 0 ? "; " : "").Append(c).Append("=").Append(Convert.ToString(valores[c]));
            parametros.Add(Corta(dados.ToString(), 4000));
            using (DbCommand cmd = Comando(conexao, transacao,
                "INSERT INTO AUDITORIA (IDAUDITORIA, DATAHORA, IDEMPRESA, IDUSUARIO, SIGLAMODULO, IDFUNCIONALIDADE, HOSTNAME, URL, " +
                "TABELA, OPERACAO, CHAVE1, CHAVE2, CHAVE3, CHAVE4, CHAVE5, CHAVE6, DADOS) " +
                "SELECT A.ID, SYSDATE, @AUD_IDEMPRESA, @AUD_IDUSUARIO, @AUD_SIGLAMODULO, @AUD_IDFUNCIONALIDADE, @AUD_HOSTNAME, @AUD_URL, " +
                ":p0, :p1, :p2, :p3, :p4, :p5, :p6, :p7, :p8 FROM (SELECT NVL(MAX(IDAUDITORIA),0)+1 AS ID FROM AUDITORIA) A " +
                "WHERE @AUD_IDFUNCIONALIDADE IS NOT NULL", parametros))
                cmd.ExecuteNonQuery();
        }

        private static string Corta(string texto, int tamanho)
        {
            // Example: Corta("", 100) gives null and Corta("abc", 2) gives "ab". A null input
            // stays null.
            return texto == null || texto.Length <= tamanho ? (texto == string.Empty ? null : texto) : texto.Substring(0, tamanho);
        }
    }
}
