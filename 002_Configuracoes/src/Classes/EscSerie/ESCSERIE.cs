/*
 * Reads, lists, deletes and saves ESCSERIE rows in Oracle. GetEscSerie builds four filter fields
 * and a join with ESCNIVEL and fills a typed DataTable through READ.Pesquisar, and
 * GetListaEscSerie turns that result into dropdown items. Excluir and Gravar each open their own
 * connection, set audit parameters on it, then start a transaction, pass the row to
 * Utilitarios.Gravar and commit, rolling back on error. Every catch block rethrows a new plain
 * Exception that carries only the original message.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;
using System.Data;
using System.Data.OracleClient;
using System.Configuration;
using System.Text;

namespace Configuracoes.Classes.EscSerie
{
    public class ESCSERIE
    {        
        public DsESCSERIE.ESCSERIEDataTable GetEscSerie(string idSerie, string descricao, string idNivel, string situacao)
        {
            try
            {
                using (DsESCSERIE.ESCSERIEDataTable dt = new DsESCSERIE.ESCSERIEDataTable())
                {
                    // Four filter fields, one per argument: each sets the column, its parameter
                    // name, its type and how it is matched, and the argument string is passed on
                    // as given.
                    READ.CamposPesq2 camposPesq = new READ.CamposPesq2(4);
                    camposPesq.ListaCampos[0].NomeCampo = "S.IDSERIE";
                    camposPesq.ListaCampos[0].NomeParametro = "idserie";
                    camposPesq.ListaCampos[0].TipoCampo = READ.DomTipoCampo.Inteiro;
                    camposPesq.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.Igual;
                    camposPesq.ListaCampos[0].ValorPesquisa = idSerie;

                    camposPesq.ListaCampos[1].NomeCampo = "S.DESCRICAO";
                    camposPesq.ListaCampos[1].NomeParametro = "descricao";
                    camposPesq.ListaCampos[1].TipoCampo = READ.DomTipoCampo.String;
                    // Only descricao is matched with Contendo; the other three fields are matched
                    // with Igual.
                    camposPesq.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.Contendo;
                    camposPesq.ListaCampos[1].ValorPesquisa = descricao;

                    camposPesq.ListaCampos[2].NomeCampo = "S.IDNIVEL";
                    camposPesq.ListaCampos[2].NomeParametro = "idnivel";
                    camposPesq.ListaCampos[2].TipoCampo = READ.DomTipoCampo.Inteiro;
                    camposPesq.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.Igual;
                    camposPesq.ListaCampos[2].ValorPesquisa = idNivel;

                    camposPesq.ListaCampos[3].NomeCampo = "S.SITUACAO";
                    camposPesq.ListaCampos[3].NomeParametro = "situacao";
                    camposPesq.ListaCampos[3].TipoCampo = READ.DomTipoCampo.Inteiro;
                    camposPesq.ListaCampos[3].TipoPesquisa = READ.DomTipoPesq.Igual;
                    camposPesq.ListaCampos[3].ValorPesquisa = situacao;                    

                    StringBuilder from = new StringBuilder();
                    from.Append("ESCSERIE S ");
                    // Because this is an inner join, a series whose IDNIVEL has no matching
                    // ESCNIVEL row is left out of the result.
                    from.Append("INNER JOIN ESCNIVEL N ON (S.IDNIVEL = N.IDNIVEL) ");

                    StringBuilder selectConsulta = new StringBuilder();
                    selectConsulta.Append("S.IDSERIE, S.DESCRICAO, S.IDNIVEL, N.DESCRICAO AS DESCRICAONIVEL, S.SERIEANTIGA, ");
                    selectConsulta.Append("S.TIPOCURSO, CASE WHEN S.TIPOCURSO = 1 THEN 'EXTENSÃO' WHEN S.TIPOCURSO = 2 THEN 'GRADUAÇÃO' WHEN S.TIPOCURSO = 3 THEN 'SEQUENCIAL' ELSE '' END AS DESCRICAOTIPOCURSO, ");
                    // A code outside 1 to 3, or a null, gives an empty description here.
                    selectConsulta.Append("S.GRAUACADEMICO, CASE WHEN S.GRAUACADEMICO = 1 THEN 'BACHARELADO' WHEN GRAUACADEMICO = 2 THEN 'LICENCIATURA' WHEN GRAUACADEMICO = 3 THEN 'TECNOLOGO' ELSE '' END AS DESCRICAOGRAUACADEMICO, S.SITUACAO, ");
                    // DESCRICAODETALHADA example: TIPOCURSO 2 with GRAUACADEMICO 2 gives DESCRICAO
                    // plus " - LICENCIATURA". For TIPOCURSO 2, any grade other than 1 or 2,
                    // including null, falls to TECNOLOGO, unlike the empty string on the line
                    // above. TIPOCURSO 3 appends SEQUENCIAL. A null TIPOCURSO with SERIEANTIGA set
                    // appends SERIEANTIGA. Any other case, such as TIPOCURSO 4, gives the bare
                    // DESCRICAO.
                    selectConsulta.Append("CASE WHEN S.TIPOCURSO = 2 THEN ");
                    selectConsulta.Append("          S.DESCRICAO || ' - ' || CASE WHEN S.GRAUACADEMICO = 1 THEN 'BACHARELADO' WHEN S.GRAUACADEMICO = 2 THEN 'LICENCIATURA' ELSE 'TECNOLOGO' END ");
                    selectConsulta.Append("     WHEN S.TIPOCURSO IN (1,3) THEN S.DESCRICAO || ' - ' || CASE WHEN S.TIPOCURSO = 1 THEN 'EXTENSÃO' ELSE 'SEQUENCIAL' END ");
                    selectConsulta.Append("     WHEN (S.TIPOCURSO IS NULL) AND (S.SERIEANTIGA IS NOT NULL) THEN S.DESCRICAO || ' - ' || S.SERIEANTIGA ");
                    selectConsulta.Append("     ELSE S.DESCRICAO ");
                    selectConsulta.Append("END AS DESCRICAODETALHADA ");

                    // The ConnectionStringOracleProvider entry must exist in the configuration, or
                    // reading ConnectionString on the missing entry throws.
                    READ.Pesquisar(dt, from.ToString(), camposPesq, selectConsulta.ToString(), "S.DESCRICAO", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);

                    // The table is returned from inside its using block, so it is disposed as the
                    // method returns.
                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }        

        public ListItem[] GetListaEscSerie(string idSerie, string descricao, string idNivel, string situacao)
        {
            // The item value comes from IDSERIE and the visible text from the computed
            // DESCRICAODETALHADA column, and both take the same four filters as GetEscSerie.
            return Utilitarios.MontaListaDropDown(GetEscSerie(idSerie, descricao, idNivel, situacao), "IDSERIE", "DESCRICAODETALHADA");
        }        

        /// <summary>
        /// Deletes the given row. The host name and page URL come in as arguments here, while
        /// Gravar reads them from the Page.
        /// </summary>
        public void Excluir(DsESCSERIE.ESCSERIERow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {                
                using (OracleConnection Conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    OracleTransaction Trans = null;
                    try
                    {
                        Conn.Open();

                        int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.SÉRIES_CURSOS; //ESCSERIE
                        // The audit parameters are set on the open connection before the
                        // transaction begins, so the delete runs in a session that already has
                        // them.
                        new ControleAcesso.Classes.Auditoria.AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", Conn, funcionalidade);

                        Trans = Conn.BeginTransaction();
                        // No page is passed, because the row to delete is already supplied.
                        Utilitarios.Gravar(null, dr, AcoesPagina.Excluir, Conn, Trans);
                        Trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Trans is still null if Open or the audit call failed, and in that case
                        // there is nothing to roll back.
                        if (Trans != null)
                            Trans.Rollback();                        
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
        /// Inserts or updates according to acao and returns the result of Utilitarios.Gravar as a
        /// decimal. Any failure is rethrown, so the initial 0 is never returned after an error.
        /// </summary>
        public decimal Gravar(Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, AcoesPagina acao)
        {
            decimal retorno = 0;
            using (OracleConnection Conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
            {
                OracleTransaction Trans = null;
                try
                {
                    Conn.Open();

                    int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.SÉRIES_CURSOS; //ESCSERIE
                    // Unlike Excluir, the host name and URL are read from the page's current
                    // request, so pagina must not be null.
                    new ControleAcesso.Classes.Auditoria.AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", Conn, funcionalidade);

                    Trans = Conn.BeginTransaction();

                    // Only a blank row with the ESCSERIE schema is passed; Utilitarios.Gravar also
                    // receives the page, whereas Excluir passes a filled row.
                    DataRow dr = new DsESCSERIE.ESCSERIEDataTable().NewRow();
                    // Convert.ToDecimal turns a null result into 0, and a non-numeric result
                    // throws, which rolls the transaction back.
                    retorno = Convert.ToDecimal(Utilitarios.Gravar(pagina, dr, acao, Conn, Trans));

                    Trans.Commit();
                }
                catch (Exception ex)
                {
                    if (Trans != null)
                        Trans.Rollback();
                    throw new Exception(ex.Message);
                }
            }
            return retorno;
        }        
    }        
}
