// READ.Pesquisar: builds "SELECT campos FROM tabelas WHERE <bound filters> ORDER BY ..." and fills a (typed) DataTable.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using System.Globalization;
using System.Text;

namespace Utils.Classes
{
    /// <summary>
    /// Pesquisar is static. The nested types only describe the filters it reads.
    /// </summary>
    public class READ
    {
        // Type of the filter value; each spelling used by the data classes is an alias.
        public enum DomTipoCampo
        {
            /// <summary>
            /// Each name maps to one of three values, so any spelling picks the same conversion in
            /// Valor.
            /// </summary>
            Texto = 0, TEXTO = 0, STRING = 0, String = 0, VARCHAR = 0, VARCHAR2 = 0, C = 0, CampoTipoChar = 0, Oracle_Char_TYPE = 0, tcString = 0,
            Numero = 1, NUMERO = 1, Number = 1, NUMBER = 1, N = 1, NUMERICO = 1, Numerico = 1, Inteiro = 1, INTEIRO = 1, Int = 1, INT = 1,
            CampoTipoInteiro = 1, tcNumber = 1,
            Data = 2, DATA = 2, Date = 2, CampoTipoData = 2, tcDateTime = 2
        }

        // Comparison of the filter; each spelling used by the data classes is an alias.
        public enum DomTipoPesq
        {
            /// <summary>
            /// Any value not handled in Pesquisar's switch, including Nenhum, becomes an equality
            /// test.
            /// </summary>
            Igual = 0, IGUAL = 0, IgualA = 0, Exata = 0, CampoPesqIgual = 0, tpIgual = 0, Nenhum = 0,
            Contem = 1, CONTEM = 1, Contendo = 1, Contido = 1, CONTENHA = 1, LIKE = 1, PROCURA_QQ_LADO = 1, tpLike = 1,
            INICIAR = 2, INICIAL = 2, CampoPesqComeca = 2,
            Entre = 3,
            DATAMAIORIGUAL = 4,
            DATAMENORIGUAL = 5
        }

        // One filter: NomeCampo <TipoPesquisa> :NomeParametro, skipped when ValorPesquisa is empty.
        public class CamposPesq
        {
            /// <summary>
            /// Written into the SQL as it stands, trimmed. It may be any column expression.
            /// </summary>
            public string NomeCampo { get; set; }
            /// <summary>
            /// Optional. Without it a name "p" plus the count of conditions so far is used.
            /// </summary>
            public string NomeParametro { get; set; }
            public DomTipoCampo TipoCampo { get; set; }
            public DomTipoPesq TipoPesquisa { get; set; }
            public object ValorPesquisa { get; set; }
            /// <summary>
            /// Read only by Entre, as the upper bound.
            /// </summary>
            public object ValorPesquisaFinal { get; set; }
        }

        public class CamposPesq2
        {
            public CamposPesq[] ListaCampos { get; private set; }

            /// <summary>
            /// Fills every slot with an empty filter. Slots left without a NomeCampo are skipped by
            /// Pesquisar.
            /// </summary>
            public CamposPesq2(int quantidade)
            {
                ListaCampos = new CamposPesq[quantidade];
                for (int i = 0; i < quantidade; i++) ListaCampos[i] = new CamposPesq();
            }
        }

        /// <summary>
        /// campos, tabelas, orderBy and filtroExtra go into the SQL text verbatim. Only filter
        /// values are bound as parameters.
        /// </summary>
        public static void Pesquisar(DataTable tabela, string tabelas, CamposPesq2 filtros, string campos, string orderBy,
            string filtroExtra, string connectionString)
        {
            // Each call opens its own connection, and the using closes it when the read ends or
            // fails.
            using (OracleConnection conexao = new OracleConnection(connectionString))
            using (DbCommand cmd = conexao.CreateCommand())
            {
                List<string> where = new List<string>();
                if (filtros != null)
                    foreach (CamposPesq f in filtros.ListaCampos)
                    {
                        // A filter with no column or no value adds neither a condition nor a
                        // parameter.
                        if (string.IsNullOrWhiteSpace(f.NomeCampo) || Vazio(f.ValorPesquisa)) continue;
                        // The leading ":" is dropped so ":ID" and "ID" give the same name.
                        // Example: an unnamed filter after two conditions becomes p2.
                        string nome = (f.NomeParametro ?? "p" + where.Count).Trim().TrimStart(':');
                        object valor = Valor(f.ValorPesquisa, f.TipoCampo);
                        string campo = f.NomeCampo.Trim();
                        switch (f.TipoPesquisa)
                        {
                            case DomTipoPesq.Contem:
                                where.Add(campo + " LIKE :" + nome);
                                // Contains: "SILVA" is bound as "%SILVA%".
                                valor = "%" + valor + "%";
                                break;
                            case DomTipoPesq.INICIAR:
                                where.Add(campo + " LIKE :" + nome);
                                // Starts-with: "SIL" is bound as "SIL%".
                                valor = valor + "%";
                                break;
                            case DomTipoPesq.DATAMAIORIGUAL:
                                where.Add(campo + " >= :" + nome);
                                break;
                            case DomTipoPesq.DATAMENORIGUAL:
                                where.Add(campo + " <= :" + nome);
                                break;
                            case DomTipoPesq.Entre:
                                // With no upper bound the range is open-ended, just a >= test.
                                if (Vazio(f.ValorPesquisaFinal))
                                    where.Add(campo + " >= :" + nome);
                                else
                                {
                                    where.Add(campo + " BETWEEN :" + nome + " AND :" + nome + "_fim");
                                    // Example: name DT gives BETWEEN :DT AND :DT_fim, with both
                                    // values converted by the same field type.
                                    Parametro(cmd, nome + "_fim", Valor(f.ValorPesquisaFinal, f.TipoCampo));
                                }
                                break;
                            default:
                                where.Add(campo + " = :" + nome);
                                break;
                        }
                        Parametro(cmd, nome, valor);
                    }
                // The parentheses keep any OR inside the extra filter from mixing with the AND
                // chain.
                if (!string.IsNullOrWhiteSpace(filtroExtra)) where.Add("(" + filtroExtra + ")");

                StringBuilder sql = new StringBuilder("SELECT ").Append(campos).Append(" FROM ").Append(tabelas);
                // WHERE is written only when at least one condition exists. Without any, the whole
                // table set is read.
                if (where.Count > 0) sql.Append(" WHERE ").Append(string.Join(" AND ", where.ToArray()));
                if (!string.IsNullOrWhiteSpace(orderBy)) sql.Append(" ORDER BY ").Append(orderBy);
                cmd.CommandText = sql.ToString();

                conexao.Open();
                using (DbDataReader leitor = cmd.ExecuteReader())
                    Carregar(tabela, leitor);
            }
        }

