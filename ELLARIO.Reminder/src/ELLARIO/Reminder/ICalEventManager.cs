/*
 * Keeps the pending reminder events in one shared manager and stores them, with LastSaved, in
 * session.xml in the parent of the per-user app data folder. Add, Dismiss, Remind, Snooze and
 * their bulk forms change the event list or an event's snoozed flag, then Save serializes the
 * whole manager with XmlSerializer. Remind, Snooze and SnoozeAll also raise StatusChanged. Load
 * takes Events and LastSaved back from that file, and CheckReminders reminds snoozed events whose
 * NeedToRemind test passes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Timers;
using System.Xml;
using System.Xml.Serialization;
using ELLARIO.Reminder.Properties;
using ELLARIO.Utility;
using Itenso.Configuration;
using MicroMvvm;
using System.Collections.ObjectModel;
using System.Collections;

namespace ELLARIO.Reminder
{
	public class ICalEventManager : ObservableObject, IDisposable
	{
    /// <summary>
    /// Built in the constructor; as a public field it is also written into the session file.
    /// </summary>
    public string SessionFilename;
    /// <summary>
    /// Local time of the latest Save, restored by Load and passed to NeedToRemind by
    /// CheckReminders.
    /// </summary>
    public DateTime LastSaved;

		#region Events
		public event StatusChangedEventHandler StatusChanged;
		#endregion

		#region Properties
		private static ICalEventManager _instance;

		[XmlIgnore]
		public IList<string> SnoozeOptions
		{
			get
			{
				return snoozeOptions;
			}
			set
			{
				snoozeOptions = value;
			}
		}

		public ObservableCollection<ICalEvent> Events;

		public static ICalEventManager Instance 
		{
			get
			{
				return _instance;
			}
		}

		#endregion

		IList<string> snoozeOptions;
		/// <summary>
		/// Splits the comma-separated SnoozeOptions setting and trims each part, so "5 minutes, 1
		/// hour" gives "5 minutes" and "1 hour".
		/// </summary>
		public ICalEventManager()
		{
			string snoozeOptionsText = SettingsManager.Get().SnoozeOptions;

			SnoozeOptions = new List<string>(snoozeOptionsText.Split(','));

			var selected = from s in SnoozeOptions
										 select s.Trim();
			SnoozeOptions = selected.ToList();

			Events = new ObservableCollection<ICalEvent>();
			// Every construction replaces the shared instance, not only the one made by Get.
			_instance = this;

			string appFolder = System.IO.Directory.GetParent(ApplicationUtility.ApplicationInfo.LocalUserAppDataPath).FullName;
			SessionFilename = Path.Combine(appFolder, "session.xml");

			// With a debugger attached, two second-based options are put at the front of the list.
			if (Debugger.IsAttached)
			{
				SnoozeOptions.Insert(0, "5 seconds");
				SnoozeOptions.Insert(1, "15 seconds");
			}
		}

		void OnSnoozeValueLoading(object sender, SettingValueCancelEventArgs e)
		{
			SnoozeOptions = new List<string>(e.Value.ToString().Split(','));
		}

    /// <summary>
    /// Builds the manager on first call; later calls return the same object until Exit clears it.
    /// </summary>
    public static ICalEventManager Get()
		{
			if (_instance == null)
			{
				_instance = new ICalEventManager();
			}

			return _instance;
		}

    public static void Exit()
    {
      if (_instance != null)
      {
      }

      _instance = null;
    }

		protected virtual void OnStatusChanged(EventArgs e)
		{
			if (StatusChanged != null)
				StatusChanged(this, e);
		}


		/// <summary>
		/// The alarm plays only if its file exists, else the miss is logged; adding and saving
		/// happen either way.
		/// </summary>
		public void Add(ICalEvent evt)
		{
      Logger.Log("Adding {0}, {1}", evt.Title, evt.StartTime);

			if (System.IO.File.Exists(evt.AlarmSound))
				new SoundPlayer(evt.AlarmSound).Play();
      else
         Logger.Log("The sound file was not found: {0}", evt.AlarmSound);

			Events.Add(evt);

			Save();
      Logger.Log("Event added and saved: {0}, {1}", evt.Title, evt.StartTime);
		}

		public void Dismiss(ICalEvent evt)
		{
			Logger.Log("Dismissing {0}, {1}", evt.Title, evt.StartTime);

			evt.StopSnoozeTimer();
			Events.Remove(evt);

			Save();
		}

		public void Remind(ICalEvent evt)
		{
      Logger.Log("Reminding of {0}, {1}", evt.Title, evt.StartTime);

			if (System.IO.File.Exists(evt.AlarmSound))
				new SoundPlayer(evt.AlarmSound).Play();
      else
        Logger.Log("The sound file was not found: {0}", evt.AlarmSound);

			// Clearing the flag keeps CheckReminders from reminding this event again until it is
			// snoozed once more.
			evt.IsSnoozed = false;
			OnStatusChanged(EventArgs.Empty);

			Save();
		}

		public void Snooze(ICalEvent evt)
		{
			Logger.Log("Snoozing of {0}, {1}", evt.Title, evt.StartTime);

			evt.IsSnoozed = true;

			Save();

			OnStatusChanged(EventArgs.Empty);
		}

		public void DismissAll()
		{
			foreach (ICalEvent evt in Events)
				evt.StopSnoozeTimer();
			Events.Clear();

			Save();
		}

    public void SnoozeAll(string snoozeText)
    {
      Logger.Log("Snoozing all");

      for (int i = Events.Count - 1; i >= 0; i--)
      {
        var evt = Events[i];

        // Each event gets its own span, as TimeParser works from the option text together with
        // that event's StartTime.
        TimeSpan snoozeTime = TimeParser.GetSnoozeTime(snoozeText, evt.StartTime);

        System.Diagnostics.Debug.WriteLine("snoozeTime: " + snoozeTime.ToString());
        evt.Snooze(snoozeTime);
      }

      OnStatusChanged(EventArgs.Empty);
      Save();
    }

    public void Save()
    {
      // Set before serializing so the written file carries this save time.
      LastSaved = DateTime.Now;

      using (var sw = new StreamWriter(SessionFilename))
      {
        XmlSerializer xs = new XmlSerializer(GetType());
        xs.Serialize(sw, this);
      }
    }

    public void Load()
    {
      // Without a session file, Events and LastSaved keep their current values.
      if (!File.Exists(SessionFilename))
        return;

      using (var sr = new StreamReader(SessionFilename))
      using (var reader = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
      {
        ICalEventManager imported;
        XmlSerializer xs = new XmlSerializer(GetType());
        imported = (ICalEventManager)xs.Deserialize(reader);

        LastSaved = imported.LastSaved;
        // Only LastSaved and Events are taken from the file; SessionFilename and SnoozeOptions
        // stay as this instance built them.
        Events = imported.Events;
      }
    }

		#region IDisposable Members
		public void Dispose()
		{
		}
		#endregion


    public void CheckReminders()
    {
      // Remind saves and so moves LastSaved on: every event is checked against the time the
      // session was saved before this check.
      DateTime lastSaved = LastSaved;
      for (int i = Events.Count - 1; i >= 0; i--)
      {
        var evt = Events[i];

        if (evt.IsSnoozed && evt.NeedToRemind(lastSaved))
        {
          Remind(evt);
        }

      }
    }

  } // class
} // namespace
