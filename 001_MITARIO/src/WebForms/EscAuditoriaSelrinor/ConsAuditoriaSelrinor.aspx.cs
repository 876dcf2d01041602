/*
 * Searches processed audit files by school year, provider code, institution name and file date
 * range, and lists them in a grid. From the grid the user opens details, prints an absent-students
 * report or goes to the processing page. The result table and every filter value live in session.
 * Consultar queries and saves them, and Bind rebinds the cached table on each postback.
 * GuardaFiltros runs before the page is left, so a return with the Consultar action restores the
 * filters through RecuperaFiltros and reruns the search.
 */
using System;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using DevExpress.Web;
using Escolar.Classes;
using Escolar.Classes.EscAuditoriaSelrinor;
using Escolar.Library.MasterPages;
using Lib;
using Utils.Classes;
using Utils.Controls;


namespace Escolar.WebForms.EscAuditoriaSelrinor
{
	public partial class ConsAuditoriaSelrinor : ConsultaBase
	{
		#region Constantes

		/// <summary>
		/// Target of btnProcessar. That page's Voltar button returns here with the Nulo action,
		/// which skips the filter restore.
		/// </summary>
		public const string PaginaProcessarArquivo = "/WebForms/EscAuditoriaSelrinor/ManAuditoriaSelrinor.aspx";

		#endregion

		#region Propriedades

		/// <summary>
		/// Last search result, kept in session so that postbacks rebind it. It is null until a
		/// search runs.
		/// </summary>
		private DsESCAUDITORIAARQ.ESCAUDITORIAARQ_CONSULTADataTable arquivo
		{
			get { return Utilitarios.GetSession<DsESCAUDITORIAARQ.ESCAUDITORIAARQ_CONSULTADataTable>(this, "arquivo"); }
			set { Utilitarios.AddSession(this, "arquivo", value); }
		}

		/// <summary>
		/// Saved by GuardaFiltros and written back into the text boxes by RecuperaFiltros, as are
		/// the four filters below.
		/// </summary>
		private string filtroAnoLetivo
		{
			get { return Utilitarios.GetSession<string>(this, "filtroAnoLetivo"); }
			set { Utilitarios.AddSession(this, "filtroAnoLetivo", value); }
		}

		private string filtroCodProvider
		{
			get { return Utilitarios.GetSession<string>(this, "filtroCodProvider"); }
			set { Utilitarios.AddSession(this, "filtroCodProvider", value); }
		}

		private string filtroNomeInstituicao
		{
			get { return Utilitarios.GetSession<string>(this, "filtroNomeInstituicao"); }
			set { Utilitarios.AddSession(this, "filtroNomeInstituicao", value); }
		}

		private string filtroDataArquivoIni
		{
			get { return Utilitarios.GetSession<string>(this, "filtroDataArquivoIni"); }
			set { Utilitarios.AddSession(this, "filtroDataArquivoIni", value); }
		}

		private string filtroDataArquivoFin
		{
			get { return Utilitarios.GetSession<string>(this, "filtroDataArquivoFin"); }
			set { Utilitarios.AddSession(this, "filtroDataArquivoFin", value); }
		}

		private int chamadaPopup
		{
			get { return (int)Utilitarios.GetViewState(ViewState, "chamadaPopup"); }
			set { Utilitarios.AddViewState(ViewState, "chamadaPopup", value); }
		}

		#endregion

		#region Metodos / Funcoes

