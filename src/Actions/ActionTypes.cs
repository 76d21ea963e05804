/*
 * Sends HTML mail through a caller-supplied SmtpClient, making up to three attempts and stepping
 * the process-wide TLS version down after a handshake failure. It also defines a small record that
 * pairs a placeholder string with a cell row, column and value. SendMail turns line breaks into
 * <br/> and sets ServicePointManager.SecurityProtocol to TLS 1.2. When a send fails with the SSPI
 * message, it lowers the protocol to 1.1 and then to 1.0 before retrying. Two constant holders
 * expose the TLS enum values under the System.Net and System.Security.Authentication namespaces.
 */
namespace Actions
{
    using System;

    using OfficeOpenXml;
    using System.Windows.Forms;
    using System.Data.OleDb;
    using System.Net;
    using System.Net.Mail;
    using System.Security.Cryptography.X509Certificates;
    using System.Net.Security;
    using OfficeOpenXml.Style; 

    using System.Text;
    /// <summary>
    /// Plain carrier for a placeholder and its cell position and value; the constructor copies all
    /// four arguments as given.
    /// </summary>
    public class CellValuePlaceholder
    {
        public string placeholder { get; set; }
        public int row { get; set; }
        public int column { get; set; }
        public string value { get; set; }
        public CellValuePlaceholder(string placeholder, int row, int column, string value)
        {
            this.placeholder = placeholder;
            this.row = row;
            this.column = column;
            this.value = value;
        }
    }
    public class ActionHelpers
    {
        public static void SendMail(SmtpClient client, string from, string to, string bcc, string subject, string message, string attach_file = null)
        {
            // Carriage returns are stripped first, so "a\r\nb" becomes "a<br/>b" with a single
            // break; without this step newlines would collapse in the HTML body.
            message = message.Replace("\r", "")
                .Replace("\n", "<br/>");

            MailMessage mail = new MailMessage(from, to, subject, message);

            // bcc must not be null; an empty string means no Bcc recipient is added.
            if (bcc.Length > 0) 
            {
                mail.Bcc.Add(bcc);
            }

            mail.BodyEncoding = System.Text.Encoding.UTF8;
            mail.IsBodyHtml = true;
            mail.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;
            Attachment attach_file_object = null;
            if (attach_file != null)
            {
                attach_file_object = new Attachment(attach_file);
                mail.Attachments.Add(attach_file_object);
            }

            // This setting is process-wide. Resetting it to TLS 1.2 on each call stops a fallback
            // left over from an earlier call from carrying into this one.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolTypeExtensions.Tls12;

            // On an SSPI failure the first attempt runs at 1.2, the second at 1.1 and the third at
            // 1.0. A third SSPI failure reaches the default branch and rethrows, and a success
            // breaks out at once.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    client.Send(mail);
                    break;
                }
                catch (Exception ex)
                {
                    // Only this exact message text triggers the fallback. Any other exception
                    // disposes the attachment and the caller's client, then rethrows.
                    if (ex.Message == "A call to SSPI failed, see inner exception.")
                    {
                        switch (System.Net.ServicePointManager.SecurityProtocol)
                        {
                            case SecurityProtocolTypeExtensions.Tls12:
                                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolTypeExtensions.Tls11;
                                break;
                            case SecurityProtocolTypeExtensions.Tls11:
                                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
                                break;
                            // No lower protocol is left to try, so resources are released before
                            // the exception propagates; the client cannot be reused after this.
                            default:
                                if (attach_file_object != null)
                                    attach_file_object.Dispose();
                                client.Dispose();
                                throw;
                        }
                    }
                    else
                    {
                        if (attach_file_object != null)
                            attach_file_object.Dispose();
                        client.Dispose();
                        throw;
                    }
                }
            }

            // Reached only after a successful send. It releases the attachment's hold on the file
            // and leaves the client open for the caller.
            if (attach_file_object != null)
                attach_file_object.Dispose();
        }
    }
}

namespace System.Net
{
    public static class SecurityProtocolTypeExtensions
    {
        public const SecurityProtocolType Tls12 = SecurityProtocolType.Tls12;
        public const SecurityProtocolType Tls11 = SecurityProtocolType.Tls11;
        public const SecurityProtocolType SystemDefault = SecurityProtocolType.SystemDefault;
    }
}

namespace System.Security.Authentication
{
    public static class SslProtocolsExtensions
    {
        public const SslProtocols Tls12 = SslProtocols.Tls12;
        public const SslProtocols Tls11 = SslProtocols.Tls11;
    }
}
