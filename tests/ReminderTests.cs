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
			Assert.Equal(new DateTime(2027, 1, 15, 8, 0, 0, DateTimeKind.Utc).ToLocalTime(), evt.StartTime);

			Assert.False(ICalEvent.TryParse("My Meeting", "abc", "alarm.wav", out evt));
			Assert.Null(evt);
		}

		[Fact]
		public void NaturalTextsAroundNow()
		{
			Assert.Equal("20 seconds ago", NaturalDateTime.GetRelativeTextFromNow(DateTime.Now.AddSeconds(-20)));
			Assert.Equal("in 15 minutes", NaturalDateTime.GetRelativeTextFromNow(DateTime.Now.AddMinutes(15).AddSeconds(1)));
			Assert.Equal("Yesterday", NaturalDateTime.GetRelativeTextFromNow(DateTime.Now.AddHours(-26)));
			Assert.StartsWith("in 2 days", NaturalDateTime.GetRelativeTextFromNow(DateTime.Now.AddDays(2)));
		}

		[Fact]
		public void SnoozeSpansFromTheSnoozeText()
		{
			DateTime start = DateTime.Now.AddMinutes(30);
			Assert.Equal(TimeSpan.FromMinutes(5), TimeParser.GetSnoozeTime("5 minutes", start));
			Assert.Equal(TimeSpan.FromHours(1), TimeParser.GetSnoozeTime("1 hour", start));
			Assert.InRange(TimeParser.GetSnoozeTime("10 minutes before", start).TotalMinutes, 19.9, 20.1);
			Assert.Equal(TimeSpan.FromMinutes(5), TimeParser.GetSnoozeTime("in 5 minutes", start));
			Assert.Equal(new TimeSpan(1, 30, 0), TimeParser.GetSnoozeTime("1 hour 30 minutes", start));
			Assert.Equal(TimeSpan.Zero, TimeParser.GetSnoozeTime("minutes", start));
		}

		[Fact]
		public void ManagerAddsSnoozesSavesLoadsRemindsAndDismisses()
		{
			var manager = new ICalEventManager();
			Assert.Contains("10 minutes", manager.SnoozeOptions);
			manager.DismissAll();
			var evt = new ICalEvent("Call", DateTime.Now.AddMinutes(5));
			manager.Add(evt);
			// A long snooze: its timer must not fire while the tests run (it needs WPF).
			evt.Snooze(TimeSpan.FromHours(2));
			Assert.True(evt.IsSnoozed);
			Assert.Contains("<Title>Call</Title>", File.ReadAllText(manager.SessionFilename));

			// A snooze that falls due while the program is not running is reminded at the next start.
			evt.RemindTime = DateTime.Now.AddSeconds(1);
			manager.Save();
			System.Threading.Thread.Sleep(1500);
			var next = new ICalEventManager();
			next.Load();
			Assert.True(next.Events.Single().IsSnoozed);
			next.CheckReminders();
			Assert.False(next.Events.Single().IsSnoozed);

			next.Dismiss(next.Events.Single());
			var after = new ICalEventManager();
			after.Load();
			Assert.Empty(after.Events);
		}

		[Fact]
		public void StartupTaskRegistersTheProgramWhereTheLauncherLooks()
		{
			ELLARIO.Utility.ApplicationUtility.ApplicationInfo.ProductName = "ELLARIO.Reminder";
			try
			{
				new ELLARIO.Reminder.Startup.StartupTasks().RunRegistryStartupTasks();
				// The launcher's own lookup (its Program class is internal to it).
				var launcher = Type.GetType("ELLARIO.WLCalendarReminder.Program, WLCalendarReminder");
				Assert.Equal(ELLARIO.Utility.ApplicationUtility.ApplicationInfo.StartupPath.TrimEnd('/'), launcher.GetMethod("GetMainExePath").Invoke(null, null));
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(ELLARIO.Reminder.Startup.StartupTasks.UninstallKey + @"\ELLARIO.Reminder", false);
				ELLARIO.Utility.ApplicationUtility.ApplicationInfo.ProductName = null;
			}
		}
	}
}
