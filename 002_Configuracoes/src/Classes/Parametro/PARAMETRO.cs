/*
 * Reads configuration parameters from the database, filtered by company, module sigla, parameter
 * id, group, name and year. GetParametro builds a six-field equality filter and a
 * PARAMETRO-to-MODULO join. It hands them, with the ConnectionString entry from the config file,
 * to the statically imported Pesquisar, which fills a typed PARAMETRO table. GetValorParametro
 * calls GetParametro and reduces the result to one string. Both methods turn any failure into a
 * new Exception that carries only the original message.
 */
using System;
using System.Configuration;
using System.Text;
using Utils.Classes;
using static Utils.Classes.READ;

namespace Configuracoes.Classes.Parametro {
    public class PARAMETRO {
        /// <summary>
        /// Default group and module sigla; the request page passes both to GetParametro for every
        /// lookup.
        /// </summary>
        public const string GrupoParametroPadrao = "VTMANAGER";
        public const string SiglaModuloPadrao = "VT";

        /// <summary>
        /// Only row 0 is read, so if the filters match several rows the rest are ignored. A
        /// matching row whose VALORPARAMETRO is DBNull returns string.Empty, the same as no match
        /// at all, so callers cannot tell the two cases apart.
        /// </summary>
        public string GetValorParametro(string idEmpresa, string SiglaModulo, string idParametro,
                                         string GrupoParametro, string NomeParametro, string Ano) {
            try {
                using (DsPARAMETRO.PARAMETRODataTable w_DsPARAMETRODataTable = GetParametro(idEmpresa, SiglaModulo, idParametro, GrupoParametro, NomeParametro, Ano)) {
                    if (w_DsPARAMETRODataTable.Rows.Count > 0) {
                        if (!w_DsPARAMETRODataTable[0].IsVALORPARAMETRONull()) {
                            return w_DsPARAMETRODataTable[0].VALORPARAMETRO;
                        } else {
                            return string.Empty;
                        }
                    } else {
                        return string.Empty;
                    }
                }
            } catch (Exception ex) {
                // The caller gets a plain Exception with the same message, so the original
                // exception type and stack trace are not passed on.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Each argument becomes one filter slot, index 0 to 5. The 6 given to CamposPesq2 matches
        /// those slots, so adding a filter means raising that count as well.
        /// </summary>
        public DsPARAMETRO.PARAMETRODataTable GetParametro(string idEmpresa, string SiglaModulo, string idParametro,
                                                            string GrupoParametro, string NomeParametro, string Ano) {
            try {
                using (DsPARAMETRO.PARAMETRODataTable w_DetDsPARAMETRO = new DsPARAMETRO.PARAMETRODataTable()) {

                    CamposPesq2 w_CamposPesq = new CamposPesq2(6);//Quantidade de campos utilizados
                    //Campos
                    w_CamposPesq.ListaCampos[0].NomeCampo = "P.IDEMPRESA";
                    w_CamposPesq.ListaCampos[0].NomeParametro = "IDEMPRESA";
                    w_CamposPesq.ListaCampos[0].TipoCampo = DomTipoCampo.TEXTO;
                    w_CamposPesq.ListaCampos[0].TipoPesquisa = DomTipoPesq.IGUAL;
                    w_CamposPesq.ListaCampos[0].ValorPesquisa = idEmpresa;

                    // The module is filtered by M.SIGLA on the MODULO table, not by an id on
                    // PARAMETRO, which is why the join condition below is needed.
                    w_CamposPesq.ListaCampos[1].NomeCampo = "M.SIGLA";
                    w_CamposPesq.ListaCampos[1].NomeParametro = "SIGLA";
                    w_CamposPesq.ListaCampos[1].TipoCampo = DomTipoCampo.VARCHAR2;
                    w_CamposPesq.ListaCampos[1].TipoPesquisa = DomTipoPesq.IGUAL;
                    w_CamposPesq.ListaCampos[1].ValorPesquisa = SiglaModulo;

                    w_CamposPesq.ListaCampos[2].NomeCampo = "P.IDPARAMETRO";
                    w_CamposPesq.ListaCampos[2].NomeParametro = "IDPARAMETRO";
                    w_CamposPesq.ListaCampos[2].TipoCampo = DomTipoCampo.TEXTO;
                    w_CamposPesq.ListaCampos[2].TipoPesquisa = DomTipoPesq.IGUAL;
                    w_CamposPesq.ListaCampos[2].ValorPesquisa = idParametro;

                    w_CamposPesq.ListaCampos[3].NomeCampo = "P.GRUPOPARAMETRO";
                    w_CamposPesq.ListaCampos[3].NomeParametro = "GRUPOPARAMETRO";
                    w_CamposPesq.ListaCampos[3].TipoCampo = DomTipoCampo.VARCHAR2;
                    w_CamposPesq.ListaCampos[3].TipoPesquisa = DomTipoPesq.IGUAL;
                    w_CamposPesq.ListaCampos[3].ValorPesquisa = GrupoParametro;

                    w_CamposPesq.ListaCampos[4].NomeCampo = "P.NOMEPARAMETRO";
                    w_CamposPesq.ListaCampos[4].NomeParametro = "NOMEPARAMETRO";
                    w_CamposPesq.ListaCampos[4].TipoCampo = DomTipoCampo.VARCHAR2;
                    w_CamposPesq.ListaCampos[4].TipoPesquisa = DomTipoPesq.IGUAL;
                    w_CamposPesq.ListaCampos[4].ValorPesquisa = NomeParametro;

                    w_CamposPesq.ListaCampos[5].NomeCampo = "P.ANO";
                    w_CamposPesq.ListaCampos[5].NomeParametro = "ANO";
                    w_CamposPesq.ListaCampos[5].TipoCampo = DomTipoCampo.TEXTO;
                    w_CamposPesq.ListaCampos[5].TipoPesquisa = DomTipoPesq.IGUAL;
                    w_CamposPesq.ListaCampos[5].ValorPesquisa = Ano;

                    StringBuilder w_Campos = new StringBuilder();
                    StringBuilder w_ComparacaoTabelas = new StringBuilder();
                    StringBuilder w_Tabelas = new StringBuilder();

                    // Campos a serem pesquisados
                    w_Campos.Append("P.IDEMPRESA, M.SIGLA, P.IDPARAMETRO, P.GRUPOPARAMETRO, P.NOMEPARAMETRO, P.VALORPARAMETRO, P.ANO");
                    // Tabelas
                    w_Tabelas.Append("PARAMETRO P, MODULO M");
                    // Comparacao das tabelas
                    w_ComparacaoTabelas.Append("P.IDMODULO = M.IDMODULO");

                    // Pesquisa
                    Pesquisar(w_DetDsPARAMETRO, w_Tabelas.ToString(), w_CamposPesq, w_Campos.ToString(), null, w_ComparacaoTabelas.ToString(),
                        ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    return w_DetDsPARAMETRO;
                }
            } catch (Exception ex) {
                throw new Exception(ex.Message);
            }
        }
    }
}
