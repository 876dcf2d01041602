/*
 * Builds the figures of the monthly student pre-paid pass report from the ESCPREPAGOUSO (uses) and
 * ESCPREPAGOCOMPRA (purchases) tables. Every method turns year, month and day strings into
 * DateTime bounds with Data and fills filter slots through Filtro. Each then runs one
 * READ.Pesquisar over the same configured connection. No method keeps state, so they can be called
 * in any order. Most return a single COUNT row; GetEscPrePago returns one row per day and
 * GetEscPrePago_Rateio one row per operator. No method catches exceptions, so conversion and
 * database errors reach the caller.
 */
using System;
using System.Configuration;
using Utils.Classes;

namespace Escolar.Classes.EscPrePago
{
    /// <summary>
    /// Compra antecipada de passe estudantil: utilizacoes do periodo (dia inicial a final do mes/ano), cartoes novos,
    /// cancelados e remanescentes, cartoes ativos no ultimo dia e rateio das utilizacoes entre as operadoras.
    /// </summary>
    public class ESCPREPAGO
    {
        /// <summary>
        /// The connection string is read from configuration on every access. If the entry is
        /// missing, the indexer returns null and reading ConnectionString throws.
        /// </summary>
        private static string Conexao { get { return ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString; } }

        /// <summary>
        /// Non-numeric text throws FormatException. A day that the month lacks, such as day 30 of
        /// month 2, throws ArgumentOutOfRangeException.
        /// </summary>
        private static DateTime Data(string ano, string mes, string dia)
        {
            return new DateTime(Convert.ToInt32(ano), Convert.ToInt32(mes), Convert.ToInt32(dia));
        }

        /// <summary>
        /// valorFinal is the upper bound for Entre ranges. The single-sided comparisons below pass
        /// null for it.
        /// </summary>
        private static void Filtro(READ.CamposPesq campo, string nomeCampo, string nomeParametro, READ.DomTipoCampo tipoCampo,
                                   READ.DomTipoPesq tipoPesquisa, object valor, object valorFinal)
        {
            campo.NomeCampo = nomeCampo;
            campo.NomeParametro = nomeParametro;
            campo.TipoCampo = tipoCampo;
            campo.TipoPesquisa = tipoPesquisa;
            campo.ValorPesquisa = valor;
            campo.ValorPesquisaFinal = valorFinal;
        }

        // Utilizacoes por dia: cartoes que usaram, utilizacoes e valor
        public DsESCPREPAGO.ESCPREPAGODataTable GetEscPrePago(string ano, string mes, string diaIni, string diaFin)
        {
            using (DsESCPREPAGO.ESCPREPAGODataTable dt = new DsESCPREPAGO.ESCPREPAGODataTable())
            {
                READ.CamposPesq2 campos = new READ.CamposPesq2(1);
                // U.DATA is already truncated inside the derived table, so comparing it with
                // midnight DateTime bounds selects whole days, from diaIni through diaFin.
                Filtro(campos.ListaCampos[0], "U.DATA", "dataUso", READ.DomTipoCampo.Data, READ.DomTipoPesq.Entre, Data(ano, mes, diaIni), Data(ano, mes, diaFin));

                // Grouping happens inside the derived table U and the filter outside it. Each
                // result row is one day, holding its distinct cards, its use count and its summed
                // value.
                READ.Pesquisar(dt, "(SELECT TRUNC(DATAUSO) AS DATA, COUNT(DISTINCT CODCARTAO) AS QTD_CARTOES, COUNT(*) AS QTD_USO, SUM(VALOR) AS VALOR " +
                                   "FROM ESCPREPAGOUSO GROUP BY TRUNC(DATAUSO)) U", campos,
                               "U.DATA, U.QTD_CARTOES, U.QTD_USO, U.VALOR", "U.DATA", null, Conexao);
                return dt;
            }
        }

