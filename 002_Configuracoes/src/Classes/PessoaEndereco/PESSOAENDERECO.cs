/*
 * Reads and writes a person's addresses. getPessoaEnderecoGenerico builds one filter slot per
 * argument from CamposFiltro, infers from each slot's position whether it is numeric or text,
 * joins the country and municipality names, and fills a typed query table. The write methods pass
 * rows to Utilitarios.Gravar inside a connection and transaction owned by the caller.
 */
using System;
using System.Configuration;
using System.Data.OracleClient;
using System.Text;
using Utils.Classes;

namespace Configuracoes.Classes.PessoaEndereco
{
    public class PESSOAENDERECO
    {
        /// <summary>
        /// The index of each name must match the order of the arguments in
        /// getPessoaEnderecoGenerico. The type rules below test indexes (4 and 12 onward), so
        /// inserting a name in the middle changes how later fields are compared.
        /// </summary>
        private static readonly string[] CamposFiltro =
        {
            "PE.IDPESSOA", "PE.IDPESSOAENDERECO", "PE.IDPAIS", "PA.NOME", "PE.UF", "PE.IDMUNICIPIO", "M.NOME", "PE.LOGRADOURO",
            "PE.NUMERO", "PE.BAIRRO", "PE.COMPLEMENTO", "PE.CEP", "PE.SITUACAO", "PE.PRINCIPAL", "PE.TIPO"
        };

        // Filtros na ordem das colunas de PESSOAENDERECO_CONSULTA; os textos (exceto UF) pesquisam por "contém".
        public DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable getPessoaEnderecoGenerico(string idPessoa, string idPessoaEndereco,
            string idPais, string nomePais, string uf, string idMunicipio, string nomeMunicipio, string logradouro, string numero,
            string bairro, string complemento, string cep, string situacao, string principal, string tipo)
        {
            try
            {
                using (var dt = new DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable())
                {
                    string[] valores = { idPessoa, idPessoaEndereco, idPais, nomePais, uf, idMunicipio, nomeMunicipio, logradouro, numero,
                        bairro, complemento, cep, situacao, principal, tipo };
                    READ.CamposPesq2 campPesq = new READ.CamposPesq2(valores.Length);
                    for (int i = 0; i < valores.Length; i++)
                    {
                        // Numeric fields are the PE.ID columns (indexes 0, 1, 2 and 5) plus
                        // SITUACAO, PRINCIPAL and TIPO (12 to 14). Everything else, CEP and NUMERO
                        // included, is compared as text.
                        bool numerico = CamposFiltro[i].StartsWith("PE.ID") || i >= 12;
                        campPesq.ListaCampos[i].NomeCampo = CamposFiltro[i];
                        campPesq.ListaCampos[i].NomeParametro = "p" + i;
                        campPesq.ListaCampos[i].TipoCampo = numerico ? READ.DomTipoCampo.INTEIRO : READ.DomTipoCampo.STRING;
                        // Text fields match by CONTEM except index 4, UF, which must match
                        // exactly.
                        campPesq.ListaCampos[i].TipoPesquisa = numerico || i == 4 ? READ.DomTipoPesq.IGUAL : READ.DomTipoPesq.CONTEM;
                        campPesq.ListaCampos[i].ValorPesquisa = valores[i];
                    }

                    StringBuilder tabelas = new StringBuilder();
                    tabelas.Append("PESSOAENDERECO PE ");
                    tabelas.Append("LEFT JOIN PAIS PA ON PA.IDPAIS = PE.IDPAIS ");
                    // Both joins are LEFT, so an address without a country or municipality is
                    // still returned, with NOMEPAIS or NOMEMUNICIPIO null.
                    tabelas.Append("LEFT JOIN MUNICIPIO M ON M.IDMUNICIPIO = PE.IDMUNICIPIO ");

                    StringBuilder campos = new StringBuilder();
                    campos.Append("PE.IDPESSOA, PE.IDPESSOAENDERECO, PE.IDPAIS, PA.NOME AS NOMEPAIS, PE.UF, PE.IDMUNICIPIO, M.NOME AS NOMEMUNICIPIO, ");
                    campos.Append("PE.LOGRADOURO, PE.NUMERO, PE.BAIRRO, PE.COMPLEMENTO, PE.CEP, PE.SITUACAO, PE.PRINCIPAL, PE.TIPO, ");
                    // A TIPO other than 1 or 2, including null, is labelled CORRESPONDÊNCIA.
                    campos.Append("CASE WHEN PE.TIPO = 1 THEN 'RESIDENCIAL' WHEN PE.TIPO = 2 THEN 'COMERCIAL' ELSE 'CORRESPONDÊNCIA' END AS DESCTIPO");

                    // This class reads from the ConnectionString entry, not the Oracle provider
                    // entry the school classes use.
                    READ.Pesquisar(dt, tabelas.ToString(), campPesq, campos.ToString(), "PE.IDPESSOAENDERECO", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable getPessoaEnderecoByIdPessoa(decimal idPessoa)
        {
            // Every slot except idPessoa is null.
            return getPessoaEnderecoGenerico(idPessoa.ToString(), null, null, null, null, null, null, null, null, null, null, null, null, null, null);
        }

        // Grava as linhas alteradas (excluídas, alteradas e incluídas; as incluídas com IDPESSOAENDERECO <= 0 recebem um novo).
        public void AtualizarPessoaEndereco(DsPESSOAENDERECO.PESSOAENDERECODataTable dtEndereco, OracleConnection cnx, OracleTransaction tran)
        {
            try
            {
                Utilitarios.Gravar(dtEndereco, cnx, tran);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        // Inclui o endereço com um novo IDPESSOAENDERECO (o informado é o da memória da tela) e o retorna.
        public decimal IncluirPessoaEndereco(decimal idPessoa, decimal idPessoaEndereco, decimal idPais, string uf, decimal idMunicipio,
            string logradouro, string numero, string bairro, string complemento, string cep, decimal situacao, decimal principal,
            decimal tipo, OracleConnection cnx, OracleTransaction tran)
        {
            try
            {
                var dtEndereco = new DsPESSOAENDERECO.PESSOAENDERECODataTable();
                // The key is created as 0. The id passed in is ignored, and the stored key comes
                // back from Gravar.
                var drEndereco = dtEndereco.AddPESSOAENDERECORow(idPessoa, 0, idPais, uf, idMunicipio, logradouro, numero, bairro,
                    complemento, cep, situacao, principal, tipo);

                string chave = Utilitarios.Gravar(null, drEndereco, AcoesPagina.Incluir, cnx, tran);
                // The new key is the text between the first and second semicolon of Gravar's
                // result, so a result without a semicolon throws. The catch below rethrows it with
                // only its message.
                return decimal.Parse(chave.Split(';')[1]);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
