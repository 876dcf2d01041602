using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


namespace Escolar.WebForms.EscAuditoriaSelrinor
{
	/// <summary>
	/// Classe ManAuditoriaSelrinor.
	/// </summary>
	public partial class ManAuditoriaSelrinor
	{
		/// <summary>
		/// Controle Label2.
		/// </summary>
		/// <remarks>
		/// Campo gerado automaticamente.
		/// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Label Label2;
		
		/// <summary>
		/// Controle uplcArquivo.
		/// </summary>
		/// <remarks>
		/// Campo gerado automaticamente.
		/// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
		/// </remarks>
		protected global::DevExpress.Web.ASPxUploadControl uplcArquivo;
		
		/// <summary>
		/// Controle lblMsg.
		/// </summary>
		/// <remarks>
		/// Campo gerado automaticamente.
		/// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Label lblMsg;
		
		/// <summary>
		/// Controle btnIniciar.
		/// </summary>
		/// <remarks>
		/// Campo gerado automaticamente.
		/// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
		/// </remarks>
		protected global::DevExpress.Web.ASPxButton btnIniciar;
		
		/// <summary>
		/// Controle btnVoltar.
		/// </summary>
		/// <remarks>
		/// Campo gerado automaticamente.
		/// Para modificá-lo, mova a declaração do campo do arquivo do Designer para o arquivo de código comportamental.
		/// </remarks>
		protected global::DevExpress.Web.ASPxButton btnVoltar;
	}
}
