/*
 * Holds one calendar reminder as an observable model and drives its remind, snooze and dismiss
 * steps through the shared ICalEventManager. TryParse builds an event from title, Unix-seconds
 * start and sound strings. A poller can call NeedToRemind with its last check time. Snooze moves
 * RemindTime forward and arms a System.Timers.Timer. The timer fires on a pool thread and posts
 * the reminder back to the application dispatcher.
 */
using MicroMvvm;
using System;
using System.Media;
using System.Windows;
using System.Windows.Media.Animation;

namespace ELLARIO.Reminder
{
	public class ICalEvent : ObservableObject
	{

		#region data

		private string _title;
		public string Title
		{
			get { return _title; }
			set { SetValue(ref _title, value); }
		}

		public string Description;

		public DateTime EndTime;

		public string AlarmSound;

		/// <summary>
		/// Public backing field: writing it directly skips PropertyChanged.
		/// </summary>
		public bool _isReminderDisplayed;
		public bool IsReminderDisplayed
		{
			get { return _isReminderDisplayed; }
			set { SetValue(ref _isReminderDisplayed, value); }
		}

		private DateTime _startTime;
		public DateTime StartTime
		{
			get { return _startTime; }
			set { SetValue(ref _startTime, value); }
		}

		private DateTime _remindTime;
		public DateTime RemindTime
		{
			get { return _remindTime; }
			set { SetValue(ref _remindTime, value); }
		}

		private bool _isSnoozed;
		public bool IsSnoozed
		{
			get { return _isSnoozed; }
			set { SetValue(ref _isSnoozed, value); }
		}

		#endregion

		#region construct

		public ICalEvent()
		{
		}

		public ICalEvent(string title, DateTime startTime)
		{
			Title = title;
			StartTime = startTime;
		}

		#endregion

		#region testing whether to show this event in the reminder box

		/// <summary>
		/// The &amp;&amp; binds first, so this is true when RemindTime lies in the window
		/// (lastTimeChecked, now] or while a reminder is showing. For example, with the last check
		/// at 10:00, RemindTime at 10:01 and now at 10:02 it returns true. The next check, from
		/// 10:02, returns false unless the reminder is displayed.
		/// </summary>
		public bool NeedToRemind(DateTime lastTimeChecked)
		{
			DateTime now = DateTime.Now;
			if ((RemindTime <= now) && (RemindTime > lastTimeChecked) || IsReminderDisplayed)
			{
				return true;
			}

			return false;
		}

		#endregion

		#region formatting for display

		public string GetDateTimeText()
		{
			string spacer = "   ";
			return StartTime.ToLongDateString() + spacer + StartTime.ToShortTimeString();
		}

		public string GetNaturalDateTimeText()
		{
			string spacer = "   ";
			string naturalText = NaturalDateTime.GetRelativeTextFromNow(StartTime);
			naturalText = Case.SentenceCase(naturalText);
			return naturalText + spacer + StartTime.ToShortTimeString();
		}
		#endregion

		#region parsing input

		/// <summary>
		/// start is whole seconds since the Unix epoch in UTC, converted to local time. For
		/// example, "3600" is one hour after the epoch. A non-numeric, overflowing or out-of-range
		/// value is caught and gives false with evt set to null.
		/// </summary>
		public static bool TryParse(string title, string start, string sound, out ICalEvent evt)
		{
			DateTime startTime;
			try
			{
				// convert startTime string to DateTime
				Logger.Log("Parsing event arguments: title={0}, start={1}", title, start);
				DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				startTime = epoch.AddSeconds(long.Parse(start));
				startTime = startTime.ToLocalTime();
				Logger.Log("Start time is {0} {1}", startTime.ToShortDateString(), startTime.ToShortTimeString());
				evt = new ICalEvent(title, startTime);
				evt.AlarmSound = sound;
				return true;
			}
			catch (Exception ex)
			{
				Logger.Log("Parsing FAILED: {0}", ex.Message);
				evt = null;
				return false;
			}
		}

