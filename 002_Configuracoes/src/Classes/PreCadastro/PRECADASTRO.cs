/*
 * Reads and saves pre-registration (PRECADASTRO) rows and writes the card user that a
 * pre-registration activates. getPreCadastro builds a one-field equality search for READ.Pesquisar
 * and runs it on the connection string from the application's configuration. Gravar and
 * AtivarPreCadastro hand a row to Utilitarios.Gravar on the caller's connection and transaction,
 * so opening, committing and rolling back stay with the caller. Every method catches any exception
 * and throws a new plain Exception that carries only the message, so callers cannot catch by the
 * original exception type.
 */
using System;
using System.Configuration;
using System.Data.OracleClient;
using Utils.Classes;

namespace Configuracoes.Classes.PreCadastro
{
    /// <summary>
    /// Holds no state; each call builds its own table or row.
    /// </summary>
    public class PRECADASTRO
    {
        #region getPreCadastro
        public DsPRECADASTRO.PRECADASTRODataTable getPreCadastro(string idPreCadastro)
        {
            try
            {
                using (DsPRECADASTRO.PRECADASTRODataTable dt = new DsPRECADASTRO.PRECADASTRODataTable())
                {
                    // One search field: IDPRECADASTRO equal to idPreCadastro, compared as a
                    // number.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(1);
                    campos.ListaCampos[0].NomeCampo = "IDPRECADASTRO";
                    campos.ListaCampos[0].NomeParametro = "idPreCadastro";
                    campos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.Numero;
                    campos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.Igual;
                    campos.ListaCampos[0].ValorPesquisa = idPreCadastro;

                    // Fills dt with the listed columns of the matching rows. A missing
                    // ConnectionStringOracleProvider entry throws NullReferenceException here, and
                    // the catch turns it into a plain Exception.
                    READ.Pesquisar(dt, "PRECADASTRO", campos, "IDPRECADASTRO, ISS_ID, CD_ID, CRD_SNR, USR_ID, NOME, DATANASCIMENTO, SEXO, NOMEMAE, NOMEPAI, " +
                        "RGNUMERO, RGUF, RGORGAO, CPF, IDMUNICIPIO, LOGRADOURO, NUMERO, BAIRRO, CEP, COMPLEMENTO, FONE1, FONE2, EMAIL, LOCALRET, STATUS, " +
                        "DATAPRECADASTRO, DATACADASTRO, IDUSUARIOCADASTRO", "IDPRECADASTRO", null,
                        ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region Gravar
        public string Gravar(DsPRECADASTRO.PRECADASTRORow dr, AcoesPagina acao, OracleConnection cnx, OracleTransaction tran)
        {
            try
            {
                // The page argument is null, and the string result of Utilitarios.Gravar is
                // returned unchanged.
                return Utilitarios.Gravar(null, dr, acao, cnx, tran);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region AtivarPreCadastro
        // Writes the card user to the card system: a new user (1a via) gets a new code; a known one (2a via) is updated.
        // Returns the user's code.
        public static string AtivarPreCadastro(string nome, DateTime dataNascimento, string sexo, string nomeMae, string nomePai,
            string rgNumero, string rgUf, string rgOrgao, string cpf, string ufMunicipio, string municipio, string logradouro,
            string numero, string bairro, string cep, string complemento, string fone1, string fone2, string email,
            decimal? usrId, decimal cdId, string usuarioCadastro, OracleConnection cnx, OracleTransaction tran)
        {
            try
            {
                // A fresh one-row table is used only to carry the values in the column order
                // Utilitarios.Gravar expects.
                DsPRECADASTRO.PRECADASTROATIVARDataTable dt = new DsPRECADASTRO.PRECADASTROATIVARDataTable();

                // A null usrId is stored as 0 in the row.
                dt.AddPRECADASTROATIVARRow(usrId ?? 0, nome, dataNascimento, sexo, nomeMae, nomePai, rgNumero, rgUf, rgOrgao, cpf,
                    ufMunicipio, municipio, logradouro, numero, bairro, cep, complemento, fone1, fone2, email, cdId, usuarioCadastro);

                // dt[0] is the row just added. The action follows usrId: usrId 15 updates user 15
                // (Alterar), while null inserts (Incluir) with a user id of 0.
                return Utilitarios.Gravar(null, dt[0], usrId.HasValue ? AcoesPagina.Alterar : AcoesPagina.Incluir, cnx, tran);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion
    }
}