		protected void Page_Load(object sender, EventArgs e)
		{
			((Consulta)Master).Titulo = "Consultar Arquivos Processados";

			// Pressing Enter in any filter box triggers the search button.
			Utilitarios.AddEnterActionTextBox(txtAnoLetivo, btnPesquisar);
			Utilitarios.AddEnterActionTextBox(txtCodProvider, btnPesquisar);
			Utilitarios.AddEnterActionTextBox(txtNomeInstituicao, btnPesquisar);
			Utilitarios.AddEnterActionTextBox(txtDataSelrinorIni, btnPesquisar);
			Utilitarios.AddEnterActionTextBox(txtDataSelrinorFin, btnPesquisar);

			if (IsPostBack)
			{
				// Postbacks rebind the cached result without querying again.
				Bind();
			}
			else
			{
				// Access control and defaults run only on the first request. The year starts as
				// the current school year held in session.
				Seguranca.ControlaAcesso(Page, (System.Data.DataTable)SessionsRep.GetSession(Page, Sessoes.Menu));
				txtAnoLetivo.Text = SessionsRep.GetSession(Page, Sessoes.AnoLetivoVigente).ToString();
				btnProcessar.Enabled = PermiteIncluir;

				// Returning with the Consultar action restores the saved filters, which overwrites
				// the default year, and reruns the search.
				if (Utilitarios.GetAcao() == AcoesPagina.Consultar)
				{
					RecuperaFiltros();
					Consultar();
				}

				System.Web.UI.ScriptManager.GetCurrent(Page).SetFocus(txtAnoLetivo);
			}
		}

		protected void btnPesquisar_Click(object sender, EventArgs e)
		{
			Consultar();
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// This runs on every request, after the event handlers. With IdAuditoria in the query
			// string the grid moves to that row. Otherwise it returns to the first page and the
			// first row.
			if (Request.QueryString["IdAuditoria"] != null)
			{
				GridViewDX.PosicionaLinha(grdArquivo, Request.QueryString["IdAuditoria"]);
			}
			else
			{
				grdArquivo.PageIndex = 0;
				grdArquivo.FocusedRowIndex = 0;
			}
		}

		protected void btnProcessar_Click(object sender, EventArgs e)
		{
			// Filters are saved before leaving so that the search can be restored on return.
			GuardaFiltros();
			Response.Redirect(Utilitarios.Redirecionar(PaginaProcessarArquivo, AcoesPagina.Incluir));
		}

		protected void btnAlunosAusentes_Click(object sender, EventArgs e)
		{
			// FocusedRowIndex is -1 when no row is focused.
			if (grdArquivo.FocusedRowIndex != -1)
			{
				string codProvider = grdArquivo.GetDataRow(grdArquivo.FocusedRowIndex)["CODPROVIDER"].ToString();
				string anoLetivo = grdArquivo.GetDataRow(grdArquivo.FocusedRowIndex)["ANOLETIVO"].ToString();
				string dataArquivo = grdArquivo.GetDataRow(grdArquivo.FocusedRowIndex)["DATAARQUIVO"].ToString();
				GerarRelatorio(codProvider, anoLetivo, dataArquivo);
			}
			else
			{
				Utilitarios.Alerta(btnPesquisar, "Selecione na lista o Arquivo que deseja visualizar os Alunos Ausentes!");
			}
		}

		protected void btnDetalhes_Click(object sender, EventArgs e)
		{
			if (grdArquivo.FocusedRowIndex != -1)
			{
				GuardaFiltros();
				// Opens the detail page in a modal popup, passing the focused row's IDAUDITORIA as
				// the query parameter.
				PopUpModalDX.CriarPopupModal(popUp, 500, 950, true, true, PopupVerticalAlign.WindowCenter, "", "../../WebForms/PopUp/PopUpAuditoriaSelrinorDet.aspx?IdAuditoria="
				                                                                                             + grdArquivo.GetDataRow(grdArquivo.FocusedRowIndex)["IDAUDITORIA"].ToString());
			}
			else
			{
				Utilitarios.Alerta(btnPesquisar, "Selecione na lista o Arquivo que deseja visualizar os detalhes!");
			}
		}

		private void Consultar()
		{
			try
			{
				// Only the school year is required. Empty optional filters are passed as empty
				// strings, and the first and third arguments are always null.
				if (txtAnoLetivo.Text != string.Empty)
				{
					arquivo = ESCAUDITORIAARQ.GetEscAuditoriaSelrinor(null, txtAnoLetivo.Text, null, txtCodProvider.Text, txtNomeInstituicao.Text, txtDataSelrinorIni.Text, txtDataSelrinorFin.Text);

					// Filters are saved only after the query succeeds. A failed query jumps to the
					// catch with the previous filters kept.
					GuardaFiltros();

					Bind();
				}
				else
				{
					Utilitarios.Alerta(btnPesquisar, "O campo Ano Letivo deve ser preenchido!");
				}
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(btnPesquisar, Utilitarios.MensagemErro(ex));
			}
		}

