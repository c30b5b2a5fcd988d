/*
 * Wraps a Windows Forms tray icon in a WPF element so it can be declared in XAML and carry a WPF
 * ContextMenu and routed events. The element itself stays collapsed; the Forms icon it owns is
 * loaded from the application's resource icon, appears when the element loads and is disposed when
 * the dispatcher shuts down, while Text and BalloonTipText pass straight through to it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Forms = System.Windows.Forms;

namespace ELLARIO.Reminder
{
	/// <summary>
	/// The tray icon as a WPF element: the program's icon with Text as its tool tip, balloon
	/// tips, its ContextMenu on a right click and MouseDoubleClick on a double click.
	/// </summary>
	public class NotifyIcon : FrameworkElement
	{
		public static readonly RoutedEvent MouseDoubleClickEvent = EventManager.RegisterRoutedEvent(
			"MouseDoubleClick", RoutingStrategy.Bubble, typeof(MouseButtonEventHandler), typeof(NotifyIcon));

		private readonly Forms.NotifyIcon _icon = new Forms.NotifyIcon();

		public NotifyIcon()
		{
			// Collapsed, the element takes no layout space and draws nothing; only the tray icon
			// is seen.
			Visibility = Visibility.Collapsed;
			using (var stream = Application.GetResourceStream(new Uri("pack://application:,,,/Resources/calendar-clock.ico")).Stream)
				_icon.Icon = new System.Drawing.Icon(stream);
			_icon.MouseUp += (sender, e) =>
			{
				// With no ContextMenu set, a right click does nothing.
				if (e.Button == Forms.MouseButtons.Right && ContextMenu != null) ContextMenu.IsOpen = true;
			};
			_icon.MouseDoubleClick += (sender, e) =>
				RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, e.Button == Forms.MouseButtons.Right ? MouseButton.Right : MouseButton.Left) { RoutedEvent = MouseDoubleClickEvent });
			// The icon stays hidden until the element is loaded into a tree.
			Loaded += (sender, e) => _icon.Visible = true;
			Dispatcher.ShutdownStarted += (sender, e) => _icon.Dispose();
		}

		public event MouseButtonEventHandler MouseDoubleClick
		{
			add { AddHandler(MouseDoubleClickEvent, value); }
			remove { RemoveHandler(MouseDoubleClickEvent, value); }
		}

		public string Text
		{
			get { return _icon.Text; }
			set { _icon.Text = value; }
		}

		public string BalloonTipText
		{
			get { return _icon.BalloonTipText; }
			set { _icon.BalloonTipText = value; }
		}

		public void ShowBalloonTip(int timeout)
		{
			_icon.ShowBalloonTip(timeout);
		}
	}
}
