// E-mail sent through SMTP (System.Net.Mail) on the host and port given.
using System.Net;
using System.Text;
using System.Net.Mail;

namespace Utils.Classes
{
    /// <summary>
    /// The message and the SMTP client are built in the constructor. EnviarEmail sends once and
    /// then disposes both.
    /// </summary>
    public class EmailHelper
    {
        private readonly MailMessage mensagem = new MailMessage();
        private readonly SmtpClient smtp;

        // Addresses may be lists separated by ";" or ","; anexos are file paths.
        public EmailHelper(string remetente, string nomeRemetente, string destinatario, string copia, string assunto, string corpo,
            bool html, MailPriority prioridade, string servidorSmtp, string usuario, string senha, int porta, bool ssl, string[] anexos)
        {
            mensagem.From = new MailAddress(remetente, nomeRemetente);
            // The ";" is turned into "," because the address collection takes a comma-separated
            // list.
            mensagem.To.Add(destinatario.Replace(";", ","));
            // The copy list is optional; empty means no CC.
            if (!string.IsNullOrEmpty(copia)) mensagem.CC.Add(copia.Replace(";", ","));
            mensagem.Subject = assunto;
            mensagem.Body = corpo;
            mensagem.IsBodyHtml = html;
            // UTF-8 is used for both body and subject, so accented text survives.
            mensagem.BodyEncoding = mensagem.SubjectEncoding = Encoding.UTF8;
            mensagem.Priority = prioridade;
            if (anexos != null)
                foreach (string arquivo in anexos) mensagem.Attachments.Add(new Attachment(arquivo));

            smtp = new SmtpClient(servidorSmtp, porta);
            smtp.EnableSsl = ssl;
            // Credentials are set only when a user is given; otherwise the client's default is
            // used.
            if (!string.IsNullOrEmpty(usuario))
                smtp.Credentials = new NetworkCredential(usuario, senha);
        }

        public void EnviarEmail()
        {
            // The using blocks dispose the message and client even if Send throws, so an instance
            // can't be sent a second time.
            using (mensagem)
            using (smtp)
                smtp.Send(mensagem);
        }
    }
}