		private void Bind()
		{
			try
			{
				grdArquivo.KeyFieldName = "IDAUDITORIA";
				grdArquivo.DataSource = arquivo;
				grdArquivo.DataBind();

				// Both buttons need visualize permission and at least one row. Before any search
				// arquivo is null, which also disables them.
				btnDetalhes.Enabled = PermiteVisualizar && arquivo != null && arquivo.Rows.Count > 0;
				btnAlunosAusentes.Enabled = PermiteVisualizar && arquivo != null && arquivo.Rows.Count > 0;
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(btnPesquisar, Utilitarios.MensagemErro(ex));
			}
		}

		private void GuardaFiltros()
		{
			try
			{
				filtroAnoLetivo = txtAnoLetivo.Text;

				filtroCodProvider = txtCodProvider.Text;

				filtroNomeInstituicao = txtNomeInstituicao.Text;

				filtroDataArquivoIni = txtDataSelrinorIni.Text;

				filtroDataArquivoFin = txtDataSelrinorFin.Text;
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(btnPesquisar, Utilitarios.MensagemErro(ex));
			}
		}

		private void RecuperaFiltros()
		{
			try
			{
				txtAnoLetivo.Text = filtroAnoLetivo;

				txtCodProvider.Text = filtroCodProvider;

				txtNomeInstituicao.Text = filtroNomeInstituicao;

				txtDataSelrinorIni.Text = filtroDataArquivoIni;

				txtDataSelrinorFin.Text = filtroDataArquivoFin;
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(btnPesquisar, Utilitarios.MensagemErro(ex));
			}
		}

		private void GerarRelatorio(string codProvider, string anoLetivo, string dataArquivo)
		{
			try
			{
				DsESCAUDITORIAARQ.RELESCAUDITORIAARQDETDataTable alunoAusente = new DsESCAUDITORIAARQ.RELESCAUDITORIAARQDETDataTable();

				var auditoriaSelrinor = new ESCAUDITORIAARQ();

				// The query filters only by provider and year. The file date serves just to fill
				// the report header below.
				alunoAusente = auditoriaSelrinor.GetRelEscAlunoAusente(codProvider, anoLetivo, null, null);

				if (alunoAusente != null && alunoAusente.Rows.Count > 0)
				{
					const string Titulo = "Relatório Demonstrativo de Alunos Ausentes";

					// Title, user name and base date are written to the first row only.
					alunoAusente[0].TITULO = Titulo;
					alunoAusente[0].NOMEUSUARIO = NomeUsuarioLogado;
					// dataArquivo came from the grid cell's ToString, so Convert.ToDateTime parses
					// it back with the current culture. A value it cannot parse ends in the catch.
					alunoAusente[0].DATABASE = Convert.ToDateTime(dataArquivo);

					// The report class name and data are placed in session under these keys before
					// the viewer page opens in the popup.
					Session.Add("XTRAREPORTS_CLASSE", "RELESCALUNOAUSENTE");
					Session.Add("XTRAREPORTS_DT", alunoAusente);

					string redir = Utilitarios.Redirecionar("/WebForms/Relatorio/VisualizaRelatorioWeb.aspx", AcoesPagina.Visualizar);
					PopUpModalDX.CriarPopupModal(popUp, 580, 800, true, true, PopupVerticalAlign.WindowCenter, Titulo, redir);
				}
				else
				{
					Utilitarios.Alerta(txtAnoLetivo, "Nenhum aluno Ausente foi encontrado!");
				}
			}
			catch (Exception ex)
			{
				Utilitarios.Alerta(txtAnoLetivo, Utilitarios.MensagemErro(ex));
			}
		}

		#endregion
	}
}
