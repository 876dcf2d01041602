// The system's users: login check, their companies, menu rights, departments and profiles, password changes and saving.
using System;
using System.Data;
using System.Data.OracleClient;
using System.Security.Cryptography;
using System.Web.Security;
using System.Web.UI;
using ControleAcesso.Classes.Auditoria;
using ControleAcesso.Classes.Menu;
using Utils.Classes;

namespace ControleAcesso.Classes.Usuario
{
    /// <summary>
    /// Read methods each run on their own connection through Dados. AlteraSenhaUsuario and
    /// SalvarUsuario write inside Executar's single audited transaction.
    /// </summary>
    public class USUARIO
    {
        /// <summary>
        /// Shared SELECT for the user reads. A TIPOACESSO other than 1 or 2 gives a null
        /// TIPOACESSODESC.
        /// </summary>
        private const string Campos =
            "SELECT U.IDUSUARIO, U.LOGIN, U.NOMECOMPLETO, U.SENHA, U.SITUACAO, U.ALTSENHAPRXLOGIN, U.TIPOACESSO, U.CPF, U.EMAIL, " +
            "CASE U.TIPOACESSO WHEN 1 THEN 'INTERNO' WHEN 2 THEN 'EXTERNO' END AS TIPOACESSODESC FROM USUARIO U";

        // The user whose login and password (plain text, checked against its MD5 hash) match; empty when they don't.
        public DsUSUARIO.USUARIODataTable AutenticarUsuario(string login, string senha)
        {
            // FormsAuthentication returns the MD5 as uppercase hexadecimal, so SENHA must be
            // stored in that form to match. A null senha is hashed as "". A wrong login or
            // password gives an empty table, not an exception.
            return Dados.Preencher(new DsUSUARIO.USUARIODataTable(), Campos + " WHERE U.LOGIN = :LOGIN AND U.SENHA = :SENHA",
                ":LOGIN", login, ":SENHA", FormsAuthentication.HashPasswordForStoringInConfigFile(senha ?? "", "md5"));
        }

        /// <summary>
        /// Only active companies (SITUACAO = 1) are listed. A company in several groups shows its
        /// lowest IDGRUPOEMPRESA; one in no group has null group columns.
        /// </summary>
        public DsUSUARIO.USUARIOEMPRESADataTable GetEmpresaByUsuario(decimal idUsuario)
        {
            return Dados.Preencher(new DsUSUARIO.USUARIOEMPRESADataTable(),
                "SELECT UE.IDUSUARIO, UE.IDEMPRESA, E.APELIDO, G.IDGRUPOEMPRESA, G.NOMEGRUPOEMPRESA FROM USUARIOEMPRESA UE INNER JOIN EMPRESA E ON E.IDEMPRESA = UE.IDEMPRESA " +
                "LEFT JOIN GRUPOEMPRESA G ON G.IDGRUPOEMPRESA = (SELECT MIN(EG.IDGRUPOEMPRESA) FROM EMPRESAGRUPO EG WHERE EG.IDEMPRESA = UE.IDEMPRESA) " +
                "WHERE UE.IDUSUARIO = :IDUSUARIO AND E.SITUACAO = 1 ORDER BY UE.IDEMPRESA", ":IDUSUARIO", idUsuario);
        }

        // The menu rows of the user's active profiles in the company, with the broadest rights any of them gives.
        public DsMENU.CarregaMenuDataTable GetItemAcessoByUsuario(decimal idUsuario, string idEmpresa, string siglaModulo)
        {
            // A null or "" siglaModulo binds as NULL, so ":SIGLA IS NULL" keeps every module; an
            // empty idEmpresa matches no profile and gives an empty table. Profile, menu and
            // module must all be active. MAX over the user's profiles: if one gives ALTERAR 0 and
            // another 1, the menu row gets 1.
            return Dados.Preencher(new DsMENU.CarregaMenuDataTable(),
                "SELECT M.IDMENU, M.IDMENUPAI, M.DESCRICAO, M.URL, M.ORDEM, MO.SIGLA AS SIGLAMODULO, MAX(PM.INCLUIR) AS INCLUIR, " +
                "MAX(PM.ALTERAR) AS ALTERAR, MAX(PM.EXCLUIR) AS EXCLUIR, MAX(PM.VISUALIZAR) AS VISUALIZAR " +
                "FROM USUARIOPERFIL UP INNER JOIN PERFIL P ON P.IDPERFIL = UP.IDPERFIL " +
                "INNER JOIN PERFILMENU PM ON PM.IDPERFIL = P.IDPERFIL INNER JOIN MENU M ON M.IDMENU = PM.IDMENU " +
                "INNER JOIN MODULO MO ON MO.IDMODULO = M.IDMODULO " +
                "WHERE UP.IDUSUARIO = :IDUSUARIO AND P.IDEMPRESA = :IDEMPRESA AND (:SIGLA IS NULL OR MO.SIGLA = :SIGLA) " +
                "AND P.SITUACAO = 1 AND M.SITUACAO = 1 AND MO.SITUACAO = 1 " +
                "GROUP BY M.IDMENU, M.IDMENUPAI, M.DESCRICAO, M.URL, M.ORDEM, MO.SIGLA ORDER BY M.ORDEM, M.IDMENU",
                ":IDUSUARIO", idUsuario, ":IDEMPRESA", idEmpresa, ":SIGLA", siglaModulo);
        }

