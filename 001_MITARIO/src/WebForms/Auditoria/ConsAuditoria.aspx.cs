/*
 * Shows, in a popup, the audit history of one record identified by query-string keys. On the first
 * request ArmazenaChaves reads Id1 to Id6, Sigla, Func and GeraPostBackVolta into session and view
 * state. AtualizarHistorico then queries the audit rows and caches them in session, and later
 * postbacks only rebind that cached table. ArmazenaChaves must run before AtualizarHistorico,
 * because the query reads Chaves, SiglaModulo and Funcionalidade. Sair closes the popup with
 * client script that either calls the parent window's callback or hides the parent's popup,
 * depending on GeraPostBackVolta.
 */
using System;
using System.Web.UI.WebControls;
using ControleAcesso.Classes;
using ControleAcesso.Classes.Auditoria;
using DevExpress.Web;
using Escolar.Library.MasterPages;
using Utils.Classes;


namespace Escolar.WebForms.Auditoria
{
	public class ConsAuditoria : System.Web.UI.Page
	{
		/// <summary>
		/// Name of the parent-window JavaScript function that Sair calls when the popup closes with
		/// a return postback.
		/// </summary>
		private const string FuncaoRetorno = "CallBackHistorico";

		#region Controles

		protected ASPxGridView grdHistorico;
		protected ASPxButton btnFechar;

		#endregion

		#region Propriedades

		/// <summary>
		/// Functionality id checked against the module's domain list. It is 0 when Func is absent,
		/// unparsable or not in the list. The cast requires ArmazenaChaves to have stored a value
		/// first.
		/// </summary>
		private decimal Funcionalidade
		{
			get { return (decimal)Utilitarios.GetViewState(ViewState, "Funcionalidade"); }
			set { Utilitarios.AddViewState(ViewState, "Funcionalidade", value); }
		}

		/// <summary>
		/// Kept in view state under the key "historico". The audit table below uses the same key,
		/// but in session, which is a separate store.
		/// </summary>
		private string SiglaModulo
		{
			get { return (string)Utilitarios.GetViewState(ViewState, "historico"); }
			set { Utilitarios.AddViewState(ViewState, "historico", value); }
		}

		/// <summary>
		/// Cached audit rows, kept in session so that postbacks can rebind the grid without
		/// querying again.
		/// </summary>
		private DsAUDITORIA.AUDITORIADataTable historico
		{
			get { return Utilitarios.GetSession<DsAUDITORIA.AUDITORIADataTable>(Page, "historico"); }
			set { Utilitarios.AddSession(Page, "historico", value); }
		}

		/// <summary>
		/// Six keys taken from Id1 to Id6, in order. A Value is null when its query parameter is
		/// missing.
		/// </summary>
		private ListItem[] Chaves
		{
			get { return Utilitarios.GetSession<ListItem[]>(Page, "Chaves"); }
			set { Utilitarios.AddSession(Page, "Chaves", value); }
		}

		/// <summary>
		/// "s", the default, makes Sair call the parent callback. Any other value only hides the
		/// parent popup.
		/// </summary>
		private string geraPostBackVolta
		{
			get { return (string)Utilitarios.GetViewState(ViewState, "geraPostBackVolta"); }
			set { Utilitarios.AddViewState(ViewState, "geraPostBackVolta", value); }
		}

		#endregion

		#region Metodos / Funcoes

		/// <summary>
		/// The title comes from the Titulo parameter, or is empty. The page must run under the
		/// PopUp master, or the cast throws.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			if (Request.QueryString["Titulo"] != null)
			{
				((Library.MasterPages.PopUp)Master).Titulo = Request.QueryString["Titulo"];
			}
			else
			{
				((Library.MasterPages.PopUp)Master).Titulo = string.Empty;
			}

			// Only the first request reads the query string and hits the database.
			if (!IsPostBack)
			{
				ArmazenaChaves();
				AtualizarHistorico();
			}
			else
			{
				// Rebinds the session-cached table so that the grid has data on postbacks without
				// a new query.
				BindHistorico();
			}
		}

		protected void btnFechar_Click(object sender, EventArgs e)
		{
			Sair();
		}

		private void AtualizarHistorico()
		{
			try
			{
				var auditoria = new AUDITORIA();

				// The CF formation functionality audits a composite key: the first two keys joined
				// by a comma. For example, Id1=10 and Id2=20 give "10,20". A missing Id adds an
				// empty string, because concatenation turns null into empty.
				if (SiglaModulo == "CF" && Funcionalidade == (decimal)DominioCA.DomFuncionalidadeModuloCF.FormacaoTurmaAluno)
				{
					historico = auditoria.GetAuditoriaComposta(null, null, SiglaModulo, Funcionalidade, null, null,
					                                           null, null, Chaves[0].Value + "," + Chaves[1].Value);
				}
				else if (SiglaModulo == "VT" && Funcionalidade == (decimal)DominioCA.DomFuncionalidadeModuloVT.SolicitacaoVT)
				{
					// Uses the same composite key as the CF branch, but passes one more trailing
					// null argument.
					historico = auditoria.GetAuditoriaComposta(null, null, SiglaModulo, Funcionalidade, null, null,
					                                           null, null, Chaves[0].Value + "," + Chaves[1].Value, null);
				}
				else
				{
					// Every other module and functionality filters on the six keys separately.
					historico = auditoria.GetAuditoria(null, null, null, SiglaModulo, Funcionalidade, null, null,
					                               null, null, Chaves[0].Value, Chaves[1].Value, Chaves[2].Value, Chaves[3].Value, Chaves[4].Value, Chaves[5].Value);
				}

				BindHistorico();
			}
			catch (Exception ex)
			{
				// On failure the grid shows an alert, and historico keeps whatever it held before.
				Utilitarios.Alerta(grdHistorico, Utilitarios.MensagemErro(ex));
			}
		}

