namespace ELLARIO.Utility.ApplicationUtility
{
	/// <summary>
	/// The message that contains the status report for <see cref="AutoUpdater"/> requests.
	/// </summary>
	/// <experimental />
	public class AutoUpdaterMessage
	{
		public string Text { get; set; }
		public AutoUpdaterDownloadStatus Status { get; set; }
		/// <summary>
		/// The text is free-form detail, while Status is the machine-readable state that consumers
		/// should switch on.
		/// </summary>
		public AutoUpdaterMessage(string text, AutoUpdaterDownloadStatus status)
		{
			this.Text = text;
			this.Status = status;
		}
	}
}