        /// <summary>
        /// Every filter is optional through Filtros: the name matches anywhere in NOMECOMPLETO,
        /// ignoring case, and the rest match by equality. With no filter given, every user is
        /// returned, ordered by name.
        /// </summary>
        public DsUSUARIO.USUARIODataTable GetUsuario(string nomeCompleto, string login, string idUsuario, string cpf,
            string idEmpresa, string tipoAcesso, string situacao)
        {
            return new Filtros()
                .Add("UPPER(U.NOMECOMPLETO) LIKE '%' || UPPER(:NOMECOMPLETO) || '%'", ":NOMECOMPLETO", nomeCompleto)
                .Add("U.LOGIN = :LOGIN", ":LOGIN", login)
                .Add("U.IDUSUARIO = :IDUSUARIO", ":IDUSUARIO", idUsuario)
                .Add("U.CPF = :CPF", ":CPF", cpf)
                .Add("EXISTS (SELECT 1 FROM USUARIOEMPRESA UE WHERE UE.IDUSUARIO = U.IDUSUARIO AND UE.IDEMPRESA = :IDEMPRESA)", ":IDEMPRESA", idEmpresa)
                .Add("U.TIPOACESSO = :TIPOACESSO", ":TIPOACESSO", tipoAcesso)
                .Add("U.SITUACAO = :SITUACAO", ":SITUACAO", situacao)
                .Preencher(new DsUSUARIO.USUARIODataTable(), Campos, "U.NOMECOMPLETO");
        }

        // The users of a school (linked in ESCLOCALUSUARIO) in the company.
        public DsUSUARIO.USUARIODataTable GetUsuarioExterno(string nomeCompleto, string login, string cpf, string idLocal,
            string idEmpresa, string situacao)
        {
            // A null idLocal becomes "-1", so the school condition is still applied; an empty
            // string drops it.
            return new Filtros()
                .Add("UPPER(U.NOMECOMPLETO) LIKE '%' || UPPER(:NOMECOMPLETO) || '%'", ":NOMECOMPLETO", nomeCompleto)
                .Add("U.LOGIN = :LOGIN", ":LOGIN", login)
                .Add("U.CPF = :CPF", ":CPF", cpf)
                .Add("EXISTS (SELECT 1 FROM ESCLOCALUSUARIO ELU WHERE ELU.IDUSUARIO = U.IDUSUARIO AND ELU.IDLOCAL = :IDLOCAL)", ":IDLOCAL", idLocal ?? "-1")
                .Add("EXISTS (SELECT 1 FROM USUARIOEMPRESA UE WHERE UE.IDUSUARIO = U.IDUSUARIO AND UE.IDEMPRESA = :IDEMPRESA)", ":IDEMPRESA", idEmpresa)
                .Add("U.SITUACAO = :SITUACAO", ":SITUACAO", situacao)
                .Preencher(new DsUSUARIO.USUARIODataTable(), Campos, "U.NOMECOMPLETO");
        }

        // Active external users (TIPOACESSO 2) of the company that no school has yet.
        public DsUSUARIO.USUARIODataTable GetUsuarioExternoNaoRelacionado(string idEmpresa)
        {
            // A null or empty idEmpresa drops only the company test; the external, active and
            // no-school tests always apply.
            return new Filtros()
                .Add("EXISTS (SELECT 1 FROM USUARIOEMPRESA UE WHERE UE.IDUSUARIO = U.IDUSUARIO AND UE.IDEMPRESA = :IDEMPRESA)", ":IDEMPRESA", idEmpresa)
                .Add("U.TIPOACESSO = 2 AND U.SITUACAO = 1 AND NOT EXISTS (SELECT 1 FROM ESCLOCALUSUARIO ELU WHERE ELU.IDUSUARIO = U.IDUSUARIO)")
                .Preencher(new DsUSUARIO.USUARIODataTable(), Campos, "U.NOMECOMPLETO");
        }

