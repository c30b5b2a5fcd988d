// Stand-in for the SingleInstance helper that NativeMethods.cs comes from (not served): one
// instance per unique name, held by a named mutex; a later instance hands its command line to the
// first over a named pipe and ends. IPC failures are reported as RemotingException, as the
// original's .NET Remoting channel reports them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Microsoft.Shell
{
	internal enum WM
	{
		NULL = 0x0000,
	}

	public interface ISingleInstanceApp
	{
		bool SignalExternalCommandLineArgs(IList<string> args);
	}

	public static class SingleInstance<TApplication> where TApplication : Application, ISingleInstanceApp
	{
		private static Mutex _mutex;
		private static string _pipeName;

		/// <summary>
		/// True for the first instance, which then listens for the others' command lines; false
		/// after the command line was handed to the first instance.
		/// </summary>
		public static bool InitializeAsFirstInstance(string uniqueName)
		{
			string name = uniqueName + Environment.UserName;
			_pipeName = name.Replace('\\', '_');
			_mutex = new Mutex(true, name, out bool firstInstance);
			if (firstInstance)
			{
				new Thread(Listen) { IsBackground = true, Name = "SingleInstance" }.Start();
				return true;
			}

			try
			{
				using (var client = new NamedPipeClientStream(".", _pipeName, PipeDirection.Out))
				{
					client.Connect(5000);
					using (var writer = new StreamWriter(client))
						foreach (string arg in Environment.GetCommandLineArgs()) writer.WriteLine(arg);
				}
			}
			catch (Exception ex)
			{
				throw new RemotingException("The running instance could not be reached: " + ex.Message, ex);
			}
			return false;
		}

		private static void Listen()
		{
			while (true)
			{
				var args = new List<string>();
				using (var server = new NamedPipeServerStream(_pipeName, PipeDirection.In))
				{
					server.WaitForConnection();
					using (var reader = new StreamReader(server))
					{
						string line;
						while ((line = reader.ReadLine()) != null) args.Add(line);
					}
				}
				Application application = Application.Current;
				if (application != null)
					application.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => ((TApplication)application).SignalExternalCommandLineArgs(args)));
			}
		}

		public static void Cleanup()
		{
			if (_mutex == null) return;
			_mutex.Close();
			_mutex = null;
		}
	}
}
