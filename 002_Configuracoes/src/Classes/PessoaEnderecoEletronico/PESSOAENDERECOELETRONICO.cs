/*
 * Reads and writes a person's electronic addresses in the PESSOAENDERECOELETRONICO table. All
 * reads go through getPessoaEnderecoEletronicoGenerico, which describes six optional filters and
 * hands them to READ.Pesquisar; the two narrower readers are fixed-argument wrappers around it.
 * The insert and update methods write through Utilitarios.Gravar using a connection and
 * transaction supplied by the caller. Every method catches any exception and rethrows a plain
 * Exception holding only the original message, so the original exception type and stack trace do
 * not reach callers.
 */
using Configuracoes.Classes.PessoaEnderecoEletronico;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Data.OracleClient;
using Utils.Classes;
using static Utils.Classes.READ;

namespace Configuracoes.Classes.PessoaEnderecoEletronico
{
    public class PESSOAENDERECOELETRONICO
    {
        /// <summary>
        /// Returns rows matching whichever of the six filter values are supplied, along with a
        /// computed DESCTIPO column, ordered by the address id.
        /// </summary>
        public DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable getPessoaEnderecoEletronicoGenerico(string idPessoa, string idPessoaEnderecoEletronico, string descricao, string tipo, string principal, string situacao)
        {
            try
            {
                using (DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable dt = new DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable())
                {

                    // The count of 6 must match the number of ListaCampos entries filled in below;
                    // index 5 is the highest one used.
                    CamposPesq2 campos = new CamposPesq2(6);

                    //Campos Pesquisa//
                    campos.ListaCampos[0].NomeCampo = "P.IDPESSOA";
                    campos.ListaCampos[0].NomeParametro = "idpessoa";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.Numero;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.Igual;
                    campos.ListaCampos[0].ValorPesquisa = idPessoa;

                    campos.ListaCampos[1].NomeCampo = "P.IDPESSOAENDERECOELETRONICO";
                    campos.ListaCampos[1].NomeParametro = "idPessoaEnderecoEletronico";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.Numero;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.Igual;
                    campos.ListaCampos[1].ValorPesquisa = idPessoaEnderecoEletronico;

                    campos.ListaCampos[2].NomeCampo = "P.DESCRICAO";
                    campos.ListaCampos[2].NomeParametro = "descricao";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.Texto;
                    // The description is the only text filter and the only one using Contem. Every
                    // other filter is numeric and uses Igual.
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.Contem;
                    campos.ListaCampos[2].ValorPesquisa = descricao;

                    campos.ListaCampos[3].NomeCampo = "P.TIPO";
                    campos.ListaCampos[3].NomeParametro = "tipo";
                    campos.ListaCampos[3].TipoCampo = DomTipoCampo.Numero;
                    campos.ListaCampos[3].TipoPesquisa = DomTipoPesq.Igual;
                    campos.ListaCampos[3].ValorPesquisa = tipo;

                    campos.ListaCampos[4].NomeCampo = "P.PRINCIPAL";
                    campos.ListaCampos[4].NomeParametro = "principal";
                    campos.ListaCampos[4].TipoCampo = DomTipoCampo.Numero;
                    campos.ListaCampos[4].TipoPesquisa = DomTipoPesq.Igual;
                    campos.ListaCampos[4].ValorPesquisa = principal;

                    campos.ListaCampos[5].NomeCampo = "P.SITUACAO";
                    campos.ListaCampos[5].NomeParametro = "situacao";
                    campos.ListaCampos[5].TipoCampo = DomTipoCampo.Numero;
                    campos.ListaCampos[5].TipoPesquisa = DomTipoPesq.Igual;
                    campos.ListaCampos[5].ValorPesquisa = situacao;

                    // The select list labels TIPO 1 as 'HOMEPAGE' and any other TIPO value as
                    // 'EMAIL'. The connection string is read from the "ConnectionString" entry in
                    // the application config on every call.
                    Utils.Classes.READ.Pesquisar(dt, "PESSOAENDERECOELETRONICO P", campos, "P.IDPESSOA, P.IDPESSOAENDERECOELETRONICO, P.DESCRICAO, P.TIPO, P.PRINCIPAL, P.SITUACAO, CASE WHEN P.TIPO = 1 THEN 'HOMEPAGE' ELSE 'EMAIL' END AS DESCTIPO", "P.IDPESSOAENDERECOELETRONICO", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable getPessoaEnderecoEletronicoByIdPessoa(string idPessoa)
        {
            try
            {
                // Filters by person only and passes null for the other five filters.
                return getPessoaEnderecoEletronicoGenerico(idPessoa, null, null, null, null, null);
            }
            catch (
                Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public string getPessoaEnderecoEletronicoPrincipalByIdPessoa(string idPessoa)
        {
            try
            {
                string retorno = string.Empty;
                // Fixes principal and situacao to "1" and leaves the address id, description and
                // type unfiltered.
                DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable dtPessoasEnderecosEletronicos = getPessoaEnderecoEletronicoGenerico(idPessoa, null, null, null, "1", "1");

                if (dtPessoasEnderecosEletronicos != null && dtPessoasEnderecosEletronicos.Rows.Count > 0)
                {
                    foreach (DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTARow row in dtPessoasEnderecosEletronicos)
                    {
                        // Joins the descriptions with commas. For example, rows "a@x" and "b@y"
                        // build "a@x,b@y,".
                        retorno += row.DESCRICAO + ",";
                    }

                    // Strips the trailing comma, so the example becomes "a@x,b@y". This runs only
                    // when at least one row exists; with no rows, string.Empty is returned.
                    retorno = retorno.Remove(retorno.Length - 1, 1);
                }

                return retorno;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void IncluirPessoaEnderecoEletronico(decimal idPessoa, decimal idPessoaEnderecoEletronico, string descricao, decimal tipo, decimal principal, decimal situacao, OracleConnection cnx, OracleTransaction tran)
        {
            try
            {
                // Builds a fresh typed table with a single new row, so Gravar receives exactly one
                // row in the Added state. The argument order must follow the typed row's column
                // order.
                DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICODataTable dtEnderecosEletronico = new DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICODataTable();
                dtEnderecosEletronico.AddPESSOAENDERECOELETRONICORow(idPessoa, idPessoaEnderecoEletronico, descricao, tipo,
                    principal, situacao);

                // Writes on the caller's connection and transaction. This method neither opens,
                // commits nor rolls back, so the caller decides whether the insert persists.
                Utilitarios.Gravar(dtEnderecosEletronico, cnx, tran);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void AtualizarPessoaEnderecoEletronico(DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICODataTable dtEndElet,
            OracleConnection cnx, OracleTransaction tran)
        {
            try
            {
                // Saves whatever pending changes the caller's table holds, within the caller's
                // transaction.
                Utilitarios.Gravar(dtEndElet, cnx, tran);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

    }
}
