/*
 * Reads and writes messages, their recipient entries and the per-user delivery rows in an Oracle
 * database, using typed DataTables from DsMENSAGEM. Most reads build CamposPesq2 filter entries, a
 * column list, table or join text, an order and optional raw WHERE text, then hand them with the
 * ConnectionStringOracleProvider connection string to Utils.Classes.READ.Pesquisar. Every write
 * calls AUDITORIA.SetarParametrosAuditoriaOracle on the connection before its Utilitarios.Gravar
 * call. Gravar, GravarDestinatario and GravarDestinatarioUsuario run inside a connection and
 * transaction owned by the caller, while Excluir and ConfirmarLeituraMensagem open, commit and
 * roll back their own. Recipient entries of type G, D, E or U are expanded into individual users
 * and deduplicated; GravarDestinatarioUsuario then builds delivery rows from the IDMENSAGEM and
 * IDMENSAGEMDEST values that GravarDestinatario stamps on new entries.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Configuration;
using System.Web;
using Configuracoes.Classes.MensagemGrupo;

namespace Configuracoes.Classes.Mensagem
{
	/// <summary>
	/// Holds no fields, so no state is shared between calls; each method builds its own query text,
	/// filter entries and, where needed, its own connection.
	/// </summary>
	public class MENSAGEM
	{
		#region " Mensagem "
		/// <summary>
		/// Each argument becomes one filter entry pairing a column, a parameter name, a field type
		/// and a comparison kind; the entries, the column list and the MENSAGEM table go to
		/// Pesquisar, which fills the typed table ordered by TITULO.
		/// </summary>
		public DsMENSAGEM.MENSAGEMDataTable GetMensagem(string codigo, string titulo, string dataExibicaoIni, string dataExibicaoFin, string exibirPopUp, string idModulo, string recorrente, string situacao)
		{
			try
			{
				using (DsMENSAGEM.MENSAGEMDataTable dt = new DsMENSAGEM.MENSAGEMDataTable())
				{
					//Campos que vão ajudar na pesquisa
					Utils.Classes.READ.CamposPesq2 tbPesquisa = new Utils.Classes.READ.CamposPesq2(9);

					// The message id is compared as a STRING field with IGUAL, so codigo is passed
					// through exactly as the caller typed it.
					tbPesquisa.ListaCampos[0].NomeCampo = "IDMENSAGEM";
					tbPesquisa.ListaCampos[0].NomeParametro = "idMensagem";
					tbPesquisa.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[0].ValorPesquisa = codigo;

					// TITULO is the only entry that uses CONTENHA instead of IGUAL, and the only
					// one typed VARCHAR.
					tbPesquisa.ListaCampos[1].NomeCampo = "TITULO";
					tbPesquisa.ListaCampos[1].NomeParametro = "titulo";
					tbPesquisa.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.VARCHAR;
					tbPesquisa.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.CONTENHA;
					tbPesquisa.ListaCampos[1].ValorPesquisa = titulo;

					tbPesquisa.ListaCampos[2].NomeCampo = "EXIBIRPOPUP";
					tbPesquisa.ListaCampos[2].NomeParametro = "exibirPopUp";
					tbPesquisa.ListaCampos[2].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[2].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[2].ValorPesquisa = exibirPopUp;

					tbPesquisa.ListaCampos[3].NomeCampo = "IDMODULO";
					tbPesquisa.ListaCampos[3].NomeParametro = "idModulo";
					tbPesquisa.ListaCampos[3].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[3].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[3].ValorPesquisa = idModulo;

					tbPesquisa.ListaCampos[4].NomeCampo = "RECORRENTE";
					tbPesquisa.ListaCampos[4].NomeParametro = "recorrente";
					tbPesquisa.ListaCampos[4].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[4].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[4].ValorPesquisa = recorrente;

					tbPesquisa.ListaCampos[5].NomeCampo = "SITUACAO";
					tbPesquisa.ListaCampos[5].NomeParametro = "situacao";
					tbPesquisa.ListaCampos[5].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[5].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[5].ValorPesquisa = situacao;

					tbPesquisa.ListaCampos[6].NomeCampo = "SITUACAO";
					tbPesquisa.ListaCampos[6].NomeParametro = "situacao";
					tbPesquisa.ListaCampos[6].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[6].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[6].ValorPesquisa = situacao;

					// The two display dates bound a range: the stored start is compared with
					// DATAMAIORIGUAL against dataExibicaoIni and the stored end with
					// DATAMENORIGUAL against dataExibicaoFin, both typed DATA.
					tbPesquisa.ListaCampos[7].NomeCampo = "DATAEXIBICAOINI";
					tbPesquisa.ListaCampos[7].NomeParametro = "dataexibicaoini";
					tbPesquisa.ListaCampos[7].TipoCampo = Utils.Classes.READ.DomTipoCampo.DATA;
					tbPesquisa.ListaCampos[7].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.DATAMAIORIGUAL;
					tbPesquisa.ListaCampos[7].ValorPesquisa = dataExibicaoIni;

					tbPesquisa.ListaCampos[8].NomeCampo = "DATAEXIBICAOFIN";
					tbPesquisa.ListaCampos[8].NomeParametro = "dataexibicaofim";
					tbPesquisa.ListaCampos[8].TipoCampo = Utils.Classes.READ.DomTipoCampo.DATA;
					tbPesquisa.ListaCampos[8].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.DATAMENORIGUAL;
					tbPesquisa.ListaCampos[8].ValorPesquisa = dataExibicaoFin;

					//Campos que vão esta no select da PK da tabela
					System.Text.StringBuilder strCampos = new System.Text.StringBuilder();
					// Every column except the last ends with a comma, so a column added after
					// SITUACAO needs a comma placed on the line before it; the names must also
					// match the columns of MENSAGEMDataTable.
					strCampos.AppendLine(" IDMENSAGEM, ");
					strCampos.AppendLine(" TITULO, ");
					strCampos.AppendLine(" MENSAGEM, ");
					strCampos.AppendLine(" DATAEXIBICAOINI, ");
					strCampos.AppendLine(" DATAEXIBICAOFIN, ");
					strCampos.AppendLine(" EXIBIRPOPUP, ");
					strCampos.AppendLine(" IDMODULO, ");
					strCampos.AppendLine(" RECORRENTE, ");
					strCampos.AppendLine(" RECORRENTEDIA, ");
					strCampos.AppendLine(" SITUACAO ");

					//Principal tabela do select
					System.Text.StringBuilder strTabelas = new System.Text.StringBuilder();
					strTabelas.AppendLine(" MENSAGEM ");

					//Consulta na tabela passando o DataTable a ser preenchido
					Utils.Classes.READ.Pesquisar(dt, strTabelas.ToString(), tbPesquisa, strCampos.ToString(), "TITULO", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
					return dt;
				}
			}
			catch (Exception ex)
			{
				// Callers receive a plain Exception carrying only the message of the original
				// error; the same wrapping is repeated in every method of the class.
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Writes one message row with the action chosen by the caller, inside the caller's
		/// transaction; nothing here commits, so the caller decides whether the write and any
		/// recipient writes that follow are kept together.
		/// </summary>
		public string Gravar(DsMENSAGEM.MENSAGEMRow dr, Utils.Classes.AcoesPagina acao, OracleConnection cnx, OracleTransaction tran, decimal idEmpresaLogada, decimal idUsuarioLogado, string siglaModulo, string userHostName, string url)
		{
			try
			{
				int idTela = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.Mensagem;
				// Runs before the write and inside tran, tagged with the Mensagem functionality
				// id; the recipient methods use CadMensagem instead.
				new ControleAcesso.Classes.Auditoria.AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, userHostName, url, "s", cnx, idTela, tran);

				//retorno da funcao é para o caso de estar inserindo o id da pk da tabela na pagina
				return Utils.Classes.Utilitarios.Gravar(null, dr, acao, cnx, tran);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Deletes one message row in a connection and transaction opened here, so the call stands
		/// alone and cannot join a caller's transaction.
		/// </summary>
		public void Excluir(DsMENSAGEM.MENSAGEMRow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
		{
			try
			{
				using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
				{
					OracleTransaction tran = null;
					try
					{
						cnx.Open();
						int idTela = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.Mensagem;
						new ControleAcesso.Classes.Auditoria.AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", cnx, idTela);
						// The audit call above runs before BeginTransaction and uses the overload
						// without a transaction, so it sits outside what Rollback undoes.
						tran = cnx.BeginTransaction();
						Utils.Classes.Utilitarios.Gravar(null, dr, Utils.Classes.AcoesPagina.EXCLUIR, cnx, tran);
						tran.Commit();
					}
					catch (Exception ex)
					{
						// tran stays null when Open or the audit call fails, and then there is
						// nothing to roll back.
						if (tran != null)
						{
							tran.Rollback();
						}

						// The inner catch wraps the error once and the outer catch wraps it again;
						// the message text survives both.
						throw new Exception(ex.Message);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
		#endregion

		#region " Mensagem Destinatario "
		/// <summary>
		/// Lists the recipient entries of one message with three derived columns. A row with TIPO
		/// 'D' and IDDEPARTAMENTO 12 gets CHAVE "12;D", TIPONOME DEPARTAMENTO and NOME from
		/// DEPARTAMENTO.DESCRICAO; any TIPO other than G, D or E falls to the ELSE branches and is
		/// handled as a user.
		/// </summary>
		public DsMENSAGEM.MENSAGEMDESTDataTable GetDestinatarioFindByIDMensagem(string codigo)
		{
			try
			{
				using (DsMENSAGEM.MENSAGEMDESTDataTable dt = new DsMENSAGEM.MENSAGEMDESTDataTable())
				{
					//Campos que vão ajudar na pesquisa
					Utils.Classes.READ.CamposPesq2 tbPesquisa = new Utils.Classes.READ.CamposPesq2(1);

					// The column is prefixed with MD because the table is aliased as MD in
					// strTabelas below.
					tbPesquisa.ListaCampos[0].NomeCampo = "MD.IDMENSAGEM";
					tbPesquisa.ListaCampos[0].NomeParametro = "idMensagem";
					tbPesquisa.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[0].ValorPesquisa = codigo;

					//Campos que vão esta no select da PK da tabela
					System.Text.StringBuilder strCampos = new System.Text.StringBuilder();
					strCampos.AppendLine(" MD.IDMENSAGEMDEST, ");
					strCampos.AppendLine(" MD.IDMENSAGEM, ");
					strCampos.AppendLine(" MD.TIPO, ");
					strCampos.AppendLine(" MD.IDGRUPO, ");
					strCampos.AppendLine(" MD.IDLOCAL, ");
					strCampos.AppendLine(" MD.IDDEPARTAMENTO, ");
					strCampos.AppendLine(" MD.IDUSUARIO, ");
					// CHAVE joins the id that applies to the type with a semicolon and the type
					// letter; GetDestinatario builds the same format, so entries from both methods
					// line up by key.
					strCampos.AppendLine(" CASE WHEN (MD.TIPO = 'G') THEN MD.IDGRUPO || ';G' ");
					strCampos.AppendLine("      WHEN (MD.TIPO = 'D') THEN MD.IDDEPARTAMENTO || ';D' ");
					strCampos.AppendLine("      WHEN MD.TIPO = 'E' THEN MD.IDLOCAL || ';E' ");
					strCampos.AppendLine("      ELSE MD.IDUSUARIO || ';U' END AS CHAVE, ");
					strCampos.AppendLine(" CASE WHEN (MD.TIPO = 'G') THEN 'GRUPO' ");
					strCampos.AppendLine("      WHEN (MD.TIPO = 'D') THEN 'DEPARTAMENTO' ");
					strCampos.AppendLine("      WHEN (MD.TIPO = 'E') THEN 'ESCOLA' ");
					strCampos.AppendLine("        ELSE 'USUÁRIO' END AS TIPONOME, ");
					// NOME is looked up per row by a scalar subquery chosen by type; for E the
					// name comes from PESSOA, reached through ESCLOCAL by IDPESSOA.
					strCampos.AppendLine(" CASE WHEN(TIPO = 'G') THEN (SELECT G.DESCRICAO FROM MENSAGEMGRP G WHERE G.IDGRUPO = MD.IDGRUPO) ");
					strCampos.AppendLine("      WHEN(TIPO = 'D') THEN (SELECT D.DESCRICAO FROM DEPARTAMENTO D WHERE D.IDDEPARTAMENTO = MD.IDDEPARTAMENTO) ");
					strCampos.AppendLine("      WHEN(TIPO = 'E') THEN (SELECT P.NOMEPESSOA FROM ESCLOCAL EL INNER JOIN PESSOA P ON EL.IDPESSOA = P.IDPESSOA WHERE EL.IDLOCAL = MD.IDLOCAL) ");
					strCampos.AppendLine("      ELSE (SELECT U.NOMECOMPLETO FROM USUARIO U WHERE U.IDUSUARIO = MD.IDUSUARIO) END AS NOME ");

					//Principal tabela do select
					System.Text.StringBuilder strTabelas = new System.Text.StringBuilder();
					strTabelas.AppendLine(" MENSAGEMDEST MD ");

					System.Text.StringBuilder strOrders = new System.Text.StringBuilder();
					// The order text repeats the NOME expression, so groups, departments, schools
					// and users come out in one alphabetical list by display name rather than
					// grouped by type.
					strOrders.AppendLine(" CASE WHEN(TIPO = 'G') THEN (SELECT G.DESCRICAO FROM MENSAGEMGRP G WHERE G.IDGRUPO = MD.IDGRUPO) ");
					strOrders.AppendLine("      WHEN(TIPO = 'D') THEN (SELECT D.DESCRICAO FROM DEPARTAMENTO D WHERE D.IDDEPARTAMENTO = MD.IDDEPARTAMENTO) ");
					strOrders.AppendLine("      WHEN(TIPO = 'E') THEN (SELECT P.NOMEPESSOA FROM ESCLOCAL EL INNER JOIN PESSOA P ON EL.IDPESSOA = P.IDPESSOA WHERE EL.IDLOCAL = MD.IDLOCAL) ");
					strOrders.AppendLine("      ELSE (SELECT U.NOMECOMPLETO FROM USUARIO U WHERE U.IDUSUARIO = MD.IDUSUARIO) END ");

					//Consulta na tabela passando o DataTable a ser preenchido
					Utils.Classes.READ.Pesquisar(dt, strTabelas.ToString(), tbPesquisa, strCampos.ToString(), strOrders.ToString(), null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
					// The extra condition is null, so the single filter on MD.IDMENSAGEM decides
					// which rows return.
					return dt;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Lists candidate recipients of one type in the same column shape as
		/// GetDestinatarioFindByIDMensagem, with 0 in IDMENSAGEMDEST, IDMENSAGEM and every id that
		/// doesn't apply to the type; only rows with SITUACAO = 1 are included.
		/// </summary>
		public DsMENSAGEM.MENSAGEMDESTDataTable GetDestinatario(string tipo, string nome)
		{
			try
			{
				using (DsMENSAGEM.MENSAGEMDESTDataTable dt = new DsMENSAGEM.MENSAGEMDESTDataTable())
				{
					//Campos que vão ajudar na pesquisa
					Utils.Classes.READ.CamposPesq2 tbPesquisa = new Utils.Classes.READ.CamposPesq2(0);

					//Campos que vão esta no select da PK da tabela
					System.Text.StringBuilder strCampos = new System.Text.StringBuilder();
					// No filter entries are used here; all filtering is written as raw text into
					// strCondicao and passed as the extra condition.
					System.Text.StringBuilder strTabelas = new System.Text.StringBuilder();
					System.Text.StringBuilder strCondicao = new System.Text.StringBuilder();
					System.Text.StringBuilder strOrders = new System.Text.StringBuilder();

					// tipo is compared case-sensitively with G, D, E and U; any other value leaves
					// all four builders empty before Pesquisar is called.
					if (tipo == "G")
					{
						strCampos.AppendLine(" 0 AS IDMENSAGEMDEST, ");
						strCampos.AppendLine(" 0 AS IDMENSAGEM, ");
						strCampos.AppendLine(" 'G' AS TIPO, ");
						strCampos.AppendLine(" G.IDGRUPO, ");
						strCampos.AppendLine(" 0 AS IDLOCAL, ");
						strCampos.AppendLine(" 0 AS IDUSUARIO, ");
						strCampos.AppendLine(" 0 AS IDDEPARTAMENTO, ");
						strCampos.AppendLine(" G.IDGRUPO || ';G' AS CHAVE, ");
						strCampos.AppendLine(" 'GRUPO' AS TIPONOME, ");
						strCampos.AppendLine(" G.DESCRICAO AS NOME ");

						//Principal tabela do select
						strTabelas.AppendLine(" MENSAGEMGRP G ");

						//Filtros
						strCondicao.AppendLine(" G.SITUACAO = 1 ");
						if (nome != string.Empty)
						{
							// nome is quoted through EscaparAspas before being placed inside the
							// literal: "D'Agua" becomes LIKE '%D''Agua%'. A null nome passes the
							// empty test and turns into LIKE '%%'.
							strCondicao.AppendLine(" AND G.DESCRICAO LIKE '%" + EscaparAspas(nome) + "%' ");
						}

						//Order
						strOrders.AppendLine(" G.DESCRICAO ");
					}
					else if (tipo == "D")
					{
						strCampos.AppendLine(" 0 AS IDMENSAGEMDEST, ");
						strCampos.AppendLine(" 0 AS IDMENSAGEM, ");
						strCampos.AppendLine(" 'D' AS TIPO, ");
						strCampos.AppendLine(" 0 AS IDGRUPO, ");
						strCampos.AppendLine(" 0 AS IDLOCAL, ");
						strCampos.AppendLine(" 0 AS IDUSUARIO, ");
						strCampos.AppendLine(" D.IDDEPARTAMENTO, ");
						strCampos.AppendLine(" D.IDDEPARTAMENTO || ';D' AS CHAVE, ");
						strCampos.AppendLine(" 'DEPARTAMENTO' AS TIPONOME, ");
						strCampos.AppendLine(" D.DESCRICAO AS NOME ");

						//Principal tabela do select
						strTabelas.AppendLine(" DEPARTAMENTO D ");

						//Filtros
						strCondicao.AppendLine(" D.SITUACAO = 1 ");
						if (nome != string.Empty)
						{
							strCondicao.AppendLine(" AND D.DESCRICAO LIKE '%" + EscaparAspas(nome) + "%' ");
						}

						//Order
						strOrders.AppendLine(" D.DESCRICAO ");
					}
					else if (tipo == "E")
					{
						strCampos.AppendLine(" 0 AS IDMENSAGEMDEST, ");
						strCampos.AppendLine(" 0 AS IDMENSAGEM, ");
						strCampos.AppendLine(" 'E' AS TIPO, ");
						strCampos.AppendLine(" 0 AS IDGRUPO, ");
						strCampos.AppendLine(" EL.IDLOCAL, ");
						strCampos.AppendLine(" 0 AS IDUSUARIO, ");
						strCampos.AppendLine(" 0 AS IDDEPARTAMENTO, ");
						strCampos.AppendLine(" EL.IDLOCAL || ';E' AS CHAVE, ");
						strCampos.AppendLine(" 'ESCOLA' AS TIPONOME, ");
						strCampos.AppendLine(" P.NOMEPESSOA AS NOME ");

						//Principal tabela do select
						strTabelas.AppendLine(" ESCLOCAL EL ");
						// The school's display name lives in PESSOA, so ESCLOCAL is joined to it
						// by IDPESSOA; a school with no matching PESSOA row is left out by the
						// inner join.
						strTabelas.AppendLine(" INNER JOIN PESSOA P ON P.IDPESSOA = EL.IDPESSOA ");

						//Filtros
						strCondicao.AppendLine(" EL.SITUACAO = 1 ");
						if (nome != string.Empty)
						{
							strCondicao.AppendLine(" AND P.NOMEPESSOA LIKE '%" + EscaparAspas(nome) + "%' ");
						}

						//Order
						strOrders.AppendLine(" P.NOMEPESSOA ");
					}
					else if (tipo == "U")
					{
						strCampos.AppendLine(" 0 AS IDMENSAGEMDEST, ");
						strCampos.AppendLine(" 0 AS IDMENSAGEM, ");
						strCampos.AppendLine(" 'U' AS TIPO, ");
						strCampos.AppendLine(" 0 AS IDGRUPO, ");
						strCampos.AppendLine(" 0 AS IDLOCAL, ");
						strCampos.AppendLine(" U.IDUSUARIO, ");
						strCampos.AppendLine(" 0 AS IDDEPARTAMENTO, ");
						strCampos.AppendLine(" U.IDUSUARIO || ';U' AS CHAVE, ");
						strCampos.AppendLine(" 'USUÁRIO' AS TIPONOME, ");
						strCampos.AppendLine(" U.NOMECOMPLETO AS NOME ");

						//Principal tabela do select
						strTabelas.AppendLine(" USUARIO U ");

						//Filtros
						strCondicao.AppendLine(" U.SITUACAO = 1");
						if (nome != string.Empty)
						{
							strCondicao.AppendLine(" AND U.NOMECOMPLETO LIKE '%" + EscaparAspas(nome) + "%' ");
						}

						//Order
						strOrders.AppendLine(" U.NOMECOMPLETO ");
					}

					//Consulta na tabela passando o DataTable a ser preenchido
					Utils.Classes.READ.Pesquisar(dt, strTabelas.ToString(), tbPesquisa, strCampos.ToString(), strOrders.ToString(), strCondicao.ToString(), ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
					// The order is the display-name column of the chosen type, so results are
					// alphabetical within that type.
					return dt;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Stamps the message id on new recipient entries, then inserts every Added entry and
		/// deletes every Deleted one; Modified and Unchanged entries are not written. New entries
		/// get their IDMENSAGEMDEST from the value Gravar returns, and the same table is returned
		/// to the caller.
		/// </summary>
		public DsMENSAGEM.MENSAGEMDESTDataTable GravarDestinatario(string idMensagem, DsMENSAGEM.MENSAGEMDESTDataTable dt, Utils.Classes.AcoesPagina acao, OracleConnection cnx, OracleTransaction tran, decimal idEmpresaLogada, decimal idUsuarioLogado, string siglaModulo, string userHostName, string url)
		{
			try
			{
				// Runs inside the caller's transaction and is tagged with CadMensagem rather than
				// Mensagem.
				int idTela = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.CadMensagem;
				new ControleAcesso.Classes.Auditoria.AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, userHostName, url, "s", cnx, idTela, tran);

				// Only Added rows whose IDMENSAGEM is 0 or less are stamped; entries from
				// GetDestinatario carry 0, so with idMensagem "57" such a row gets 57, while rows
				// already tied to a message keep their id.
				foreach (DataRow dr in dt.Select("IDMENSAGEM <= 0", "", DataViewRowState.Added))
				{
					dr["IDMENSAGEM"] = idMensagem;
				}

				// Enumerating the table also visits Deleted rows; the loop reads only RowState
				// before choosing, because the typed columns of a Deleted row can't be read.
				foreach (DsMENSAGEM.MENSAGEMDESTRow dr in dt)
				{
					if (dr.RowState == DataRowState.Added || dr.RowState == DataRowState.Deleted)
					{
						// The action follows the row state: Added inserts with INCLUIR and Deleted
						// removes with EXCLUIR.
						string codRetorno = Utils.Classes.Utilitarios.Gravar(null, dr, dr.RowState == DataRowState.Added ? Utils.Classes.AcoesPagina.INCLUIR : Utils.Classes.AcoesPagina.EXCLUIR, cnx, tran);
						// RowState is checked again after Gravar so that only rows still marked
						// Added take the returned key; a return of "104" sets IDMENSAGEMDEST to
						// 104, and a non-numeric return makes decimal.Parse throw.
						if (dr.RowState == DataRowState.Added)
						{
							dr.IDMENSAGEMDEST = decimal.Parse(codRetorno);
						}
					}
				}
				return dt;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
		#endregion

		#region " Mensagem Destinatario Usuario "
		/// <summary>
		/// Lists the messages due today for one user in one module, ordered by start date. A
		/// message passes when both its delivery row and the message are active, its module matches
		/// or it has none, today lies between its start and end dates, and, if recurrent, its day
		/// condition holds.
		/// </summary>
		public DsMENSAGEM.MENSAGEMDataTable GetMensagemDestUsuario(decimal idUsuario, string siglaModulo)
		{
			try
			{
				using (DsMENSAGEM.MENSAGEMDataTable dt = new DsMENSAGEM.MENSAGEMDataTable())
				{
					//Campos que vão ajudar na pesquisa
					Utils.Classes.READ.CamposPesq2 tbPesquisa = new Utils.Classes.READ.CamposPesq2(0);

					//Campos que vão esta no select da PK da tabela
					System.Text.StringBuilder strCampos = new System.Text.StringBuilder();
					System.Text.StringBuilder strTabelas = new System.Text.StringBuilder();
					System.Text.StringBuilder strCondicao = new System.Text.StringBuilder();

					// The MENSAGEM column itself is not selected here, unlike GetMensagem;
					// SIGLAMODULO comes from the joined MODULO table.
					strCampos.AppendLine(" M.IDMENSAGEM, ");
					strCampos.AppendLine(" M.TITULO, ");
					strCampos.AppendLine(" M.DATAEXIBICAOINI, ");
					strCampos.AppendLine(" M.DATAEXIBICAOFIN, ");
					strCampos.AppendLine(" M.EXIBIRPOPUP, ");
					strCampos.AppendLine(" M.IDMODULO, ");
					strCampos.AppendLine(" M.RECORRENTE, ");
					strCampos.AppendLine(" M.RECORRENTEDIA, ");
					strCampos.AppendLine(" M.SITUACAO, ");
					strCampos.AppendLine(" MD.SIGLA AS SIGLAMODULO ");

					//Principal tabela do select
					strTabelas.AppendLine(" MENSAGEM M ");
					// The inner join keeps only messages that have a delivery row in
					// MENSAGEMDESTUSUARIO, which GravarDestinatarioUsuario writes.
					strTabelas.AppendLine(" INNER JOIN MENSAGEMDESTUSUARIO MDU ON MDU.IDMENSAGEM = M.IDMENSAGEM ");
					// A left join keeps messages whose module has no MODULO row; their MD.SIGLA is
					// null and they pass the module test in every module.
					strTabelas.AppendLine(" LEFT JOIN MODULO MD ON MD.IDMODULO = M.IDMODULO ");

					// idUsuario is a decimal, so its text is placed in the condition without
					// quotes; siglaModulo, a free string, is quoted through EscaparAspas two lines
					// below.
					strCondicao.AppendLine(" MDU.IDUSUARIO = " + idUsuario.ToString());
					strCondicao.AppendLine(" AND MDU.SITUACAO = 1 AND M.SITUACAO = 1");
					strCondicao.AppendLine(" AND ((MD.SIGLA IS NULL) OR (MD.SIGLA = '" + EscaparAspas(siglaModulo) + "'))");
					// A non-recurrent message (RECORRENTE = 0) passes this test directly. A
					// recurrent one passes only when RECORRENTEDIA is at most today's day of month
					// and its start date is before today: with RECORRENTEDIA 10 it shows on the
					// 15th but not on the 5th.
					strCondicao.AppendLine(" AND ((M.RECORRENTE = 0) OR ((M.RECORRENTE = 1) AND (M.RECORRENTEDIA <= TO_CHAR(SYSDATE, 'DD')) AND (TO_DATE(M.DATAEXIBICAOINI,'DD/MM/YYYY') < TO_DATE(SYSDATE, 'DD/MM/YYYY')))) ");
					// Start dates later than today are excluded for every message, recurrent or
					// not.
					strCondicao.AppendLine(" AND TO_DATE(M.DATAEXIBICAOINI,'DD/MM/YYYY') <= TO_DATE(SYSDATE, 'DD/MM/YYYY') ");
					// A null DATAEXIBICAOFIN means no end date; otherwise the message shows
					// through its end date inclusive.
					strCondicao.AppendLine(" AND ((M.DATAEXIBICAOFIN IS NULL) OR (TO_DATE(M.DATAEXIBICAOFIN,'DD/MM/YYYY') >= TO_DATE(SYSDATE,'DD/MM/YYYY'))) ");

					//Consulta na tabela passando o DataTable a ser preenchido
					Utils.Classes.READ.Pesquisar(dt, strTabelas.ToString(), tbPesquisa, strCampos.ToString(), " M.DATAEXIBICAOINI ", strCondicao.ToString(), ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
					// The order text is the start date column, so older messages come first.
					return dt;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Looks up the delivery row for one message and one user with the given situation and
		/// returns a single typed row instead of a table.
		/// </summary>
		public DsMENSAGEM.MENSAGEMDESTUSUARIORow GetMensagemDestUsuarioFindByIDMensagemIDUsuario(decimal idMensagem, decimal idUsuario, decimal situacao)
		{
			try
			{
				using (DsMENSAGEM.MENSAGEMDESTUSUARIODataTable dt = new DsMENSAGEM.MENSAGEMDESTUSUARIODataTable())
				{
					//Campos que vão ajudar na pesquisa
					Utils.Classes.READ.CamposPesq2 tbPesquisa = new Utils.Classes.READ.CamposPesq2(3);

					// All three values are decimals turned into text and compared as STRING fields
					// with IGUAL.
					tbPesquisa.ListaCampos[0].NomeCampo = "IDMENSAGEM";
					tbPesquisa.ListaCampos[0].NomeParametro = "idMensagem";
					tbPesquisa.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[0].ValorPesquisa = idMensagem.ToString();

					tbPesquisa.ListaCampos[1].NomeCampo = "IDUSUARIO";
					tbPesquisa.ListaCampos[1].NomeParametro = "idUsuario";
					tbPesquisa.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[1].ValorPesquisa = idUsuario.ToString();

					tbPesquisa.ListaCampos[2].NomeCampo = "SITUACAO";
					tbPesquisa.ListaCampos[2].NomeParametro = "situacao";
					tbPesquisa.ListaCampos[2].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[2].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[2].ValorPesquisa = situacao.ToString();

					//Campos que vão esta no select da PK da tabela
					System.Text.StringBuilder strCampos = new System.Text.StringBuilder();
					strCampos.AppendLine(" IDMENSAGEM, ");
					strCampos.AppendLine(" IDMENSAGEMDEST, ");
					strCampos.AppendLine(" SEQUENCIA, ");
					strCampos.AppendLine(" IDUSUARIO, ");
					strCampos.AppendLine(" DATAREGISTRO, ");
					strCampos.AppendLine(" SITUACAO  ");

					//Principal tabela do select
					System.Text.StringBuilder strTabelas = new System.Text.StringBuilder();
					strTabelas.AppendLine(" MENSAGEMDESTUSUARIO ");

					//Consulta na tabela passando o DataTable a ser preenchido
					Utils.Classes.READ.Pesquisar(dt, strTabelas.ToString(), tbPesquisa, strCampos.ToString(), " IDUSUARIO ", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
					// Returns null when no row matches, so callers must check before use; if
					// several rows match, only the first one filled is returned.
					return dt.Rows.Count > 0 ? dt[0] : null;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Lists the users linked to one department through USUARIODEPARTAMENTO, filtered by the
		/// user's situation and ordered by full name.
		/// </summary>
		public ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable GetUsuarioDepartamento(decimal idDepartamento, decimal situacao)
		{
			try
			{
				using (ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable dt = new ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable())
				{
					//Campos que vão ajudar na pesquisa
					Utils.Classes.READ.CamposPesq2 tbPesquisa = new Utils.Classes.READ.CamposPesq2(2);

					// The filter names carry the UD and U aliases because both joined tables are
					// queried together.
					tbPesquisa.ListaCampos[0].NomeCampo = "UD.IDDEPARTAMENTO";
					tbPesquisa.ListaCampos[0].NomeParametro = "idDepartamento";
					tbPesquisa.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[0].ValorPesquisa = idDepartamento.ToString();

					tbPesquisa.ListaCampos[1].NomeCampo = "U.SITUACAO";
					tbPesquisa.ListaCampos[1].NomeParametro = "situacao";
					tbPesquisa.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[1].ValorPesquisa = situacao.ToString();

					//Campos que vão esta no select da PK da tabela
					System.Text.StringBuilder strCampos = new System.Text.StringBuilder();
					// These columns fill a USUARIODataTable, so their names must match that
					// table's columns.
					strCampos.AppendLine(" U.IDUSUARIO, ");
					strCampos.AppendLine(" U.LOGIN, ");
					strCampos.AppendLine(" U.NOMECOMPLETO, ");
					strCampos.AppendLine(" U.SENHA, ");
					strCampos.AppendLine(" U.SITUACAO, ");
					strCampos.AppendLine(" U.ALTSENHAPRXLOGIN, ");
					strCampos.AppendLine(" U.TIPOACESSO, ");
					strCampos.AppendLine(" U.CPF, ");
					strCampos.AppendLine(" U.EMAIL  ");

					//Principal tabela do select
					System.Text.StringBuilder strTabelas = new System.Text.StringBuilder();
					strTabelas.AppendLine(" USUARIO U ");
					// A user linked to the department twice would appear twice; callers that need
					// unique users, such as GetUsuarioGrupo, drop repeats by IDUSUARIO.
					strTabelas.AppendLine("      INNER JOIN USUARIODEPARTAMENTO UD ON UD.IDUSUARIO = U.IDUSUARIO ");

					//Consulta na tabela passando o DataTable a ser preenchido
					Utils.Classes.READ.Pesquisar(dt, strTabelas.ToString(), tbPesquisa, strCampos.ToString(), " U.NOMECOMPLETO ", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
					return dt;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Same query shape as GetUsuarioDepartamento, but users are linked to a school location
		/// through ESCLOCALUSUARIO and filtered by ELU.IDLOCAL.
		/// </summary>
		public ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable GetUsuarioEscola(decimal idLocal, decimal situacao)
		{
			try
			{
				using (ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable dt = new ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable())
				{
					//Campos que vão ajudar na pesquisa
					Utils.Classes.READ.CamposPesq2 tbPesquisa = new Utils.Classes.READ.CamposPesq2(2);

					tbPesquisa.ListaCampos[0].NomeCampo = "ELU.IDLOCAL";
					tbPesquisa.ListaCampos[0].NomeParametro = "idLocal";
					tbPesquisa.ListaCampos[0].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[0].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[0].ValorPesquisa = idLocal.ToString();

					tbPesquisa.ListaCampos[1].NomeCampo = "U.SITUACAO";
					tbPesquisa.ListaCampos[1].NomeParametro = "situacao";
					tbPesquisa.ListaCampos[1].TipoCampo = Utils.Classes.READ.DomTipoCampo.STRING;
					tbPesquisa.ListaCampos[1].TipoPesquisa = Utils.Classes.READ.DomTipoPesq.IGUAL;
					tbPesquisa.ListaCampos[1].ValorPesquisa = situacao.ToString();

					//Campos que vão esta no select da PK da tabela
					System.Text.StringBuilder strCampos = new System.Text.StringBuilder();
					strCampos.AppendLine(" U.IDUSUARIO, ");
					strCampos.AppendLine(" U.LOGIN, ");
					strCampos.AppendLine(" U.NOMECOMPLETO, ");
					strCampos.AppendLine(" U.SENHA, ");
					strCampos.AppendLine(" U.SITUACAO, ");
					strCampos.AppendLine(" U.ALTSENHAPRXLOGIN, ");
					strCampos.AppendLine(" U.TIPOACESSO, ");
					strCampos.AppendLine(" U.CPF, ");
					strCampos.AppendLine(" U.EMAIL  ");

					//Principal tabela do select
					System.Text.StringBuilder strTabelas = new System.Text.StringBuilder();
					strTabelas.AppendLine(" USUARIO U ");
					// The inner join drops users with no ESCLOCALUSUARIO row, so only users tied
					// to a location are returned.
					strTabelas.AppendLine(" INNER JOIN ESCLOCALUSUARIO ELU ON ELU.IDUSUARIO = U.IDUSUARIO ");

					//Consulta na tabela passando o DataTable a ser preenchido
					Utils.Classes.READ.Pesquisar(dt, strTabelas.ToString(), tbPesquisa, strCampos.ToString(), " U.NOMECOMPLETO ", null, ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
					return dt;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
		#endregion

		/// <summary>
		/// Resolves the members of one message group into a single list of distinct users: each
		/// member entry of type U, D or E is expanded to its users and merged into dtRetorno,
		/// skipping any IDUSUARIO already present.
		/// </summary>
		public ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable GetUsuarioGrupo(decimal idGrupo, decimal situacao)
		{
			try
			{
				using (ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable dtRetorno = new ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable())
				{
					ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable dtUsuarios = new ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable();

					MENSAGEMGRUPO ClsMensagemGrupo = new MENSAGEMGRUPO();
					DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable dtDestinatario = new DsMENSAGEMGRUPO.MENSAGEMGRPDESTDataTable();
					// Group members come from MENSAGEMGRUPO, which reads the group's own recipient
					// table; the new table created on the line above is replaced by this result.
					dtDestinatario = ClsMensagemGrupo.GetDestinatarioFindByIDGrupo(idGrupo.ToString());
					foreach (DsMENSAGEMGRUPO.MENSAGEMGRPDESTRow dr in dtDestinatario)
					{
						if (dr.TIPO == "U")
						{
							// A single user is fetched through USUARIO.GetUsuario by id with
							// situation "1".
							dtUsuarios = new ControleAcesso.Classes.Usuario.USUARIO().GetUsuario(null, null, dr.IDUSUARIO.ToString(), null, null, null, "1");
						}
						else if (dr.TIPO == "D")
						{
							dtUsuarios = this.GetUsuarioDepartamento(dr.IDDEPARTAMENTO, 1);
						}
						else if (dr.TIPO == "E")
						{
							dtUsuarios = this.GetUsuarioEscola(dr.IDLOCAL, 1);
						}

						// A member of any other type leaves dtUsuarios holding the previous
						// member's users, which the FindByIDUSUARIO check below skips as repeats.
						if (dtUsuarios.Rows.Count > 0 && dtUsuarios != null)
						{
							foreach (ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIORow drUser in dtUsuarios)
							{
								// FindByIDUSUARIO looks up the primary key of the typed table, so
								// a user reached through both a department and a school is added
								// only once.
								if (dtRetorno.FindByIDUSUARIO(drUser.IDUSUARIO) == null)
								{
									// Rows.Add assigns the values by position, so this order must
									// match the column order of USUARIODataTable.
									dtRetorno.Rows.Add(
										drUser["IDUSUARIO"],
										drUser["LOGIN"],
										drUser["NOMECOMPLETO"],
										drUser["SENHA"],
										drUser["SITUACAO"],
										drUser["ALTSENHAPRXLOGIN"],
										drUser["TIPOACESSO"],
										drUser["CPF"],
										drUser["EMAIL"],
										drUser["TIPOACESSODESC"]);
								}
							}
						}
					}

					return dtRetorno;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Builds the per-user delivery rows for every Added recipient entry and writes them in one
		/// call. User entries add one row each; G, D and E entries are expanded to their users
		/// first. Each row gets SEQUENCIA 1 and the IDMENSAGEM and IDMENSAGEMDEST of its entry, so
		/// GravarDestinatario must have run first in the same transaction.
		/// </summary>
		public void GravarDestinatarioUsuario(DsMENSAGEM.MENSAGEMDESTDataTable dtDestinatario, OracleConnection cnx, OracleTransaction tran, decimal idEmpresaLogada, decimal idUsuarioLogado, string siglaModulo, string userHostName, string url)
		{
			try
			{
				using (DsMENSAGEM.MENSAGEMDESTUSUARIODataTable dtDestUser = new DsMENSAGEM.MENSAGEMDESTUSUARIODataTable())
				{
					// The rows already stored are loaded only once, using the IDMENSAGEM of the
					// first Added entry, so every entry in dtDestinatario must belong to the same
					// message. Loaded rows arrive Unchanged while the ones built here are Added.
					foreach (DsMENSAGEM.MENSAGEMDESTRow dr in dtDestinatario)
					{
						if (dr.RowState == DataRowState.Added)
						{
							//Usuários já gravados na mensagem (lidos na transação, após a exclusão dos destinatários removidos)
							if (dtDestUser.Rows.Count == 0)
								using (OracleCommand cmd = new OracleCommand("SELECT * FROM MENSAGEMDESTUSUARIO WHERE IDMENSAGEM = " + dr.IDMENSAGEM.ToString(), cnx) { Transaction = tran })
								using (IDataReader leitor = cmd.ExecuteReader())
									dtDestUser.Load(leitor);
							DsMENSAGEM.MENSAGEMDESTUSUARIORow drdtDestUser;
							ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable dtUser = new ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIODataTable();

							// Only Added entries reach this point; removed entries leave their
							// stored users untouched here.
							if (dr.TIPO == "U")
							{
								// The key lookup on IDMENSAGEM, SEQUENCIA 1 and IDUSUARIO skips a
								// user already stored or already added earlier in this loop.
								if (dtDestUser.FindByIDMENSAGEMSEQUENCIAIDUSUARIO(dr.IDMENSAGEM, 1, dr.IDUSUARIO) != null) continue;
								drdtDestUser = dtDestUser.NewMENSAGEMDESTUSUARIORow();
								drdtDestUser.IDMENSAGEM = dr.IDMENSAGEM;
								drdtDestUser.IDMENSAGEMDEST = dr.IDMENSAGEMDEST;
								drdtDestUser.SEQUENCIA = 1;
								drdtDestUser.IDUSUARIO = dr.IDUSUARIO;
								dtDestUser.AddMENSAGEMDESTUSUARIORow(drdtDestUser);
							}
							else
							{
								// A G entry is expanded through GetUsuarioGrupo, which already
								// removes repeats inside the group; any other letter leaves dtUser
								// empty, so nothing is added for it.
								if (dr.TIPO == "G")
								{
									dtUser = this.GetUsuarioGrupo(dr.IDGRUPO, 1);
								}
								else if (dr.TIPO == "D")
								{
									dtUser = this.GetUsuarioDepartamento(dr.IDDEPARTAMENTO, 1);
								}
								else if (dr.TIPO == "E")
								{
									dtUser = this.GetUsuarioEscola(dr.IDLOCAL, 1);
								}

								//Faz loop para adicionar os registros na tabela abaixo
								foreach (ControleAcesso.Classes.Usuario.DsUSUARIO.USUARIORow drUser in dtUser)
								{
									drdtDestUser = dtDestUser.NewMENSAGEMDESTUSUARIORow();
									// A new row that fails this check is never added to the table
									// and is simply discarded.
									if (dtDestUser.FindByIDMENSAGEMSEQUENCIAIDUSUARIO(dr.IDMENSAGEM, 1, drUser.IDUSUARIO) == null)
									{
										drdtDestUser.IDMENSAGEM = dr.IDMENSAGEM;
										drdtDestUser.IDMENSAGEMDEST = dr.IDMENSAGEMDEST;
										drdtDestUser.SEQUENCIA = 1;
										drdtDestUser.IDUSUARIO = drUser.IDUSUARIO;
										dtDestUser.AddMENSAGEMDESTUSUARIORow(drdtDestUser);
									}
								}
							}
						}
					}

					// The audit call comes after all reads and right before the write, inside the
					// same transaction, tagged with CadMensagem.
					int idTela = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.CadMensagem;
					new ControleAcesso.Classes.Auditoria.AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, userHostName, url, "s", cnx, idTela, tran);
					// Writes the whole collected table in one call on the caller's connection and
					// transaction.
					Utils.Classes.Utilitarios.Gravar(dtDestUser, cnx, tran, true);
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Writes one delivery row with the action chosen by the caller, in a connection and
		/// transaction opened here, using the same open, audit, begin, write and commit order as
		/// Excluir.
		/// </summary>
		public void ConfirmarLeituraMensagem(DsMENSAGEM.MENSAGEMDESTUSUARIORow dr, Utils.Classes.AcoesPagina acao, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
		{
			try
			{
				using (OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
				{
					OracleTransaction tran = null;
					try
					{
						// The connection opens here and is closed by the using block, whether the
						// commit succeeds or not.
						cnx.Open();
						int idTela = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.CadMensagem;
						// The audit call comes before BeginTransaction, so it is outside what
						// Rollback undoes.
						new ControleAcesso.Classes.Auditoria.AUDITORIA().SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", cnx, idTela);
						tran = cnx.BeginTransaction();
						Utils.Classes.Utilitarios.Gravar(null, dr, acao, cnx, tran);
						tran.Commit();
					}
					catch (Exception ex)
					{
						// tran is null when Open or the audit call throws, so there is nothing to
						// roll back then.
						if (tran != null)
						{
							tran.Rollback();
						}

						throw new Exception(ex.Message);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		//Duplica as aspas simples para uso do valor dentro de um literal SQL
		private static string EscaparAspas(string valor)
		{
			// A null value becomes empty, and each single quote is doubled, so "D'Agua" becomes
			// "D''Agua"; percent signs and underscores are left as they are and still act as LIKE
			// wildcards.
			return (valor ?? string.Empty).Replace("'", "''");
		}
	}
}