        // Rateio das utilizacoes do periodo por operadora
        public DsESCPREPAGO.ESCPREPAGO_RATEIODataTable GetEscPrePago_Rateio(string ano, string mes, string diaIni, string diaFin)
        {
            using (DsESCPREPAGO.ESCPREPAGO_RATEIODataTable dt = new DsESCPREPAGO.ESCPREPAGO_RATEIODataTable())
            {
                READ.CamposPesq2 campos = new READ.CamposPesq2(1);
                // TRUNC drops the time of day. Without it, a use at any hour of diaFin would
                // compare greater than that day's midnight bound and be dropped.
                Filtro(campos.ListaCampos[0], "TRUNC(U.DATAUSO)", "dataUso", READ.DomTipoCampo.Data, READ.DomTipoPesq.Entre, Data(ano, mes, diaIni), Data(ano, mes, diaFin));

                // DISTINCT together with PARTITION BY gives one row per operator. The empty OVER
                // () totals all rows left after the date filter. Example: operator values of 300
                // and 100 give PERCENTUAL 75.00 and 25.00.
                READ.Pesquisar(dt, "ESCPREPAGOUSO U INNER JOIN ESCOPERADORA O ON O.IDOPERADORA = U.IDOPERADORA", campos,
                               "DISTINCT O.IDOPERADORA AS IDEMPRESA, O.NOME AS NOMEEMPRESA, " +
                               "COUNT(*) OVER (PARTITION BY O.IDOPERADORA) AS QTD_USO, " +
                               "SUM(U.VALOR) OVER (PARTITION BY O.IDOPERADORA) AS VALOR, " +
                               "ROUND(100 * SUM(U.VALOR) OVER (PARTITION BY O.IDOPERADORA) / SUM(U.VALOR) OVER (), 2) AS PERCENTUAL",
                               "NOMEEMPRESA", null, Conexao);
                return dt;
            }
        }

        // Cartoes novos: compras feitas no periodo
        public DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_QTDEDataTable GetEscPrePago_NovoQtd(string ano, string mes, string diaIni, string diaFin)
        {
            using (DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_QTDEDataTable dt = new DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_QTDEDataTable())
            {
                READ.CamposPesq2 campos = new READ.CamposPesq2(1);
                Filtro(campos.ListaCampos[0], "TRUNC(C.DATACOMPRA)", "dataCompra", READ.DomTipoCampo.Data, READ.DomTipoPesq.Entre, Data(ano, mes, diaIni), Data(ano, mes, diaFin));

                // Counts the purchases whose truncated purchase date falls within the period.
                READ.Pesquisar(dt, "ESCPREPAGOCOMPRA C", campos, "COUNT(*) AS Novo_Qtd", null, null, Conexao);
                return dt;
            }
        }

        // Cartoes cancelados no periodo
        public DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_QTDEDataTable GetEscPrePago_CancQtd(string ano, string mes, string diaIni, string diaFin)
        {
            using (DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_QTDEDataTable dt = new DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_QTDEDataTable())
            {
                READ.CamposPesq2 campos = new READ.CamposPesq2(2);
                // Only purchases with SITUACAO 0 and a cancellation date inside the period are
                // counted.
                Filtro(campos.ListaCampos[0], "C.SITUACAO", "situacao", READ.DomTipoCampo.Numero, READ.DomTipoPesq.Igual, "0", null);
                Filtro(campos.ListaCampos[1], "TRUNC(C.DATACANCELAMENTO)", "dataCancelamento", READ.DomTipoCampo.Data, READ.DomTipoPesq.Entre, Data(ano, mes, diaIni), Data(ano, mes, diaFin));

                READ.Pesquisar(dt, "ESCPREPAGOCOMPRA C", campos, "COUNT(*) AS Canc_Qtd", null, null, Conexao);
                return dt;
            }
        }

