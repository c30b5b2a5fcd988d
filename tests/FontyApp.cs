using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ELLARIO.Fonty;
using Xunit;

namespace ELLARIO.Tests
{
	/// <summary>
	/// Fonty's main window, started once as Program.Main starts it, on its own UI thread; tests
	/// act on it through Do, on that thread.
	/// </summary>
	static class FontyApp
	{
		static Shell _shell;
		static Thread _thread;

		public static Shell Shell
		{
			get
			{
				if (_shell == null) Start();
				return _shell;
			}
		}

		static void Start()
		{
			// The font loader runs on the thread pool, beside test threads that wait on programs.
			ThreadPool.SetMinThreads(16, 16);
			var ready = new ManualResetEventSlim();
			var thread = _thread = new Thread(() =>
			{
				ELLARIO.Fonty.Common.Program.SetLogFilename("Fonty.xml");
				Log.Initialize();
				Log.AddXmlFileTarget("Fonty.xml");
				var shell = new Shell();
				ELLARIO.Fonty.Common.Program.Shell = shell;
				shell.LoadCompleted += (s, e) => ready.Set();
				_shell = shell;
				Application.Run(shell);
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			Assert.True(ready.Wait(60000), "Fonty did not start");
		}

		/// <summary>
		/// Ends the window's thread and lets the runtime finalize its controls while it still can.
		/// </summary>
		public static void Stop()
		{
			if (_shell == null) return;
			Do(() => Application.ExitThread());
			_thread.Join(30000);
			_shell = null;
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		public static T Do<T>(Func<T> func)
		{
			return (T)Shell.Invoke(func);
		}

		public static void Do(Action action)
		{
			Shell.Invoke(action);
		}

		/// <summary>Waits, letting the window work, until the condition holds.</summary>
		public static void Until(Func<bool> condition, int timeoutMs = 60000)
		{
			var start = DateTime.Now;
			while (!Do(condition))
			{
				Assert.True((DateTime.Now - start).TotalMilliseconds < timeoutMs, "timed out; open windows: "
					+ Do(() => string.Join(" | ", Application.OpenForms.Cast<Form>().Select(f => f.Text + ": " + string.Join(" ", Find<Control>(f).Select(c => c.Text))))));
				Thread.Sleep(200);
			}
		}

		/// <summary>
		/// Waits for the open window that holds a button with the text, and clicks it after the
		/// step given (which fills the window in).
		/// </summary>
		public static void Answer(string buttonText, Action<Form> fill = null)
		{
			Form form = null;
			Button button = null;
			Until(() =>
			{
				foreach (Form open in Application.OpenForms)
				{
					button = Find<Button>(open).FirstOrDefault(b => b.Text == buttonText);
					if (button != null) { form = open; return true; }
				}
				return false;
			});
			Do(() => { fill?.Invoke(form); button.PerformClick(); });
		}

		public static System.Collections.Generic.IEnumerable<T> Find<T>(Control parent) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				if (child is T found) yield return found;
				foreach (T inner in Find<T>(child)) yield return inner;
			}
		}

		/// <summary>A private member of the program's own classes, as its handlers use it.</summary>
		public static T Get<T>(object target, string name)
		{
			var field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			return (T)(field != null ? field.GetValue(target) : target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target));
		}

		public static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}

		/// <summary>The font list of a font list window.</summary>
		public static FontListControl List(FontListView view)
		{
			return Get<FontListControl>(view, "fg");
		}

		/// <summary>Waits until the font list has finished loading.</summary>
		public static void Loaded(FontListView view)
		{
			Until(() => Get<SplitContainer>(List(view), "splitContainer1").Panel1.Enabled
				&& !(Get<System.ComponentModel.BackgroundWorker>(List(view), "_bgwLoadFonts")?.IsBusy ?? false));
		}

		public static FontSampleCollection Samples(FontListView view)
		{
			return Get<FontSampleCollection>(List(view), "_samples");
		}
	}
}

namespace ELLARIO.Tests
{
	[CollectionDefinition("Fonty")]
	public class FontyCollection : ICollectionFixture<FontyCollection.Closer>
	{
		public class Closer : IDisposable
		{
			public void Dispose()
			{
				FontyApp.Stop();
			}
		}
	}
}