        public DsUSUARIO.USUARIODEPARTAMENTODataTable GetDepartamentoByUsuario(decimal idUsuario)
        {
            // CHAVE joins the two ids as text: user 12 and department 3 give "123".
            return Dados.Preencher(new DsUSUARIO.USUARIODEPARTAMENTODataTable(),
                "SELECT UD.IDUSUARIO, UD.IDDEPARTAMENTO, UD.SITUACAO, U.NOMECOMPLETO, D.DESCRICAO, UD.IDUSUARIO || UD.IDDEPARTAMENTO AS CHAVE " +
                "FROM USUARIODEPARTAMENTO UD INNER JOIN USUARIO U ON U.IDUSUARIO = UD.IDUSUARIO " +
                "INNER JOIN DEPARTAMENTO D ON D.IDDEPARTAMENTO = UD.IDDEPARTAMENTO WHERE UD.IDUSUARIO = :IDUSUARIO ORDER BY D.DESCRICAO",
                ":IDUSUARIO", idUsuario);
        }

        public DsUSUARIO.USUARIOPERFILDataTable GetPerfilByUsuario(decimal idUsuario)
        {
            // CHAVE is built the same way: user 12 and profile 5 give "125".
            return Dados.Preencher(new DsUSUARIO.USUARIOPERFILDataTable(),
                "SELECT UP.IDUSUARIO, UP.IDPERFIL, U.NOMECOMPLETO, P.DESCRICAO, UP.IDUSUARIO || UP.IDPERFIL AS CHAVE " +
                "FROM USUARIOPERFIL UP INNER JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO " +
                "INNER JOIN PERFIL P ON P.IDPERFIL = UP.IDPERFIL WHERE UP.IDUSUARIO = :IDUSUARIO ORDER BY P.DESCRICAO",
                ":IDUSUARIO", idUsuario);
        }

        // A random 8-character password of letters and digits.
        public string GerarSenha()
        {
            // 55 characters: the digits 2 to 9 and the letters, leaving out I, O, i, l and o.
            const string caracteres = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghjkmnpqrstuvwxyz23456789";
            byte[] sorteio = new byte[8];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(sorteio);
            char[] senha = new char[8];
            for (int i = 0; i < 8; i++)
                senha[i] = caracteres[sorteio[i] % caracteres.Length];
            return new string(senha);
        }

        public void AlteraSenhaUsuario(string idUsuario, string senha, int altSenhaProxLogin, string idEmpresaLogada,
            string idUsuarioLogado, string siglaModulo, string hostName, string url)
        {
            // Keyed on IDUSUARIO; SENHA is text and the other columns are decimal.
            DataTable usuario = Tabela("USUARIO", 1, "IDUSUARIO", "SENHA", "ALTSENHAPRXLOGIN");
            // decimal.Parse throws FormatException for a non-numeric idUsuario before any
            // connection opens.
            DataRow linha = usuario.Rows.Add(decimal.Parse(idUsuario), null, null);
            // AcceptChanges marks the row Unchanged. The two assignments then make it Modified,
            // changing only SENHA and ALTSENHAPRXLOGIN from their null originals, so its RowState
            // is Modified, not Added.
            linha.AcceptChanges();
            linha["SENHA"] = senha;
            linha["ALTSENHAPRXLOGIN"] = altSenhaProxLogin;

            // The delegate returns 0 only because Executar's Func must return a decimal; the
            // result is discarded.
            Executar(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostName, url, (cnx, tran) =>
            {
                Utilitarios.Gravar(usuario, cnx, tran);
                return 0;
            });
        }

