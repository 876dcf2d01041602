/*
 * Reads, lists, deletes and saves rows of the PAIS table through shared helper routines, all on
 * the "ConnectionString" entry from configuration. GetPais builds three search fields and fills a
 * typed table ordered by NOME, and GetListaPaises turns that result into dropdown items. Excluir
 * and Gravar follow one pattern: open a connection, set audit parameters on it, then write inside
 * a transaction that is committed on success and rolled back on failure. Gravar first validates
 * the page input into a new row and writes nothing if validation returns a message.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.OleDb;
using ControleAcesso.Classes.Auditoria;
using Utils.Classes;

namespace Configuracoes.Classes.Pais
{
    public class PAIS
    {
        public DsPAIS.PAISDataTable GetPais(string idPais, string nome, string situacao)
        {
            try
            {
                using (DsPAIS.PAISDataTable dt = new Configuracoes.DsPAIS.PAISDataTable())
                {
                    Utils.Classes.READ.CamposPesq2 campos;
                    // Sized for exactly three fields; indices 0 to 2 are each filled below.
                    campos = new Utils.Classes.READ.CamposPesq2(3);
                    campos.ListaCampos[0].NomeCampo = "IDPAIS";
                    campos.ListaCampos[0].NomeParametro = "idpais";
                    campos.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.NUMBER;
                    campos.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
                    campos.ListaCampos[0].ValorPesquisa = idPais;

                    campos.ListaCampos[1].NomeCampo = "NOME";
                    campos.ListaCampos[1].NomeParametro = "nome";
                    campos.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.VARCHAR;
                    // NOME uses the INICIAR search type, while the two numeric fields use IGUAL.
                    campos.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.INICIAR;
                    campos.ListaCampos[1].ValorPesquisa = nome;

                    campos.ListaCampos[2].NomeCampo = "SITUACAO";
                    campos.ListaCampos[2].NomeParametro = "situacao";
                    campos.ListaCampos[2].TipoCampo = Utils.Classes.READ.DomTipoCampo.NUMBER;
                    campos.ListaCampos[2].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
                    campos.ListaCampos[2].ValorPesquisa = situacao;

                    // Selects IDPAIS, NOME and SITUACAO from PAIS, ordered by NOME.
                    Utils.Classes.READ.Pesquisar(dt, "PAIS", campos, "IDPAIS, NOME, SITUACAO", "NOME", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception erro)
            {
                // Rewrapping keeps only the message, so callers get a plain Exception without the
                // original type or stack trace.
                throw new Exception(erro.Message);
            }
        }
        public ListItem[] GetListaPaises(string idPais, string nome, string situacao)
        {
            // Runs the same filtered query as GetPais and hands the resulting table to the helper
            // with the IDPAIS and NOME column names.
            return Utilitarios.MontaListaDropDown(GetPais(idPais, nome, situacao), "IDPAIS", "NOME");
        }
        public void Excluir(DsPAIS.PAISRow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction trans = null;
                    try
                    {
                        conn.Open();
                        int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.Pais;
                        AUDITORIA audit = new AUDITORIA();
                        // Audit setup runs on the open connection before the transaction starts,
                        // so it is not part of the rollback; host and URL come from the caller's
                        // arguments.
                        audit.SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", conn, funcionalidade);

                        trans = conn.BeginTransaction();
                        // No page is passed; the row given by the caller is written with the
                        // EXCLUIR action.
                        Utils.Classes.Utilitarios.Gravar(null, dr, Utils.Classes.AcoesPagina.EXCLUIR, conn, trans);
                        trans.Commit();
                    }
                    catch (Exception erro)
                    {
                        // trans is still null when Open or the audit setup fails, so rollback is
                        // attempted only once a transaction has begun.
                        if (trans != null)
                            trans.Rollback();
                        throw new Exception(erro.Message);
                    }
                }
            }
            catch (Exception erro)
            {
                // Errors from the inner block are wrapped a second time here, still carrying only
                // the message.
                throw new Exception(erro.Message);
            }
        }
        public void Gravar(Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, AcoesPagina acao, ref string msg)
        {
            DsPAIS.PAISDataTable dt = new DsPAIS.PAISDataTable();
            // The new row is never added to the table; it only receives the validated page values.
            DataRow dr = dt.NewRow();

            // An empty string means validation passed; any other text is returned through msg and
            // the method ends without touching the database.
            msg = Utilitarios.ValidaPreenchimento(pagina, dr);
            if (msg == "")
            {
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction trans = null;
                    try
                    {
                        conn.Open();
                        int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.Pais;
                        AUDITORIA audit = new AUDITORIA();
                        // Unlike Excluir, host and URL are read from the page's current request.
                        audit.SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", conn, funcionalidade);

                        trans = conn.BeginTransaction();
                        // The caller's acao decides which write the helper performs with the page
                        // and row.
                        Utils.Classes.Utilitarios.Gravar(pagina, dr, acao, conn, trans);
                        trans.Commit();
                    }
                    catch (Exception erro)
                    {
                        if (trans != null)
                            trans.Rollback();
                        throw new Exception(erro.Message);
                    }
                }
            }
        }
    }
}
