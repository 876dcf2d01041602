/*
 * Uploads a file and passes it to ESCAUDITORIAARQ.ProcessarArquivo, along with the logged company,
 * user, module, host name and URL. The outcome is reported in an alert. btnVoltar returns to the
 * search page with the Nulo action.
 */
using System;
using System.Web;
using Escolar.Classes.EscAuditoriaSelrinor;
using Escolar.Library.MasterPages;
using Utils.Classes;


namespace Escolar.WebForms.EscAuditoriaSelrinor
{
	public partial class ManAuditoriaSelrinor : CadastroBase
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			((Cadastro)Master).Titulo = "Processar Arquivo";

			// Asynchronous postbacks do not carry file uploads, so this button must force a full
			// postback for PostedFile to hold the file.
			System.Web.UI.ScriptManager.GetCurrent(Page).RegisterPostBackControl(btnIniciar);
		}

		protected void btnIniciar_Click(object sender, EventArgs e)
		{
			// A zero-length post, which includes choosing no file, is rejected.
			if (uplcArquivo.PostedFile.ContentLength > 0)
			{
				ProcessarArquivo(uplcArquivo.PostedFile);
			}
			else
			{
				Utilitarios.Alerta(btnIniciar, "Selecione o Arquivo para Processar !");
			}
		}

		protected void btnVoltar_Click(object sender, EventArgs e)
		{
			Response.Redirect(Utilitarios.Redirecionar("/WebForms/EscAuditoriaSelrinor/ConsAuditoriaSelrinor.aspx", AcoesPagina.Nulo));
		}

		private void ProcessarArquivo(HttpPostedFile arquivo)
		{
			try
			{
				var auditoriaSelrinor = new ESCAUDITORIAARQ();
				lblMsg.Visible = true;

				string result = auditoriaSelrinor.ProcessarArquivo(arquivo, IdEmpresaLogada, IdUsuarioLogado, SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString());

				// An empty result means success; any other text is the message to show. lblMsg is
				// hidden again on every path.
				if (result != string.Empty)
				{
					lblMsg.Visible = false;
					Utilitarios.Alerta(btnIniciar, result);
				}
				else
				{
					lblMsg.Visible = false;
					arquivo.InputStream.Close();
					Utilitarios.Alerta(btnIniciar, "Processamento Efetuado com Sucesso! ");
				}
			}
			catch (Exception ex)
			{
				lblMsg.Visible = false;
				Utilitarios.Alerta(btnIniciar, Utilitarios.MensagemErro(ex));
			}
		}
	}
}
