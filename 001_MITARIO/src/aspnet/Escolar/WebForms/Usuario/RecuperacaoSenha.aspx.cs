using System;
using System.Configuration;
using System.Data;
using System.Net.Mail;
using System.Text;
using System.Web.Security;
using System.Web.UI;
using ControleAcesso.Classes.Empresa;
using Configuracoes.Classes.Parametro;
using ControleAcesso.Classes.Usuario;
using Escolar.Library.MasterPages;
using Utils.Classes;
using DevExpress.Web;

namespace Escolar.WebForms.Senha
{
    public partial class RecuperacaoSenha : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            ((Library.MasterPages.PopUp)this.Master).Titulo = "Esqueceu sua Senha ? Enviaremos uma nova senha para seu email.";
            txtLogin.Focus();
        }

        protected void btnEnviar_Click(object sender, EventArgs e)
        {
            Enviar();
        }

        protected void btnFechar_Click(object sender, EventArgs e)
        {
            Fechar();
        }

        private void Enviar()
        {
            if (!String.IsNullOrEmpty(txtLogin.Text))
            {
                ControleAcesso.Classes.Usuario.USUARIO usuario = new USUARIO();
                DsUSUARIO.USUARIODataTable dataTable = new DsUSUARIO.USUARIODataTable();
                dataTable = usuario.GetUsuario(null, txtLogin.Text, null, null, null, null, null);

                if (dataTable.Rows.Count > 0)
                {
                    if (dataTable[0].SITUACAO == 1)
                    {
                        if (!dataTable[0].IsEMAILNull())
                        {
                            string strIDEmpresaLogado = ConfigurationSettings.AppSettings["AcaoSistemaIDEmpresaLogado"];
                            string strIDUsuarioLogado = ConfigurationSettings.AppSettings["AcaoSistemaIDUsuarioLogado"];

                            if (!String.IsNullOrEmpty(strIDEmpresaLogado) && !String.IsNullOrEmpty(strIDUsuarioLogado))
                            {
                                decimal decIDEmpresaLogado = 0;
                                decimal decIDUsuarioLogado = 0;

                                try
                                {
                                    decIDEmpresaLogado = Convert.ToDecimal(strIDEmpresaLogado);
                                    decIDUsuarioLogado = Convert.ToDecimal(strIDUsuarioLogado);
                                }
                                catch
                                {
                                    Utilitarios.Alerta(txtLogin, "Funcionalidade indisponível no momento ! Detalhes: Parâmetros [AcaoSistemaIDEmpresaLogado] e [AcaoSistemaIDUsuarioLogado] no WebConfig devem conter valores numericos.");
                                    return;
                                }

                                DataTable dataTableEmpresa = new EMPRESA().GetEmpresaByIDEmpresa(decIDEmpresaLogado);
                                if (dataTableEmpresa.Rows.Count > 0)
                                {
                                    DataTable dataTableUsuario = usuario.GetUsuario(null, null, decIDUsuarioLogado.ToString(), null, decIDEmpresaLogado.ToString(), null, null);
                                    if (dataTableUsuario.Rows.Count > 0)
                                    {
                                        PARAMETRO parametro = new PARAMETRO();
                                        string strEmailRemetente = parametro.GetValorParametro(decIDEmpresaLogado.ToString(), "CA", null, null, "CADUSUARIOEMAILREMETENTE", null);
                                        string strEmailNomeRemetente = parametro.GetValorParametro(decIDEmpresaLogado.ToString(), "CA", null, null, "CADUSUARIOEMAILNOMEREMETENTE", null);
                                        string strEmailSMTP = parametro.GetValorParametro(decIDEmpresaLogado.ToString(), "CA", null, null, "CADUSUARIOEMAILSMTP", null);
                                        string strEmailUsuarioAut = parametro.GetValorParametro(decIDEmpresaLogado.ToString(), "CA", null, null, "CADUSUARIOEMAILUSUARIOAUT", null);
                                        string strEmailSenhaAut = parametro.GetValorParametro(decIDEmpresaLogado.ToString(), "CA", null, null, "CADUSUARIOEMAILSENHAAUT", null);

                                        if (strEmailRemetente.Equals(string.Empty) || strEmailNomeRemetente.Equals(string.Empty) ||
                                            strEmailSMTP.Equals(string.Empty) || strEmailUsuarioAut.Equals(string.Empty) ||
                                            strEmailSenhaAut.Equals(string.Empty))
                                        {
                                            Utilitarios.Alerta(txtLogin, "Funcionalidade indisponível no momento ! Detalhes: As Configurações de Envio de Email para Usuários não foram definidas.");
                                            return;
                                        }

                                        // GERA NOVA SENHA, ENVIA EMAIL PARA O USUÁRIO E ALTERA A SENHA
                                        EnviarEmailUsuario(dataTable[0].IDUSUARIO.ToString(), dataTable[0].LOGIN, usuario.GerarSenha(), dataTable[0].EMAIL, strEmailRemetente, strEmailNomeRemetente, strEmailSMTP, strEmailUsuarioAut, strEmailSenhaAut, dataTable[0].NOMECOMPLETO, decIDEmpresaLogado.ToString(), decIDUsuarioLogado.ToString());
                                        Utilitarios.Alerta(txtLogin, "A nova senha foi enviada para o email " + dataTable[0].EMAIL);
                                    }
                                    else
                                    {
                                        Utilitarios.Alerta(txtLogin, "Funcionalidade indisponível no momento ! Detalhes: O valor do Parâmetro [AcaoSistemaIDUsuarioLogado] no WebConfig não corresponde a um usuario cadastrado.");
                                        return;
                                    }
                                }
                                else
                                {
                                    Utilitarios.Alerta(txtLogin, "Funcionalidade indisponível no momento ! Detalhes: O valor do Parâmetro [AcaoSistemaIDEmpresaLogado] no WebConfig não corresponde a uma empresa cadastrada.");
                                    return;
                                }
                            }
                            else
                            {
                                Utilitarios.Alerta(txtLogin, "Funcionalidade indisponível no momento ! Detalhes: Parâmetros [AcaoSistemaIDEmpresaLogado] e [AcaoSistemaIDUsuarioLogado] não definidos no WebConfig.");
                                return;
                            }

                        }
                        else
                        {
                            Utilitarios.Alerta(txtLogin, "Funcionalidade indisponível no momento ! Detalhes: Usuário não possui email cadastrado.");
                            return;
                        }
                    }
                    else
                    {
                        Utilitarios.Alerta(txtLogin, "Login Informado corresponde a um Usuário Inativo!");
                        return;
                    }
                }
                else
                {
                    Utilitarios.Alerta(txtLogin, "Login Informado não corresponde a um Usuário!");
                    return;
                }
            }
            else
            {
                Utilitarios.Alerta(txtLogin, "Informe o seu Login!");
                return;
            }

            Fechar();
        }

        private void Fechar()
        {
            string script = @"
                function Retorno() 
                {
                    window.parent.popUp.Hide();
                };
                Retorno();";

            ScriptManager.RegisterStartupScript(this, this.GetType(), "Retorno_" + this.ClientID, script, true);
        }

        private void EnviarEmailUsuario(string idUsuario, string login, string novaSenha, string emailUsuario, string emailRemetente, string emailNomeRemetente,
                          string emailSMTP, string emailUsuarioAut, string emailSenhaAut, string nomeUsuario, string idEmpresaLogado, string idUsuarioLogado)
        {
            try
            {
                string strAssunto = "Exemplo - Login e Senha de Acesso ao Sistema VT Manager";

                StringBuilder bodyEmail = new StringBuilder();
                bodyEmail.Append(nomeUsuario);
                bodyEmail.Append(Environment.NewLine);
                bodyEmail.Append("Segue abaixo a nova senha para acesso ao sistema VT Manager.");
                bodyEmail.Append(Environment.NewLine);
                bodyEmail.Append("Login: " + login);
                bodyEmail.Append(Environment.NewLine);
                bodyEmail.Append("Nova Senha: " + novaSenha);
                bodyEmail.Append(Environment.NewLine);
                bodyEmail.Append(Environment.NewLine);

                bodyEmail.Append("Atenciosamente,");
                bodyEmail.Append(Environment.NewLine);
                bodyEmail.Append(Environment.NewLine);
                bodyEmail.Append(emailNomeRemetente);

                EmailHelper email = new EmailHelper(emailRemetente, emailNomeRemetente, emailUsuario, null, strAssunto, bodyEmail.ToString(), false, MailPriority.Normal, emailSMTP, emailUsuarioAut, emailSenhaAut, 587, false, null);
                email.EnviarEmail();

                // ALTERA SENHA DO USUARIO
                new USUARIO().AlteraSenhaUsuario(idUsuario, FormsAuthentication.HashPasswordForStoringInConfigFile(novaSenha, "md5"), 1, idEmpresaLogado, idUsuarioLogado, "CA", this.Page.Request.UserHostName, this.Page.Request.Url.ToString());
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

        }


    }
}
