/*
 * Sends one HTML e-mail through SMTP with login credentials, optional SSL and attachments. It
 * reports a validation message when required fields are blank, "SUCCESS" once sending has started,
 * or "FAIL" when setting up the message throws.
 */
namespace Tallenor.Framework.Utils {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Mail;
    using System.Text;
    public class Email {
        public static string Send(string smtp, int port, string username, string password, bool ssl, string nick, string to, string subject, string body, IList<string> files = null) {
            MailMessage message = null;
            SmtpClient smtpClient = null;
            try {
                message = new MailMessage();
                if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password) || string.IsNullOrWhiteSpace(to)) {
                    message.Dispose();
                    return "发送邮箱或密码接收邮箱不能为空!";
                }
                if (string.IsNullOrWhiteSpace(smtp)) {
                    var username_arr = username.Split("@".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    smtp = "smtp." + username_arr[1];
                }
                smtpClient = new SmtpClient(smtp, port);
                smtpClient.Credentials = new NetworkCredential(username, password);
                smtpClient.EnableSsl = ssl;
                message.From = new MailAddress(string.Format("\"{0}\" <{1}>", nick, username));
                message.To.Add(to);
                message.Subject = subject;
                message.Body = body;
                message.IsBodyHtml = true;
                // Encoding.Default is the system's ANSI code page.
                message.BodyEncoding = Encoding.Default;
                if (files != null) {
                    files.ToList().ForEach(f => {
                        message.Attachments.Add(new Attachment(f));
                    });
                }
                // SendAsync returns before delivery, so errors during transmission never reach the
                // catch block and "SUCCESS" means only that the send was started.
                smtpClient.SendCompleted += (sender, args) => {
                    message.Dispose();
                    smtpClient.Dispose();
                };
                smtpClient.SendAsync(message, null);
                return "SUCCESS";
            } catch (Exception e) {
                QQLog.Error("邮件发送失败", e);
                if (smtpClient != null) {
                    smtpClient.Dispose();
                }
                if (message != null) {
                    message.Dispose();
                }
            }
            return "FAIL";
        }
    }
}
