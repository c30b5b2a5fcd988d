// Stand-in for Itenso.Configuration's WindowSettings (not served): keeps a window's position,
// size and state in the user's settings ("Window.Top", "Window.Left", "Window.Width",
// "Window.Height", "Window.WindowState", keyed by the window type); each saved value is offered
// through SettingLoading, which may cancel it, before it is put back.
using System;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Windows;

namespace Itenso.Configuration
{
	public delegate void SettingValueCancelEventHandler(object sender, SettingValueCancelEventArgs e);

	public class SettingValueCancelEventArgs : CancelEventArgs
	{
		public SettingValueCancelEventArgs(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }
		public object Value { get; set; }
	}

	public class WindowSettings : ApplicationSettingsBase
	{
		private static readonly string[] Names = { "Window.Top", "Window.Left", "Window.Width", "Window.Height", "Window.WindowState" };
		private readonly Window _window;

		public WindowSettings(Window window) : base(window.GetType().Name)
		{
			_window = window;
			var provider = new LocalFileSettingsProvider();
			provider.Initialize("LocalFileSettingsProvider", null);
			Providers.Add(provider);
			foreach (string name in Names)
			{
				var property = new SettingsProperty(name) { PropertyType = typeof(string), Provider = provider, SerializeAs = SettingsSerializeAs.String };
				property.Attributes.Add(typeof(UserScopedSettingAttribute), new UserScopedSettingAttribute());
				Properties.Add(property);
			}
			window.SourceInitialized += (sender, e) => Restore();
			window.Closing += (sender, e) => Keep();
		}

		public event SettingValueCancelEventHandler SettingLoading;

		private void Restore()
		{
			foreach (string name in Names)
			{
				string saved = this[name] as string;
				if (string.IsNullOrEmpty(saved)) continue;
				object value = name == "Window.WindowState" ? (object)Enum.Parse(typeof(WindowState), saved) : double.Parse(saved, CultureInfo.InvariantCulture);
				var args = new SettingValueCancelEventArgs(name, value);
				SettingLoading?.Invoke(this, args);
				if (args.Cancel) continue;
				switch (name)
				{
					case "Window.Top": _window.Top = (double)args.Value; break;
					case "Window.Left": _window.Left = (double)args.Value; break;
					case "Window.Width": _window.Width = (double)args.Value; break;
					case "Window.Height": _window.Height = (double)args.Value; break;
					default: _window.WindowState = (WindowState)args.Value; break;
				}
			}
		}

		private void Keep()
		{
			Rect bounds = _window.WindowState == WindowState.Normal ? new Rect(_window.Left, _window.Top, _window.Width, _window.Height) : _window.RestoreBounds;
			this["Window.Top"] = bounds.Top.ToString(CultureInfo.InvariantCulture);
			this["Window.Left"] = bounds.Left.ToString(CultureInfo.InvariantCulture);
			this["Window.Width"] = bounds.Width.ToString(CultureInfo.InvariantCulture);
			this["Window.Height"] = bounds.Height.ToString(CultureInfo.InvariantCulture);
			this["Window.WindowState"] = _window.WindowState.ToString();
			Save();
		}
	}
}
