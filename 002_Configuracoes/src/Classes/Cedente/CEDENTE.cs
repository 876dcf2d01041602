/*
 * Reads cedente records from the database for screen use. GetCedente queries CEDENTE joined to
 * BANCO through Utils READ.Pesquisar with two equality filters, and GetListaCedente turns that
 * result into dropdown items valued by IDCEDENTE and labelled by DESCRICAO. The query uses the
 * connection string named "ConnectionString".
 */
using System;
using System.Data.Common;
using System.Data.OracleClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using ControleAcesso.Classes.Auditoria;
using Utils.Classes;
using static Utils.Classes.READ;
using System.Configuration;
using System.Web;

namespace Configuracoes.Classes.Cedente
{
    public class CEDENTE
    {
        public DsCEDENTE.CEDENTEDataTable GetCedente(string idCedente, string situacao)
        {
            try
            {
                using (DsCEDENTE.CEDENTEDataTable dt = new DsCEDENTE.CEDENTEDataTable())
                {
                    // Both filters are INT equality tests fed with strings, and converting them is
                    // left to Pesquisar. Because of the inner join, a cedente whose IDBANCO has no
                    // BANCO row is not returned.
                    CamposPesq2 campos = new CamposPesq2(2);

                    campos.ListaCampos[0].NomeCampo = "C.IDCEDENTE";
                    campos.ListaCampos[0].NomeParametro = "idcedente";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.INT;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[0].ValorPesquisa = idCedente;

                    campos.ListaCampos[1].NomeCampo = "C.SITUACAO";
                    campos.ListaCampos[1].NomeParametro = "situacao";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.INT;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.IGUAL;
                    campos.ListaCampos[1].ValorPesquisa = situacao;

                    Utils.Classes.READ.Pesquisar(dt, "CEDENTE C INNER JOIN BANCO B ON C.IDBANCO = B.IDBANCO", campos, "C.IDCEDENTE, C.DESCRICAO, C.IDBANCO, C.IDAGENCIA, C.DIGAGENCIA, C.CODCONTACORRENTE, C.DIGCONTACORRENTE, C.CODCARTEIRA, C.CODEMPRESA, C.CODINSTRUCAO1, C.CODINSTRUCAO2, C.MENSAGEM1, C.MENSAGEM2, C.PERCMULTA, C.PERCJUROS, C.SITUACAO, B.NOMEBANCO",
                                                "C.IDCEDENTE", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the original message, not the
                // original exception type.
                throw new Exception(ex.Message);
            }

        }

        public ListItem[] GetListaCedente(string situacao)
        {
            // Null is passed as the id, so situacao is the only filter value supplied.
            return Utilitarios.MontaListaDropDown(GetCedente(null, situacao), "IDCEDENTE", "DESCRICAO");
        }
    }




}
