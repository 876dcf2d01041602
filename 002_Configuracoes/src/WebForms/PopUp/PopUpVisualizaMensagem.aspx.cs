/*
 * Popup that shows one message, given by the idMensagem query value, together with its
 * attachments, and lets the user confirm reading it or leave it for later. PrepararMensagem runs
 * on first load and keeps the message table in session. Confirmar and LembrarMaisTarde both read
 * row 0 of that table, so they depend on that load having worked. Both also change the logged-in
 * user's message list, which SessionsRep keeps under Mensagem_Usuario. Confirmar saves the read to
 * the data layer and removes the message from that list, while LembrarMaisTarde only sets
 * EXIBIRPOPUP to 0 there. Sair then closes the parent's popUp, and after a confirmation it also
 * asks the parent to refresh.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DevExpress.Web;

namespace Configuracoes.WebForms.PopUp
{
    public partial class PopUpVisualizaMensagem : Utils.Classes.CadastroBase
    {
        /// <summary>
        /// Id of the displayed message, set once from the query string and read back on later
        /// postbacks.
        /// </summary>
        private decimal idMensagem
        {
            get { return Utils.Classes.Utilitarios.GetSession<decimal>(this.Page, "idMensagem", false); }
            set { Utils.Classes.Utilitarios.AddSession<decimal>(this, "idMensagem", value); }
        }

        /// <summary>
        /// The user's pending-message list, shared through SessionsRep rather than through the keys
        /// used by the other properties.
        /// </summary>
        private Configuracoes.Classes.Mensagem.DsMENSAGEM.MENSAGEMDataTable mensagemUsuario
        {
            get { return (Configuracoes.Classes.Mensagem.DsMENSAGEM.MENSAGEMDataTable)Configuracoes.Classes.SessionsRep.GetSession(this.Page, Configuracoes.Classes.Sessoes.Mensagem_Usuario); }
            set { Configuracoes.Classes.SessionsRep.AddSession(this.Page, Configuracoes.Classes.Sessoes.Mensagem_Usuario, value); }
        }

        private Configuracoes.Classes.Mensagem.DsMENSAGEM.MENSAGEMDataTable mensagemDestUsuario
        {
            get { return Utils.Classes.Utilitarios.GetSession<Configuracoes.Classes.Mensagem.DsMENSAGEM.MENSAGEMDataTable>(this.Page, "mensagemDestUsuario", false); }
            set { Utils.Classes.Utilitarios.AddSession<Configuracoes.Classes.Mensagem.DsMENSAGEM.MENSAGEMDataTable>(this, "mensagemDestUsuario", value); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request so that the file manager's actions cause full postbacks
            // rather than asynchronous ones.
            ScriptManager.GetCurrent(this.Page).RegisterPostBackControl(this.ASPxFileManager1);
            if (!IsPostBack)
            {
                // This runs outside the try. A missing query value converts to 0, and non-numeric
                // text throws here.
                this.idMensagem = Convert.ToDecimal(this.Request.QueryString["idMensagem"]);
                this.PrepararMensagem();
            }
         }

        protected void btnConfirmar_Click(object sender, EventArgs e)
        {
            this.Confirmar();
        }

        protected void btnLembrar_Click(object sender, EventArgs e)
        {
            this.LembrarMaisTarde();
        }

        protected void ASPxFileManager1_CustomThumbnail(object source, FileManagerThumbnailCreateEventArgs e)
        {
            // Matching is case-sensitive and exact. Extensions not listed keep the file manager's
            // default thumbnail.
            switch (e.File.Extension)
            {
                case ".doc":
                case ".docx":
                    e.ThumbnailImage.Url = "~/Library/Imagens/FileManager/word.png";
                    break;
                case ".xls":
                case ".xlsx":
                    e.ThumbnailImage.Url = "~/Library/Imagens/FileManager/excel.png";
                    break;
                case ".avi":
                    e.ThumbnailImage.Url = "~/Library/Imagens/FileManager/movie.png";
                    break;
                case ".wav":
                case ".dss":
                case ".mp3":
                    e.ThumbnailImage.Url = "~/Library/Imagens/FileManager/music.png";
                    break;
                case ".xml":
                    e.ThumbnailImage.Url = "~/Library/Imagens/FileManager/code.png";
                    break;
                case ".txt":
                    e.ThumbnailImage.Url = "~/Library/Imagens/FileManager/txt.png";
                    break;
            }

        }

        private void LembrarMaisTarde()
        {
            try
            {
                // Finds the user's list row for this message and sets EXIBIRPOPUP to 0. If no row
                // matches, the [0] throws and the catch shows an alert. AcceptChanges commits the
                // change in the in-memory table only.
                this.mensagemUsuario.Select("IDMENSAGEM = " + this.mensagemDestUsuario[0].IDMENSAGEM.ToString())[0]["EXIBIRPOPUP"] = 0;
                this.mensagemUsuario.AcceptChanges();
                this.Sair(false);
            }
            catch(Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(this.btnConfirmar, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        private void PrepararMensagem()
        {
            try
            {
                Configuracoes.Classes.Mensagem.MENSAGEM objMENSAGEM = new Configuracoes.Classes.Mensagem.MENSAGEM();
                // Only row 0 of the result is used, here and in the later handlers.
                this.mensagemDestUsuario = objMENSAGEM.GetMensagem(this.idMensagem.ToString(), null, null, null, null, null, null, null);
                ((Library.MasterPages.PopUp)this.Master).Titulo = this.mensagemDestUsuario[0].TITULO;
                this.heMensagem.Html = this.mensagemDestUsuario[0].MENSAGEM;
                // Any exception from PreparaAnexo ends up in this method's catch and is shown as
                // an alert.
                this.PreparaAnexo();
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(this.heMensagem, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }
        private void PreparaAnexo()
        {
            try
            {
                Configuracoes.Classes.Parametro.PARAMETRO prmt = new Configuracoes.Classes.Parametro.PARAMETRO();
                // Base folder for attachments, read from the VTMANAGER parameter
                // CAMINHOMENSAGEMANEXO.
                string mensagemAnexoPath = prmt.GetValorParametro("3", null, null, "VTMANAGER", "CAMINHOMENSAGEMANEXO", null);
                // Each message has a subfolder named after its id padded with zeros to 8
                // characters. For example, id 123 gives "<base>/00000123".
                System.IO.DirectoryInfo anexo = new System.IO.DirectoryInfo(mensagemAnexoPath + "/" + this.idMensagem.ToString().PadLeft(8, '0'));
                // When the folder is missing or empty, the file manager is hidden and the editor
                // grows to a height of 440 to fill the space.
                if (anexo.Exists)
                {
                    if (anexo.GetFiles().Length > 0)
                        ASPxFileManager1.Settings.RootFolder = string.Format("{0}/{1}", mensagemAnexoPath, this.idMensagem.ToString().PadLeft(8, '0'));
                    else
                    {
                        ASPxFileManager1.Visible = false;
                        this.heMensagem.Height = 440;
                    }

                }
                else
                {
                    ASPxFileManager1.Visible = false;
                    this.heMensagem.Height = 440;
                }

            }
            catch (Exception ex)
            {
                // Only the message is kept in the new exception, which the caller catches and
                // shows.
                throw new Exception(ex.Message);
            }

        }
        private void Confirmar()
        {
            try
            {
                Configuracoes.Classes.Mensagem.MENSAGEM objMENSAGEM = new Configuracoes.Classes.Mensagem.MENSAGEM();
                // Loads the user's delivery row for this message, and that row is then saved as
                // read.
                Configuracoes.Classes.Mensagem.DsMENSAGEM.MENSAGEMDESTUSUARIORow row = objMENSAGEM.GetMensagemDestUsuarioFindByIDMensagemIDUsuario(this.mensagemDestUsuario[0].IDMENSAGEM, this.IdUsuarioLogado, 1);
                objMENSAGEM.ConfirmarLeituraMensagem(row, Utils.Classes.AcoesPagina.ConsultaOUTROS, this.IdEmpresaLogada.ToString(), this.IdUsuarioLogado.ToString(), this.SiglaModulo, this.Page.Request.UserHostName.ToString(), this.Page.Request.Url.ToString());
                // For a recurring message, the same row is saved again with its SEQUENCIA raised
                // by one (for example 3 becomes 4) under the INCLUIR action.
                if (this.mensagemDestUsuario[0].RECORRENTE == 1)
                {
                    row.SEQUENCIA++;
                    objMENSAGEM.ConfirmarLeituraMensagem(row, Utils.Classes.AcoesPagina.INCLUIR, this.IdEmpresaLogada.ToString(), this.IdUsuarioLogado.ToString(), this.SiglaModulo, this.Page.Request.UserHostName.ToString(), this.Page.Request.Url.ToString());

                }
                // Delete followed by AcceptChanges removes the row from the session table, so the
                // message no longer appears in the user's list.
                this.mensagemUsuario.Select("IDMENSAGEM = " + this.mensagemDestUsuario[0].IDMENSAGEM.ToString())[0].Delete();
                this.mensagemUsuario.AcceptChanges();
                this.Sair(true);
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(this.btnConfirmar, Utils.Classes.Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// When ehConfirmar is true, the script hides the popup and calls the parent's
        /// CallBackAtualizaForm. When it is false, the script only hides the popup.
        /// </summary>
        public void Sair(Boolean ehConfirmar)
        {
            try
            {

                string script = string.Empty;
                if (ehConfirmar)
                {
                    script = @"
                                function Retorno() 
                                {
                                    window.parent.popUp.Hide();
                                    window.parent.CallBackAtualizaForm(this);
                                };
                                Retorno();";

                }
                else
                {
                    script = string.Empty;
                    script = @" function fecha() 
                         {
                             window.parent.popUp.Hide();
                         };
                         fecha();";

                }

                ScriptManager.RegisterStartupScript(this, base.GetType(), "Retorno_" + this.ClientID, script, true);
            }
            catch (Exception ex)
            {
                Utils.Classes.Utilitarios.Alerta(this.heMensagem, Utils.Classes.Utilitarios.MensagemErro(ex));
            }

        }

    }


}
