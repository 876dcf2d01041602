/*
 * Reads and writes school pre-registration data in Oracle: each query method fills a list of
 * READ.CamposPesq2 filters and a column list and FROM clause, then has READ.Pesquisar load a typed
 * DataTable. The dropdown methods turn those tables into ListItem arrays with
 * Utilitarios.MontaListaDropDown. The writes hand a typed row to Utilitarios.Gravar on a
 * connection and transaction the caller supplies. No state is shared between calls. Any exception
 * is rethrown as a plain Exception that keeps only the original message, so callers cannot catch
 * by the original type.
 */
using System;
using System.Configuration;
using System.Data.OracleClient;
using Utils.Classes;
using static Utils.Classes.READ;
using System.Text;
using System.Web.UI.WebControls;
using Configuracoes.Classes.Municipio;
using Configuracoes.Classes.Parametro;

namespace Escolar.Classes.EscPreCadastro
{
    /// <summary>
    /// Has no fields, so every method depends only on its arguments and the configuration
    /// connection strings, and one instance can serve any number of calls.
    /// </summary>
    public class ESCPRECADASTRO
    {
        #region GetMunicipio
        /// <summary>
        /// Returns municipalities with the given SITUACAO, each with its country name, limited to
        /// the ids held in a system parameter and ordered by municipality name.
        /// </summary>
        public DsMUNICIPIO.MUNICIPIODataTable GetMunicipio(String situacao)
        {
            try
            {
                using (DsMUNICIPIO.MUNICIPIODataTable dt = new DsMUNICIPIO.MUNICIPIODataTable())
                {
                    #region Campos da pesquisa
                    // Builds a single filter slot; the count passed to the constructor must match
                    // the highest ListaCampos index used below.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(1);
                    campos.ListaCampos[0].NomeCampo = "M.SITUACAO";
                    campos.ListaCampos[0].NomeParametro = "situacao";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.tcNumber;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.tpIgual;
                    // The value is passed as given with no numeric check here, unlike the other
                    // methods, which normalize numeric filters with Convert.ToInt32 first.
                    campos.ListaCampos[0].ValorPesquisa = situacao;
                    #endregion
                    // The parameter lookup runs on every call, so a change to the stored list
                    // takes effect on the next query.
                    PARAMETRO PARAMETRO = new PARAMETRO();
                    // The parameter text is placed verbatim inside IN ( ... ), so it has to be a
                    // comma-separated list of municipality ids that forms valid SQL; it is passed
                    // as the extra condition alongside the SITUACAO filter.
                    string listaFiltroMunicipio = " IDMUNICIPIO IN (" + PARAMETRO.GetValorParametro("3", "ES", null, "VTMANAGER", "LISTACODMUNRESPRECAD", null) + " ) ";
                    // The LEFT JOIN keeps municipalities that have no matching country, leaving
                    // NOMEPAIS null for them. This query uses the "ConnectionString" entry, while
                    // the other queries in this class use "ConnectionStringOracleProvider".
                    READ.Pesquisar(dt, "MUNICIPIO M LEFT JOIN PAIS P ON M.IDPAIS = P.IDPAIS", campos, "M.IDMUNICIPIO, M.NOME, M.IDPAIS, M.UF, M.SITUACAO, M.CEP, P.NOME AS NOMEPAIS", "M.NOME", listaFiltroMunicipio, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is carried into the new exception; the inner exception and the
                // original stack trace are not attached.
                throw new System.Exception(ex.Message);
            }
        }
        #endregion

        #region GetListaMunicipio
        /// <summary>
        /// Produces dropdown items for active municipalities from GetMunicipio's result.
        /// </summary>
        public ListItem[] GetListaMunicipio(string idMunicipio, string nome, string idPais, string uf, string situacao, string cep)
        {
            try
            {
                // Always asks GetMunicipio for SITUACAO 1, then maps IDMUNICIPIO to each item's
                // value and NOME to its text.
                return Utilitarios.MontaListaDropDown(GetMunicipio("1"), "IDMUNICIPIO", "NOME");
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion


        #region GetEscAluno
        /// <summary>
        /// Finds students together with their cards, the card's school and the school's name. It
        /// filters by a partial student name, an exact birth date and the card type, and orders the
        /// rows by student name.
        /// </summary>
        public DsESCPRECADASTRO.CONSULTA_ALUNO_CARTAODataTable GetEscAluno(string nomeAluno, string dataNascimento, string tipoCartao)
        {
            try
            {
                using (DsESCPRECADASTRO.CONSULTA_ALUNO_CARTAODataTable dt = new DsESCPRECADASTRO.CONSULTA_ALUNO_CARTAODataTable())
                {
                    #region Campos da pesquisa
                    // Three filter slots, indexed 0 to 2 below: name, birth date and card type.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(3);

                    campos.ListaCampos[0].NomeCampo = " P.NOMEPESSOA ";
                    campos.ListaCampos[0].NomeParametro = "nomepessoa";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.tcString;
                    // tpLike makes the name a pattern match rather than equality, unlike the
                    // exact-name match in GetEscPreCadastroRel and GetEscPreCadastro.
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.tpLike;
                    campos.ListaCampos[0].ValorPesquisa = nomeAluno;

                    campos.ListaCampos[1].NomeCampo = " PF.DATANASCIMENTO ";
                    campos.ListaCampos[1].NomeParametro = "dataNasc";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.tcDateTime;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.tpIgual;
                    // When the date is null or empty, the raw value is passed on unchanged, and
                    // READ.Pesquisar decides how an absent filter is handled.
                    if (dataNascimento != String.Empty && dataNascimento != null)
                    {
                        // DateTime.Parse checks the text and rewrites it in the current culture's
                        // default format. Text that cannot be parsed throws FormatException, which
                        // the catch below rewraps.
                        campos.ListaCampos[1].ValorPesquisa = DateTime.Parse(dataNascimento).ToString();
                    }
                    else
                    {
                        campos.ListaCampos[1].ValorPesquisa = dataNascimento;
                    }

                    // Compares the card type with the fifth character of the card code (Oracle
                    // SUBSTR is 1-based); for a code "ABCDEFGH" the compared character is "E".
                    campos.ListaCampos[2].NomeCampo = "SUBSTR(EAC.CODCARTAO,5,1) ";
                    campos.ListaCampos[2].NomeParametro = "tipoCartao";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.tcString;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.tpIgual;
                    campos.ListaCampos[2].ValorPesquisa = tipoCartao;
                    #endregion

                    // The column list and the FROM clause are built separately because
                    // READ.Pesquisar takes them as separate arguments.
                    StringBuilder sqlCampoTabela = new System.Text.StringBuilder();
                    StringBuilder sqlCampoFrom = new System.Text.StringBuilder();

                    sqlCampoTabela.Append("P.IDPESSOA, ");
                    sqlCampoTabela.Append("P.NOMEPESSOA, ");
                    sqlCampoTabela.Append("PF.DATANASCIMENTO,");
                    sqlCampoTabela.Append("PF.SEXO, ");
                    sqlCampoTabela.Append("PF.NOMEMAE, ");
                    sqlCampoTabela.Append("EAC.IDALUNO, ");
                    sqlCampoTabela.Append("EAC.CODCARTAO, ");
                    sqlCampoTabela.Append("EAC.IDLOCAL, ");
                    sqlCampoTabela.Append("PL.NOMEPESSOA AS NOMEESCOLA, ");
                    sqlCampoTabela.Append("EAC.IDINTEGRACAOUSUARIO, ");
                    sqlCampoTabela.Append("EAC.IDINTEGRACAOPROVIDER AS CODESCOLA, ");
                    // The last column has no trailing comma; a column appended after it needs a
                    // comma added here first.
                    sqlCampoTabela.Append("EAC.SITUACAO AS SITUACAOCARTAO ");

                    // All joins are inner, so a student missing a PESSOAFISICA row, a card, a
                    // local or the local's PESSOA record is left out. A student with several cards
                    // appears once per card.
                    sqlCampoFrom.Append("PESSOA P ");
                    sqlCampoFrom.Append("INNER JOIN PESSOAFISICA PF ON P.IDPESSOA = PF.IDPESSOA ");
                    sqlCampoFrom.Append("INNER JOIN ESCALUNO EA ON EA.IDPESSOA = P.IDPESSOA ");
                    sqlCampoFrom.Append("INNER JOIN ESCALUNOCARTAO EAC ON EAC.IDALUNO = EA.IDALUNO ");
                    sqlCampoFrom.Append("INNER JOIN ESCLOCAL EL ON EAC.IDLOCAL = EL.IDLOCAL ");
                    // PESSOA is joined a second time under alias PL to get the school's name,
                    // separate from the student's PESSOA row P.
                    sqlCampoFrom.Append("INNER JOIN PESSOA PL ON EL.IDPESSOA = PL.IDPESSOA ");

                    // Orders by P.NOMEPESSOA, which is the student's name here, and passes no
                    // extra condition.
                    READ.Pesquisar(dt, sqlCampoFrom.ToString(), campos, sqlCampoTabela.ToString(), "P.NOMEPESSOA", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dt;
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
        }
        #endregion

        #region GetEscPreCadastroRel
        /// <summary>
        /// Builds report rows for pre-registrations: it adds the institution's name and address,
        /// the municipality name, a sex label and a card design label to the stored fields, and
        /// orders the rows by institution name.
        /// </summary>
        public DsESCPRECADASTRO.ESCPRECADASTRO_RELDataTable GetEscPreCadastroRel(string idPreCadastro, string nomeAluno, string dataNascimento, string situacao)
        {
            try
            {
                using (DsESCPRECADASTRO.ESCPRECADASTRO_RELDataTable dt = new DsESCPRECADASTRO.ESCPRECADASTRO_RELDataTable())
                {
                    #region Campos da pesquisa
                    // Four filter slots: id, student name, birth date and status, all matched by
                    // equality.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(4);

                    campos.ListaCampos[0].NomeCampo = "EPC.IDPRECADASTRO";
                    campos.ListaCampos[0].NomeParametro = "idPreCadastro";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.tcNumber;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.tpIgual;
                    // A null or empty id is passed on unchanged; otherwise it goes through an
                    // integer round trip.
                    if (idPreCadastro != null && idPreCadastro != string.Empty)
                    {
                        // Convert.ToInt32 accepts leading zeros and surrounding spaces, so " 007"
                        // becomes "7". It throws FormatException for non-numeric text and
                        // OverflowException above 2147483647.
                        campos.ListaCampos[0].ValorPesquisa = Convert.ToInt32(idPreCadastro).ToString();
                    }
                    else
                    {
                        campos.ListaCampos[0].ValorPesquisa = idPreCadastro;
                    }

                    campos.ListaCampos[1].NomeCampo = "EPC.NOMEALUNO";
                    campos.ListaCampos[1].NomeParametro = "nomeAluno";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.tcString;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.tpIgual;
                    // The name must match exactly, with no pattern matching, unlike the student
                    // search in GetEscAluno.
                    campos.ListaCampos[1].ValorPesquisa = nomeAluno;

                    campos.ListaCampos[2].NomeCampo = "EPC.DATANASCIMENTO";
                    campos.ListaCampos[2].NomeParametro = "dataNascimento";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.tcDateTime;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.tpIgual;
                    if (dataNascimento != null && dataNascimento != string.Empty)
                    {
                        // Same culture-dependent reformatting as in GetEscAluno; text that is not
                        // a date makes the whole call throw.
                        campos.ListaCampos[2].ValorPesquisa = DateTime.Parse(dataNascimento).ToString();
                    }
                    else
                    {
                        campos.ListaCampos[2].ValorPesquisa = dataNascimento;
                    }

                    campos.ListaCampos[3].NomeCampo = "EPC.STATUS";
                    campos.ListaCampos[3].NomeParametro = "situacao";
                    campos.ListaCampos[3].TipoCampo = DomTipoCampo.tcNumber;
                    campos.ListaCampos[3].TipoPesquisa = DomTipoPesq.tpIgual;
                    if (situacao != null && situacao != string.Empty)
                    {
                        // Same integer normalization as the id; a non-numeric status throws before
                        // any query runs.
                        campos.ListaCampos[3].ValorPesquisa = Convert.ToInt32(situacao).ToString();
                    }
                    else
                    {
                        campos.ListaCampos[3].ValorPesquisa = situacao;
                    }
                    #endregion

                    StringBuilder sqlCampoTabela = new System.Text.StringBuilder();
                    StringBuilder sqlCampoFrom = new System.Text.StringBuilder();

                    sqlCampoTabela.Append(" EPC.IDPRECADASTRO, ");
                    // Renames EL.IDINTEGRACAO to IDINTEGRACAOPROVIDER so the report table's column
                    // name matches.
                    sqlCampoTabela.Append(" EL.IDINTEGRACAO AS IDINTEGRACAOPROVIDER, ");
                    sqlCampoTabela.Append(" EL.IDPESSOA, ");
                    sqlCampoTabela.Append(" P.NOMEPESSOA AS NOMEINSTITUICAO, ");
                    // Oracle treats null as an empty string in ||, so a missing number gives "X,
                    // NUMERO , BAIRRO Y" instead of a null address.
                    sqlCampoTabela.Append(" PE.LOGRADOURO || ', NUMERO ' || PE.NUMERO || ', BAIRRO ' || PE.BAIRRO AS ENDERECOINSTITUICAO, ");
                    sqlCampoTabela.Append(" EPC.NOMEALUNO, ");
                    sqlCampoTabela.Append(" EPC.DATANASCIMENTO, ");
                    // Only 'M' maps to MASCULINO; any other value, null included, comes out as
                    // FEMININO.
                    sqlCampoTabela.Append(" CASE WHEN EPC.SEXO = 'M' THEN 'MASCULINO' ELSE 'FEMININO' END AS SEXO, ");
                    sqlCampoTabela.Append(" EPC.NOMEMAE, ");
                    sqlCampoTabela.Append(" EPC.RGMAENUMERO, ");
                    sqlCampoTabela.Append(" EPC.RGMAEUF, ");
                    sqlCampoTabela.Append(" EPC.RGMAEORGAO, ");
                    sqlCampoTabela.Append(" EPC.NOMEPAI, ");
                    sqlCampoTabela.Append(" EPC.NOMERESPONSAVEL, ");
                    sqlCampoTabela.Append(" EPC.RGRESPONSAVELNUMERO, ");
                    sqlCampoTabela.Append(" EPC.RGRESPONSAVELUF, ");
                    sqlCampoTabela.Append(" EPC.RGRESPONSAVELORGAO, ");
                    sqlCampoTabela.Append(" EPC.CPFRESPONSAVEL, ");
                    sqlCampoTabela.Append(" EPC.RGNUMERO, ");
                    sqlCampoTabela.Append(" EPC.RGUF, ");
                    sqlCampoTabela.Append(" EPC.RGORGAO, ");
                    sqlCampoTabela.Append(" EPC.CPF, ");
                    sqlCampoTabela.Append(" EPC.CERTIDAONASCIMENTO, ");
                    sqlCampoTabela.Append(" EPC.IDMUNICIPIO, ");
                    sqlCampoTabela.Append(" M.NOME AS MUNICIPIO, ");
                    sqlCampoTabela.Append(" EPC.LOGRADOURO, ");
                    sqlCampoTabela.Append(" EPC.NUMERO, ");
                    sqlCampoTabela.Append(" EPC.BAIRRO, ");
                    sqlCampoTabela.Append(" EPC.CEP, ");
                    sqlCampoTabela.Append(" EPC.COMPLEMENTO, ");
                    sqlCampoTabela.Append(" EPC.FONE1, ");
                    sqlCampoTabela.Append(" EPC.FONE2, ");
                    sqlCampoTabela.Append(" EPC.EMAIL, ");
                    sqlCampoTabela.Append(" EPC.IDINTEGRACAODESIGN, ");
                    // Design 6 is labelled 'ESCOLAR 50%' and 19 'ESCOLAR 50% SA'; every other
                    // value, null included, falls to 'ESCOLAR 100%'.
                    sqlCampoTabela.Append(" CASE WHEN EPC.IDINTEGRACAODESIGN = 6 THEN 'ESCOLAR 50%' WHEN EPC.IDINTEGRACAODESIGN = 19 THEN 'ESCOLAR 50% SA' ELSE 'ESCOLAR 100%' END AS NOMEDESIGNCARTAO, ");
                    sqlCampoTabela.Append(" EPC.STATUS, ");
                    sqlCampoTabela.Append(" EPC.DATAPRECADASTRO, ");
                    sqlCampoTabela.Append(" EPC.DATACADASTRO, ");
                    // The final column carries no trailing comma, which keeps the SELECT list
                    // valid.
                    sqlCampoTabela.Append(" EPC.IDUSUARIOCADASTRO ");

                    // With inner joins, a pre-registration whose local, local person, municipality
                    // or address row is missing drops out of the report. An institution with
                    // several PESSOAENDERECO rows repeats each pre-registration once per address.
                    sqlCampoFrom.Append(" ESCPRECADASTRO EPC ");
                    sqlCampoFrom.Append(" INNER JOIN ESCLOCAL EL ON EL.IDLOCAL = EPC.IDLOCAL ");
                    sqlCampoFrom.Append(" INNER JOIN PESSOA P ON P.IDPESSOA = EL.IDPESSOA ");
                    sqlCampoFrom.Append(" INNER JOIN MUNICIPIO M ON M.IDMUNICIPIO = EPC.IDMUNICIPIO ");
                    sqlCampoFrom.Append(" INNER JOIN PESSOAENDERECO PE ON PE.IDPESSOA = EL.IDPESSOA ");

                    // Ordering by P.NOMEPESSOA groups the report by institution name, not by
                    // student.
                    READ.Pesquisar(dt, sqlCampoFrom.ToString(), campos, sqlCampoTabela.ToString(), " P.NOMEPESSOA ", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dt;
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
        }
        #endregion

        #region GetEscPreCadastro
        /// <summary>
        /// Reads pre-registrations straight from ESCPRECADASTRO with no joins, so every stored row
        /// that matches the filters is returned, ordered by student name, whether or not its local
        /// or municipality exists.
        /// </summary>
        public DsESCPRECADASTRO.ESCPRECADASTRODataTable GetEscPreCadastro(string idPreCadastro, string nomeAluno, string dataNascimento, string situacao)
        {
            try
            {
                using (DsESCPRECADASTRO.ESCPRECADASTRODataTable dt = new DsESCPRECADASTRO.ESCPRECADASTRODataTable())
                {
                    #region Campos da pesquisa
                    // Uses the same four filters and conversions as GetEscPreCadastroRel, so the
                    // two methods select the same rows for the same arguments, apart from rows
                    // that the report's joins drop or repeat.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(4);

                    campos.ListaCampos[0].NomeCampo = "EPC.IDPRECADASTRO";
                    campos.ListaCampos[0].NomeParametro = "idPreCadastro";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.tcNumber;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.tpIgual;
                    if (idPreCadastro != null && idPreCadastro != string.Empty)
                    {
                        campos.ListaCampos[0].ValorPesquisa = Convert.ToInt32(idPreCadastro).ToString();
                    }
                    else
                    {
                        campos.ListaCampos[0].ValorPesquisa = idPreCadastro;
                    }

                    campos.ListaCampos[1].NomeCampo = "EPC.NOMEALUNO";
                    campos.ListaCampos[1].NomeParametro = "nomeAluno";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.tcString;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.tpIgual;
                    // Equality match, so a partial name returns nothing.
                    campos.ListaCampos[1].ValorPesquisa = nomeAluno;

                    campos.ListaCampos[2].NomeCampo = "EPC.DATANASCIMENTO";
                    campos.ListaCampos[2].NomeParametro = "dataNascimento";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.tcDateTime;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.tpIgual;
                    if (dataNascimento != null && dataNascimento != string.Empty)
                    {
                        campos.ListaCampos[2].ValorPesquisa = DateTime.Parse(dataNascimento).ToString();
                    }
                    else
                    {
                        campos.ListaCampos[2].ValorPesquisa = dataNascimento;
                    }

                    campos.ListaCampos[3].NomeCampo = "EPC.STATUS";
                    campos.ListaCampos[3].NomeParametro = "situacao";
                    campos.ListaCampos[3].TipoCampo = DomTipoCampo.tcNumber;
                    campos.ListaCampos[3].TipoPesquisa = DomTipoPesq.tpIgual;
                    if (situacao != null && situacao != string.Empty)
                    {
                        campos.ListaCampos[3].ValorPesquisa = Convert.ToInt32(situacao).ToString();
                    }
                    else
                    {
                        campos.ListaCampos[3].ValorPesquisa = situacao;
                    }
                    #endregion

                    StringBuilder sqlCampoTabela = new System.Text.StringBuilder();
                    StringBuilder sqlCampoFrom = new System.Text.StringBuilder();

                    // Returns raw stored values: SEXO and IDINTEGRACAODESIGN come back as codes,
                    // without the labels the report query builds.
                    sqlCampoTabela.Append(" EPC.IDPRECADASTRO, ");
                    sqlCampoTabela.Append(" EPC.IDLOCAL,");
                    sqlCampoTabela.Append(" EPC.NOMEALUNO, ");
                    sqlCampoTabela.Append(" EPC.DATANASCIMENTO, ");
                    sqlCampoTabela.Append(" EPC.SEXO, ");
                    sqlCampoTabela.Append(" EPC.NOMEMAE, ");
                    sqlCampoTabela.Append(" EPC.RGMAENUMERO, ");
                    sqlCampoTabela.Append(" EPC.RGMAEUF, ");
                    sqlCampoTabela.Append(" EPC.RGMAEORGAO, ");
                    sqlCampoTabela.Append(" EPC.NOMEPAI, ");
                    sqlCampoTabela.Append(" EPC.NOMERESPONSAVEL, ");
                    sqlCampoTabela.Append(" EPC.RGRESPONSAVELNUMERO, ");
                    sqlCampoTabela.Append(" EPC.RGRESPONSAVELUF, ");
                    sqlCampoTabela.Append(" EPC.RGRESPONSAVELORGAO, ");
                    sqlCampoTabela.Append(" EPC.CPFRESPONSAVEL, ");
                    sqlCampoTabela.Append(" EPC.RGNUMERO, ");
                    sqlCampoTabela.Append(" EPC.RGUF, ");
                    sqlCampoTabela.Append(" EPC.RGORGAO, ");
                    sqlCampoTabela.Append(" EPC.CPF, ");
                    sqlCampoTabela.Append(" EPC.CERTIDAONASCIMENTO, ");
                    sqlCampoTabela.Append(" EPC.IDMUNICIPIO, ");
                    sqlCampoTabela.Append(" EPC.LOGRADOURO, ");
                    sqlCampoTabela.Append(" EPC.NUMERO, ");
                    sqlCampoTabela.Append(" EPC.BAIRRO, ");
                    sqlCampoTabela.Append(" EPC.CEP, ");
                    sqlCampoTabela.Append(" EPC.COMPLEMENTO, ");
                    sqlCampoTabela.Append(" EPC.FONE1, ");
                    sqlCampoTabela.Append(" EPC.FONE2, ");
                    sqlCampoTabela.Append(" EPC.EMAIL, ");
                    sqlCampoTabela.Append(" EPC.IDINTEGRACAODESIGN, ");
                    sqlCampoTabela.Append(" EPC.STATUS, ");
                    sqlCampoTabela.Append(" EPC.DATAPRECADASTRO, ");
                    sqlCampoTabela.Append(" EPC.DATACADASTRO, ");
                    sqlCampoTabela.Append(" EPC.IDUSUARIOCADASTRO ");

                    // A single-table FROM clause; adding a join here would need table aliases on
                    // the filter columns only if names collide, since they already use EPC.
                    sqlCampoFrom.Append(" ESCPRECADASTRO EPC ");

                    // The order column is EPC.NOMEALUNO, unlike the report query, which orders by
                    // institution name.
                    READ.Pesquisar(dt, sqlCampoFrom.ToString(), campos, sqlCampoTabela.ToString(), " EPC.NOMEALUNO ", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dt;
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
        }
        #endregion

        #region GetInstituicao
        /// <summary>
        /// Lists school locals with their names, filtered by any of six numeric criteria, and
        /// returns each local once, ordered by institution name.
        /// </summary>
        public DsESCPRECADASTRO.LISTA_ESCLOCALDataTable GetInstituicao(string idLocal, string idMunicipio, string esfera,
                                                    string anoLetivoVigente, string situacao, string habPreCadastro)
        {
            try
            {
                using (DsESCPRECADASTRO.LISTA_ESCLOCALDataTable dt = new DsESCPRECADASTRO.LISTA_ESCLOCALDataTable())
                {
                    #region Campos da pesquisa
                    // Six filter slots, indexed 0 to 5; every one is numeric and matched by
                    // equality.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(6);

                    campos.ListaCampos[0].NomeCampo = "EL.IDLOCAL";
                    campos.ListaCampos[0].NomeParametro = "idLocal";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.tcNumber;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.tpIgual;
                    if (idLocal != null && idLocal != string.Empty)
                    {
                        // Like the other numeric filters here, non-empty text is normalized
                        // through Convert.ToInt32, so " 12" becomes "12" and "abc" throws
                        // FormatException.
                        campos.ListaCampos[0].ValorPesquisa = Convert.ToInt32(idLocal).ToString();
                    }
                    else
                    {
                        campos.ListaCampos[0].ValorPesquisa = idLocal;
                    }

                    // The municipality filter is checked against the institution's address rows,
                    // so a local matches if any one of its addresses is in that municipality.
                    campos.ListaCampos[1].NomeCampo = "PE.IDMUNICIPIO";
                    campos.ListaCampos[1].NomeParametro = "idMunicipio";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.tcNumber;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.tpIgual;
                    if (idMunicipio != null && idMunicipio != string.Empty)
                    {
                        campos.ListaCampos[1].ValorPesquisa = Convert.ToInt32(idMunicipio).ToString();
                    }
                    else
                    {
                        campos.ListaCampos[1].ValorPesquisa = idMunicipio;
                    }

                    campos.ListaCampos[2].NomeCampo = "EL.ESFERA";
                    campos.ListaCampos[2].NomeParametro = "esfera";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.tcNumber;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.tpIgual;
                    if (esfera != null && esfera != string.Empty)
                    {
                        campos.ListaCampos[2].ValorPesquisa = Convert.ToInt32(esfera).ToString();
                    }
                    else
                    {
                        campos.ListaCampos[2].ValorPesquisa = esfera;
                    }

                    campos.ListaCampos[3].NomeCampo = "EL.ANOLETIVOVIGENTE";
                    campos.ListaCampos[3].NomeParametro = "anoLetivoVigente";
                    campos.ListaCampos[3].TipoCampo = DomTipoCampo.tcNumber;
                    campos.ListaCampos[3].TipoPesquisa = DomTipoPesq.tpIgual;
                    if (anoLetivoVigente != null && anoLetivoVigente != string.Empty)
                    {
                        campos.ListaCampos[3].ValorPesquisa = Convert.ToInt32(anoLetivoVigente).ToString();
                    }
                    else
                    {
                        campos.ListaCampos[3].ValorPesquisa = anoLetivoVigente;
                    }

                    campos.ListaCampos[4].NomeCampo = "EL.SITUACAO";
                    campos.ListaCampos[4].NomeParametro = "situacao";
                    campos.ListaCampos[4].TipoCampo = DomTipoCampo.tcNumber;
                    campos.ListaCampos[4].TipoPesquisa = DomTipoPesq.tpIgual;
                    if (situacao != null && situacao != string.Empty)
                    {
                        campos.ListaCampos[4].ValorPesquisa = Convert.ToInt32(situacao).ToString();
                    }
                    else
                    {
                        campos.ListaCampos[4].ValorPesquisa = situacao;
                    }
                    // EL.HABPRECADASTROALUNO is compared as a number, so a value such as "1" is
                    // normalized like the other numeric filters.
                    campos.ListaCampos[5].NomeCampo = "EL.HABPRECADASTROALUNO";
                    campos.ListaCampos[5].NomeParametro = "habPreCadastro";
                    campos.ListaCampos[5].TipoCampo = DomTipoCampo.tcNumber;
                    campos.ListaCampos[5].TipoPesquisa = DomTipoPesq.tpIgual;
                    if (habPreCadastro != null && habPreCadastro != string.Empty)
                    {
                        campos.ListaCampos[5].ValorPesquisa = Convert.ToInt32(habPreCadastro).ToString();
                    }
                    else
                    {
                        campos.ListaCampos[5].ValorPesquisa = habPreCadastro;
                    }
                    #endregion

                    StringBuilder sqlCampoTabela = new System.Text.StringBuilder();
                    StringBuilder sqlCampoFrom = new System.Text.StringBuilder();

                    // DISTINCT folds the duplicates the address join produces, so a local with
                    // three addresses still appears once. It only works while every selected
                    // column stays the same across those address rows.
                    sqlCampoTabela.Append(" DISTINCT EL.IDLOCAL,");
                    sqlCampoTabela.Append(" P.NOMEPESSOA as NOMEINSTITUICAO, ");
                    sqlCampoTabela.Append(" EL.ESFERA, ");
                    sqlCampoTabela.Append(" EL.ANOLETIVOVIGENTE, ");
                    sqlCampoTabela.Append(" EL.SITUACAO, ");
                    sqlCampoTabela.Append(" EL.HABPRECADASTROALUNO ");

                    sqlCampoFrom.Append(" ESCLOCAL EL ");
                    sqlCampoFrom.Append(" INNER JOIN PESSOA P ON P.IDPESSOA = EL.IDPESSOA ");
                    // The inner join means a local with no PESSOAENDERECO row never appears, even
                    // when no municipality filter is given.
                    sqlCampoFrom.Append(" INNER JOIN PESSOAENDERECO PE ON PE.IDPESSOA = EL.IDPESSOA ");

                    // Orders by the institution name, which becomes the dropdown's display order
                    // in GetListaInstituicao.
                    READ.Pesquisar(dt, sqlCampoFrom.ToString(), campos, sqlCampoTabela.ToString(), " P.NOMEPESSOA ", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dt;
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
        }
        #endregion

        #region GetListaInstituicao
        /// <summary>
        /// Passes all six filters straight to GetInstituicao and builds dropdown items from the
        /// result.
        /// </summary>
        public ListItem[] GetListaInstituicao(string idLocal, string idMunicipio, string esfera, string anoLetivoVigente, string situacao, string habPreCadastro)
        {
            try
            {
                // Uses IDLOCAL as each item's value and the NOMEINSTITUICAO alias as its text, so
                // renaming that alias in GetInstituicao would break this mapping.
                return Utilitarios.MontaListaDropDown(GetInstituicao(idLocal, idMunicipio, esfera, anoLetivoVigente, situacao, habPreCadastro), "IDLOCAL", "NOMEINSTITUICAO");
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region Gravar
        /// <summary>
        /// Saves one pre-registration row with the given action and returns the string that
        /// Utilitarios.Gravar gives back.
        /// </summary>
        public string Gravar(DsESCPRECADASTRO.ESCPRECADASTRORow dr, AcoesPagina acao, OracleConnection cnx, OracleTransaction tran)
        {
            try
            {
                // No connection is opened here; the caller's connection and transaction are passed
                // through, so this write can be grouped with other work the caller does on the
                // same transaction.
                return Utilitarios.Gravar(null, dr, acao, cnx, tran);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
        }
        #endregion

        #region AtivarPreCadastro
        /// <summary>
        /// Builds an activation record from individual values and inserts it through
        /// Utilitarios.Gravar, using the caller's connection and transaction. It returns the string
        /// that Gravar gives back.
        /// </summary>
        public static string AtivarPreCadastro
        (
            decimal prv_id,
            string nomeAluno,
            DateTime dataNascimento,
            string sexo,
            string nomeMae,
            string nomePai,
            string nomeResponsavel,
            string rgNumero,
            string rgUf,
            string rgOrgao,
            string cpf,
            string certidaoNascimento,
            string ufMunicipio,
            string municipio,
            string logradouro,
            string numero,
            string bairro,
            string cep,
            string complemento,
            string fone1,
            string fone2,
            string email,
            decimal idIntegracaoDesign,
            string usuarioCadastro,
            OracleConnection cnx,
            OracleTransaction tran
        )
        {
            try
            {
                // A new in-memory table used only to hold the single row that is about to be
                // written.
                DsESCPRECADASTRO.ESCPRECADASTROATIVARDataTable dt = new DsESCPRECADASTRO.ESCPRECADASTROATIVARDataTable();

                // The row is filled by position, so the argument order here must follow the column
                // order of ESCPRECADASTROATIVAR; a swap between two string arguments would still
                // compile and put values in the wrong columns.
                dt.AddESCPRECADASTROATIVARRow
                (
                    prv_id,
                    nomeAluno,
                    dataNascimento,
                    sexo,
                    nomeMae,
                    nomePai,
                    nomeResponsavel,
                    rgNumero,
                    rgUf,
                    rgOrgao,
                    cpf,
                    certidaoNascimento,
                    ufMunicipio,
                    municipio,
                    logradouro,
                    numero,
                    bairro,
                    cep,
                    complemento,
                    fone1,
                    fone2,
                    email,
                    idIntegracaoDesign,
                    usuarioCadastro
                );

                // dt[0] is the row just added, because the table was created empty above.
                // apIncluir requests an insert regardless of what already exists.
                return Utilitarios.Gravar(null, dt[0], AcoesPagina.apIncluir, cnx, tran);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
        }
        #endregion

        #region calculaIdade
        /// <summary>
        /// Returns age in whole years at dataBase. It looks only at the year, month and day, and
        /// ignores the time of day.
        /// </summary>
        public static int calculaIdade(DateTime dataNascimento, DateTime dataBase)
        {
            // Starts from the difference in years, which is one too high when the birthday has not
            // yet come in dataBase's year.
            int idade = dataBase.Year - dataNascimento.Year;

            // Subtracts a year when dataBase falls before the birthday's month and day. Example:
            // years 14 apart, same month, base day 14 and birth day 15 gives 14 - 1 = 13, and on
            // day 15 it gives 14. A 29 February birthday counts on 1 March in years without 29
            // February.
            if (dataBase.Month < dataNascimento.Month || (dataBase.Month == dataNascimento.Month && dataBase.Day < dataNascimento.Day))
                idade--;

            // A birth date later than dataBase yields zero or a negative number; no range check is
            // made here.
            return idade;
        }
        #endregion
    }
}
