/*
 * Tests the Reminder library without touching WPF. It covers parsing the launcher's arguments into
 * an ICalEvent, relative time texts, snooze texts, the event manager's session file, the startup
 * registry entry, and change notification after binary deserialization. The manager test is a
 * sequence whose steps depend on each other. It adds and snoozes events, saves them, reloads them
 * in a fresh manager and reminds them, then dismisses them and reloads to find nothing left. All
 * of these managers share one session file on disk.
 */
using System;
using System.IO;
using System.Linq;
using ELLARIO.Reminder;
using Microsoft.Win32;
using Xunit;

namespace ELLARIO.Tests
{
	/// <summary>The Reminder's parts that touch no WPF type (WPF does not run here).</summary>
	public class ReminderTests
	{
		[Fact]
		public void ArgumentsBecomeAReminderAndABadTimeIsRejected()
		{
			Assert.True(ICalEvent.TryParse("My Meeting", "1800000000", "alarm.wav", out ICalEvent evt));
			Assert.Equal("My Meeting", evt.Title);
			Assert.Equal("alarm.wav", evt.AlarmSound);
			// The time argument is read as Unix seconds: 1800000000 is 2027-01-15 08:00 UTC, and
			// StartTime holds it converted to local time.
			Assert.Equal(new DateTime(2027, 1, 15, 8, 0, 0, DateTimeKind.Utc).ToLocalTime(), evt.StartTime);

			// A time that is not a number gives false and a null event.
			Assert.False(ICalEvent.TryParse("My Meeting", "abc", "alarm.wav", out evt));
			Assert.Null(evt);
		}

		[Fact]
		public void NaturalTextsAroundNow()
		{
			Assert.Equal("20 seconds ago", NaturalDateTime.GetRelativeTextFromNow(DateTime.Now.AddSeconds(-20)));
			// The extra second keeps the span above 15 minutes despite the time that passes before
			// the call.
			Assert.Equal("in 15 minutes", NaturalDateTime.GetRelativeTextFromNow(DateTime.Now.AddMinutes(15).AddSeconds(1)));
			// Twenty-six hours back is shown as a day word, not as a count of hours.
			Assert.Equal("Yesterday", NaturalDateTime.GetRelativeTextFromNow(DateTime.Now.AddHours(-26)));
			Assert.StartsWith("in 2 days", NaturalDateTime.GetRelativeTextFromNow(DateTime.Now.AddDays(2)));
		}

		[Fact]
		public void SnoozeSpansFromTheSnoozeText()
		{
			DateTime start = DateTime.Now.AddMinutes(30);
			Assert.Equal(TimeSpan.FromMinutes(5), TimeParser.GetSnoozeTime("5 minutes", start));
			Assert.Equal(TimeSpan.FromHours(1), TimeParser.GetSnoozeTime("1 hour", start));
			// "before" counts back from the start: 10 minutes before a start 30 minutes away gives
			// about 20 minutes, and the range allows for elapsed time.
			Assert.InRange(TimeParser.GetSnoozeTime("10 minutes before", start).TotalMinutes, 19.9, 20.1);
			Assert.Equal(TimeSpan.FromMinutes(5), TimeParser.GetSnoozeTime("in 5 minutes", start));
			Assert.Equal(new TimeSpan(1, 30, 0), TimeParser.GetSnoozeTime("1 hour 30 minutes", start));
			// Without a number, or with an unknown unit, the result is zero.
			Assert.Equal(TimeSpan.Zero, TimeParser.GetSnoozeTime("minutes", start));
			Assert.Equal(TimeSpan.Zero, TimeParser.GetSnoozeTime("5 minimum", start));
		}

