/*
 * Holds the job settings for SMTP mail, CSV output and logging, plus the list of actions, and
 * saves or loads them as XML. Load deserializes the file and then decrypts the stored passwords.
 * Save encrypts the passwords, writes the file, then decrypts them again, so the object's
 * passwords stay plain text between calls. SendMail builds an HTML message from these settings and
 * sends it, lowering the process-wide TLS version when the secure handshake fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Xml;
using System.Net.Mail;
using System.Net;
using System.Xml.Serialization;
using System.Timers;
using Ionic.Zip;
using System.Data.SqlClient;
using System.Data.OleDb;
using OfficeOpenXml;
using System.Data.Odbc;
using Encryption;
using Microsoft.Win32;
using System.Web;

namespace Actions
{
	public class ActionList
	{
		#region "Variables"

		/// <summary>
		/// Must be non-null before PasswordEncryption, Save or Load's post-processing run, because
		/// each of them walks this list without a null check.
		/// </summary>
		public List<Action> Actions;

		#endregion

		#region "Properties"
		
		public string SMTPServer { get; set; }
		public int SMTPServerPort { get; set; }
		public string SMTPUser { get; set; }
		public string SMTPPassword { get; set; }
		public bool SMTPUseSSL { get; set; }
		public bool SMTPDefaultCredentials { get; set; }
		public string CSVDelimiter { get; set; }
		public string CSVTextQualifier { get; set; }
		public string CSVDecimalChar { get; set; }
		public string CSVCharset { get; set; }
		public string CSVNewline { get; set; }
		public string LogPath { get; set; }
		public int LogMaxSize { get; set; }
		public int LogMaxRotate { get; set; }
		public bool LogEmailEnabled { get; set; }
		public string LogEmailTo { get; set; }
		public string LogEmailFrom { get; set; }
		public int SMTPTimeOut { get; set; }
		public int QueryTimeOut { get; set; }

		#endregion

		public ActionList()
		{
			this.SMTPServer = "";
			this.SMTPServerPort = 25;
			this.SMTPUser = "";
			this.SMTPPassword = "";
			this.SMTPUseSSL = false;
			this.SMTPDefaultCredentials = false;
			this.CSVCharset = "UTF-8";
			// Newline and delimiter are stored as descriptive text, such as "\t (Tab)", not as the
			// raw characters.
			this.CSVNewline = "CrLf (\\r\\n)";
			this.CSVDelimiter = "\\t (Tab)";
			this.CSVTextQualifier = "\"";
			this.CSVDecimalChar = "";
			this.LogPath = "";
			this.LogMaxSize = 5;
			this.LogMaxRotate = 4;
			this.LogEmailEnabled = false;
			this.LogEmailTo = "";
			this.LogEmailFrom = "";
			// In seconds: SendMail multiplies it by 1000, so 100 becomes a 100000 ms client
			// timeout.
			this.SMTPTimeOut = 100;
			this.QueryTimeOut = 600;
		}
        
		public void SendMail(string from, string to, string bcc, string subject, string message, string attach_file = null)
		{
			// The body is sent as HTML, so line breaks would collapse; "a\r\nb" becomes "a<br/>b"
			// after stripping \r and mapping \n.
			message = message.Replace("\r", "").Replace("\n", "<br/>");
			MailMessage mail = new MailMessage(from, to, subject, message);
			if (bcc.Length > 0)
			{
				mail.Bcc.Add(bcc);
			}
			mail.BodyEncoding = System.Text.Encoding.UTF8;
			mail.IsBodyHtml = true;
			mail.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;

			System.Net.Mail.Attachment attachment = null;
			if (attach_file != null)
			{
				attachment = new System.Net.Mail.Attachment(attach_file);
				mail.Attachments.Add(attachment);
			}
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            SmtpClient client = new SmtpClient();
			client.Port = this.SMTPServerPort;
			client.Host = this.SMTPServer;
			client.EnableSsl = this.SMTPUseSSL;
			client.Timeout = this.SMTPTimeOut * 1000;
			client.DeliveryMethod = SmtpDeliveryMethod.Network;
			// An explicit SMTPUser below overrides this flag and forces these credentials.
			client.UseDefaultCredentials = this.SMTPDefaultCredentials;
			if (this.SMTPUser != null && this.SMTPUser.Length > 0)
			{
				client.UseDefaultCredentials = false;
				client.Credentials = new NetworkCredential(this.SMTPUser, this.SMTPPassword);
			}

            // Each TLS downgrade uses one attempt: Tls12 fails, then Tls11, then Tls, and the
            // third failure rethrows. Any other error rethrows at once. A success breaks out.
            // ServicePointManager is process-wide, so a downgrade stays in effect for other
            // connections until the next SendMail resets it to Tls12.
            for (int tryc = 0; tryc < 3; tryc++)
            {
                try
                {
                    client.Send(mail);
                }
                catch (Exception mailx)
                {
                    // The handshake failure is recognised only by this exact message text; a
                    // different text, such as a localized one, takes the rethrow branch.
                    if (mailx.Message == "A call to SSPI failed, see inner exception.")
                    {
                        switch (ServicePointManager.SecurityProtocol)
                        {
                            case SecurityProtocolType.Tls12:
                                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11;
                                continue;
                            case SecurityProtocolType.Tls11:
                                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
                                continue;
                            case SecurityProtocolType.Tls:
                            default:
                                if (attachment != null)
                                {
                                    attachment.Dispose();
                                }
                                client.Dispose();
                                throw;
                        }
                    }
                    else
                    {
                        if (attachment != null)
                        {
                            attachment.Dispose();
                        }
                        client.Dispose();
                        throw;
                    }
                }
                break;
            }

			if (attachment != null)
			{
				attachment.Dispose();
			}
			client.Dispose();
		}

		/// <summary>
		/// Transforms in place, so calling Encrypt twice double-encrypts. Callers must alternate
		/// the calls, as Load and Save do. Empty or null passwords are left untouched.
		/// </summary>
		public void PasswordEncryption(TEncryption encrypt)
		{
			if (this.SMTPPassword != null && this.SMTPPassword.Length > 0)
			{
				this.SMTPPassword = (encrypt == TEncryption.Encrypt) ? Encryption.StringCipher.Encrypt(this.SMTPPassword, "SMTP_PASSWORD_KEY_PLACEHOLDER") : Encryption.StringCipher.Decrypt(this.SMTPPassword, "SMTP_PASSWORD_KEY_PLACEHOLDER");
			}
			foreach (Action action in this.Actions)
			{
				if (action.DSNPassword != null && action.DSNPassword.Length > 0)
				{
					action.DSNPassword = (encrypt == TEncryption.Encrypt) ? Encryption.StringCipher.Encrypt(action.DSNPassword, "DSN_PASSWORD_KEY_PLACEHOLDER") : Encryption.StringCipher.Decrypt(action.DSNPassword, "DSN_PASSWORD_KEY_PLACEHOLDER");
				}
			}
		}

		public static ActionList Load(string filename)
		{
			XmlSerializer ser = new XmlSerializer(typeof(ActionList));
			FileStream fs = new FileStream(filename, FileMode.Open);
			try
			{
				// With DTDs prohibited and no resolver, a file that contains a DTD fails to load,
				// and no external resources are fetched while reading.
				XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
				XmlReader reader = XmlReader.Create(fs, settings);
				ActionList list = (ActionList)ser.Deserialize(reader);
				// Decrypts before the credential split below, so credentials taken from a DSN
				// string are plain text and get encrypted only on the next Save.
				list.PasswordEncryption(TEncryption.Decrypt);
				foreach (Action action in list.Actions)
				{
					// Runs only when both fields are empty strings, not null. It moves uid and pwd
					// out of the connection string into the separate fields. For example,
					// "DSN=x;uid=a;pwd=b" gives DSNUser "a", DSNPassword "b", and the DSN keeps
					// only the rest.
					if (action.DSNPassword != null && action.DSNUser != null && action.DSNPassword.Length == 0 && action.DSNUser.Length == 0)
					{
						OdbcConnectionStringBuilder cs = new OdbcConnectionStringBuilder(action.DSN);
						object obj;
						if (cs.TryGetValue("uid", out obj))
						{
							cs.Remove("uid");
							action.DSNUser = obj.ToString();
						}
						if (cs.TryGetValue("pwd", out obj))
						{
							cs.Remove("pwd");
							action.DSNPassword = obj.ToString();
						}
						action.DSN = cs.ConnectionString;
					}
				}
				return list;
			}
			finally
			{
				fs.Close();
				fs.Dispose();
			}
		}

        public bool Save(string filename)
        {
            // The finally below restores plain passwords even if serialization throws, keeping
            // in-memory state usable.
            this.PasswordEncryption(TEncryption.Encrypt);
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(ActionList));
                // FileMode.Create truncates an existing file.
                FileStream fs = new FileStream(filename, FileMode.Create);
                try
                {
                    ser.Serialize(fs, this);
                }
                finally
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
            finally
            {
                this.PasswordEncryption(TEncryption.Decrypt);
            }
            // This is the only return, so a failure surfaces as an exception rather than false.
            return true;
        }
		
	}
}
