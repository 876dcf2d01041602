/*
 * Loads the rows that link locals to users for a screen, and saves edited rows back.
 * GetEscLocalUsuario builds three exact-match search fields and a four-table join, then hands them
 * to the statically imported Pesquisar to fill a typed table. Gravar passes a table to
 * Utilitarios.Gravar inside a connection and transaction the caller supplies.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using System.Text;
using Utils.Classes;
using static Utils.Classes.READ;

namespace Configuracoes.Classes.EscLocalUsuario
{
    public class ESCLOCALUSUARIO
    {
        public DsESCLOCALUSUARIO.ESCLOCALUSUARIO_CONSULTADataTable GetEscLocalUsuario(String idLocal, String idUsuario, String situacao)
        {
            try
            {
                using (DsESCLOCALUSUARIO.ESCLOCALUSUARIO_CONSULTADataTable dt = new DsESCLOCALUSUARIO.ESCLOCALUSUARIO_CONSULTADataTable())
                {
                    // Three Oracle char fields, each matched exactly; NomeParametro names the bind
                    // parameter for each column.
                    CamposPesq2 camposPesq = new CamposPesq2(3);
                    camposPesq.ListaCampos[0].NomeCampo = "LU.IDLOCAL";
                    camposPesq.ListaCampos[0].NomeParametro = "idlocal";
                    camposPesq.ListaCampos[0].TipoCampo = DomTipoCampo.Oracle_Char_TYPE;
                    camposPesq.ListaCampos[0].TipoPesquisa = DomTipoPesq.Exata;
                    camposPesq.ListaCampos[0].ValorPesquisa = idLocal;
                    camposPesq.ListaCampos[1].NomeCampo = "LU.IDUSUARIO";
                    camposPesq.ListaCampos[1].NomeParametro = "idusuario";
                    camposPesq.ListaCampos[1].TipoCampo = DomTipoCampo.Oracle_Char_TYPE;
                    camposPesq.ListaCampos[1].TipoPesquisa = DomTipoPesq.Exata;
                    camposPesq.ListaCampos[1].ValorPesquisa = idUsuario;
                    camposPesq.ListaCampos[2].NomeCampo = "LU.SITUACAO";
                    camposPesq.ListaCampos[2].NomeParametro = "situacao";
                    camposPesq.ListaCampos[2].TipoCampo = DomTipoCampo.Oracle_Char_TYPE;
                    camposPesq.ListaCampos[2].TipoPesquisa = DomTipoPesq.Exata;
                    camposPesq.ListaCampos[2].ValorPesquisa = situacao;

                    StringBuilder campos = new StringBuilder();
                    StringBuilder tabela = new StringBuilder();
                    // KEYFIELD joins the two ids as text with no separator, so local 12 and user
                    // 345 give "12345".
                    campos.Append("LU.IDLOCAL, LU.IDUSUARIO, LU.SITUACAO, U.NOMECOMPLETO, U.CPF, P.NOMEPESSOA AS RAZAOSOCIAL, TO_CHAR(LU.IDLOCAL) || TO_CHAR(LU.IDUSUARIO) AS KEYFIELD, EL.ATTDADOSPRXLOGIN, EL.ANOLETIVOVIGENTE ");

                    tabela.Append("ESCLOCALUSUARIO LU ");
                    // Inner joins drop any link row that has no matching user, local or person.
                    tabela.Append("INNER JOIN USUARIO U ON LU.IDUSUARIO = U.IDUSUARIO ");
                    tabela.Append("INNER JOIN ESCLOCAL EL ON LU.IDLOCAL = EL.IDLOCAL ");
                    tabela.Append("INNER JOIN PESSOA P ON EL.IDPESSOA = P.IDPESSOA ");

                    // If the named connection string is missing from configuration, reading
                    // ConnectionString throws, and the catch below rethrows it.
                    Pesquisar(dt, tabela.ToString(), camposPesq, campos.ToString(), "LU.IDLOCAL, U.NOMECOMPLETO", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                // Callers get a plain Exception carrying only the message; the original type and
                // stack trace are lost.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The caller owns the connection and transaction, so commit and rollback happen outside
        /// this method.
        /// </summary>
        public void Gravar(DataTable dt, OracleConnection cnx, OracleTransaction tran)
        {
            try
            {
                Utilitarios.Gravar(dt, cnx, tran, false);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
