/*
 * Lays out the monthly pre-paid pass report. The caller runs the ESCPREPAGO queries and passes in
 * the daily table, the per-operator table and the counts. The counts go into header parameters,
 * the daily rows into the main columns with sums, and the operator split into a subreport.
 */
using System;
using DevExpress.XtraReports.UI;
using Escolar.Classes.EscPrePago;

namespace Escolar.Classes.Relatorio
{
    // Relatorio mensal da compra antecipada de passe estudantil: utilizacoes por dia, quantitativos de cartoes e rateio por operadora.
    public class RelEscPrePago : XtraReport
    {
        public RelEscPrePago(DsESCPREPAGO.ESCPREPAGODataTable dt, DsESCPREPAGO.ESCPREPAGO_RATEIODataTable dtRateio, string nomeUsuario,
                             int novoQtd, int novoUso, int cancQtd, int cancUso, int remanQtd, int remanUso, int ativoQtd, int setaUso,
                             string mesExtenso, string ano, int mes, int diaIni, int diaFin)
        {
            DataSource = dt;
            DisplayName = "Relatório de Compra Antecipada de Passe Estudantil";
            Parameters.Add("NOMEUSUARIO", "Usuário", nomeUsuario);
            Parameters.Add("MESANO", "Mês", mesExtenso + "/" + ano);
            // ano is a string, so {2} gets no padding, while the day and month are padded to two
            // digits. With diaIni 1, mes 3 and diaFin 15 the text reads 01/03/ano a 15/03/ano,
            // with the year as passed.
            Parameters.Add("PERIODO", "Período", string.Format("{0:00}/{1:00}/{2} a {3:00}/{1:00}/{2}", diaIni, mes, ano, diaFin));
            // Each count is joined with its matching use count in one header line, so argument
            // order matters. Passing cancQtd where novoQtd belongs would mislabel the line.
            Parameters.Add("NOVOS", "Cartões novos", novoQtd + " (utilizações: " + novoUso + ")");
            Parameters.Add("CANCELADOS", "Cartões cancelados", cancQtd + " (utilizações: " + cancUso + ")");
            Parameters.Add("REMANESCENTES", "Cartões remanescentes", remanQtd + " (utilizações: " + remanUso + ")");
            Parameters.Add("ATIVOS", "Cartões ativos", ativoQtd);
            Parameters.Add("SETA", "Utilizações SETA", setaUso);

            Columns.Add(new XRColumn("DATA", "Data", "dd/MM/yyyy"));
            Columns.Add(new XRColumn("QTD_CARTOES", "Cartões", null, SummaryFunc.Sum));
            Columns.Add(new XRColumn("QTD_USO", "Utilizações", null, SummaryFunc.Sum));
            Columns.Add(new XRColumn("VALOR", "Valor", "N2", SummaryFunc.Sum));

            XtraReport rateio = new XtraReport();
            rateio.DisplayName = "Rateio por Operadora";
            rateio.DataSource = dtRateio;
            rateio.Columns.Add(new XRColumn("NOMEEMPRESA", "Operadora"));
            rateio.Columns.Add(new XRColumn("QTD_USO", "Utilizações", null, SummaryFunc.Sum));
            rateio.Columns.Add(new XRColumn("VALOR", "Valor", "N2", SummaryFunc.Sum));
            // Each PERCENTUAL is rounded to two decimals in the query, so the summed column can
            // differ from 100 by a few hundredths.
            rateio.Columns.Add(new XRColumn("PERCENTUAL", "%", "N2", SummaryFunc.Sum));
            Subreports.Add(rateio);
        }
    }
}
