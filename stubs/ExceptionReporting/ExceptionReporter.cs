// Stand-in for the ExceptionReporter library (not served): the members the project calls. Show
// puts the report (the exception's message and details, the configured texts, the screenshot and
// the attachments) in a plain dialog. Sending the report by e-mail is not rebuilt: the dialog only
// names the address the report is meant for.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ExceptionReporting.Core;

namespace ExceptionReporting.Core
{
	public class ExceptionReportInfo
	{
		public enum EmailMethod { SimpleMAPI, SMTP }

		private readonly List<string> _attachments = new List<string>();

		public string TitleText { get; set; } = "Exception Report";
		public string AppName { get; set; }
		public string AppVersion { get; set; }
		public string CompanyName { get; set; }
		public string ContactMessageTop { get; set; }
		public string ContactEmail { get; set; }
		public string WebUrl { get; set; }
		public string Phone { get; set; }
		public string Fax { get; set; }
		public EmailMethod MailMethod { get; set; }
		public string EmailReportAddress { get; set; }
		public string EmailBodyHeader { get; set; }
		public string EmailSubject { get; set; }
		public Image ScreenshotImage { get; set; }
		public bool TakeScreenshot { get; set; }
		public bool ShowFullDetail { get; set; }
		public bool ShowLessMoreDetailButton { get; set; }
		public bool ShowFlatButtons { get; set; }
		public bool ShowContactTab { get; set; }
		public bool ShowConfigTab { get; set; }

		public IList<string> FileAttachments { get { return _attachments; } }

		public void AddFileAttachment(string file)
		{
			_attachments.Add(file);
		}
	}
}

namespace ExceptionReporting
{
	public class ExceptionReporter
	{
		public ExceptionReporter()
		{
			Config = new ExceptionReportInfo();
		}

		public ExceptionReportInfo Config { get; private set; }

		/// <summary>The report's text: the configured texts, then the exception with its details.</summary>
		public string GetReport(Exception exception)
		{
			var sb = new StringBuilder();
			sb.AppendLine(Config.AppName + " " + Config.AppVersion).AppendLine();
			if (Config.ContactMessageTop != null) sb.AppendLine(Config.ContactMessageTop).AppendLine();
			sb.AppendLine(exception.Message).AppendLine();
			sb.AppendLine(exception.ToString()).AppendLine();
			foreach (var file in Config.FileAttachments) sb.AppendLine("Attached: " + file);
			if (Config.EmailReportAddress != null) sb.AppendLine("Report to: " + Config.EmailReportAddress);
			if (Config.WebUrl != null) sb.AppendLine("Web: " + Config.WebUrl);
			return sb.ToString();
		}

		public void Show(Exception exception)
		{
			using (var form = new Form { Text = Config.TitleText, Width = 640, Height = 480, StartPosition = FormStartPosition.CenterScreen })
			{
				var text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = GetReport(exception).Replace("\r\n", "\n").Replace("\n", "\r\n") };
				var close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
				form.Controls.Add(text);
				if (Config.ScreenshotImage != null && Config.TakeScreenshot)
					form.Controls.Add(new PictureBox { Image = Config.ScreenshotImage, SizeMode = PictureBoxSizeMode.Zoom, Dock = DockStyle.Right, Width = 240 });
				form.Controls.Add(close);
				form.AcceptButton = close;
				form.ShowDialog();
			}
		}
	}
}
