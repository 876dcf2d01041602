/*
 * Looks up and saves municipality records. GetMunicipio queries MUNICIPIO left-joined with PAIS
 * using six optional filters, and the drop-down and single-field lookups all go through it.
 * Excluir and Gravar follow the same sequence: open a connection from the "ConnectionString"
 * setting, set audit parameters on that connection, begin a transaction, pass the row to
 * Utilitarios.Gravar, then commit, or roll back on error. Every method rethrows failures as a new
 * Exception that carries only the original message.
 */
using System;
using Utils.Classes;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using System.Web.UI;
using ControleAcesso.Classes.Auditoria;

namespace Configuracoes.Classes.Municipio
{
    public class MUNICIPIO
    {
        /// <summary>
        /// Each argument fills one slot of the search-field list. The ids and situacao use numeric
        /// equality, uf uses text equality, and nome and cep use a text "contains" match. The
        /// result columns add the country name as NOMEPAIS, and rows are ordered by municipality
        /// name.
        /// </summary>
        public DsMUNICIPIO.MUNICIPIODataTable GetMunicipio(string idMunicipio, string nome, string idPais, string uf, string situacao, string cep)
        {
            try
            {
                using (DsMUNICIPIO.MUNICIPIODataTable dtb = new DsMUNICIPIO.MUNICIPIODataTable())
                {
                    // The capacity of 6 must match the slots 0 to 5 filled below, so a new filter
                    // needs both a larger count and a new slot.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(6);
                    campos.ListaCampos[0].NomeCampo = "M.IDMUNICIPIO";
                    campos.ListaCampos[0].NomeParametro = "idmunicipio";
                    campos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.Numerico;
                    campos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.Igual;
                    campos.ListaCampos[0].ValorPesquisa = idMunicipio;

                    campos.ListaCampos[1].NomeCampo = "M.NOME";
                    campos.ListaCampos[1].NomeParametro = "nome";
                    campos.ListaCampos[1].TipoCampo = READ.DomTipoCampo.Texto;
                    campos.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.Contem;
                    campos.ListaCampos[1].ValorPesquisa = nome;

                    campos.ListaCampos[2].NomeCampo = "M.IDPAIS";
                    campos.ListaCampos[2].NomeParametro = "idpais";
                    campos.ListaCampos[2].TipoCampo = READ.DomTipoCampo.Numerico;
                    campos.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.Igual;
                    campos.ListaCampos[2].ValorPesquisa = idPais;

                    campos.ListaCampos[3].NomeCampo = "M.UF";
                    campos.ListaCampos[3].NomeParametro = "uf";
                    campos.ListaCampos[3].TipoCampo = READ.DomTipoCampo.Texto;
                    campos.ListaCampos[3].TipoPesquisa = READ.DomTipoPesq.Igual;
                    campos.ListaCampos[3].ValorPesquisa = uf;

                    campos.ListaCampos[4].NomeCampo = "M.SITUACAO";
                    campos.ListaCampos[4].NomeParametro = "situacao";
                    campos.ListaCampos[4].TipoCampo = READ.DomTipoCampo.Numerico;
                    campos.ListaCampos[4].TipoPesquisa = READ.DomTipoPesq.Igual;
                    campos.ListaCampos[4].ValorPesquisa = situacao;

                    campos.ListaCampos[5].NomeCampo = "M.CEP";
                    campos.ListaCampos[5].NomeParametro = "cep";
                    campos.ListaCampos[5].TipoCampo = READ.DomTipoCampo.Texto;
                    campos.ListaCampos[5].TipoPesquisa = READ.DomTipoPesq.Contem;
                    campos.ListaCampos[5].ValorPesquisa = cep;

                    // Because of the LEFT JOIN, a municipality with no matching country still
                    // comes back, with NOMEPAIS null.
                    READ.Pesquisar(dtb,
                        "MUNICIPIO M LEFT JOIN PAIS P ON M.IDPAIS = P.IDPAIS",
                        campos,
                        "M.IDMUNICIPIO, M.NOME, M.IDPAIS, M.UF, M.SITUACAO, M.CEP, P.NOME AS NOMEPAIS",
                        "M.NOME",
                        null,
                        ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    return dtb;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public ListItem[] GetListaMunicipio(string idMunicipio, string nome, string idPais, string uf, string situacao, string cep)
        {
            try
            {
                // The list uses IDMUNICIPIO as each item's value and NOME as its text, so the
                // items keep the name order from GetMunicipio.
                return Utilitarios.MontaListaDropDown(GetMunicipio(idMunicipio, nome, idPais, uf, situacao, cep), "IDMUNICIPIO", "NOME");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public string GetUFByIDMunicipio(string idMunicipio)
        {
            try
            {
                DsMUNICIPIO.MUNICIPIODataTable TMP_MUNICIPIO = new DsMUNICIPIO.MUNICIPIODataTable();
                // Only the id filter is set. The value is read from the first returned row, so
                // when no row matches, the indexing throws and the catch rethrows that error.
                TMP_MUNICIPIO = GetMunicipio(idMunicipio, null, null, null, null, null);

                // The check goes through the untyped column indexer because reading a typed
                // DataSet property on a DBNull column throws instead of returning null.
                if (TMP_MUNICIPIO[0]["UF"] != DBNull.Value)
                {
                    return TMP_MUNICIPIO[0].UF;
                }
                else
                {
                    return string.Empty;
                } // if (TMP_MUNICIPIO[0]["UF"] != DBNull.Value)
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public string GetCEPByIDMunicipio(string idMunicipio)
        {
            try
            {
                DsMUNICIPIO.MUNICIPIODataTable TMP_MUNICIPIO = new DsMUNICIPIO.MUNICIPIODataTable();
                TMP_MUNICIPIO = GetMunicipio(idMunicipio, null, null, null, null, null);

                // IsCEPNull is the typed-row way to test for DBNull before reading CEP, for the
                // same reason as the UF check.
                if (!TMP_MUNICIPIO[0].IsCEPNull())
                {
                    return TMP_MUNICIPIO[0].CEP;
                }
                else
                {
                    return string.Empty;
                } // if (!TMP_MUNICIPIO[0].IsCEPNull())
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public string GetIdPaisByIDMunicipio(string idMunicipio)
        {
            try
            {
                DsMUNICIPIO.MUNICIPIODataTable TMP_MUNICIPIO = new DsMUNICIPIO.MUNICIPIODataTable();
                TMP_MUNICIPIO = GetMunicipio(idMunicipio, null, null, null, null, null);

                // There is no null test here, so a DBNull IDPAIS makes the typed getter throw, and
                // that error is rethrown like any other.
                return TMP_MUNICIPIO[0].IDPAIS.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Unlike Gravar, the audit hostname and URL arrive as arguments instead of from a Page, so
        /// this method can run without one.
        /// </summary>
        public void Excluir(DsMUNICIPIO.MUNICIPIORow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction tran = null;

                    try
                    {
                        conn.Open();

                        // The audit parameters are written through the open connection under the
                        // municipality functionality code. This happens before BeginTransaction,
                        // so that call runs outside the transaction.
                        int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.Municipio;

                        (new AUDITORIA()).SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", conn, funcionalidade);

                        tran = conn.BeginTransaction();

                        // The page argument is null because the row to delete is supplied
                        // directly.
                        Utilitarios.Gravar(null, dr, AcoesPagina.Excluir, conn, tran);

                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        // tran stays null when opening the connection or setting audit parameters
                        // fails, and then there is nothing to roll back.
                        if (tran != null)
                            tran.Rollback();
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
        /// The new row is filled from the page by ValidaPreenchimento, which returns a message. An
        /// empty message lets the save proceed. Otherwise nothing is written and msg carries the
        /// text back to the caller through the ref parameter.
        /// </summary>
        public void Gravar(Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, AcoesPagina acao, ref string msg)
        {
            DsMUNICIPIO.MUNICIPIODataTable dtb = new DsMUNICIPIO.MUNICIPIODataTable();

            DataRow dr = dtb.NewRow();

            msg = Utilitarios.ValidaPreenchimento(pagina, dr);

            if (msg == string.Empty)
            {
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction tran = null;

                    try
                    {
                        conn.Open();

                        // Here the audit hostname and URL come from the page's current request.
                        int funcionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.Municipio;

                        (new AUDITORIA()).SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", conn, funcionalidade);

                        tran = conn.BeginTransaction();

                        // acao is passed through unchanged, so this one method serves whichever
                        // page action the caller selects.
                        Utilitarios.Gravar(pagina, dr, acao, conn, tran);

                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (tran != null)
                            tran.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            } // if (msg == string.Empty)
        }
    }
}
