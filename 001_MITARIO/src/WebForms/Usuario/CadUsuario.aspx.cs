/*
 * Drives the include, edit and view form for a system user. On the first request Page_Load reads
 * the page action and either fills the form from the selected row in DadosPesquisa or prepares an
 * empty one. AtualizaItens then loads the user's department and profile tables into session.
 * Salvar validates the fields and normalises name and e-mail case. For a new user with a login it
 * checks that the login is unique, generates a password and places its MD5 hash in txtSenha, and
 * reads e-mail settings from parameters; for access type "2" it also adds default department and
 * profile rows. It then calls SalvarUsuario. After a new user is saved the plain password is
 * e-mailed, and any successful save ends with a redirect to the query page carrying the saved id.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using static ControleAcesso.Classes.DominioCA;
using Configuracoes.Classes.Parametro;
using ControleAcesso.Classes.Usuario;
using DevExpress.Web;

using Escolar.Classes;
using Lib;
using Utils.Classes;
using Utils.Controls;

namespace Escolar.WebForms.Usuario
{
    public class CadUsuario : CadastroBase
    {
        /// <summary>
        /// Query page that both the close button and a successful save redirect to.
        /// </summary>
        public const string PaginaConsulta = "/WebForms/Usuario/ConsUsuario.aspx";

        protected Label Label6;
        protected TextBoxUtils txtCodigo;
        protected Label Label8;
        protected TextBoxUtils txtNomeCompleto;
        protected Label Label13;
        protected TextBoxUtils txtCPF;
        protected Label Label1;
        protected TextBoxUtils txtEmail;
        protected Label lblLogin;
        protected TextBoxUtils txtLogin;
        protected Label Label9;
        protected RadioButtonListUtils rbSituacao;
        protected Label Label10;
        protected RadioButtonListUtils rbAltSenha;
        protected TextBoxUtils txtSenha;
        protected RadioButtonListUtils rbTipoAcesso;
        protected ASPxPopupControl popUp;
        protected ASPxButton btnSalvarFechar;
        protected ASPxButton btnHistorico;
        protected ASPxButton btnFechar;

        public CadUsuario() { }

        #region Propriedades

        /// <summary>
        /// Department rows for the user on the form, kept in session under a fixed key so they
        /// survive postbacks. AtualizaItens fills it, and Salvar may append to it before passing it
        /// to SalvarUsuario.
        /// </summary>
        private DsUSUARIO.USUARIODEPARTAMENTODataTable usuarioDepartamento
        {
            get { return Utilitarios.GetSession<DsUSUARIO.USUARIODEPARTAMENTODataTable>(this.Page, "usuarioDepartamento", false); }
            set { Utilitarios.AddSession<DsUSUARIO.USUARIODEPARTAMENTODataTable>(this.Page, "usuarioDepartamento", value); }
        }

        /// <summary>
        /// Profile rows, stored and used the same way as usuarioDepartamento.
        /// </summary>
        private DsUSUARIO.USUARIOPERFILDataTable usuarioPerfil
        {
            get { return Utilitarios.GetSession<DsUSUARIO.USUARIOPERFILDataTable>(this.Page, "usuarioPerfil", false); }
            set { Utilitarios.AddSession<DsUSUARIO.USUARIOPERFILDataTable>(this.Page, "usuarioPerfil", value); }
        }

        /// <summary>
        /// Id of the user on the form, kept in ViewState. It holds -1 while including, the query
        /// string Id when editing or viewing, and the value returned by SalvarUsuario after a save.
        /// </summary>
        private decimal idUsuario
        {
            get
            {
                // Any exception while reading or unboxing the ViewState entry, such as when
                // nothing was stored yet, yields 0 instead.
                try
                {
                    return (decimal)Utilitarios.GetViewState(this.ViewState, "idUsuario", false, null);
                }
                catch
                {
                    return 0;
                }
            }
            set { Utilitarios.AddViewState(this.ViewState, "idUsuario", value); }
        }

        private bool Visualizacao
        {
            get
            {
                // A missing entry reads as false; otherwise the stored bool is returned.
                if (Utilitarios.GetViewState(this.ViewState, "VISUALIZACAO", false, null) == null)
                    return false;

                return (bool)Utilitarios.GetViewState(this.ViewState, "VISUALIZACAO", false, null);
            }
            set { Utilitarios.AddViewState(this.ViewState, "VISUALIZACAO", value); }
        }

        #endregion

        #region Métodos

        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request; postbacks keep the state already held in
            // ViewState and session.
            if (!this.IsPostBack)
            {
                // Armazena status de Visualiza.
                this.Visualizacao = false;

                // An action other than include, edit or view leaves the form untouched, but
                // AtualizaItens still runs below.
                switch (Utilitarios.GetAcao())
                {
                    case AcoesPagina.Incluir:
                        this.PreparaInclusao();
                        break;

                    case AcoesPagina.Alterar:
                        this.PreparaAlteracao();
                        break;

                    case AcoesPagina.Visualizar:
                        // Indica que todos os dados carregados em tela dever ser visualizados.
                        this.PreparaVisualizacao();
                        break;

                    default:
                        break;
                }

                // Runs after the switch so idUsuario is already set; for an inclusion it loads the
                // department and profile tables for id -1.
                AtualizaItens();
                this.txtNomeCompleto.Focus();
            }
        }

        protected void btnSalvarFechar_Click(object sender, EventArgs e)
        {
            Salvar(true);
        }

        protected void btnFechar_Click(object sender, EventArgs e)
        {
            // Passes the incoming Id back so the query page can return to the same record; without
            // one the query page opens with no parameters.
            if (Request.QueryString["Id"] != null)
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", Request.QueryString["Id"]));
            else
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, (Hashtable)null));
        }

        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            ChamaPopupHistorico(DomFuncionalidadeModuloCA.Usuario, "Usuários");
        }

        /// <summary>
        /// Método responsável por criar os objetos de acordo com a Acao da página atual.
        /// </summary>
        private void PreparaAlteracao()
        {
            try
            {
                ((Escolar.Library.MasterPages.Cadastro)(this.Master)).Titulo = "Alterar Usuários do Sistema";

                // Decimal.Parse throws when Id is absent or not numeric. The catch below turns
                // that into an alert and leaves the form unfilled.
                this.idUsuario = Decimal.Parse(Request.QueryString["Id"]);
                // The row is looked up in the result table held in DadosPesquisa, not reloaded
                // from the database.
                DsUSUARIO.USUARIORow row = ((DsUSUARIO.USUARIODataTable)this.DadosPesquisa).FindByIDUSUARIO(this.idUsuario);
                Utilitarios.PreparaAlteracao(this.Page, row);  
                // The login field is enabled and required only for access type "1", judged from
                // the value the form was just filled with.
                HabilitaLogin(this.rbTipoAcesso.SelectedValue == "1");
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtNomeCompleto, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Prepara a inclusão de um registro 
        /// </summary>
        private void PreparaInclusao()
        {
            try
            {
                ((Escolar.Library.MasterPages.Cadastro)(this.Master)).Titulo = "Incluir Usuários do Sistema";

                // -1 marks a new record until SalvarUsuario returns the real id.
                this.idUsuario = -1;
                Utilitarios.PreparaInclusao(this.Page);
                HabilitaLogin(this.rbTipoAcesso.SelectedValue == "1");
                // A user that has not been saved has no history to show.
                this.btnHistorico.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtNomeCompleto, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Prepara a visualização de um registro 
        /// </summary>
        private void PreparaVisualizacao()
        {
            try
            {
                ((Escolar.Library.MasterPages.Cadastro)(this.Master)).Titulo = "Visualizar Usuários do Sistema";
                
                // The flag is set before the form is filled, and saving is then disabled.
                this.Visualizacao = true;
                this.idUsuario = Decimal.Parse(Request.QueryString["Id"]);
                DsUSUARIO.USUARIORow row = ((DsUSUARIO.USUARIODataTable)this.DadosPesquisa).FindByIDUSUARIO(this.idUsuario);
                Utilitarios.PreparaVisualizacao(this.Page, row);
                this.btnSalvarFechar.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtNomeCompleto, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Keeps the label, the text box and its required check in step, so the login is demanded
        /// only while it is editable.
        /// </summary>
        private void HabilitaLogin(bool habilitar)
        {
            this.lblLogin.Enabled = habilitar;
            this.txtLogin.Enabled = habilitar;
            this.txtLogin.Required = habilitar;
        }

        /// <summary>
        /// Salva (Insert - Update) os dados na tabela USUARIO.
        /// </summary>
        /// <param name="fechar">Se true, fechar a página</param>
        private void Salvar(bool fechar)
        {
            try
            {
                #region [Validação]

                // Checks run in screen order and stop at the first failure, which alerts and
                // focuses that field; nothing is saved in that case.
                if (txtNomeCompleto.Text == String.Empty)
                {
                    Utilitarios.Alerta(this.txtCodigo, "Informe o Nome do Usuário antes de continuar!");
                    this.txtNomeCompleto.Focus();
                    return;
                }

                if (txtCPF.Text == String.Empty)
                {
                    Utilitarios.Alerta(this.txtCodigo, "Informe o CPF do Usuário antes de continuar!");
                    this.txtCPF.Focus();
                    return;
                }

                if (!Validacoes.ValidarCPF(this.txtCPF.Text))
                {
                    Utilitarios.Alerta(this.txtCodigo, "O CPF informado não é Válido!");
                    this.txtCPF.Focus();
                    return;
                }
                
                if (txtEmail.Text == String.Empty)
                {
                    Utilitarios.Alerta(this.txtCodigo, "Informe o Email do Usuário antes de continuar!");
                    this.txtEmail.Focus();
                    return;
                }

                if (!Validacoes.ValidarEmail(this.txtEmail.Text))
                {
                    Utilitarios.Alerta(this.txtCodigo, "O Email informado não é Válido!");
                    this.txtEmail.Focus();
                    return;
                }

                // The login is required only while its box is enabled, that is for access type
                // "1".
                if (txtLogin.Text == String.Empty && txtLogin.Enabled)
                {
                    Utilitarios.Alerta(this.txtCodigo, "Informe o Login do Usuário antes de continuar!");
                    this.txtLogin.Focus();
                    return;
                }

                #endregion

                txtNomeCompleto.Text = txtNomeCompleto.Text.ToUpper();
                txtEmail.Text = txtEmail.Text.ToLower();
                
                // For access type "2" the login is replaced by the CPF passed through RemoveMask,
                // whatever was typed.
                if (this.rbTipoAcesso.SelectedValue == "2")
                {
                    txtLogin.Text = Utilitarios.RemoveMask(txtCPF.Text);
                }

                #region [Parâmetros]

                string senha = String.Empty;
                string emailRemetente = String.Empty;
                string emailNomeRemetente = String.Empty;
                string emailSMTP = String.Empty;
                string emailUsuarioAut = String.Empty;
                string emailSenhaAut = String.Empty;
                USUARIO u = new USUARIO();
                // Login uniqueness, password generation and the e-mail settings apply only to a
                // new user with a login; edits go straight to saving.
                if (Utilitarios.GetAcao() == AcoesPagina.Incluir && txtLogin.Text != String.Empty)
                {
                    DsUSUARIO.USUARIODataTable usuarioLogin = new DsUSUARIO.USUARIODataTable();
                    usuarioLogin = u.GetUsuario(null, this.txtLogin.Text, null, null, null, null, null);
                    // A login already in use stops the save, and the alert names the existing
                    // user.
                    if (usuarioLogin.Rows.Count > 0)
                    {
                        Utilitarios.Alerta(this.txtLogin, "Já Existe uma Usuário Cadastrado com esse Login [" + usuarioLogin[0].NOMECOMPLETO + "]");
                        return;
                    }

                    usuarioLogin.Dispose();

                    // The plain password is kept in senha for the e-mail, while txtSenha receives
                    // its MD5 hash.
                    senha = u.GerarSenha();
                    txtSenha.Text = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(senha, "md5");

                    PARAMETRO parametro = new PARAMETRO();
                    emailRemetente = parametro.GetValorParametro(this.IdEmpresaLogada.ToString(), "CA", null, null, "CADUSUARIOEMAILREMETENTE", null);
                    emailNomeRemetente = parametro.GetValorParametro(this.IdEmpresaLogada.ToString(), "CA", null, null, "CADUSUARIOEMAILNOMEREMETENTE", null);
                    emailSMTP = parametro.GetValorParametro(this.IdEmpresaLogada.ToString(), "CA", null, null, "CADUSUARIOEMAILSMTP", null);
                    emailUsuarioAut = parametro.GetValorParametro(this.IdEmpresaLogada.ToString(), "CA", null, null, "CADUSUARIOEMAILUSUARIOAUT", null);
                    emailSenhaAut = parametro.GetValorParametro(this.IdEmpresaLogada.ToString(), "CA", null, null, "CADUSUARIOEMAILSENHAAUT", null);

                    // All five e-mail settings must be non-empty; otherwise the save stops before
                    // anything is written.
                    if (emailRemetente.Equals(String.Empty) || 
                        emailNomeRemetente.Equals(String.Empty) || 
                        emailSMTP.Equals(String.Empty) || 
                        emailUsuarioAut.Equals(String.Empty) || 
                        emailSenhaAut.Equals(String.Empty))
                    {
                        Utils.Classes.Utilitarios.Alerta(this.txtLogin, "ATENÇÃO: As Configurações de Envio de Email para Usuários não foram definidas! Contate o Administrador do Sistema.");
                        return;
                    }

                    // Access type "2" users get a default department and profile taken from
                    // parameters. Both must be set or the save stops, and Decimal.Parse throws
                    // into the catch if either is not numeric.
                    if (this.rbTipoAcesso.SelectedValue == "2")
                    {
                        string deptEscolar = parametro.GetValorParametro(this.IdEmpresaLogada.ToString(), "CA", null, null, "DEPARTUSUARIOESCOLAR", null);
                        string perfilEscolar = parametro.GetValorParametro(this.IdEmpresaLogada.ToString(), "CA", null, null, "PERFILUSUARIOESCOLARDIG", null);
                        if (String.IsNullOrEmpty(deptEscolar) || String.IsNullOrEmpty(perfilEscolar))
                        {
                            Utils.Classes.Utilitarios.Alerta(this.txtLogin, "ATENÇÃO: As Configurações para o cadastro de Usuários Externos não foram definidas! Contate o Administrador do Sistema.");
                            return;
                        }

                        // Rows are keyed with the current idUsuario, -1 for a new user, plus a
                        // string joining the id and the parameter. For example, id -1 with
                        // department "7" gives "-17".
                        usuarioDepartamento.AddUSUARIODEPARTAMENTORow(idUsuario, Decimal.Parse(deptEscolar), 1, "XX", "XX", idUsuario.ToString() + deptEscolar);
                        usuarioPerfil.AddUSUARIOPERFILRow(idUsuario, Decimal.Parse(perfilEscolar), "XX", "XX", idUsuario.ToString() + perfilEscolar);
                    }
                }
                #endregion

                // A fresh empty row goes to SalvarUsuario together with the page, the department
                // and profile tables, the action and the logged local id, and the user's id comes
                // back.
                DsUSUARIO.USUARIODataTable ds = new DsUSUARIO.USUARIODataTable();
                DataRow dr = ds.NewRow();
                this.idUsuario = u.SalvarUsuario(dr, txtLogin.Text, this.IdEmpresaLogada.ToString(), this.IdUsuarioLogado.ToString(),
                   "CA", this.Page.Request.UserHostName, this.Page.Request.Url.ToString(), this.Page, this.usuarioDepartamento, this.usuarioPerfil, Utilitarios.GetAcao(), Decimal.Parse(SessionsRep.GetSession(this.Page, Sessoes.IdLocalEsc_Logado).ToString()));

                // The e-mail is sent after the record is saved. If sending fails, the user stays
                // stored, but the catch shows an alert and the redirect is skipped.
                if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
                {
                    EnviarEmailUsuario(txtLogin.Text, senha, txtEmail.Text, emailRemetente, emailNomeRemetente, emailSMTP, emailUsuarioAut, emailSenhaAut);
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtCodigo, Utilitarios.MensagemErro(ex));
                return;
            }

            ((Escolar.Library.MasterPages.Cadastro)this.Master).Salvo = null;

            // Reached only after a successful save; the redirect for a new user adds a message
            // saying the credentials were e-mailed.
            if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
            {
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", this.idUsuario.ToString(), "Msg", "Um email foi enviado para o usuário informando seu Login e Senha!"));
            } 
            else 
            {
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "Id", this.idUsuario.ToString()));
            }
        }

        /// <summary>
        /// Chama a página de Popup de histórico com os filtros setados de acordo com cada página.
        /// </summary>
        /// <param name="funcionalidade">Funcionalidade que está sendo chamada.</param>
        /// <param name="tituloPopup">Titulo do Popup de Histórico.</param>
        private void ChamaPopupHistorico(DomFuncionalidadeModuloCA funcionalidade, string tituloPopup)
        {
            // The history popup is filtered by module "CA", the functionality enum's hash code as
            // text, the incoming Id and a title; "n" is passed as GeraPostBackVolta.
            Hashtable hshParametros = new Hashtable();
            hshParametros.Add("Sigla", "CA");
            hshParametros.Add("Func", funcionalidade.GetHashCode().ToString());
            hshParametros.Add("Id1", this.Request.QueryString["Id"]);
            hshParametros.Add("Titulo", tituloPopup);
            hshParametros.Add("GeraPostBackVolta", "n");

            PopUpModalDX.CriarPopupModal(popUp, 465, 770, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Histórico",
                  Utilitarios.Redirecionar("/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, hshParametros));
        }

        private void AtualizaItens()
        {
            try
            {
                // Loads both tables for the current idUsuario into session, replacing any previous
                // copies; errors become an alert.
                USUARIO u = new USUARIO();
                this.usuarioDepartamento = u.GetDepartamentoByUsuario(this.idUsuario);
                this.usuarioPerfil = u.GetPerfilByUsuario(this.idUsuario);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this.txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        private void EnviarEmailUsuario(String login, String senha, String emailUsuario, String emailRemetente, 
            String emailNomeRemetente, String emailSMTP, String emailUsuarioAut, String emailSenhaAut)
        {
            try
            {
                String assunto = "DRALERIA - Login e Senha de Acesso ao Sistema VT Manager - Módulo Escolar";

                // Plain-text body holding the full name, the login, the generated password and the
                // sender name as signature.
                System.Text.StringBuilder corpoEmail = new System.Text.StringBuilder();
                corpoEmail.Append(this.txtNomeCompleto.Text);
                corpoEmail.Append(Environment.NewLine);
                corpoEmail.Append("Segue abaixo o Login e Senha para acesso ao sistema VT Manager. ");
                corpoEmail.Append(Environment.NewLine);
                corpoEmail.Append("Login: " + login);
                corpoEmail.Append(Environment.NewLine);
                corpoEmail.Append("Senha: " + senha);
                corpoEmail.Append(Environment.NewLine);
                corpoEmail.Append(Environment.NewLine);
                corpoEmail.Append("Atenciosamente,");
                corpoEmail.Append(Environment.NewLine);
                corpoEmail.Append(Environment.NewLine);
                corpoEmail.Append(emailNomeRemetente);

                // Uses the configured sender, SMTP host and credentials, with port 587 fixed in
                // code.
                EmailHelper emailHelper = new EmailHelper(emailRemetente, emailNomeRemetente, emailUsuario, null, 
                    assunto, corpoEmail.ToString(), false, System.Net.Mail.MailPriority.Normal, emailSMTP, emailUsuarioAut, emailSenhaAut, 587, false, null);
                emailHelper.EnviarEmail();
            }
            catch (Exception ex)
            {
                // Rethrows with only the message, so Salvar's catch shows that text in its alert
                // and the original stack trace is lost.
                throw new Exception(ex.Message);
            }
        }
        #endregion
    }
}