        // Cartoes remanescentes: comprados antes do periodo e nao cancelados antes dele
        public DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_QTDEDataTable GetEscPrePago_RemanQtd(string ano, string mes, string diaIni, string diaFin)
        {
            using (DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_QTDEDataTable dt = new DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_QTDEDataTable())
            {
                READ.CamposPesq2 campos = new READ.CamposPesq2(2);
                // Passing the day before diaIni with DATAMENORIGUAL means the card was bought
                // strictly before the period. When diaIni is day 1 of month 3, AddDays(-1) gives
                // the last day of month 2, crossing month and year boundaries correctly.
                Filtro(campos.ListaCampos[0], "TRUNC(C.DATACOMPRA)", "dataCompra", READ.DomTipoCampo.Data, READ.DomTipoPesq.DATAMENORIGUAL, Data(ano, mes, diaIni).AddDays(-1), null);
                // NVL turns a null cancellation date into a far-future date, so cards never
                // cancelled pass the >= test instead of being dropped by a NULL comparison.
                Filtro(campos.ListaCampos[1], "NVL(TRUNC(C.DATACANCELAMENTO), TO_DATE('31/12/9999', 'DD/MM/YYYY'))", "dataCancelamento", READ.DomTipoCampo.Data, READ.DomTipoPesq.DATAMAIORIGUAL, Data(ano, mes, diaIni), null);

                READ.Pesquisar(dt, "ESCPREPAGOCOMPRA C", campos, "COUNT(*) AS Reman_Qtd", null, null, Conexao);
                return dt;
            }
        }

        // Utilizacoes do periodo dos cartoes novos
        public DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_USODataTable GetEscPrePago_NovoUso(string ano, string mes, string diaIni, string diaFin)
        {
            using (DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_USODataTable dt = new DsESCPREPAGO.ESCPREPAGO_CARTOES_NOVOS_USODataTable())
            {
                READ.CamposPesq2 campos = new READ.CamposPesq2(2);
                Filtro(campos.ListaCampos[0], "TRUNC(U.DATAUSO)", "dataUso", READ.DomTipoCampo.Data, READ.DomTipoPesq.Entre, Data(ano, mes, diaIni), Data(ano, mes, diaFin));
                // Both the use and the purchase must fall inside the same range for a use to count
                // as a new card's use.
                Filtro(campos.ListaCampos[1], "TRUNC(C.DATACOMPRA)", "dataCompra", READ.DomTipoCampo.Data, READ.DomTipoPesq.Entre, Data(ano, mes, diaIni), Data(ano, mes, diaFin));

                READ.Pesquisar(dt, "ESCPREPAGOUSO U INNER JOIN ESCPREPAGOCOMPRA C ON C.IDPREPAGO = U.IDPREPAGO", campos, "COUNT(*) AS Novo_Uso", null, null, Conexao);
                return dt;
            }
        }

        // Utilizacoes do periodo dos cartoes cancelados
        public DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_USODataTable GetEscPrePago_CancUso(string ano, string mes, string diaIni, string diaFin)
        {
            using (DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_USODataTable dt = new DsESCPREPAGO.ESCPREPAGO_CARTOES_CANC_USODataTable())
            {
                READ.CamposPesq2 campos = new READ.CamposPesq2(2);
                Filtro(campos.ListaCampos[0], "TRUNC(U.DATAUSO)", "dataUso", READ.DomTipoCampo.Data, READ.DomTipoPesq.Entre, Data(ano, mes, diaIni), Data(ano, mes, diaFin));
                // The cancellation date is not checked here, unlike GetEscPrePago_CancQtd. Any use
                // in the period by a card with SITUACAO 0 is counted.
                Filtro(campos.ListaCampos[1], "C.SITUACAO", "situacao", READ.DomTipoCampo.Numero, READ.DomTipoPesq.Igual, "0", null);

                READ.Pesquisar(dt, "ESCPREPAGOUSO U INNER JOIN ESCPREPAGOCOMPRA C ON C.IDPREPAGO = U.IDPREPAGO", campos, "COUNT(*) AS Canc_Uso", null, null, Conexao);
                return dt;
            }
        }

