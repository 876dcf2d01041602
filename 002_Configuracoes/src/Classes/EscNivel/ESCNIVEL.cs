/*
 * Reads, deletes and saves rows of the ESCNIVEL table in an Oracle database through shared helpers
 * in Utils.Classes. GetEscNivel builds a three-field filter and fills a typed table, which
 * GetListaEscNivel turns into drop-down items. Excluir and Gravar share one write sequence: open a
 * connection from the "ConnectionStringOracleProvider" setting, set audit parameters on it for the
 * CADNIVELENSINO functionality, begin a transaction, call Utilitarios.Gravar, then commit, rolling
 * back on failure.
 */
using ControleAcesso.Classes.Auditoria;
using System;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;

namespace Configuracoes.Classes.EscNivel
{
    public class ESCNIVEL
    {
        /// <summary>
        /// All three arguments are passed as strings; idNivel and situacao are tagged as numeric
        /// equality filters, descricao as a text "contained" filter.
        /// </summary>
        public DsESCNIVEL.ESCNIVELDataTable GetEscNivel(string idNivel, string descricao, string situacao)
        {
            try
            {
                using (DsESCNIVEL.ESCNIVELDataTable dt = new DsESCNIVEL.ESCNIVELDataTable())
                {
                    #region Read

                    // Sized for exactly three fields, and indexes 0 to 2 are each filled below.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(3);

                    campos.ListaCampos[0].NomeCampo = "IDNIVEL";
                    campos.ListaCampos[0].NomeParametro = "idnivel";
                    campos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.Numero;
                    campos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.Igual;
                    campos.ListaCampos[0].ValorPesquisa = idNivel;

                    campos.ListaCampos[1].NomeCampo = "DESCRICAO";
                    campos.ListaCampos[1].NomeParametro = "descricao";
                    campos.ListaCampos[1].TipoCampo = READ.DomTipoCampo.Texto;
                    campos.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.Contido;
                    campos.ListaCampos[1].ValorPesquisa = descricao;

                    campos.ListaCampos[2].NomeCampo = "SITUACAO";
                    campos.ListaCampos[2].NomeParametro = "situacao";
                    campos.ListaCampos[2].TipoCampo = READ.DomTipoCampo.Numero;
                    campos.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.Igual;
                    campos.ListaCampos[2].ValorPesquisa = situacao;

                    // Selects IDNIVEL, DESCRICAO and SITUACAO from ESCNIVEL, ordered by DESCRICAO,
                    // into dt.
                    Utils.Classes.READ.Pesquisar(dt, "ESCNIVEL", campos, "IDNIVEL, DESCRICAO, SITUACAO", "DESCRICAO", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);

                    #endregion Read

                    return dt;
                }
            }
            catch (Exception exc)
            {
                // Rethrows as a new exception carrying only the original message text.
                throw new Exception(exc.Message);
            }
        }

        public ListItem[] GetListaEscNivel(string idNivel, string descricao, string situacao)
        {
            // Items take their value from IDNIVEL and their text from DESCRICAO, in the DESCRICAO
            // order of the query.
            return Utilitarios.MontaListaDropDown(GetEscNivel(idNivel, descricao, situacao), "IDNIVEL", "DESCRICAO");
        }

        public void Excluir(DsESCNIVEL.ESCNIVELRow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (OracleConnection objConn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    // Stays null until BeginTransaction succeeds, so the catch rolls back only a
                    // transaction that exists.
                    OracleTransaction objTrans = null;
                    try
                    {
                        objConn.Open();

                        int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.CADNIVELENSINO;
                        // Audit parameters are set on the open connection before the transaction
                        // begins, using the host name and page URL supplied by the caller.
                        new AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", objConn, funcionalidade);
                        objTrans = objConn.BeginTransaction();

                        // No page is passed; only the given row goes to the helper, with the
                        // Delete action, inside the transaction.
                        Utilitarios.Gravar(null, dr, AcoesPagina.Delete, objConn, objTrans);

                        objTrans.Commit();
                    }
                    catch (Exception exc)
                    {
                        if (objTrans != null)
                            objTrans.Rollback();
                        throw new Exception(exc.Message);
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }
        }

        /// <summary>
        /// Validates and then writes one row with the given action, returning the helper's result
        /// as a decimal; msg receives the validation message.
        /// </summary>
        public decimal Gravar(System.Web.UI.Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, Utils.Classes.AcoesPagina acao, ref string msg)
        {
            decimal Retorno = 0;
            DsESCNIVEL.ESCNIVELDataTable dt = new DsESCNIVEL.ESCNIVELDataTable();
            System.Data.DataRow dr;

            // A new row from a fresh table is handed to ValidaPreenchimento together with the
            // page.
            dr = dt.NewRow();

            msg = Utils.Classes.Utilitarios.ValidaPreenchimento(pagina, dr);

            // An empty message means validation passed; otherwise no connection is opened and 0 is
            // returned with msg set.
            if (msg == string.Empty)
            {
                using (System.Data.OracleClient.OracleConnection objConn = new System.Data.OracleClient.OracleConnection(System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    System.Data.OracleClient.OracleTransaction objTrans = null;
                    try
                    {
                        objConn.Open();

                        int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.CADNIVELENSINO;
                        // Unlike Excluir, the host name and URL are taken from the page's own
                        // request.
                        new AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(),
                                                                       "s", objConn, funcionalidade);

                        objTrans = objConn.BeginTransaction();

                        Retorno = Convert.ToDecimal(Utils.Classes.Utilitarios.Gravar(pagina, dr, acao, objConn, objTrans));

                        objTrans.Commit();
                    }
                    catch (Exception exc)
                    {
                        // A failure in Open or in the audit setup leaves objTrans null, so there
                        // is nothing to roll back.
                        if (objTrans != null)
                            objTrans.Rollback();
                        throw new Exception(exc.Message);
                    }
                }
            }

            return Retorno;
        }
    }
}
