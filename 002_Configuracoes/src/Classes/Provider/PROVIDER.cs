using Configuracoes.Classes.Provider.DsPROVIDERTableAdapters;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.Common;
using Utils.Classes;
using System.Text;
using Lib;

namespace Configuracoes.Classes.Provider
    {
    /// <summary>
    /// Read-only queries against the providers database, through the ConnectionStringNORVORIO
    /// connection string.
    /// </summary>
    public class PROVIDER
        {
        /// <summary>
        /// Busca os providers que estão ativos na tabela de providers para a lista de opções em uma combo box.
        /// </summary>
        /// <param name="idProvider">Id do provider a ser pesquisado.</param>
        /// <param name="nomeProvider">Nome do provider a ser pesquisado.</param>
        /// <returns>Uma tabela com os providers ativos.</returns>
        public DsPROVIDER.PROVIDERSDataTable GetProvidersAtivo(string idProvider, string nomeProvider, string idProviderColecao)
            {
            // Only rows with PRV_STATUS 'A' are returned, whatever the arguments.
            // idProviderColecao is a comma-separated list of ids that narrows the result further.
            try
                {
                using (DsPROVIDER.PROVIDERSDataTable TabelaProvider = new DsPROVIDER.PROVIDERSDataTable())
                    {
                    // Cria a lista de pesquisa
                    Utils.Classes.READ.CamposPesq2 Campos = new Utils.Classes.READ.CamposPesq2(3);

                    // Id do provider
                    Campos.ListaCampos[0].NomeCampo = "P.PRV_ID";
                    Campos.ListaCampos[0].NomeParametro = "idProvider";
                    Campos.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.Numero;
                    Campos.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Igual;
                    Campos.ListaCampos[0].ValorPesquisa = idProvider;

                    // Nome do provider
                    Campos.ListaCampos[1].NomeCampo = "P.PRV_DESC";
                    Campos.ListaCampos[1].NomeParametro = "nomeProvider";
                    Campos.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.Texto;
                    Campos.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Contem;
                    Campos.ListaCampos[1].ValorPesquisa = nomeProvider;

                    // Status do provider
                    Campos.ListaCampos[2].NomeCampo = "P.PRV_STATUS";
                    Campos.ListaCampos[2].NomeParametro = "statusProvider";
                    Campos.ListaCampos[2].TipoCampo = Utils.Classes.READ.DomTipoCampo.Texto;
                    Campos.ListaCampos[2].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Igual;
                    // The status is fixed here, so inactive providers can't be requested through
                    // this method.
                    Campos.ListaCampos[2].ValorPesquisa = "A";

                    StringBuilder strWhere = new StringBuilder();
                    // A null or empty collection adds no extra condition.
                    if (idProviderColecao != null && idProviderColecao != string.Empty)
                        {
                        // Aceita somente ids numéricos na coleção
                        List<string> idsValidos = new List<string>();
                        foreach (string item in idProviderColecao.Split(','))
                            {
                            long id;
                            // Each id is written back from the parsed long, so only digits and a
                            // sign reach the IN clause, which is concatenated into the SQL rather
                            // than bound. For "12, x ,7" the condition becomes "P.PRV_ID IN
                            // (12,7)".
                            if (long.TryParse(item.Trim(), out id))
                                idsValidos.Add(id.ToString());
                            }
                        // If every item is rejected, "1 = 0" returns no rows instead of dropping
                        // the restriction and listing every active provider.
                        if (idsValidos.Count > 0)
                            strWhere.Append("P.PRV_ID IN (" + string.Join(",", idsValidos) + ")");
                        else
                            strWhere.Append("1 = 0");
                        }

                    // Pesquisa
                    Utils.Classes.READ.Pesquisar(TabelaProvider, "PROVIDERS P ", Campos, "P.PRV_ID, P.PRV_DESC, P.PRV_SHORTDESC, P.PRV_LONGDESC, P.PRV_CONTACT ", "P.PRV_DESC", strWhere.ToString(), System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionStringNORVORIO"].ConnectionString);

                    return TabelaProvider;
                    }
                }
            catch (Exception Err)
                {
                throw new Exception(Err.Message);
                }
            }

        /// <summary>
        /// Busca os providers que estão ativos para listar em combo box.
        /// </summary>
        /// <param name="idProvider">Id do provider a ser pesquisado.</param>
        /// <param name="nomeProvider">Nome do provider a ser pesquisado.</param>
        /// <returns>Uma lista com os providers ativos.</returns>
        public ListItem[] GetListaProviderAtivo(string idProvider, string nomeProvider)
            {
            // No collection is passed, so the list is limited only by id, name and active status.
            return Utils.Classes.Utilitarios.MontaListaDropDown(GetProvidersAtivo(idProvider, nomeProvider, null), "PRV_ID", "PRV_DESC");
            }

        /// <summary>
        /// Busca os Emails dos Providers.
        /// </summary>
        /// <param name="idProvider">Id do provider a ser pesquisado.</param>
        /// <returns>Emails ativos do provider.</returns>
        public DsPROVIDER.PROVIDEREMAILSDataTable GetProvidersEmailAtivo(string idProvider)
            {
            // Returns only active e-mails (PRVEM_STATUS 'A'), with the account lowercased and the
            // highest EMT_ID first.
            try
                {
                using (DsPROVIDER.PROVIDEREMAILSDataTable TabelaProviderEmail = new DsPROVIDER.PROVIDEREMAILSDataTable())
                    {
                    // Cria a lista de pesquisa
                    Utils.Classes.READ.CamposPesq2 Campos = new Utils.Classes.READ.CamposPesq2(2);

                    // Id do provider
                    Campos.ListaCampos[0].NomeCampo = "PE.PRV_ID";
                    Campos.ListaCampos[0].NomeParametro = "idProvider";
                    Campos.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.Numero;
                    Campos.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Igual;
                    Campos.ListaCampos[0].ValorPesquisa = idProvider;

                    // Status do email
                    Campos.ListaCampos[1].NomeCampo = "PE.PRVEM_STATUS";
                    Campos.ListaCampos[1].NomeParametro = "status";
                    Campos.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.Texto;
                    Campos.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.Igual;
                    Campos.ListaCampos[1].ValorPesquisa = "A";

                    // Pesquisa
                    Utils.Classes.READ.Pesquisar(TabelaProviderEmail, "PROVIDEREMAILS PE ", Campos, "PE.PRV_ID, PE.EMT_ID, PE.PRVEM_SEQNBR, " +
                        "LOWER(PE.PRVEM_ACCOUNT) AS PRVEM_ACCOUNT ", "PE.EMT_ID DESC", null, System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionStringNORVORIO"].ConnectionString);

                    return TabelaProviderEmail;
                    }
                }
            catch (Exception Err)
                {
                throw new Exception(Err.Message);
                }
            }
        }
    }