        private static bool Vazio(object valor)
        {
            // Null, DBNull and blank text count as empty. A number 0 or a date is never empty, so
            // it still filters.
            return valor == null || valor == DBNull.Value || (valor is string && ((string)valor).Trim() == string.Empty);
        }

        // Numbers as decimal, dates from dd/MM/yyyy text, the rest as text.
        private static object Valor(object valor, DomTipoCampo tipo)
        {
            switch (tipo)
            {
                case DomTipoCampo.Numero:
                    // Uses the current culture, so under pt-BR "1,5" becomes 1.5.
                    return Convert.ToDecimal(valor is string ? ((string)valor).Trim() : valor, CultureInfo.CurrentCulture);
                case DomTipoCampo.Data:
                    // A DateTime is kept. Text is read day first, so 05/03 of a year is 5 March.
                    return valor is DateTime ? valor : DateTime.Parse(Convert.ToString(valor).Trim(), new CultureInfo("pt-BR"));
                default:
                    // Every other type is bound as text.
                    return Convert.ToString(valor, CultureInfo.CurrentCulture);
            }
        }

        private static void Parametro(DbCommand cmd, string nome, object valor)
        {
            DbParameter p = cmd.CreateParameter();
            p.ParameterName = nome;
            p.Value = valor;
            cmd.Parameters.Add(p);
        }

        // Loads the rows by column name, as an adapter's Fill would: columns the table lacks are added, the ones the query
        // doesn't bring may stay null, and rows with the same primary key are merged.
        private static void Carregar(DataTable tabela, DbDataReader leitor)
        {
            // Constraints of the whole DataSet are turned off so that loading this table alone
            // doesn't fail on relations to tables not loaded.
            if (tabela.DataSet != null) tabela.DataSet.EnforceConstraints = false;
            // Rows from an earlier search are removed before the load.
            tabela.Clear();
            // destino maps each reader ordinal to the index of the same-named table column.
            int[] destino = new int[leitor.FieldCount];
            // Sized for the table's columns plus every reader column, since columns added below
            // can raise the count.
            bool[] lida = new bool[tabela.Columns.Count + leitor.FieldCount];
            for (int i = 0; i < leitor.FieldCount; i++)
            {
                string nome = leitor.GetName(i);
                // A column the table lacks is added with the reader's type.
                if (!tabela.Columns.Contains(nome)) tabela.Columns.Add(nome, leitor.GetFieldType(i));
                destino[i] = tabela.Columns.IndexOf(nome);
                lida[destino[i]] = true;
            }
            foreach (DataColumn c in tabela.Columns)
            {
                // -1 lifts any length limit a typed table sets, so longer values don't break the
                // load.
                c.MaxLength = -1;
                // A required column the query doesn't return is made nullable, unless it is in the
                // primary key, so rows can still load.
                if (!lida[c.Ordinal] && !c.AllowDBNull && Array.IndexOf(tabela.PrimaryKey, c) < 0) c.AllowDBNull = true;
            }

            // BeginLoadData suspends notifications, indexes and constraints until EndLoadData.
            tabela.BeginLoadData();
            while (leitor.Read())
            {
                // A fresh array per row. Columns the query doesn't fill are left null in it.
                object[] valores = new object[tabela.Columns.Count];
                for (int i = 0; i < destino.Length; i++)
                    valores[destino[i]] = leitor.GetValue(i);
                // Updates the row with the same primary key or adds a new one. The true accepts
                // changes, so rows load as unchanged.
                tabela.LoadDataRow(valores, true);
            }
            // Turns constraints back on. A violation in the loaded rows throws here.
            tabela.EndLoadData();
        }
    }
}
