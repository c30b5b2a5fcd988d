// Stand-in for TaskDialogInterop (not served), in the form the Reminder calls it: a
// TaskDialog whose ShowMessage shows a WPF message box with the default options.
using System.Windows;

namespace TaskDialogInterop
{
	public enum TaskDialogButtons
	{
		OK,
	}

	public class TaskDialogOptions
	{
		public static TaskDialogOptions Default { get; set; } = new TaskDialogOptions();

		public bool AllowDialogCancellation { get; set; }
		public System.Drawing.Icon CustomMainIcon { get; set; }
		public string Title { get; set; }
	}

	public class TaskDialog
	{
		public static MessageBoxResult ShowMessage(Window owner, string messageText, string caption, TaskDialogButtons buttons)
		{
			string title = caption ?? TaskDialogOptions.Default.Title;
			return owner == null ? MessageBox.Show(messageText, title) : MessageBox.Show(owner, messageText, title);
		}
	}
}