		private void BindHistorico()
		{
			grdHistorico.KeyFieldName = "IDAUDITORIA";
			grdHistorico.DataSource = historico;
			grdHistorico.DataBind();
		}

		private void ArmazenaChaves()
		{
			// There are always six items, so the reads up to Chaves[5] in AtualizarHistorico stay
			// in range.
			Chaves = new ListItem[6];
			Chaves[0] = new ListItem();
			Chaves[1] = new ListItem();
			Chaves[2] = new ListItem();
			Chaves[3] = new ListItem();
			Chaves[4] = new ListItem();
			Chaves[5] = new ListItem();

			if (Request.QueryString["Id1"] != null)
			{
				Chaves[0].Value = Request.QueryString["Id1"];
			}
			else
			{
				Chaves[0].Value = null;
			}
			if (Request.QueryString["Id2"] != null)
			{
				Chaves[1].Value = Request.QueryString["Id2"];
			}
			else
			{
				Chaves[1].Value = null;
			}
			if (Request.QueryString["Id3"] != null)
			{
				Chaves[2].Value = Request.QueryString["Id3"];
			}
			else
			{
				Chaves[2].Value = null;
			}
			if (Request.QueryString["Id4"] != null)
			{
				Chaves[3].Value = Request.QueryString["Id4"];
			}
			else
			{
				Chaves[3].Value = null;
			}
			if (Request.QueryString["Id5"] != null)
			{
				Chaves[4].Value = Request.QueryString["Id5"];
			}
			else
			{
				Chaves[4].Value = null;
			}
			if (Request.QueryString["Id6"] != null)
			{
				Chaves[5].Value = Request.QueryString["Id6"];
			}
			else
			{
				Chaves[5].Value = null;
			}
			if (Request.QueryString["Sigla"] != null)
			{
				SiglaModulo = Request.QueryString["Sigla"];
			}
			else
			{
				// Defaults to the CA module when Sigla is absent.
				SiglaModulo = "CA";
			}

			decimal idFuncionalidade;
			if (Request.QueryString["Func"] != null)
			{
				// A non-numeric Func leaves idFuncionalidade at 0, since TryParse sets its out
				// value to zero on failure.
				decimal.TryParse(Request.QueryString["Func"], out idFuncionalidade);
			}
			else
			{
				idFuncionalidade = 0;
			}

		    ListItem[] dominioFunc;
		    // Any sigla other than CA, CF or ES, including an unknown one, uses the VT list.
		    if (SiglaModulo == "CA")
		    {
		        dominioFunc = DominioCA.GetDominio(DominioCA.Dominios.FuncionalidadeModuloCA);
		    }
		    else if (SiglaModulo == "CF")
		    {
		        dominioFunc = DominioCA.GetDominio(DominioCA.Dominios.FuncionalidadeModuloCF);
		    }
		    else if (SiglaModulo == "ES")
		    {
		        dominioFunc = DominioCA.GetDominio(DominioCA.Dominios.FuncionalidadeModuloESCOLAR);
		    }
		    else
		    {
		        dominioFunc = DominioCA.GetDominio(DominioCA.Dominios.FuncionalidadeModuloVT);
		    }
				
			// Changes from 0 only when the parsed id matches a domain Value as text. For example,
			// Func=7 gives 7 only if the list holds an item whose Value is "7". The loop does not
			// break, so the last matching item wins.
			Funcionalidade = 0;
			for (int i = 0; i <= dominioFunc.Length - 1; i++)
			{
				if (dominioFunc[i].Value == idFuncionalidade.ToString())
				{
					Funcionalidade = decimal.Parse(dominioFunc[i].Value);
				}
			}

			if (Request.QueryString["GeraPostBackVolta"] != null)
			{
				geraPostBackVolta = Request.QueryString["GeraPostBackVolta"];
			}
			else
			{
				// Without the parameter, closing calls the parent callback.
				geraPostBackVolta = "s";
			}
		}

		public void Sair()
		{
			string script = string.Empty;

			// "s" builds a call to window.parent.CallBackHistorico, passing the window. Otherwise
			// the script only hides the parent's popUp control.
			if (geraPostBackVolta == "s")
			{
				script = @"
                function fecha() 
                {
                    eval('window.parent." + FuncaoRetorno + @"(this);');
                };
                fecha();";
			}
			else
			{
				script = @"
                function fecha() 
                {
                    window.parent.popUp.Hide();
                };
                fecha();";
			}

			// Keyed by ClientID, so repeated registrations under the same key in one request emit
			// the script once.
			System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "Historico_" + ClientID, script, true);
		}

		#endregion
	}
}
