/*
 * Queries, lists, deletes and saves modality rows from the ESCMODALIDADE table, joined to
 * ESCNIVEL, in Oracle through the "ConnectionStringOracleProvider" connection string.
 * GetEscModalidade turns its four arguments into search fields for READ.Pesquisar, and
 * GetListaEscModalidade turns that result into dropdown items. Excluir and Gravar follow the same
 * order: open a connection, call AUDITORIA.SetarParametrosAuditoriaOracle on it, begin a
 * transaction, hand the row to Utilitarios.Gravar, then commit, or roll back if any step throws.
 * Caught exceptions are rethrown as a plain Exception that keeps only the original message.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Configuration;
using System.Data.OracleClient;
using ControleAcesso.Classes.Auditoria;
using Utils.Classes;


namespace Configuracoes.Classes.EscModalidade
{
    public class ESCMODALIDADE
    {

        /// <summary>
        /// Because of the INNER JOIN, a modality whose IDNIVEL has no matching ESCNIVEL row is not
        /// returned.
        /// </summary>
        public Configuracoes.Classes.EscModalidade.DsESCMODALIDADE.ESCMODALIDADEDataTable GetEscModalidade(string idModalidade, string descricao, string idNivel, string situacao)
        {
            try
            {
                using (Configuracoes.Classes.EscModalidade.DsESCMODALIDADE.ESCMODALIDADEDataTable dt = new Configuracoes.Classes.EscModalidade.DsESCMODALIDADE.ESCMODALIDADEDataTable())
                {
                    // The count passed here matches the four entries filled below at indexes 0 to
                    // 3, so adding a filter means raising it.
                    Utils.Classes.READ.CamposPesq2 campos = new Utils.Classes.READ.CamposPesq2(4);
                    campos.ListaCampos[0].NomeCampo = "M.IDMODALIDADE";
                    campos.ListaCampos[0].NomeParametro = "idModalidade";
                    campos.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.N;
                    campos.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
                    campos.ListaCampos[0].ValorPesquisa = idModalidade;

                    campos.ListaCampos[1].NomeCampo = "M.DESCRICAO";
                    campos.ListaCampos[1].NomeParametro = "descricao";
                    campos.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.C;
                    // Unlike the numeric fields, which use IGUAL, the description uses INICIAL as
                    // its search type.
                    campos.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.INICIAL;
                    campos.ListaCampos[1].ValorPesquisa = descricao;

                    campos.ListaCampos[2].NomeCampo = "M.IDNIVEL";
                    campos.ListaCampos[2].NomeParametro = "idnivel";
                    campos.ListaCampos[2].TipoCampo = Utils.Classes.READ.DomTipoCampo.N;
                    campos.ListaCampos[2].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
                    campos.ListaCampos[2].ValorPesquisa = idNivel;

                    campos.ListaCampos[3].NomeCampo = "M.SITUACAO";
                    campos.ListaCampos[3].NomeParametro = "situacao";
                    campos.ListaCampos[3].TipoCampo = Utils.Classes.READ.DomTipoCampo.N;
                    campos.ListaCampos[3].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
                    campos.ListaCampos[3].ValorPesquisa = situacao;
                    // Arguments in order: the FROM expression, the filters, the select list with
                    // the level description aliased as DESCRICAONIVEL, and the ORDER BY column
                    // M.DESCRICAO.
                    Utils.Classes.READ.Pesquisar(dt, 
                        "ESCMODALIDADE M INNER JOIN ESCNIVEL N ON (M.IDNIVEL = N.IDNIVEL)",
                        campos, 
                        "M.IDMODALIDADE, M.DESCRICAO, M.IDNIVEL, N.DESCRICAO AS DESCRICAONIVEL, M.SITUACAO",
                        "M.DESCRICAO",
                        null,
                        ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Takes the same filters as GetEscModalidade. IDMODALIDADE becomes each item's value and
        /// the modality DESCRICAO its text.
        /// </summary>
        public ListItem[] GetListaEscModalidade(string idModalidade, string descricao, string idNivel, string situacao)
        {
            return Utils.Classes.Utilitarios.MontaListaDropDown(
                GetEscModalidade(idModalidade, descricao, idNivel, situacao),
                "IDMODALIDADE",
                "DESCRICAO");
        }

        /// <summary>
        /// The host name and page URL come in as arguments here, while Gravar reads them from the
        /// Page's Request.
        /// </summary>
        public void Excluir(
            Configuracoes.Classes.EscModalidade.DsESCMODALIDADE.ESCMODALIDADERow dr, 
            string idEmpresaLogada, 
            string idUsuarioLogado, 
            string siglaModulo, 
            string hostname, 
            string urlPagina)
        {
            try
            {
                using (OracleConnection con = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    OracleTransaction tras = null;

                    try
                    {
                        con.Open();

                        //SEGURANÇA 
                        int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.Auditoria;
                        // Receives the connection, so it must run after con.Open. It runs before
                        // BeginTransaction, so the audit call is not part of the transaction.
                        new AUDITORIA().SetarParametrosAuditoriaOracle(
                            idEmpresaLogada,
                            idUsuarioLogado,
                            siglaModulo,
                            hostname,
                            urlPagina,
                            "s",            //--indexador da tabela para associação em clçausula foi setada como "s"
                            con,            //--conexao aberta
                            funcionalidade  //--work a ser efetuado
                            );

                        // Utilitarios.Gravar is called with a null page and AcoesPagina.Excluir,
                        // so only the row and the transaction decide what is deleted.
                        tras = con.BeginTransaction();
                        Utils.Classes.Utilitarios.Gravar(
                            null,
                            dr,
                            Utils.Classes.AcoesPagina.Excluir,
                            con,
                            tras
                            );
                        
                        tras.Commit();
                    }
                    catch (Exception ex)
                    {
                        // tras is still null if Open or the audit call failed, so Rollback only
                        // runs once a transaction has begun.
                        if (tras != null)
                            tras.Rollback();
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
        /// Returns the value Utilitarios.Gravar gives back, converted to decimal. Any validation
        /// message goes back to the caller through msg.
        /// </summary>
        public decimal Gravar(
            System.Web.UI.Page pagina,
            string idEmpresaLogada,
            string idUsuarioLogado,
            string siglaModulo,
            Utils.Classes.AcoesPagina acao,
            ref string msg)
        {
            decimal sequencia = 0;

            // The new row is not added to dt. The page and this row are handed to
            // ValidaPreenchimento and later to Utilitarios.Gravar.
            DsESCMODALIDADE.ESCMODALIDADEDataTable dt = new DsESCMODALIDADE.ESCMODALIDADEDataTable();
            var dr = dt.NewRow();

            // An empty result means validation passed. Any other text skips all database work.
            msg = Utils.Classes.Utilitarios.ValidaPreenchimento(pagina, dr);

            
            // When validation fails, no connection is opened and the method returns 0 with msg
            // holding the message.
            if (msg == string.Empty)
            {
                using (OracleConnection con = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    OracleTransaction tras = null;

                    try
                    {
                        con.Open();

                        //SEGURANÇA 
                        int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.Auditoria;
                        // Same audit step as in Excluir, but the host name and URL are taken from
                        // pagina.Request.
                        new AUDITORIA().SetarParametrosAuditoriaOracle(
                            idEmpresaLogada,
                            idUsuarioLogado,
                            siglaModulo,
                            pagina.Request.UserHostName,
                            pagina.Request.Url.ToString(),
                            "s",            //--indexador da tabela para associação em clçausula foi setada como "s"
                            con,            //--conexao aberta
                            funcionalidade  //--work a ser efetuado
                            );

                        tras = con.BeginTransaction();
                        // The acao argument selects the operation. Convert.ToDecimal turns a null
                        // result into 0.
                        sequencia = Convert.ToDecimal(
                            Utils.Classes.Utilitarios.Gravar(
                            pagina,
                            dr,
                            acao,
                            con,
                            tras
                            )
                        );

                        // Commits only after Utilitarios.Gravar returns without throwing, so the
                        // row change is either fully committed or rolled back in the catch.
                        tras.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (tras != null)
                            tras.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }

            // Still 0 if validation failed. Database errors do not reach this line, since the
            // catch rethrows them.
            return sequencia;
        }
    }
}