        // Saves the USUARIO row from the page's controls; a new user also gets its company and the school it is created in;
        // the departments and profiles added on the page are saved with it. Returns the user's id.
        public decimal SalvarUsuario(DataRow novaLinha, string login, string idEmpresaLogada, string idUsuarioLogado,
            string siglaModulo, string hostName, string url, Page pagina, DsUSUARIO.USUARIODEPARTAMENTODataTable departamentos,
            DsUSUARIO.USUARIOPERFILDataTable perfis, AcoesPagina acao, decimal idLocal)
        {
            // An empty login leaves the LOGIN value already in the row.
            if (!string.IsNullOrEmpty(login))
                novaLinha["LOGIN"] = login;

            return Executar(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostName, url, (cnx, tran) =>
            {
                // Utilitarios.Gravar's string result is taken as the user's id. Text that is not a
                // number makes Convert.ToDecimal throw, which rolls back the whole transaction.
                decimal id = Convert.ToDecimal(Utilitarios.Gravar(pagina, novaLinha, acao, cnx, tran));

                // Only a new user gets its links: the logged-in company and, when idLocal is above
                // 0, the school with SITUACAO 1.
                if (acao == AcoesPagina.Incluir)
                {
                    Gravar(Tabela("USUARIOEMPRESA", 2, "IDUSUARIO", "IDEMPRESA"), cnx, tran, id, decimal.Parse(idEmpresaLogada));
                    if (idLocal > 0)
                        Gravar(Tabela("ESCLOCALUSUARIO", 2, "IDLOCAL", "IDUSUARIO", "SITUACAO"), cnx, tran, idLocal, id, 1m);
                }

                DataTable novos = Tabela("USUARIODEPARTAMENTO", 2, "IDUSUARIO", "IDDEPARTAMENTO", "SITUACAO");
                // Only rows added on the page (DataViewRowState.Added) are saved; existing and
                // deleted rows are not touched here. Find on the (IDUSUARIO, IDDEPARTAMENTO) key
                // skips a department added twice, and a null SITUACAO becomes 1.
                if (departamentos != null)
                    foreach (DsUSUARIO.USUARIODEPARTAMENTORow r in departamentos.Select("", "", DataViewRowState.Added))
                        if (novos.Rows.Find(new object[] { id, r.IDDEPARTAMENTO }) == null)
                            novos.Rows.Add(id, r.IDDEPARTAMENTO, r.IsSITUACAONull() ? 1m : r.SITUACAO);
                // Writes nothing when no department was added.
                Gravar(novos, cnx, tran);

                novos = Tabela("USUARIOPERFIL", 2, "IDUSUARIO", "IDPERFIL");
                // Profiles follow the same steps, keyed on (IDUSUARIO, IDPERFIL).
                if (perfis != null)
                    foreach (DsUSUARIO.USUARIOPERFILRow r in perfis.Select("", "", DataViewRowState.Added))
                        if (novos.Rows.Find(new object[] { id, r.IDPERFIL }) == null)
                            novos.Rows.Add(id, r.IDPERFIL);
                Gravar(novos, cnx, tran);

                // The id reaches SalvarUsuario's caller only after Executar commits.
                return id;
            });
        }

        // A table of the database's columns, its first 'chaves' columns being the key (as Gravar writes and audits it).
        private static DataTable Tabela(string nome, int chaves, params string[] colunas)
        {
            // Tabela("ESCLOCALUSUARIO", 2, "IDLOCAL", "IDUSUARIO", "SITUACAO") has the key
            // (IDLOCAL, IDUSUARIO). The key lets Rows.Find work, and Rows.Add throws
            // ConstraintException on a repeated key.
            DataTable dt = new DataTable(nome);
            foreach (string coluna in colunas)
                dt.Columns.Add(coluna, coluna == "SENHA" ? typeof(string) : typeof(decimal));
            DataColumn[] chave = new DataColumn[chaves];
            for (int i = 0; i < chaves; i++)
                chave[i] = dt.Columns[i];
            dt.PrimaryKey = chave;
            return dt;
        }

        // Inserts the rows (one row of the given values, or the rows already in the table).
        private static void Gravar(DataTable dt, OracleConnection cnx, OracleTransaction tran, params object[] valores)
        {
            // The values must be given in column order. A call with no values writes the rows
            // already in the table.
            if (valores.Length > 0)
                dt.Rows.Add(valores);
            // An empty table is not sent to Utilitarios.Gravar.
            if (dt.Rows.Count > 0)
                Utilitarios.Gravar(dt, cnx, tran);
        }

        // Runs the writes in one transaction, audited as the CA functionality Usuario.
        private static decimal Executar(string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostName,
            string url, Func<OracleConnection, OracleTransaction, decimal> gravar)
        {
            // The connection is disposed when the method exits, whether it commits or fails.
            using (OracleConnection cnx = Dados.Conexao())
            {
                cnx.Open();
                OracleTransaction tran = cnx.BeginTransaction();
                try
                {
                    // The audit variables are set first, on the same connection and transaction,
                    // so the writes in gravar are logged under the logged-in user and the CA
                    // functionality Usuario (1).
                    new AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostName, url, "s",
                        cnx, (int)DominioCA.DomFuncionalidadeModuloCA.Usuario, tran);
                    decimal retorno = gravar(cnx, tran);
                    tran.Commit();
                    return retorno;
                }
                catch
                {
                    // Any exception from the audit step or from gravar undoes every write of the
                    // call; throw rethrows the original exception unchanged.
                    tran.Rollback();
                    throw;
                }
            }
        }
    }
}
