/*
 * Lets the user manage the attachment files of one message inside a popup, using a file manager
 * rooted at a folder named after the message code. On the first request only, Page_Load marks the
 * file manager as a full-postback control and calls PreparaForm. PreparaForm reads the Id from the
 * query string and uses the loaded message to set the popup title. It then builds the attachment
 * folder from a parameter value plus the padded code, creates the folder when needed, and sets the
 * edit permissions by page action. CustomThumbnail picks icons per file extension, and btnVoltar
 * closes the popup through the parent window.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Utils.Classes;
using Configuracoes.Classes;
using Configuracoes.Classes.Mensagem;
using System.IO;


namespace Configuracoes.WebForms.MensagemAnexo
{
    public partial class CadMensagemAnexo : CadastroBase
    {
        #region Constantes

        public const string PaginaConsulta = "/WebForms/Mensagem/ConsMensagem.aspx";

        #endregion


        #region Propriedades

        /// <summary>
        /// Instance field, so it starts empty on every request and is filled only by PreparaForm
        /// during the first load.
        /// </summary>
        private string codigo = string.Empty;

        #endregion


        #region Metodos

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Registering the file manager as a postback control makes it send a full postback
                // instead of an asynchronous partial one, which uploaded file contents need.
                ScriptManager.GetCurrent(Page).RegisterPostBackControl(ASPxFileManager1);
                PreparaForm();
            }
        }

        /// <summary>
        /// Extensions are compared exactly as written, so a name ending in ".DOC" matches no case;
        /// unmatched files keep the default thumbnail.
        /// </summary>
        protected void ASPxFileManager1_CustomThumbnail(object source, DevExpress.Web.FileManagerThumbnailCreateEventArgs e)
        {
            // Check the file extension and set a corresponding image.
            switch (e.File.Extension)
            {
                case ".avi":
                    e.ThumbnailImage.Url = "~/Library/Imagens/FileManager/movie.png";
                    break;
                case ".docx":
                case ".doc":
                    e.ThumbnailImage.Url = "~/Library/Imagens/FileManager/word.png";
                    break;
                case ".xlsx":
                case ".xls":
                    e.ThumbnailImage.Url = "~/Library/Imagens/FileManager/excel.png";
                    break;
                case ".txt":
                    e.ThumbnailImage.Url = "~/Library/Imagens/FileManager/txt.png";
                    break;
                case ".mp3":
                case ".wav":
                case ".dss":
                    e.ThumbnailImage.Url = "~/Library/Imagens/FileManager/music.png";
                    break;
                case ".xml":
                    e.ThumbnailImage.Url = "~/Library/Imagens/FileManager/code.png";
                    break;
            }
        }

        protected void btnVoltar_Click(object sender, EventArgs e)
        {
            String script = String.Empty;
            // Hides the object named popUp in the parent window, so the page only closes when it
            // is shown inside a parent that defines it.
            script = @" function fecha() 
                         {
                             window.parent.popUp.Hide();
                         };
                         fecha();";

            ScriptManager.RegisterStartupScript(this, this.GetType(), "Retorno_" + this.ClientID, script, true);
        }

        private void PreparaForm()
        {
            codigo = Request.QueryString["Id"];
            // The code becomes a folder name below, so any character invalid in file names ends
            // the request with status 400; a null Id passes this check.
            if (codigo != null && codigo.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new HttpException(400, "Código de mensagem inválido.");
            }

            MENSAGEM msg = new MENSAGEM();
            DsMENSAGEM.MENSAGEMDataTable dt = new DsMENSAGEM.MENSAGEMDataTable();
            // Only the code is used as a filter, and the first returned row supplies the title.
            dt = msg.GetMensagem(codigo, null, null, null, null, null, null, null);

            ((Library.MasterPages.PopUpCadastro)this.Master).Titulo = "Título " + dt[0].TITULO;

            Configuracoes.Classes.Parametro.PARAMETRO param = new Configuracoes.Classes.Parametro.PARAMETRO();

            // The folder name is the code left-padded with zeros to 8 characters, e.g. Id "42"
            // gives ".../00000042".
            DirectoryInfo dirAnexos = new DirectoryInfo(param.GetValorParametro("3", null, null, "VTMANAGER", "CAMINHOMENSAGEMANEXO", null) + "/" + codigo.PadLeft(8, '0'));
            if (!dirAnexos.Exists)
            {
                dirAnexos.Create();
            }

            // Uses the same path as the folder created above, so the user can only browse that
            // message's attachments.
            ASPxFileManager1.Settings.RootFolder = String.Format("{0}/{1}",
                                                                    param.GetValorParametro("3", null, null, "VTMANAGER", "CAMINHOMENSAGEMANEXO", null),
                                                                    codigo.PadLeft(8, '0'));

            // Only Incluir and Visualizar are handled here; any other action keeps the delete and
            // upload settings from the markup.
            switch (Utilitarios.GetAcao())
            {
                case AcoesPagina.Incluir:
                    ASPxFileManager1.SettingsEditing.AllowDelete = true;
                    ASPxFileManager1.SettingsUpload.Enabled = true;
                    break;
                case AcoesPagina.Visualizar:
                    ASPxFileManager1.SettingsEditing.AllowDelete = false;
                    ASPxFileManager1.SettingsUpload.Enabled = false;
                    break;
            }

            // Moving, creating folders and renaming are disabled for every action.
            ASPxFileManager1.SettingsEditing.AllowMove = false;
            ASPxFileManager1.SettingsEditing.AllowCreate = false;
            ASPxFileManager1.SettingsEditing.AllowRename = false;
        }
        #endregion
    }
}
