/*
 * Sends a UTF-8 HTML mail with optional BCC and attachment through the given SmtpClient, making up
 * to three attempts and stepping the process-wide protocol from TLS 1.2 to 1.1 to 1.0 after each
 * SSPI handshake failure.
 */
using System;
using System.Text;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Net;
using System.Net.Mail;
using OfficeOpenXml;
using System.Security;
using System.Security.Cryptography;
using System.Xml.XPath;

namespace Actions
{
	//////////////////////////////////////////////////////////////////////////

	public class ActionHelpers
	{
		public static void SendMail(SmtpClient client, string from, string to, string bcc, string subject, string message, string attach_file = null)
		{
			// Workaroudn for SMTP server with Windows 2003
			message = message.Replace("\r", "").Replace("\n", "<br/>");

			MailMessage msg = new MailMessage(from, to, subject, message);
			// An empty bcc adds no recipient, and a null bcc throws here.
			if(bcc.Length > 0)
			{
				msg.Bcc.Add(bcc);
			}

			msg.BodyEncoding = Encoding.UTF8;
			msg.IsBodyHtml = true;
			msg.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;

			Attachment att = null;
			if(attach_file != null)
			{
				att = new Attachment(attach_file);
				msg.Attachments.Add(att);
			}

			// This is a process-wide setting, reset to TLS 1.2 at the start of every call.
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

			int tries = 3;
			for(int i=0; i<tries; ++i)
			{
				try
				{
					client.Send(msg);
				}
				catch(Exception ex)
				{
					// Only this exact message triggers a downgrade; a third failure, already at
					// Tls, disposes and rethrows.
					if(ex.Message == "A call to SSPI failed, see inner exception.")
					{
						// try other security protocols
						if(ServicePointManager.SecurityProtocol == SecurityProtocolType.Tls12)
						{
							ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11;
						}
						else if(ServicePointManager.SecurityProtocol == SecurityProtocolType.Tls11)
						{
							ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
						}
						else
						{
							if(att != null)
								att.Dispose();
							client.Dispose();
							throw;
						}

						continue;
					}

					// Any other failure also disposes the caller's client before rethrowing.
					if(att != null)
						att.Dispose();
					client.Dispose();
					throw;
				}

				break;
			}

			// After a successful send the client stays open and only the attachment is released.
			if(att != null)
				att.Dispose();
		}
	}
}
