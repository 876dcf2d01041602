using System;
using System.Configuration;
using System.Text;
using Utils.Classes;
using static Utils.Classes.READ;

namespace Escolar.Classes.EscAluno
{
    public class ESCALUNO
    {
        #region GetEscAlunoCartao
        // Cartoes dos alunos matriculados no ano letivo (pesquisa de alunos), filtrados pelos campos informados.
        public DsESCALUNO.ESCALUNOCARTAO_CONSULTADataTable GetEscAlunoCartao(string codUsuario, string codCartao, string nomeAluno,
                                                                            string dataNasc, string idLocal, string anoLetivo)
        {
            try
            {
                using (DsESCALUNO.ESCALUNOCARTAO_CONSULTADataTable dt = new DsESCALUNO.ESCALUNOCARTAO_CONSULTADataTable())
                {
                    #region Campos da pesquisa
                    READ.CamposPesq2 campos = new READ.CamposPesq2(6);

                    campos.ListaCampos[0].NomeCampo = "EAC.IDINTEGRACAOUSUARIO";
                    campos.ListaCampos[0].NomeParametro = "codUsuario";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.Numero;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[0].ValorPesquisa = codUsuario;

                    campos.ListaCampos[1].NomeCampo = "EAC.CODCARTAO";
                    campos.ListaCampos[1].NomeParametro = "codCartao";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.Texto;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[1].ValorPesquisa = codCartao;

                    campos.ListaCampos[2].NomeCampo = "P.NOMEPESSOA";
                    campos.ListaCampos[2].NomeParametro = "nomeAluno";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.Texto;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.CONTEM;
                    campos.ListaCampos[2].ValorPesquisa = nomeAluno;

                    campos.ListaCampos[3].NomeCampo = "PF.DATANASCIMENTO";
                    campos.ListaCampos[3].NomeParametro = "dataNasc";
                    campos.ListaCampos[3].TipoCampo = DomTipoCampo.Data;
                    campos.ListaCampos[3].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[3].ValorPesquisa = dataNasc;

                    campos.ListaCampos[4].NomeCampo = "EAC.IDLOCAL";
                    campos.ListaCampos[4].NomeParametro = "idLocal";
                    campos.ListaCampos[4].TipoCampo = DomTipoCampo.Numero;
                    campos.ListaCampos[4].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[4].ValorPesquisa = idLocal;

                    campos.ListaCampos[5].NomeCampo = "EM.ANOLETIVO";
                    campos.ListaCampos[5].NomeParametro = "anoLetivo";
                    campos.ListaCampos[5].TipoCampo = DomTipoCampo.Numero;
                    campos.ListaCampos[5].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[5].ValorPesquisa = anoLetivo;
                    #endregion

                    StringBuilder sqlCampos = new StringBuilder();
                    StringBuilder sqlTabelas = new StringBuilder();

                    sqlCampos.Append("DISTINCT P.IDPESSOA, P.NOMEPESSOA, PF.DATANASCIMENTO, PF.SEXO, PF.NOMEMAE, EAC.IDALUNO, EAC.CODCARTAO, ");
                    sqlCampos.Append("EAC.IDLOCAL, PL.NOMEPESSOA AS NOMEESCOLA, EAC.IDINTEGRACAOUSUARIO, EAC.IDINTEGRACAOPROVIDER AS CODESCOLA, ");
                    sqlCampos.Append("EAC.SITUACAO AS SITUACAOCARTAO");

                    sqlTabelas.Append("PESSOA P ");
                    sqlTabelas.Append("INNER JOIN PESSOAFISICA PF ON P.IDPESSOA = PF.IDPESSOA ");
                    sqlTabelas.Append("INNER JOIN ESCALUNO EA ON EA.IDPESSOA = P.IDPESSOA ");
                    sqlTabelas.Append("INNER JOIN ESCALUNOCARTAO EAC ON EAC.IDALUNO = EA.IDALUNO ");
                    sqlTabelas.Append("INNER JOIN ESCMATRICULA EM ON EM.IDALUNO = EA.IDALUNO ");
                    sqlTabelas.Append("INNER JOIN ESCLOCAL EL ON EAC.IDLOCAL = EL.IDLOCAL ");
                    sqlTabelas.Append("INNER JOIN PESSOA PL ON EL.IDPESSOA = PL.IDPESSOA");

                    READ.Pesquisar(dt, sqlTabelas.ToString(), campos, sqlCampos.ToString(), "P.NOMEPESSOA", null,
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
    }
}
