/*
 * Backs a WebForms page that creates, edits or displays an educational institution record
 * (ESCLOCAL) together with its person's addresses, electronic addresses and phones. The three
 * child lists are loaded into typed DataTables kept in Session and shown in grids. Rows are added
 * or changed through modal popups that call back into the page to force a postback and rebind, and
 * deletions only mark rows in memory. Salvar then writes the main row and every pending child
 * change in one Oracle transaction, in a fixed order that lets new phones point at addresses
 * inserted in the same save. The local and person ids live in ViewState, and the session tables
 * are emptied after a successful save or on close.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using Utils.Classes;
using Utils.Controls;
using Lib;
using System.Text;
using System.Data.OracleClient;
using System.Configuration;
using Configuracoes.Classes;
using Configuracoes.Classes.EscLocal;
using Configuracoes.Classes.PessoaEndereco;
using Configuracoes.Classes.PessoaEnderecoEletronico;
using Configuracoes.Classes.PessoaTelefone;
using Configuracoes.Library.MasterPages;
using static Configuracoes.Classes.PessoaEndereco.DsPESSOAENDERECO;
using static Configuracoes.Classes.PessoaEnderecoEletronico.DsPESSOAENDERECOELETRONICO;
using static Configuracoes.Classes.PessoaTelefone.DsPESSOATELEFONE;

namespace Configuracoes.WebForms.EscLocal
{
	public partial class CadEscLocal : CadastroBase
	{
		/// <summary>
		/// Target of every redirect that leaves this page; the current idLocal is passed as "Id"
		/// when returning from close or save-and-close.
		/// </summary>
		public const string PaginaConsulta = "/WebForms/EscLocal/ConsEscLocal.aspx";

		/// <summary>
		/// Primary key of the ESCLOCAL row being edited, read from the "Id" query string on first
		/// load. It is 0 for a new record until Salvar replaces it with the id returned by Gravar.
		/// </summary>
		private Decimal idLocal
		{
			get { return (decimal)Utilitarios.GetViewState(ViewState, "idLocal", false, null); }
			set { Utilitarios.AddViewState(ViewState, "idLocal", value); }
		}

		/// <summary>
		/// Key of the person that owns the child addresses, phones and electronic addresses. It is
		/// used both to load them and, after an insert, to stamp them in InsereChavePaiFilhos.
		/// </summary>
		private Decimal idPessoa
		{
			get { return (decimal)Utilitarios.GetViewState(ViewState, "idPessoa", false, null); }
			set { Utilitarios.AddViewState(ViewState, "idPessoa", value); }
		}

		/// <summary>
		/// Address rows are held in Session rather than ViewState, so they survive the popup round
		/// trips. Deletes and edits stay pending here until Salvar sends them.
		/// </summary>
		private DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable pessoaEndereco
		{
			get { return (DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable)Session["pessoaEndereco"]; }
			set { Session.Add("pessoaEndereco", value); }
		}

		private DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable pessoaEnderecoEletronico
		{
			get { return (DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable)Session["pessoaEnderecoEletronico"]; }
			set { Session.Add("pessoaEnderecoEletronico", value); }
		}

		private DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable pessoaTelefone
		{
			get { return (DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable)Session["pessoaTelefone"]; }
			set { Session.Add("pessoaTelefone", value); }
		}

		/// <summary>
		/// Maps the in-memory address key (IDMEMORIA) to the key returned when that address was
		/// inserted (IDRETORNOSP). Salvar fills it while inserting addresses and reads it to
		/// re-point phones at those new addresses.
		/// </summary>
		private DsPESSOAENDERECO.CorrelacaoDataTable correlacao
		{
			get { return Utilitarios.GetSession<DsPESSOAENDERECO.CorrelacaoDataTable>(Page, "correlacao", false); }
			set { Utilitarios.AddSession(Page, "correlacao", value); }
		}

		/// <summary>
		/// Stored in ViewState but not read anywhere in this class.
		/// </summary>
		private string chamadaPopUp
		{
			get { return (string)Utilitarios.GetViewState(ViewState, "chamadaPopUp", false, null); }
			set { Utilitarios.AddViewState(ViewState, "chamadaPopUp", value); }
		}

		#region Page_Load
		/// <summary>
		/// Emits the CallBackAtualizaForm script on every render; the popups are opened with
		/// CallBack=CallBackAtualizaForm, and calling it clicks the hidden btnGeraPostBack to post
		/// the page back.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			StringBuilder jsPostBack = new StringBuilder();
			jsPostBack.Append("<script language='javascript'>function CallBackAtualizaForm(sender) {");
			// ClientID is used because the button's rendered id differs from its server id inside
			// the master page.
			jsPostBack.Append("document.getElementById('" + btnGeraPostBack.ClientID + "').click();};");
			jsPostBack.Append("</script>");
			ScriptManager.RegisterClientScriptBlock(Page, GetType(), "CallBack", jsPostBack.ToString(), false);
			base.OnPreRender(e);
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			((Cadastro)Master).Titulo = Utilitarios.GetAcao() == AcoesPagina.Incluir ? "Incluir Instituições de Ensino" :
										Utilitarios.GetAcao() == AcoesPagina.Alterar ? "Alterar Instituições de Ensino" :
																					   "Visualizar Instituições de Ensino";
			// The first request loads everything from the database, while later postbacks only
			// rebind the grids from the session tables. Reloading on postback would discard the
			// unsaved in-memory deletions.
			if (!Page.IsPostBack)
			{
				if (Request.QueryString["Id"] != null)
				{
					// Convert.ToDecimal throws on a non-numeric value, so a malformed Id fails the
					// page load.
					idLocal = Convert.ToDecimal(Request.QueryString["Id"]);
				}
				else
				{
					idLocal = 0;
				}

				if (Request.QueryString["IdPessoa"] != null)
				{
					idPessoa = Convert.ToDecimal(Request.QueryString["IdPessoa"]);
				}
				else
				{
					idPessoa = 0;
				}
								
				// The child tables are loaded before the mode-specific setup. For a new record
				// idPessoa is 0, so whatever the lookups return for person 0 becomes the starting
				// list.
				AtualizaEndereco();
				AtualizaEnderecoEletronico();
				AtualizaTelefone();

				if (Utilitarios.GetAcao() == AcoesPagina.Alterar)
				{ PreparaAlteracao(); }
				else if (Utilitarios.GetAcao() == AcoesPagina.Visualizar)
				{ PreparaVisualizacao(); }
				else if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
				{ PreparaInclusao(); }
				// Always opens on the first tab, which holds the general data.
				ASPxPageControl1.ActiveTabIndex = 0;
				ScriptManager.GetCurrent(Page).SetFocus(txtIDIntegracao);
			}
			else
			{
				// After a popup callback or any other postback, this shows the current session
				// contents and recomputes which alter and delete buttons are enabled.
				BindItens(1);
				BindItens(2);
				BindItens(3);
			}
		}
		#endregion

		#region Eventos

		protected void btnSalvarNovo_Click(object sender, EventArgs e)
		{
			Salvar(false);
		}

		protected void btnSalvarFechar_Click(object sender, EventArgs e)
		{
			Salvar(true);
		}

		protected void btnFechar_Click(object sender, EventArgs e)
		{
			LimpaSessoes();
			// Session tables are cleared first so pending in-memory edits are dropped rather than
			// carried into the next visit.
			Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", idLocal.ToString()));
		}

		protected void btnExcluirEnd_Click(object sender, EventArgs e)
		{
			// Deletion needs at least one selected row. The check is also repeated inside
			// ExcluiEndereco.
			if (grdEndereco.Selection.Count > 0)
			{
				ExcluiEndereco();
			}
			else
			{
				Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista os registros que deseja excluir!");
			}
		}

		protected void btnExcluirEndElet_Click(object sender, EventArgs e)
		{
			if (grdEnderecoEletronico.Selection.Count > 0)
			{
				ExcluiEnderecoEletronico();
			}
			else
			{
				Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista os registros que deseja excluir!");
			}
		}

		protected void btnAlterarEnd_Click(object sender, EventArgs e)
		{
			if (grdEndereco.Selection.Count > 0)
			{
				// Scans visible rows and opens the edit popup (acao=3) for the first selected one
				// only. The break keeps a multi-row selection from opening several popups.
				for (int i = 0; i < grdEndereco.VisibleRowCount; i++)
				{
					if (grdEndereco.Selection.IsRowSelected(i))
					{
						PopUpModalDX.CriarPopupModal(popUp, 450, 1000, true, true, PopupVerticalAlign.WindowCenter,
													 "Alterar Endereço",
													 @"../PopUp/PopUpCadEndereco.aspx?acao=3&CallBack=CallBackAtualizaForm" +
													 "&IdPessoa=" + grdEndereco.GetRowValues(i, "IDPESSOA") +
													 "&IdPessoaEndereco=" + grdEndereco.GetRowValues(i, "IDPESSOAENDERECO"));
						break;
					}
				}
			}
			else
			{
				Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista o registro que deseja alterar!");
			}
		}

		protected void btnIncluirEnd_Click(object sender, EventArgs e)
		{
			// Inclusion (acao=2) passes only the owning person. The popup receives no address key.
			PopUpModalDX.CriarPopupModal(popUp, 450, 1000, true, true, PopupVerticalAlign.WindowCenter,
											"Incluir Endereço",
											@"../PopUp/PopUpCadEndereco.aspx?acao=2&CallBack=CallBackAtualizaForm" +
											"&IdPessoa=" + idPessoa);
		}

		protected void btnAltEndElet_Click(object sender, EventArgs e)
		{
			if (grdEnderecoEletronico.Selection.Count > 0)
			{
				// Same first-selected-row rule as the address edit, keyed by
				// IDPESSOAENDERECOELETRONICO.
				for (int i = 0; i < grdEnderecoEletronico.VisibleRowCount; i++)
				{
					if (grdEnderecoEletronico.Selection.IsRowSelected(i))
					{
						PopUpModalDX.CriarPopupModal(popUp, 300, 700, true, true, PopupVerticalAlign.WindowCenter,
													 "Alterar Endereço Eletrônico",
													 @"../PopUp/PopUpCadEnderecoEletronico.aspx?acao=3&CallBack=CallBackAtualizaForm" +
													 "&IdPessoa=" + grdEnderecoEletronico.GetRowValues(i, "IDPESSOA") +
													 "&IdPessoaEnderecoEletronico=" + grdEnderecoEletronico.GetRowValues(i, "IDPESSOAENDERECOELETRONICO"));
						break;
					}
				}
			}
			else
			{
				Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista o registro que deseja alterar!");
			}
		}

		protected void btnIncluirEndElet_Click(object sender, EventArgs e)
		{
			PopUpModalDX.CriarPopupModal(popUp, 300, 700, true, true, PopupVerticalAlign.WindowCenter,
											"Incluir Endereço Eletrônico",
											@"../PopUp/PopUpCadEnderecoEletronico.aspx?acao=2&CallBack=CallBackAtualizaForm" +
											"&IdPessoa=" + idPessoa);
		}

		protected void btnIncluirTel_Click(object sender, EventArgs e)
		{
			PopUpModalDX.CriarPopupModal(popUp, 300, 700, true, true, PopupVerticalAlign.WindowCenter,
											"Incluir Telefone",
											@"../PopUp/PopUpCadTelefone.aspx?acao=2&CallBack=CallBackAtualizaForm" +
											"&IdPessoa=" + idPessoa);
		}

		protected void btnAlterarTel_Click(object sender, EventArgs e)
		{
			if (grdTelefone.Selection.Count > 0)
			{
				// Same first-selected-row rule as the address edit, keyed by IDPESSOATELEFONE.
				for (int i = 0; i < grdTelefone.VisibleRowCount; i++)
				{
					if (grdTelefone.Selection.IsRowSelected(i))
					{
						PopUpModalDX.CriarPopupModal(popUp, 300, 700, true, true, PopupVerticalAlign.WindowCenter,
													 "Alterar Telefone",
													 @"../PopUp/PopUpCadTelefone.aspx?acao=3&CallBack=CallBackAtualizaForm" +
													 "&IdPessoa=" + grdTelefone.GetRowValues(i, "IDPESSOA") +
													 "&IdPessoaTelefone=" + grdTelefone.GetRowValues(i, "IDPESSOATELEFONE"));
						break;
					}
				}
			}
			else
			{
				Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista o registro que deseja alterar!");
			}
		}

		protected void btnExcluirTel_Click(object sender, EventArgs e)
		{
			if (grdTelefone.Selection.Count > 0)
			{
				ExcluiTelefone();
			}
			else
			{
				Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista os registros que deseja excluir!");
			}
		}
		#endregion

		#region Métodos
		/// <summary>
		/// Left empty on purpose: the postback it triggers is enough, because Page_Load rebinds the
		/// grids from Session on every postback.
		/// </summary>
		protected void btnGeraPostBack_Click(object sender, EventArgs e)
		{ }

		/// <summary>
		/// Prepara a tela para o modo de alteração
		/// </summary>
		private void PreparaAlteracao()
		{
			try
			{
				CarregaEsfera();
				// DadosPesquisa comes from the base class. The row is looked up by idLocal, so the
				// record must already be in that cached search table.
				DsESCLOCAL.ESCLOCALRow dr = ((DsESCLOCAL.ESCLOCALDataTable)DadosPesquisa).FindByIDLOCAL(idLocal);

				Utilitarios.PreparaAlteracao(Page, dr);
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
			}
		}

		private void PreparaInclusao()
		{
			try
			{
				CarregaEsfera();
				Utilitarios.PreparaInclusao(Page);
				// History needs an existing record, so it is disabled while including.
				btnHistorico.Enabled = false;
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
			}
		}

		private void PreparaVisualizacao()
		{
			try
			{
				CarregaEsfera();
				DsESCLOCAL.ESCLOCALRow dr = ((DsESCLOCAL.ESCLOCALDataTable)DadosPesquisa).FindByIDLOCAL(idLocal);

				Utilitarios.PreparaVisualizacao(Page, dr);

				// In view mode every child-list and save button is turned off. BindItens already
				// keeps alter and delete off, and these lines also cover the include buttons and
				// the save buttons.
				btnIncluirEnd.Enabled = false;
				btnAlterarEnd.Enabled = false;
				btnExcluirEnd.Enabled = false;
				btnIncluirEndElet.Enabled = false;
				btnAlterarEndElet.Enabled = false;
				btnExcluirEndElet.Enabled = false;
				btnIncluirTel.Enabled = false;
				btnAlterarTel.Enabled = false;
				btnExcluirTel.Enabled = false;

				btnSalvarNovo.Enabled = false;
				btnSalvarFechar.Enabled = false;
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
			}
		}

		private void CarregaEsfera()
		{
			// Clearing first lets this run from any prepare method without duplicating the radio
			// items.
			rbEsfera.Items.Clear();
			rbEsfera.Items.AddRange(Dominio.GetDominio(Dominio.Dominios.DomEsferaGoverno));
		}

		private void AtualizaEndereco()
		{
			try
			{
				PESSOAENDERECO pessoaEnderecoBLL = new PESSOAENDERECO();
				// Replaces the session table with a fresh database copy, so any unsaved in-memory
				// changes to addresses are lost.
				pessoaEndereco = pessoaEnderecoBLL.getPessoaEnderecoByIdPessoa(idPessoa);
				BindItens(1);
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
			}
		}

		private void AtualizaEnderecoEletronico()
		{
			try
			{
				PESSOAENDERECOELETRONICO pessoaEnderecoEletronicoBLL = new PESSOAENDERECOELETRONICO();
				pessoaEnderecoEletronico = pessoaEnderecoEletronicoBLL.getPessoaEnderecoEletronicoByIdPessoa(idPessoa.ToString());
				BindItens(2);
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
			}
		}

		private void AtualizaTelefone()
		{
			try
			{
				PESSOATELEFONE pessoaTelefoneBLL = new PESSOATELEFONE();
				pessoaTelefone = pessoaTelefoneBLL.getPessoaTelefoneByIDPessoa(idPessoa.ToString());
				BindItens(3);
			}
			catch (Exception ex1)
			{
				Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex1));
			}
		}

		/// <summary>
		/// tipo selects the list: 1 addresses, 2 electronic addresses, 3 phones. Any other value
		/// binds nothing.
		/// </summary>
		private void BindItens(short tipo)
		{
			try
			{
				bool visualizar = Utilitarios.GetAcao() == AcoesPagina.Visualizar;

				if (tipo == 1) //Endereço
				{
					// KeyFieldName must be set before binding so that grid selection and
					// GetRowValues resolve rows by this key.
					grdEndereco.KeyFieldName = "IDPESSOAENDERECO";
					grdEndereco.DataSource = pessoaEndereco;
					grdEndereco.DataBind();

					// Alter and delete are enabled only when the table exists, has at least one
					// row, and the page is not in view mode. Deleted rows still count in
					// Rows.Count.
					btnAlterarEnd.Enabled = pessoaEndereco != null && pessoaEndereco.Rows.Count > 0 && !visualizar;
					btnExcluirEnd.Enabled = pessoaEndereco != null && pessoaEndereco.Rows.Count > 0 && !visualizar;
				}
				else if (tipo == 2) //Endereço Eletrônico
				{
					grdEnderecoEletronico.KeyFieldName = "IDPESSOAENDERECOELETRONICO";
					grdEnderecoEletronico.DataSource = pessoaEnderecoEletronico;
					grdEnderecoEletronico.DataBind();

					btnAlterarEndElet.Enabled = pessoaEnderecoEletronico != null && pessoaEnderecoEletronico.Rows.Count > 0 && !visualizar;
					btnExcluirEndElet.Enabled = pessoaEnderecoEletronico != null && pessoaEnderecoEletronico.Rows.Count > 0 && !visualizar;
				}
				else if (tipo == 3) //Telefone
				{ 
					grdTelefone.KeyFieldName = "IDPESSOATELEFONE";
					grdTelefone.DataSource = pessoaTelefone;
					grdTelefone.DataBind();

					btnAlterarTel.Enabled = pessoaTelefone != null && pessoaTelefone.Rows.Count > 0 && !visualizar;
					btnExcluirTel.Enabled = pessoaTelefone != null && pessoaTelefone.Rows.Count > 0 && !visualizar;
				}
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
			}
		}
		
		private void ExcluiEndereco()
		{
			try
			{
				// Collects the selected keys as ";a;b". Split then yields "", "a", "b", and the
				// empty first piece is skipped. For example, selecting keys 5 and 9 gives ";5;9",
				// which deletes rows 5 and 9.
				string s = null;

				for (int i = 0; i < grdEndereco.VisibleRowCount; i++)
				{
					if (grdEndereco.Selection.IsRowSelected(i))
					{
						s += @";" + grdEndereco.GetRowValues(i, "IDPESSOAENDERECO");
					}
				}

				if (s != null)
				{
					foreach (string linha in s.Split(';'))
					{
						if (linha.Trim() != "")
						{
							// Only marks the session row as deleted; the database is touched in
							// Salvar. A row that was Added in memory is removed outright by
							// DataRow.Delete, so it is never sent.
							pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, Convert.ToDecimal(linha)).Delete();
						}
					}
				}

				BindItens(1);
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
			}
		}

		private void ExcluiEnderecoEletronico()
		{
			try
			{
				// Same ";"-joined key collection as ExcluiEndereco, applied to electronic
				// addresses.
				string s = null;

				for (int i = 0; i < grdEnderecoEletronico.VisibleRowCount; i++)
				{
					if (grdEnderecoEletronico.Selection.IsRowSelected(i))
					{
						s += @";" + grdEnderecoEletronico.GetRowValues(i, "IDPESSOAENDERECOELETRONICO");
					}
				}

				if (s != null)
				{
					foreach (string linha in s.Split(';'))
					{
						if (linha.Trim() != "")
						{
							pessoaEnderecoEletronico.FindByIDPESSOAIDPESSOAENDERECOELETRONICO(idPessoa, Convert.ToDecimal(linha)).Delete();
						}
					}
				}

				BindItens(2);
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
			}
		}

		private void ExcluiTelefone()
		{
			try
			{
				// Same ";"-joined key collection as ExcluiEndereco, applied to phones.
				string s = null;

				for (int i = 0; i < grdTelefone.VisibleRowCount; i++)
				{
					if (grdTelefone.Selection.IsRowSelected(i))
					{
						s += @";" + grdTelefone.GetRowValues(i, "IDPESSOATELEFONE");
					}
				}

				if (s != null)
				{
					foreach (string linha in s.Split(';'))
					{
						if (linha.Trim() != "")
						{
							pessoaTelefone.FindByIDPESSOAIDPESSOATELEFONE(idPessoa, Convert.ToDecimal(linha)).Delete();
						}
					}
				}

				BindItens(3);
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
			}
		}

		private void Salvar(bool fechar)
		{
			try
			{
				// Required-field messages come first. The CNPJ check runs only when the field is
				// filled, and is appended after a literal backslash-n sequence when there are
				// earlier messages.
				string msgErro = Utilitarios.ValidaPreenchimento(Page);
				if (txtCNPJ.Text != string.Empty && !Validacoes.ValidarCnpj(txtCNPJ.Text))
				{
					msgErro = msgErro.Equals(string.Empty) ? " - O C.N.P.J. Informado é Inválido!" : msgErro + "\\n - O C.N.P.J. Informado é Inválido!";
				}

				if (msgErro == string.Empty)
				{
					// Every write below shares this connection and transaction t, so the main row
					// and all child changes commit or roll back together.
					using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
					{
						OracleTransaction t = null;
						try
						{
							conn.Open();
							t = conn.BeginTransaction();

							/*******ESCLOCAL*******/
							DsESCLOCAL.ESCLOCALRow dr = null;
							ESCLOCAL esclocal = new ESCLOCAL();

							if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
							{
								// The new row is created from the cached search table so it can be
								// added back to it after Gravar succeeds.
								dr = ((DsESCLOCAL.ESCLOCALDataTable)DadosPesquisa).NewESCLOCALRow();

								dr.IDLOCAL = idLocal;
								dr.IDINTEGRACAO = txtIDIntegracao.Text;
								if (TxtCodINEP.Text != string.Empty) dr.IDINEP = TxtCodINEP.Text.Trim().ToUpper();
								dr.ESFERA = Convert.ToDecimal(rbEsfera.SelectedValue);
								dr.ORIGEM = (decimal)Dominio.DomOrigemCadastroEscLocal.Sistema_VTManager;
								dr.SITUACAO = Convert.ToDecimal(rbSituacao.SelectedValue);
								dr.IDPESSOA = idPessoa;
								dr.NOMEPESSOA = txtNomeRSocial.Text.Trim().ToUpper();
								dr.IDEMPRESA = (decimal)IdEmpresaLogada;
								dr.IDUSUARIOREGISTRO = (decimal)IdUsuarioLogado;
								dr.ORIGEMCADASTRO = (decimal)Dominio.DomOrigemCadastroPessoa.Sistema_VTManager;
								if (txtObservacao.Text != string.Empty) dr.OBSERVACAO = txtObservacao.Text;
								dr.NOMEFANTASIA = txtNomeFantasia.Text.Trim().ToUpper();
								if (txtCNPJ.Text != string.Empty) dr.CNPJ = txtCNPJ.Text;
								if (txtNomeContato.Text != string.Empty) dr.NOMECONTATO = txtNomeContato.Text.Trim().ToUpper();
								if (txtDepartamentoContato.Text != string.Empty) dr.DEPARTAMENTOCONTATO = txtDepartamentoContato.Text.Trim().ToUpper();
								dr.HABPRECADASTROALUNO = Convert.ToDecimal(rbHabPreCadastro.SelectedValue);
								dr.ATTDADOSPRXLOGIN = Convert.ToDecimal(rbAttDadosPrxLogin.SelectedValue);
								dr.ANOLETIVOVIGENTE = Convert.ToDecimal(txtAnoLetivoVigente.Text);
																

								// Gravar returns "idLocal;idPessoa". For example, "12;34" sets
								// idLocal to 12 and idPessoa to 34 for the rest of the save.
								string idLocalPessoa = esclocal.Gravar(dr, AcoesPagina.Incluir, conn, t, (decimal)IdEmpresaLogada, (decimal)IdUsuarioLogado, SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString());

								((DsESCLOCAL.ESCLOCALDataTable)DadosPesquisa).AddESCLOCALRow(dr);
								// Marks the cached row as unchanged so the search table does not
								// show it as pending.
								dr.AcceptChanges();

								string[] registro = idLocalPessoa.Split(';');

								idLocal = decimal.Parse(registro[0]);
								idPessoa = decimal.Parse(registro[1]);

								// Child rows loaded or created under the old idPessoa (0 for a new
								// record) must carry the new person key before they are sent
								// below.
								InsereChavePaiFilhos();
							}

							if (Utilitarios.GetAcao() == AcoesPagina.Alterar)
							{
								dr = ((DsESCLOCAL.ESCLOCALDataTable)DadosPesquisa).FindByIDLOCAL(idLocal);

								dr.IDINTEGRACAO = txtIDIntegracao.Text;

								// Unlike inclusion, alteration explicitly nulls optional columns
								// left empty, so clearing a field in the form clears it in the
								// database.
								if (TxtCodINEP.Text != string.Empty) dr.IDINEP = TxtCodINEP.Text.Trim().ToUpper();
								else dr.SetIDINEPNull();

								dr.ESFERA = Convert.ToDecimal(rbEsfera.SelectedValue);
								dr.SITUACAO = Convert.ToDecimal(rbSituacao.SelectedValue);
								dr.IDPESSOA = idPessoa;
								dr.NOMEPESSOA = txtNomeRSocial.Text.Trim().ToUpper();

								if (txtObservacao.Text != string.Empty) dr.OBSERVACAO = txtObservacao.Text;
								else dr.SetOBSERVACAONull();

								dr.NOMEFANTASIA = txtNomeFantasia.Text.Trim().ToUpper();

								if (txtCNPJ.Text != string.Empty) dr.CNPJ = txtCNPJ.Text;
								else dr.SetCNPJNull();

								if (txtNomeContato.Text != string.Empty) dr.NOMECONTATO = txtNomeContato.Text.Trim().ToUpper();
								else dr.SetNOMECONTATONull();

								if (txtDepartamentoContato.Text != string.Empty) dr.DEPARTAMENTOCONTATO = txtDepartamentoContato.Text.Trim().ToUpper();
								else dr.SetDEPARTAMENTOCONTATONull();

								dr.HABPRECADASTROALUNO = Convert.ToDecimal(rbHabPreCadastro.SelectedValue);
								dr.ATTDADOSPRXLOGIN = Convert.ToDecimal(rbAttDadosPrxLogin.SelectedValue);
								dr.ANOLETIVOVIGENTE = Convert.ToDecimal(txtAnoLetivoVigente.Text);
								dr.IDUSUARIOREGISTRO = (decimal)IdUsuarioLogado;

								esclocal.Gravar(dr, AcoesPagina.Alterar, conn, t, (decimal)IdEmpresaLogada, (decimal)IdUsuarioLogado, SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString());
								dr.AcceptChanges();
							}

							// Electronic addresses send every kind of change in one call, while
							// addresses and phones are split by state below.
							if (pessoaEnderecoEletronico != null && pessoaEnderecoEletronico.GetChanges() != null)
							{
								PESSOAENDERECOELETRONICODataTable dtPessoaEnderecoEletronico = new PESSOAENDERECOELETRONICODataTable();
								// Merge copies the pending rows with their RowState into a plain
								// table. MissingSchemaAction.Ignore drops any extra columns the
								// consultation table has.
								dtPessoaEnderecoEletronico.Merge(pessoaEnderecoEletronico.GetChanges(), true, MissingSchemaAction.Ignore);

								PESSOAENDERECOELETRONICO pessoaEnderecoEletronicoBLL = new PESSOAENDERECOELETRONICO();
								pessoaEnderecoEletronicoBLL.AtualizarPessoaEnderecoEletronico(dtPessoaEnderecoEletronico, conn, t);
							}

							// Phone deletions go first, before any address is deleted, modified or
							// inserted.
							if (pessoaTelefone != null && pessoaTelefone.GetChanges(DataRowState.Deleted) != null)
							{
								PESSOATELEFONEDataTable dtPessoaTelefone = new PESSOATELEFONEDataTable();

								dtPessoaTelefone.Merge(pessoaTelefone.GetChanges(DataRowState.Deleted), true, MissingSchemaAction.Ignore);

								PESSOATELEFONE pessoaTelefoneBLL = new PESSOATELEFONE();
								pessoaTelefoneBLL.AtualizarPessoaTelefone(dtPessoaTelefone, conn, t);
							}

							if (pessoaEndereco != null)
							{
								PESSOAENDERECO pessoaEnderecoBLL = new PESSOAENDERECO();

								if (pessoaEndereco.GetChanges(DataRowState.Deleted) != null)
								{
									PESSOAENDERECODataTable dtPessoaEndereco = new PESSOAENDERECODataTable();

									dtPessoaEndereco.Merge(pessoaEndereco.GetChanges(DataRowState.Deleted), true, MissingSchemaAction.Ignore);

									pessoaEnderecoBLL.AtualizarPessoaEndereco(dtPessoaEndereco, conn, t);
								}

								if (pessoaEndereco.GetChanges(DataRowState.Modified) != null)
								{
									PESSOAENDERECODataTable dtPessoaEndereco = new PESSOAENDERECODataTable();

									dtPessoaEndereco.Merge(pessoaEndereco.GetChanges(DataRowState.Modified), true, MissingSchemaAction.Ignore);

									pessoaEnderecoBLL.AtualizarPessoaEndereco(dtPessoaEndereco, conn, t);
								}

								// Insert order matters: each added address gets its stored key
								// from IncluirPessoaEndereco. That key is recorded in correlacao
								// against the in-memory key so phones added or modified later in
								// this save can be re-pointed.
								if (pessoaEndereco.GetChanges(DataRowState.Added) != null)
								{
									PESSOAENDERECODataTable dtPessoaEndereco = new PESSOAENDERECODataTable();
									dtPessoaEndereco.Merge(pessoaEndereco.GetChanges(DataRowState.Added), true, MissingSchemaAction.Ignore);

									CorrelacaoDataTable dtCorrelacao = new CorrelacaoDataTable();
									// A new correlation table replaces the session one, so only
									// addresses inserted in this save are mapped.
									correlacao = dtCorrelacao;

									foreach (PESSOAENDERECORow r in dtPessoaEndereco)
									{
										correlacao.AddCorrelacaoRow(r.IDPESSOAENDERECO, pessoaEnderecoBLL.IncluirPessoaEndereco(
													r.IDPESSOA,
													r.IDPESSOAENDERECO,
													r.IDPAIS,
													r.UF,
													r.IDMUNICIPIO,
													r.IsLOGRADOURONull() ? null : r.LOGRADOURO,
													r.IsNUMERONull() ? null : r.NUMERO,
													r.IsBAIRRONull() ? null : r.BAIRRO,
													r.IsCOMPLEMENTONull() ? null : r.COMPLEMENTO,
													r.IsCEPNull() ? null : r.CEP,
													r.SITUACAO,
													r.PRINCIPAL,
													r.TIPO,
													conn,
													t));
									}
								}
							}

							if (pessoaTelefone != null)
							{
								PESSOATELEFONE pessoaTelefoneBLL = new PESSOATELEFONE();

								if (pessoaTelefone.GetChanges(DataRowState.Modified) != null)
								{
									PESSOATELEFONEDataTable dtPessoaTelefone = new PESSOATELEFONEDataTable();

									dtPessoaTelefone.Merge(pessoaTelefone.GetChanges(DataRowState.Modified), true, MissingSchemaAction.Ignore);

									// Re-points modified phones that reference an address inserted
									// in this save. For example, a phone with IDPESSOAENDERECO 3
									// becomes 57 if address 3 was inserted as 57. Phones pointing
									// at unmapped addresses keep their value.
									if (correlacao != null)
									{
										for (int i = 0; i < dtPessoaTelefone.Rows.Count; i++)
										{
											if (!dtPessoaTelefone[i].IsIDPESSOAENDERECONull())
											{
												DataRow result = correlacao.FindByIDMEMORIA(dtPessoaTelefone[i].IDPESSOAENDERECO);

												if (result != null)
												{
													dtPessoaTelefone[i].IDPESSOAENDERECO = decimal.Parse(result["IDRETORNOSP"].ToString());
												}
											}
										}
									}

									pessoaTelefoneBLL.AtualizarPessoaTelefone(dtPessoaTelefone, conn, t);
								}

								if (pessoaTelefone.GetChanges(DataRowState.Added) != null)
								{
									PESSOATELEFONEDataTable dtPessoaTelefone = new PESSOATELEFONEDataTable();

									dtPessoaTelefone.Merge(pessoaTelefone.GetChanges(DataRowState.Added), true, MissingSchemaAction.Ignore);

									// Same re-pointing as for modified phones, applied to added
									// phones before they are inserted.
									if (correlacao != null)
									{
										for (int i = 0; i < dtPessoaTelefone.Rows.Count; i++)
										{
											if (!dtPessoaTelefone[i].IsIDPESSOAENDERECONull())
											{
												DataRow result = correlacao.FindByIDMEMORIA(dtPessoaTelefone[i].IDPESSOAENDERECO);

												if (result != null)
												{
													dtPessoaTelefone[i].IDPESSOAENDERECO = decimal.Parse(result["IDRETORNOSP"].ToString());
												}
											}
										}
									}

									pessoaTelefoneBLL.AtualizarPessoaTelefone(dtPessoaTelefone, conn, t);
								}
							}

							// The commit happens only after every write succeeded; any exception
							// above lands in the catch, which rolls back and rethrows to the outer
							// handler that shows the error.
							t.Commit();

							LimpaSessoes();

							if (!fechar)
							{
								// For save-and-new, the cached search rows are emptied before the
								// page reloads in include mode.
								DadosPesquisa.Rows.Clear();
							}
						}
						catch
						{
							if (t != null) t.Rollback();
							throw;
						}
					}
				}
				else
				{
					Utilitarios.Alerta(txtNomeRSocial, msgErro);
					return;
				}
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
				return;
			}

			// Reached only after a successful save, because every failure path returns early. The
			// redirects sit outside the try, so the ThreadAbortException raised by
			// Response.Redirect is not shown as an error.
			if (fechar)
			{
				((Cadastro)Master).Salvo = null;
				// A positive id sends it back to the consultation page as "Id". Otherwise the
				// consultation page opens without it.
				if (idLocal > 0)
				{
					Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", idLocal.ToString()));
				}
				else
				{
					Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar));
				}
			}
			else
			{
				((Cadastro)Master).Salvo = true;
				// Reopens this same page in include mode for the next record.
				Response.Redirect(Utilitarios.Redirecionar(Page.Request.Path, AcoesPagina.Incluir));
			}
		}//Metodo Salvar(bool fechar)

		/// <summary>
		/// Overwrites IDPESSOA on every row of the three session tables with the current idPessoa.
		/// Rows already Added stay Added, while unchanged rows become Modified and are therefore
		/// re-sent in Salvar.
		/// </summary>
		private void InsereChavePaiFilhos()
		{	
			//Percorrendo lista de Endereços
			if (pessoaEndereco != null)
			{			
				if (pessoaEndereco != null && pessoaEndereco.Rows.Count > 0)
				{
					for (int i = 0; i < pessoaEndereco.Rows.Count; i++)
					{
						pessoaEndereco[i].IDPESSOA = idPessoa;					
					}
				}
			}

			//Percorrendo lista de Telefones
			if (pessoaTelefone != null)
			{			
				if (pessoaTelefone != null && pessoaTelefone.Rows.Count > 0)
				{
					for (int i = 0; i < pessoaTelefone.Rows.Count; i++)
					{
						pessoaTelefone[i].IDPESSOA = idPessoa;					
					}
				}
			}

			//Percorrendo lista de Endereços Eletrônicos
			if (pessoaEnderecoEletronico != null)
			{	
				if (pessoaEnderecoEletronico != null && pessoaEnderecoEletronico.Rows.Count > 0)
				{
					for (int i = 0; i < pessoaEnderecoEletronico.Rows.Count; i++)
					{
						pessoaEnderecoEletronico[i].IDPESSOA = idPessoa;					
					}
				}
			}
		}

		/// <summary>
		/// Nulling the session entries releases the cached child tables and the correlation map.
		/// The next load must repopulate them from the database.
		/// </summary>
		private void LimpaSessoes()
		{
			pessoaEndereco = null;
			pessoaEnderecoEletronico = null;
			pessoaTelefone = null;
			correlacao = null;
		}
		#endregion

		#region Histórico

		protected void btnHistorico_Click(object sender, EventArgs e)
		{
			ChamaPopupHistorico(ASPxPageControl1.ActiveTabPage.Index);
		}

		/// <summary>
		/// Maps the active tab to the audited functionality: 0 general data, 1 addresses, 2 phones,
		/// and any other index e-mails and home pages. This matches the tab order of the grids.
		/// </summary>
		private void ChamaPopupHistorico(int activePageIndex)
		{
			if (activePageIndex == 0)
			{
				ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.CF_ESCOLA, "Informações Gerais");
			}
			else if (activePageIndex == 1)
			{
				ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.CF_ENDERECO, "Endereços");
			}
			else if (activePageIndex == 2)
			{
				ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.CF_TELEFONE, "Telefones");
			}
			else
			{
				ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.CF_EMAIL_HOMEPAGE, "Emails/Home-Page");	
			}
		}

		private void ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF funcionalidade, string tituloPopup)
		{
			Hashtable parametros = new Hashtable();

			parametros.Add("Sigla", SiglaModulo);
			parametros.Add("Func", funcionalidade.GetHashCode().ToString());
			// General data is audited by both the local and the person key, while the child lists
			// are audited by the person key alone.
			if (funcionalidade == ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.CF_ESCOLA)
			{
				parametros.Add("Id1", idLocal.ToString());
				parametros.Add("Id2", idPessoa.ToString());
			}
			else
			{
				parametros.Add("Id1", idPessoa.ToString());
			}
			parametros.Add("Titulo", tituloPopup);
			// Asks the history popup not to trigger a postback on return, since nothing here
			// changes.
			parametros.Add("GeraPostBackVolta", "n");

			PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true, PopupVerticalAlign.WindowCenter,
				"Histórico", Utilitarios.RedirecionarOutroModulo(@"/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx",
				AcoesPagina.Consultar, parametros));
		}
		#endregion
	}
}
