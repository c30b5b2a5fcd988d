// Stand-in for NAppUpdate (not served): the members the updater calls. The feed is XML fetched
// over HTTP by SimpleWebSource: <Feed><Tasks><FileUpdateTask localPath="file" updateTo="url">
// <Description>text</Description></FileUpdateTask>...</Tasks></Feed>, each task a file to put
// into the program's folder (updateTo relative to the feed). The feed's host in the code cannot be
// reached from here: the appSettings key "NAppUpdate.FeedUrl" of the program's config replaces it.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using NAppUpdate.Framework.Common;
using NAppUpdate.Framework.Sources;
using NAppUpdate.Framework.Tasks;

namespace NAppUpdate.Framework
{
	public delegate void ReportProgressDelegate(UpdateProgressInfo currentStatus);

	public class NAppUpdateException : Exception
	{
		public NAppUpdateException(string message, Exception inner) : base(message, inner) { }
	}

	public class NauConfigurations
	{
		public string UpdateProcessName { get; set; }
		public string UpdateExecutableName { get; set; }
		public string TempFolder { get; set; } = Path.Combine(Path.GetTempPath(), "NAppUpdate");
	}

	public class UpdateManager
	{
		private static readonly UpdateManager _instance = new UpdateManager();
		private List<IUpdateTask> _tasks = new List<IUpdateTask>();

		public static UpdateManager Instance { get { return _instance; } }

		public NauConfigurations Config { get; } = new NauConfigurations();
		public IUpdateSource UpdateSource { get; set; }
		public UpdateProcessState State { get; private set; }
		public IEnumerable<IUpdateTask> Tasks { get { return _tasks; } }
		public int UpdatesAvailable { get { return _tasks.Count; } }

		public event ReportProgressDelegate ReportProgress;

		/// <summary>Forgets the last check and removes the files prepared for it.</summary>
		public void CleanUp()
		{
			_tasks = new List<IUpdateTask>();
			State = UpdateProcessState.NotChecked;
			if (Directory.Exists(Config.TempFolder)) Directory.Delete(Config.TempFolder, true);
		}

		/// <summary>Nothing is left half done over a restart here: updates are applied in place.</summary>
		public void ReinstateIfRestarted()
		{
		}

		/// <summary>Reads the feed; throws NAppUpdateException when it cannot be fetched or read.</summary>
		public void CheckForUpdates()
		{
			try
			{
				XDocument feed = XDocument.Parse(UpdateSource.GetUpdatesFeed());
				_tasks = feed.Descendants("FileUpdateTask").Select(t => (IUpdateTask)new FileUpdateTask
				{
					LocalPath = (string)t.Attribute("localPath"),
					UpdateTo = (string)t.Attribute("updateTo"),
					Description = (string)t.Element("Description"),
				}).ToList();
				State = UpdateProcessState.Checked;
			}
			catch (Exception ex)
			{
				throw new NAppUpdateException("Could not read the update feed: " + ex.Message, ex);
			}
		}

		/// <summary>Downloads each task's file into the temp folder, in the background.</summary>
		public IAsyncResult BeginPrepareUpdates(AsyncCallback callback, object state)
		{
			var result = new UpdateProcessAsyncResult(callback, state);
			ThreadPool.QueueUserWorkItem(o =>
			{
				try
				{
					Directory.CreateDirectory(Config.TempFolder);
					foreach (FileUpdateTask task in _tasks)
					{
						task.TempFile = Path.Combine(Config.TempFolder, Path.GetFileName(task.LocalPath));
						File.WriteAllBytes(task.TempFile, UpdateSource.GetData(task.UpdateTo));
						ReportProgress?.Invoke(new UpdateProgressInfo { Message = task.Description });
					}
					State = UpdateProcessState.Prepared;
					result.Complete(null);
				}
				catch (Exception ex)
				{
					result.Complete(ex);
				}
			});
			return result;
		}

		/// <summary>Puts the prepared files into the program's folder.</summary>
		public void ApplyUpdates(bool relaunchApplication, bool updaterDoesNotShowWindow, bool updaterShowConsole)
		{
			if (State != UpdateProcessState.Prepared) throw new InvalidOperationException("The updates are not prepared");
			foreach (FileUpdateTask task in _tasks)
				File.Copy(task.TempFile, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, task.LocalPath), true);
			State = UpdateProcessState.AppliedSuccessfully;
			if (relaunchApplication)
				System.Windows.Forms.Application.Restart();
		}
	}
}

namespace NAppUpdate.Framework.Common
{
	public enum UpdateProcessState { NotChecked, Checked, Prepared, AppliedSuccessfully }

	public class UpdateProgressInfo
	{
		public string Message { get; set; }
	}

	public class UpdateProcessAsyncResult : IAsyncResult
	{
		private readonly AsyncCallback _callback;
		private readonly ManualResetEvent _done = new ManualResetEvent(false);
		private Exception _exception;

		internal UpdateProcessAsyncResult(AsyncCallback callback, object state)
		{
			_callback = callback;
			AsyncState = state;
		}

		public object AsyncState { get; private set; }
		public WaitHandle AsyncWaitHandle { get { return _done; } }
		public bool CompletedSynchronously { get { return false; } }
		public bool IsCompleted { get; private set; }

		internal void Complete(Exception exception)
		{
			_exception = exception;
			IsCompleted = true;
			_done.Set();
			_callback?.Invoke(this);
		}

		/// <summary>Waits for the preparation and throws what made it fail.</summary>
		public void EndInvoke()
		{
			_done.WaitOne();
			if (_exception != null) throw _exception;
		}
	}
}

namespace NAppUpdate.Framework.Tasks
{
	public interface IUpdateTask
	{
		string Description { get; }
	}

	public class FileUpdateTask : IUpdateTask
	{
		public string LocalPath { get; set; }
		public string UpdateTo { get; set; }
		public string Description { get; set; }
		internal string TempFile { get; set; }
	}
}

namespace NAppUpdate.Framework.Sources
{
	public interface IUpdateSource
	{
		string GetUpdatesFeed();
		byte[] GetData(string url);
	}

	public class SimpleWebSource : IUpdateSource
	{
		public SimpleWebSource(string feedUrl)
		{
			FeedUrl = ConfigurationManager.AppSettings["NAppUpdate.FeedUrl"] ?? feedUrl;
		}

		public string FeedUrl { get; set; }

		public string GetUpdatesFeed()
		{
			using (var client = new WebClient())
				return client.DownloadString(FeedUrl);
		}

		/// <summary>The file at the url, which may be relative to the feed.</summary>
		public byte[] GetData(string url)
		{
			using (var client = new WebClient())
				return client.DownloadData(new Uri(new Uri(FeedUrl), url));
		}
	}
}