		[Fact]
		public void ManagerAddsSnoozesSavesLoadsRemindsAndDismisses()
		{
			var manager = new ICalEventManager();
			Assert.Contains("10 minutes", manager.SnoozeOptions);
			// Clears any events left in the shared session file by an earlier run.
			manager.DismissAll();
			var evt = new ICalEvent("Call", DateTime.Now.AddMinutes(5));
			var other = new ICalEvent("Meeting", DateTime.Now.AddMinutes(5));
			manager.Add(evt);
			manager.Add(other);
			// Long snoozes: their timers must not fire while the tests run (they need WPF).
			evt.Snooze(TimeSpan.FromHours(2));
			other.Snooze(TimeSpan.FromHours(2));
			Assert.True(evt.IsSnoozed);
			// Snoozing writes the session file, which holds each event's title as XML.
			Assert.Contains("<Title>Call</Title>", File.ReadAllText(manager.SessionFilename));

			// Snoozes that fall due while the program is not running are all reminded at the next start.
			evt.RemindTime = other.RemindTime = DateTime.Now.AddSeconds(1);
			// Both snoozes are due one second after saving, and the 1.5 s sleep makes them due
			// before the next manager loads.
			manager.Save();
			System.Threading.Thread.Sleep(1500);
			var next = new ICalEventManager();
			next.Load();
			Assert.True(next.Events.All(e => e.IsSnoozed));
			// CheckReminders reminds every due event, which ends its snooze.
			next.CheckReminders();
			Assert.False(next.Events.Any(e => e.IsSnoozed));

			// A dismissed event's snooze is over.
			manager.Dismiss(other);
			// Reads the event's private snoozeTimer field.
			Assert.False(FontyApp.Get<System.Timers.Timer>(other, "snoozeTimer").Enabled);
			manager.DismissAll();
			Assert.False(FontyApp.Get<System.Timers.Timer>(evt, "snoozeTimer").Enabled);

			next.Dismiss(next.Events.First());
			// Single also checks that the first dismiss left exactly one event, and the dismisses
			// are saved where a third manager reads them.
			next.Dismiss(next.Events.Single());
			var after = new ICalEventManager();
			after.Load();
			Assert.Empty(after.Events);
		}

		[Fact]
		public void StartupTaskRegistersTheProgramWhereTheLauncherLooks()
		{
			// The product name sets the name of the registry entry; it is reset in finally so
			// other tests see it unset.
			ELLARIO.Utility.ApplicationUtility.ApplicationInfo.ProductName = "ELLARIO.Reminder";
			try
			{
				new ELLARIO.Reminder.Startup.StartupTasks().RunRegistryStartupTasks();
				// The launcher's own lookup (its Program class is internal to it).
				var launcher = Type.GetType("ELLARIO.WLCalendarReminder.Program, WLCalendarReminder");
				// The launcher finds this program's startup path with the trailing slash removed.
				Assert.Equal(ELLARIO.Utility.ApplicationUtility.ApplicationInfo.StartupPath.TrimEnd('/'), launcher.GetMethod("GetMainExePath").Invoke(null, null));
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(ELLARIO.Reminder.Startup.StartupTasks.UninstallKey + @"\ELLARIO.Reminder", false);
				ELLARIO.Utility.ApplicationUtility.ApplicationInfo.ProductName = null;
			}
		}

		[Serializable]
		class Observed : MicroMvvm.ObservableObject
		{
			string _name;
			public string Name { get { return _name; } set { SetValue(ref _name, value); } }
		}

		[Fact]
		public void ObservedObjectsNotifyAfterBeingDeserialized()
		{
			// BinaryFormatter needs the [Serializable] on Observed.
			var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			using (var stream = new MemoryStream())
			{
				formatter.Serialize(stream, new Observed { Name = "a" });
				stream.Position = 0;
				var copy = (Observed)formatter.Deserialize(stream);
				string changed = null;
				copy.PropertyChanged += (s, e) => changed = e.PropertyName;
				copy.Name = "b";
				Assert.Equal("b", copy.Name);
				// A deserialized copy must still raise PropertyChanged when a property is set.
				Assert.NotNull(changed);
			}
		}
	}
}