        // Utilizacoes do periodo dos cartoes remanescentes (comprados antes do periodo)
        public DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_USODataTable GetEscPrePago_RemanUso(string ano, string mes, string diaIni, string diaFin)
        {
            using (DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_USODataTable dt = new DsESCPREPAGO.ESCPREPAGO_CARTOES_REMAN_USODataTable())
            {
                READ.CamposPesq2 campos = new READ.CamposPesq2(2);
                Filtro(campos.ListaCampos[0], "TRUNC(U.DATAUSO)", "dataUso", READ.DomTipoCampo.Data, READ.DomTipoPesq.Entre, Data(ano, mes, diaIni), Data(ano, mes, diaFin));
                // Unlike GetEscPrePago_RemanQtd, there is no cancellation-date condition. Every
                // card bought before the period counts.
                Filtro(campos.ListaCampos[1], "TRUNC(C.DATACOMPRA)", "dataCompra", READ.DomTipoCampo.Data, READ.DomTipoPesq.DATAMENORIGUAL, Data(ano, mes, diaIni).AddDays(-1), null);

                READ.Pesquisar(dt, "ESCPREPAGOUSO U INNER JOIN ESCPREPAGOCOMPRA C ON C.IDPREPAGO = U.IDPREPAGO", campos, "COUNT(*) AS Reman_Uso", null, null, Conexao);
                return dt;
            }
        }

        // Cartoes ativos no ultimo dia: comprados ate ele e nao cancelados ate ele
        public DsESCPREPAGO.ESCPREPAGO_CARTOES_ATIVOSDataTable GetEscPrePago_CartaoAtivo(string ano, string mes, string diaFin)
        {
            using (DsESCPREPAGO.ESCPREPAGO_CARTOES_ATIVOSDataTable dt = new DsESCPREPAGO.ESCPREPAGO_CARTOES_ATIVOSDataTable())
            {
                READ.CamposPesq2 campos = new READ.CamposPesq2(2);
                // The card must be bought on or before diaFin. The next slot requires a
                // cancellation on diaFin + 1 or later, so the card was not cancelled through
                // diaFin, and NVL keeps never-cancelled cards.
                Filtro(campos.ListaCampos[0], "TRUNC(C.DATACOMPRA)", "dataCompra", READ.DomTipoCampo.Data, READ.DomTipoPesq.DATAMENORIGUAL, Data(ano, mes, diaFin), null);
                Filtro(campos.ListaCampos[1], "NVL(TRUNC(C.DATACANCELAMENTO), TO_DATE('31/12/9999', 'DD/MM/YYYY'))", "dataCancelamento", READ.DomTipoCampo.Data, READ.DomTipoPesq.DATAMAIORIGUAL, Data(ano, mes, diaFin).AddDays(1), null);

                // COUNT(DISTINCT CODCARTAO) counts a card once even if it has several purchase
                // rows.
                READ.Pesquisar(dt, "ESCPREPAGOCOMPRA C", campos, "COUNT(DISTINCT C.CODCARTAO) AS Ativo_Qtd", null, null, Conexao);
                return dt;
            }
        }

        // Utilizacoes do periodo na operadora informada (SETA)
        public DsESCPREPAGO.ESCPREPAGO_SETADataTable GetEscPrePago_SetaUso(string ano, string mes, string idOperadora, string diaIni, string diaFin)
        {
            using (DsESCPREPAGO.ESCPREPAGO_SETADataTable dt = new DsESCPREPAGO.ESCPREPAGO_SETADataTable())
            {
                READ.CamposPesq2 campos = new READ.CamposPesq2(2);
                Filtro(campos.ListaCampos[0], "TRUNC(U.DATAUSO)", "dataUso", READ.DomTipoCampo.Data, READ.DomTipoPesq.Entre, Data(ano, mes, diaIni), Data(ano, mes, diaFin));
                // Only uses recorded under the given operator id are counted, within the same date
                // range.
                Filtro(campos.ListaCampos[1], "U.IDOPERADORA", "idOperadora", READ.DomTipoCampo.Numero, READ.DomTipoPesq.Igual, idOperadora, null);

                READ.Pesquisar(dt, "ESCPREPAGOUSO U", campos, "COUNT(*) AS Seta_Uso", null, null, Conexao);
                return dt;
            }
        }
    }
}