		#endregion

		/// <summary>
		/// The event is marked as displayed before the manager shows it, and the snoozed flag is
		/// cleared afterwards.
		/// </summary>
		public void Remind()
		{
			IsReminderDisplayed = true;
			ICalEventManager mgr = ICalEventManager.Get();
			mgr.Remind(this);

			// in case snooze time has passed
			IsSnoozed = false;
		}

		/// <summary>
		/// The TimeSpan overload does not set IsSnoozed, so it is set here after snoozing.
		/// </summary>
		public void Snooze(string snoozeText)
		{
			TimeSpan snoozeTime = TimeParser.GetSnoozeTime(snoozeText, StartTime);
			System.Diagnostics.Debug.WriteLine("snoozeTime: " + snoozeTime.ToString());
			Snooze(snoozeTime);
			IsSnoozed = true;
		}

		public void Snooze(TimeSpan snoozeTime)
		{
			RemindTime = DateTime.Now.Add(snoozeTime);
			IsReminderDisplayed = false;

			snoozeDateTime = DateTime.Now.Add(snoozeTime);
			SetSnoozeTimer(snoozeTime);

			System.Diagnostics.Debug.WriteLine("snoozeDateTime: " + snoozeTime.ToString());
			ICalEventManager mgr = ICalEventManager.Get();
			mgr.Snooze(this);
		}

		public void Dismiss()
		{
			ICalEventManager mgr = ICalEventManager.Get();
			mgr.Dismiss(this);
		}

		private System.Timers.Timer snoozeTimer;
		private DateTime snoozeDateTime;

		/// <summary>
		/// A dismissed event is not reminded by a snooze set before.
		/// </summary>
		internal void StopSnoozeTimer()
		{
			snoozeTimer?.Stop();
		}

		/// <summary>
		/// Timer intervals are int milliseconds, so longer snoozes are capped at Int32.MaxValue,
		/// about 24.8 days, and re-armed when the timer fires. A zero or negative snooze uses 100
		/// ms so the timer fires almost at once. The timer and its handler are created only once.
		/// </summary>
		private void SetSnoozeTimer(TimeSpan snoozeTime)
		{
			int snoozeMilliseconds = 0;
			double snoozeMillisecondsAsDouble = snoozeTime.TotalSeconds * 1000;
			if (snoozeMillisecondsAsDouble > Int32.MaxValue)
			{
				// nearly 25 days
				snoozeMilliseconds = Int32.MaxValue;
			}
			else
			{
				snoozeMilliseconds = (int)(snoozeTime.TotalSeconds * 1000);
			}
			System.Diagnostics.Debug.WriteLine("snoozeMilliseconds: " + snoozeMilliseconds.ToString());
			if (snoozeTimer == null)
			{
				snoozeTimer = new System.Timers.Timer();
				snoozeTimer.Elapsed += snoozeTimer_Elapsed;
			}
			if (snoozeMilliseconds <= 0)
			{
				snoozeTimer.Interval = 100;
				snoozeTimer.Start();
			}
			else
			{
				snoozeTimer.Interval = snoozeMilliseconds;
				snoozeTimer.Start();
			}
		}

		/// <summary>
		/// Runs on a pool thread. If the snooze time has arrived, it stops and asks the manager to
		/// remind through the dispatcher. Otherwise it re-arms for the remaining time, which covers
		/// capped long snoozes.
		/// </summary>
		void snoozeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (DateTime.Now >= snoozeDateTime)
			{
				snoozeTimer.Stop();
				new System.Threading.Thread(() =>
				{
					Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						ICalEventManager.Get().Remind(this);
					}));
				}).Start();
			}
			else
			{
				SetSnoozeTimer(snoozeDateTime.Subtract(DateTime.Now));
				snoozeTimer.Start();
			}

		}
	}
}
