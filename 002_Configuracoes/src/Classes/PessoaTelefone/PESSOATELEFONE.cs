/*
 * Reads and writes a person's telephone records in an Oracle database. The query method sets up a
 * six-field filter, a join of PESSOATELEFONE to PESSOAENDERECO and a select list with two derived
 * description columns. It passes these to READ.Pesquisar, which fills a typed DataTable, and the
 * by-person lookup reuses it with only the person id. Insert builds one new row, while update
 * takes a table the caller has already filled. Both write methods pass the caller's connection and
 * transaction to Utilitarios.Gravar, so the caller decides on commit or rollback.
 */
using System;
using System.Configuration;
using System.Data.OracleClient;
using System.Text;
using Utils.Classes;

namespace Configuracoes.Classes.PessoaTelefone
{
    public class PESSOATELEFONE
    {
        public DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable getPessoaTelefoneGenerico(string idPessoa, string idPessoaTelefone, string telefone, string tipo, string idPessoaEndereco, string situacao)
        {
            try
            {
                using (var dt = new DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable())
                {
                    // Each of the six entries pairs a table column with a parameter name, a value
                    // type, a search mode and the caller's value, in the same order as the method
                    // parameters.
                    READ.CamposPesq2 campPesq = new READ.CamposPesq2(6);
                    campPesq.ListaCampos[0].NomeCampo = "P.IDPESSOA"; campPesq.ListaCampos[0].NomeParametro = "idpessoa"; campPesq.ListaCampos[0].TipoCampo = READ.DomTipoCampo.INTEIRO; campPesq.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.IGUAL; campPesq.ListaCampos[0].ValorPesquisa = idPessoa;
                    campPesq.ListaCampos[1].NomeCampo = "P.IDPESSOATELEFONE"; campPesq.ListaCampos[1].NomeParametro = "idpessoatelefone"; campPesq.ListaCampos[1].TipoCampo = READ.DomTipoCampo.INTEIRO; campPesq.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.IGUAL; campPesq.ListaCampos[1].ValorPesquisa = idPessoaTelefone;
                    // The telephone entry uses PROCURA_QQ_LADO rather than IGUAL, the equality
                    // mode that the other five entries use.
                    campPesq.ListaCampos[2].NomeCampo = "P.TELEFONE"; campPesq.ListaCampos[2].NomeParametro = "telefone"; campPesq.ListaCampos[2].TipoCampo = READ.DomTipoCampo.STRING; campPesq.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.PROCURA_QQ_LADO; campPesq.ListaCampos[2].ValorPesquisa = telefone;
                    campPesq.ListaCampos[3].NomeCampo = "P.TIPO"; campPesq.ListaCampos[3].NomeParametro = "tipo"; campPesq.ListaCampos[3].TipoCampo = READ.DomTipoCampo.INTEIRO; campPesq.ListaCampos[3].TipoPesquisa = READ.DomTipoPesq.IGUAL; campPesq.ListaCampos[3].ValorPesquisa = tipo;
                    campPesq.ListaCampos[4].NomeCampo = "P.IDPESSOAENDERECO"; campPesq.ListaCampos[4].NomeParametro = "idpessoaendereco"; campPesq.ListaCampos[4].TipoCampo = READ.DomTipoCampo.INTEIRO; campPesq.ListaCampos[4].TipoPesquisa = READ.DomTipoPesq.IGUAL; campPesq.ListaCampos[4].ValorPesquisa = idPessoaEndereco;
                    campPesq.ListaCampos[5].NomeCampo = "P.SITUACAO"; campPesq.ListaCampos[5].NomeParametro = "situacao"; campPesq.ListaCampos[5].TipoCampo = READ.DomTipoCampo.INTEIRO; campPesq.ListaCampos[5].TipoPesquisa = READ.DomTipoPesq.IGUAL; campPesq.ListaCampos[5].ValorPesquisa = situacao;

                    StringBuilder stbTabelasJoin = new StringBuilder();
                    stbTabelasJoin.Append("PESSOATELEFONE P ");
                    // The LEFT JOIN keeps phones that have no linked address. It matches on both
                    // person id and address id, so an address that belongs to another person is
                    // never joined.
                    stbTabelasJoin.Append("LEFT JOIN PESSOAENDERECO PE ON P.IDPESSOA = PE.IDPESSOA AND P.IDPESSOAENDERECO = PE.IDPESSOAENDERECO ");

                    StringBuilder stbSelDadosGravados = new StringBuilder();
                    // Maps TIPO 1, 2 and 3 to CELULAR, COMERCIAL and FAX. Any other value falls to
                    // the ELSE branch and gets RESIDENCIAL, including a NULL TIPO, because NULL =
                    // 1 is not true in SQL.
                    stbSelDadosGravados.Append("P.IDPESSOA, P.IDPESSOATELEFONE, P.TELEFONE, P.TIPO, P.IDPESSOAENDERECO, P.SITUACAO, CASE WHEN P.TIPO = 1 THEN 'CELULAR' WHEN P.TIPO = 2 THEN 'COMERCIAL' WHEN P.TIPO = 3 THEN 'FAX' ELSE 'RESIDENCIAL' END AS DESCTIPO, ");
                    // When the phone has an address link, this joins the municipality name looked
                    // up by PE.IDMUNICIPIO with the street and neighbourhood of the joined
                    // address.
                    stbSelDadosGravados.Append("CASE WHEN P.IDPESSOAENDERECO IS NULL THEN '' ELSE (SELECT M.NOME FROM MUNICIPIO M WHERE M.IDMUNICIPIO = PE.IDMUNICIPIO) || NVL(' ' || PE.LOGRADOURO,'') ||  NVL(' - BAIRRO: ' || PE.BAIRRO,'') END AS DESCENDERECO");

                    // The connection string is read from the "ConnectionString" configuration
                    // entry on every call. This read does not join any caller transaction, unlike
                    // the two write methods.
                    READ.Pesquisar(dt, stbTabelasJoin.ToString(), campPesq, stbSelDadosGravados.ToString(), "P.IDPESSOATELEFONE", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                // Callers receive only a base Exception carrying the original message. The
                // original exception type, the inner exception and the stack trace are not kept.
                throw new Exception(ex.Message);
            }
        }

        #region Telefone

        public DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable getPessoaTelefoneByIDPessoa(string idPessoa)
        {
            try
            {
                // Only the person id is passed; the other five filter values are null.
                return this.getPessoaTelefoneGenerico(idPessoa, null, null, null, null, null);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The caller supplies the telephone id, because this method does not generate one.
        /// </summary>
        public void IncluirPessoaTelefone(decimal idPessoa,
                                          decimal idPessoaTelefone,
                                          string telefone,
                                          decimal tipo,
                                          decimal situacao,
                                          decimal? idPessoaEndereco,
                                          OracleConnection cnx,
                                          OracleTransaction tran)
        {
            try
            {
                var dtTelefone = new DsPESSOATELEFONE.PESSOATELEFONEDataTable();
                var drTelefone = dtTelefone.NewPESSOATELEFONERow();

                drTelefone.IDPESSOA = idPessoa;
                drTelefone.IDPESSOATELEFONE = idPessoaTelefone;
                drTelefone.TELEFONE = telefone;
                drTelefone.TIPO = tipo;
                drTelefone.SITUACAO = situacao;
                // A null address id is stored as a database null through the typed setter, since a
                // null cannot be assigned to the decimal property.
                if (idPessoaEndereco == null)
                {
                    drTelefone.SetIDPESSOAENDERECONull();
                }
                else
                {
                    drTelefone.IDPESSOAENDERECO = (decimal)idPessoaEndereco;
                }

                // Adding the row makes it part of the table handed to Gravar; a row from
                // NewPESSOATELEFONERow alone is not in the table.
                dtTelefone.AddPESSOATELEFONERow(drTelefone);

                Utilitarios.Gravar(dtTelefone, cnx, tran);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Whatever rows and changes the caller put in dtTelefone are passed on unchanged.
        /// </summary>
        public void AtualizarPessoaTelefone(DsPESSOATELEFONE.PESSOATELEFONEDataTable dtTelefone, OracleConnection cnx, OracleTransaction tran)
        {
            try
            {
                Utilitarios.Gravar(dtTelefone, cnx, tran);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion
    }
}
