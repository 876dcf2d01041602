/*
 * Reads, lists, deletes and saves rows of the ESCTEMPLATEHOR Oracle table, whose columns include
 * IDTEMPLATE, DESCRICAO, SITUACAO and a MAT, VES and NOT column for each of DOM through SAB. Reads
 * build a three-field filter for READ.Pesquisar, and the drop-down list reuses that read. Excluir
 * and Gravar each open their own connection from the "ConnectionStringOracleProvider" setting and
 * set audit parameters on it before starting a transaction. Each then calls Utilitarios.Gravar
 * inside that transaction, committing on success and rolling back on failure. Gravar first
 * validates the page and touches the database only when validation returns an empty message.
 */
namespace Configuracoes.Classes.EscTemplateHor
{
    using ControleAcesso.Classes.Auditoria;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.OracleClient;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Utils.Classes;

    public class ESCTEMPLATEHOR
    {
        public DsESCTEMPLATEHOR.ESCTEMPLATEHORDataTable GetEscTemplateHor(string idTemplate, string descricao, string situacao)
        {
            try
            {
                using (DsESCTEMPLATEHOR.ESCTEMPLATEHORDataTable dt = new DsESCTEMPLATEHOR.ESCTEMPLATEHORDataTable())
                {
                    // Sized for exactly three search fields, filled at indices 0 to 2 below.
                    READ.CamposPesq2 camposPesq = new READ.CamposPesq2(3);
                    camposPesq.ListaCampos[0].NomeCampo  = "IDTEMPLATE";
                    camposPesq.ListaCampos[0].NomeParametro    = "idtemplate";
                    camposPesq.ListaCampos[0].TipoCampo        = READ.DomTipoCampo.INTEIRO;
                    camposPesq.ListaCampos[0].TipoPesquisa     = READ.DomTipoPesq.IGUAL;
                    // IDTEMPLATE and SITUACAO are integer fields matched with IGUAL, while
                    // DESCRICAO is a string field matched with CONTEM.
                    camposPesq.ListaCampos[0].ValorPesquisa    = idTemplate;
                    camposPesq.ListaCampos[1].NomeCampo        = "DESCRICAO";
                    camposPesq.ListaCampos[1].NomeParametro    = "descricao";
                    camposPesq.ListaCampos[1].TipoCampo        = READ.DomTipoCampo.STRING;
                    camposPesq.ListaCampos[1].TipoPesquisa     = READ.DomTipoPesq.CONTEM;
                    camposPesq.ListaCampos[1].ValorPesquisa    = descricao;
                    camposPesq.ListaCampos[2].NomeCampo        = "SITUACAO";
                    camposPesq.ListaCampos[2].NomeParametro    = "situacao";
                    camposPesq.ListaCampos[2].TipoCampo        = READ.DomTipoCampo.INTEIRO;
                    camposPesq.ListaCampos[2].TipoPesquisa     = READ.DomTipoPesq.IGUAL;
                    camposPesq.ListaCampos[2].ValorPesquisa    = situacao;

                    // The column list names every column read into the typed table, and the
                    // connection string comes from the same setting used by Excluir and Gravar.
                    Utils.Classes.READ.Pesquisar(dt, "ESCTEMPLATEHOR", camposPesq, "IDTEMPLATE, DESCRICAO, SITUACAO, DOM_MAT, DOM_VES, DOM_NOT, SEG_MAT, SEG_VES, SEG_NOT, TER_MAT, TER_VES, TER_NOT, QUA_MAT, QUA_VES, QUA_NOT, QUI_MAT, QUI_VES, QUI_NOT, SEX_MAT, SEX_VES, SEX_NOT, SAB_MAT, SAB_VES, SAB_NOT", "IDTEMPLATE", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception e)
            {
                // Callers receive a plain Exception that carries only the original message, not
                // its type or stack trace.
                throw new Exception(e.Message);
            }
        }

        public ListItem[] GetListaEscTemplate(string idTemplate, string descricao, string situacao)
        {
            // Uses the same three filter arguments as GetEscTemplateHor, with IDTEMPLATE as the
            // item value and DESCRICAO as the item text.
            return Utilitarios.MontaListaDropDown(this.GetEscTemplateHor(idTemplate, descricao, situacao), "IDTEMPLATE", "DESCRICAO");
        }

        /// <summary>
        /// Unlike Gravar, this method receives the host name and page URL as arguments because it
        /// gets no Page.
        /// </summary>
        public void Excluir(DsESCTEMPLATEHOR.ESCTEMPLATEHORRow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (OracleConnection conexao = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    OracleTransaction myTransaction = null;
                    try
                    {
                        conexao.Open();

                        int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.EscTemplateHor;
                        // The audit parameters are set on the open connection before
                        // BeginTransaction, so this call runs outside the transaction that is
                        // committed or rolled back below.
                        new AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", conexao, funcionalidade);

                        myTransaction = conexao.BeginTransaction();

                        // No page is passed here, only the row to delete and the EXCLUIR action.
                        Utilitarios.Gravar(null, dr, AcoesPagina.EXCLUIR, conexao, myTransaction);

                        myTransaction.Commit();

                    }
                    catch (Exception e)
                    {
                        // myTransaction is still null when Open or the audit call fails, so in
                        // that case there is nothing to roll back.
                        if (myTransaction != null)
                            myTransaction.Rollback();
                        throw new Exception(e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

       public decimal Gravar(Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, AcoesPagina acao, ref string msg)
       {
            // Stays 0 when validation fails, so the caller then gets 0 and a non-empty msg.
            decimal idTemplate = 0;

            // The row comes from a new typed table and is handed with the page to
            // ValidaPreenchimento, whose returned text becomes msg.
            DataRow row = new DsESCTEMPLATEHOR.ESCTEMPLATEHORDataTable().NewRow();

            msg = Utilitarios.ValidaPreenchimento(pagina, row);

            if (msg == String.Empty)
            {
                using (OracleConnection conexao = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    OracleTransaction myTransaction = null;
                    try
                    {
                        conexao.Open();

                        int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.EscTemplateHor;
                        // The host name and URL for the audit come from the current page request.
                        new AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", conexao, funcionalidade);

                        myTransaction = conexao.BeginTransaction();

                        // The value returned by Utilitarios.Gravar is converted to decimal and
                        // becomes this method's result.
                        idTemplate = Convert.ToDecimal(Utilitarios.Gravar(pagina, row, acao, conexao, myTransaction));

                        myTransaction.Commit();

                    }
                    catch (Exception e)
                    {
                        if (myTransaction != null)
                            myTransaction.Rollback();
                        throw new Exception(e.Message);
                    }
                }
            }

            return idTemplate;
        }


   }
}
