/*
 * Drives a page that creates, edits or shows one schedule template record. On the first request
 * the page action picks one preparation method. Edit and view look the record up by the Id query
 * value in DadosPesquisa, the table the search page keeps, and hand the row to Utilitarios to fill
 * the page. Saving passes the Page to ESCTEMPLATEHOR.Gravar and then redirects either to the
 * search page or to a fresh inclusion. The history button opens the audit query page of another
 * module in a modal popup.
 */
using System;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Utils.Classes;
using DevExpress.Web;
using System.Collections;
using Configuracoes.Classes;

namespace Configuracoes.WebForms.EscTemplateHor
{
	public partial class CadEscTemplateHor : CadastroBase
	{
		public const string PaginaConsulta = "/WebForms/EscTemplateHor/ConsEscTemplateHor.aspx";
		/// <summary>
		/// Record key: set from the Id query value when editing or viewing, then replaced by the
		/// key Gravar returns, which picks the redirect target after a save.
		/// </summary>
		private decimal codigo;

		protected void Page_Load(object sender, EventArgs e)
		{
			// Preparation runs only on the first request, so a postback keeps the values the user
			// posted. No branch exists for other actions, so any other action leaves the form as
			// the markup builds it.
			if (!IsPostBack)
			{
				switch (Utilitarios.GetAcao())
				{
					case AcoesPagina.Incluir:
						PreparaInclusao();
						break;

					case AcoesPagina.Alterar:
						PreparaAlteracao();
						break;

					case AcoesPagina.Visualizar:
						PreparaVisualizacao();
						break;
				}
				ScriptManager.GetCurrent(Page).SetFocus(txtDescricao);
			}
		}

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
			// Sending the Id back lets the search page position its grid on the record that was
			// open here.
			if (Request.QueryString["Id"] != null)
				Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", Request.QueryString["Id"]));
			else
				Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, null));
		}

		protected void btnHistorico_Click(object sender, EventArgs e)
		{
			ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.EscTemplateHor, "Template de Horários");
		}

		#region Preenche Campos

		private void PreparaAlteracao()
		{
			try
			{
				(Master as Configuracoes.Library.MasterPages.Cadastro).Titulo = "Alterar Templates de Horários";

				// Convert.ToDecimal gives 0 for a missing Id and throws on a non-numeric one; the
				// catch below turns that into an alert.
				codigo = Convert.ToDecimal(Request.QueryString["Id"]);

				// The cast throws if DadosPesquisa holds a table of another type, and that error
				// also ends in the alert.
				Configuracoes.Classes.EscTemplateHor.DsESCTEMPLATEHOR.ESCTEMPLATEHORRow vESCTEMPLATEHOR = ((Configuracoes.Classes.EscTemplateHor.DsESCTEMPLATEHOR.ESCTEMPLATEHORDataTable)DadosPesquisa).FindByIDTEMPLATE(codigo);

				Utilitarios.PreparaAlteracao(Page, vESCTEMPLATEHOR);
			}
			catch (Exception exc)
			{
				Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(exc));
			}
		}

		private void PreparaVisualizacao()
		{
			try
			{
				(Master as Configuracoes.Library.MasterPages.Cadastro).Titulo = "Visualizar Templates de Horários";

				codigo = Convert.ToDecimal(Request.QueryString["Id"]);

				Configuracoes.Classes.EscTemplateHor.DsESCTEMPLATEHOR.ESCTEMPLATEHORRow vESCTEMPLATEHOR = ((Configuracoes.Classes.EscTemplateHor.DsESCTEMPLATEHOR.ESCTEMPLATEHORDataTable)DadosPesquisa).FindByIDTEMPLATE(codigo);

				Utilitarios.PreparaVisualizacao(Page, vESCTEMPLATEHOR);

				btnSalvarFechar.Enabled = false;
				btnSalvarNovo.Enabled = false;
			}
			catch (Exception exc)
			{
				Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(exc));
			}
		}

		private void PreparaInclusao()
		{
			try
			{
				(Master as Configuracoes.Library.MasterPages.Cadastro).Titulo = "Incluir Templates de Horários";

				Utilitarios.PreparaInclusao(Page);
				// A new record has no Id yet, so there is no history to show.
				btnHistorico.Enabled = false;
			}
			catch (Exception exc)
			{
				Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(exc));
			}
		}

		#endregion

		#region Geração da entidade e da DataTable

		private void Salvar(bool fechar)
		{
			try
			{
				// The upper-cased text is written back to the control before Gravar receives the
				// Page, so the saved description is in capitals.
				txtDescricao.Text = txtDescricao.Text.ToUpper();

				string strRetorno = string.Empty;

				Configuracoes.Classes.EscTemplateHor.ESCTEMPLATEHOR Template = new Configuracoes.Classes.EscTemplateHor.ESCTEMPLATEHOR();
				codigo = Template.Gravar(Page, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo, Utilitarios.GetAcao(), ref strRetorno);

				// A returned message keeps the user on the form, and no redirect happens.
				if (strRetorno != string.Empty)
				{
					Utilitarios.Alerta(txtCodigo, strRetorno);
					return;
				}
			}
			catch (Exception exc)
			{
				Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(exc));
				return;
			}

			// The redirects sit outside the try because Response.Redirect ends the response by
			// throwing ThreadAbortException, which the catch would otherwise report as an error.
			if (fechar)
			{
				(Master as Configuracoes.Library.MasterPages.Cadastro).Salvo = null;

				// A key of 0 or less sends the user to the search page without an Id to position
				// on.
				if (codigo > 0)
					Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", codigo.ToString()));
				else
					Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, null));
			}
			else
			{
				(Master as Configuracoes.Library.MasterPages.Cadastro).Salvo = true;
				Response.Redirect(Utilitarios.Redirecionar(Request.Path, AcoesPagina.Incluir, null));
			}
		}
		#endregion
		
		#region Métodos SMART

		private void ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF funcionalidade, string tituloPopup)
		{
			try
			{
				Hashtable vRedirect = new Hashtable();
				vRedirect.Add("Sigla", SiglaModulo);
				// For an enum, GetHashCode returns its underlying integer value, so Func carries
				// the numeric code of the functionality.
				vRedirect.Add("Func", funcionalidade.GetHashCode().ToString());
				vRedirect.Add("Id1", Request.QueryString["Id"]);
				vRedirect.Add("Titulo", tituloPopup);

				vRedirect.Add("GeraPostBackVolta", "n");
				Lib.PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true, PopupVerticalAlign.WindowCenter, "Histórico",
					Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, vRedirect));
			}
			catch (Exception exc)
			{
				Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(exc));
			}
		}

		#endregion

	}/*CadEscTemplateHor*/
}
