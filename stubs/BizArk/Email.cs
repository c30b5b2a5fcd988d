// Stand-in for BizArk's e-mail (not served): the message is composed as the library does, with
// its recipients, subject, body and attachments. Handing it to the mail client is not rebuilt (no
// mail client here): the composed message is written as an .eml file and its place is shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BizArk.Core.Email
{
	public enum EmailAddressType { To, Cc, Bcc }

	public class EmailAddress
	{
		public string Address { get; set; }
		public string DisplayName { get; set; }

		public override string ToString()
		{
			return string.IsNullOrEmpty(DisplayName) ? Address : DisplayName + " <" + Address + ">";
		}
	}

	public class EmailAddressList : List<EmailAddress>
	{
		public EmailAddressList(EmailAddressType type)
		{
			Type = type;
		}

		public EmailAddressType Type { get; private set; }
	}

	public class Message
	{
		public Message()
		{
			Attachments = new List<string>();
			To = new EmailAddressList(EmailAddressType.To);
		}

		public List<string> Attachments { get; private set; }
		public EmailAddressList To { get; set; }
		public string Subject { get; set; }
		public string Body { get; set; }

		/// <summary>The message in MIME form, the attachments base64-encoded.</summary>
		public string Compose()
		{
			const string boundary = "----=_BizArk_Part";
			var sb = new StringBuilder();
			sb.Append("To: ").Append(string.Join(", ", To)).Append("\r\n");
			sb.Append("Subject: ").Append(Subject).Append("\r\n");
			sb.Append("MIME-Version: 1.0\r\n");
			sb.Append("Content-Type: multipart/mixed; boundary=\"").Append(boundary).Append("\"\r\n\r\n");
			sb.Append("--").Append(boundary).Append("\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n").Append(Body).Append("\r\n");
			foreach (string file in Attachments)
			{
				sb.Append("--").Append(boundary).Append("\r\n");
				sb.Append("Content-Type: application/octet-stream; name=\"").Append(Path.GetFileName(file)).Append("\"\r\n");
				sb.Append("Content-Transfer-Encoding: base64\r\n");
				sb.Append("Content-Disposition: attachment; filename=\"").Append(Path.GetFileName(file)).Append("\"\r\n\r\n");
				sb.Append(Convert.ToBase64String(File.ReadAllBytes(file), Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");
			}
			sb.Append("--").Append(boundary).Append("--\r\n");
			return sb.ToString();
		}

		/// <summary>
		/// Writes the composed message to an .eml file in the temp folder and says where; returns
		/// its path.
		/// </summary>
		public string ShowMailClientAsync()
		{
			string file = Path.Combine(Path.GetTempPath(), "message-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".eml");
			File.WriteAllText(file, Compose());
			MessageBox.Show("No mail client is set up here. The message was written to:\n" + file, "E-mail");
			return file;
		}
	}
}
