/*
 * Persists each form's size and location in a formSettings section of a per-user config file, and
 * restores them later while keeping the window on a visible screen. ApplySettings and SaveSettings
 * open the configuration through one shared SimpleSettingsProvider and find or create the element
 * keyed by the form's Name. They then copy Size and Location between that element and the form.
 * When the current file has no element for a form, ApplySettings looks in the previous version's
 * file and copies its element forward. After applying, FitToScreen moves the form onto a screen's
 * working area, shrinking the form to fit if moving alone fails.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Configuration;
using System.Drawing;
using ELLARIO.Utility.Extensions;

namespace ELLARIO.Utility.WinForms.Settings
{
	public class FormSettingsManager
	{
		private const string FormSettingsSectionName = "formSettings";
		private const string CONFIG_USER = "user.config";

		/// <summary>
		/// Created on first use by Provider and then reused by every static method.
		/// </summary>
		private static SimpleSettingsProvider _provider;
		private static SimpleSettingsProvider Provider
		{
			get
			{
				if (_provider == null)
					_provider = new SimpleSettingsProvider();
				return _provider;
			}
		}

		/// <summary>
		/// Returns a new empty section when the named one is missing, is of another type, or throws
		/// on read. MachineToLocalUser lets the new section live in a per-user file. Errors while
		/// registering it are swallowed, so the caller still gets a usable section.
		/// </summary>
		private static FormSettingsSection GetSection(ref System.Configuration.Configuration config, string sectionName)
		{
			FormSettingsSection section = null;

			try
			{
				section = config.Sections[sectionName] as FormSettingsSection;
			}
			catch (Exception)
			{
			}

			if (section == null)
			{
				section = new FormSettingsSection();
				section.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
				try
				{
					config.Sections.Add(FormSettingsSectionName, section);
				}
				catch { }
			}
			return section;
		}

		/// <summary>
		/// Callers always receive an element: a missing one is created and added, and it stays in
		/// memory until the configuration is saved.
		/// </summary>
		private static FormSettingsElement GetNamedElement(ref System.Configuration.Configuration config, string name)
		{
			FormSettingsSection section = GetSection(ref config, FormSettingsSectionName);

			FormSettingsCollection elements = section.FormSettings;
			FormSettingsElement element = elements[name];

			if (element == null)
			{
				element = new FormSettingsElement();
				element.Name = name;
				elements.Add(element);
			}

			return element;
		}

		public static bool ApplySettings(ref Form form)
		{
			return ApplySettings(ref form, true, true);
		}

		public static bool ApplySettings(ref Form form, bool applyPosition, bool applySize)
		{
			System.Configuration.Configuration config = Provider.GetConfiguration();
			FormSettingsSection section = ReadSection(form, config, false);

			FormSettingsElement element = GetNamedElement(ref config, form.Name);

			try
			{
				// The previous version's file is consulted only when ElementPresent reports false,
				// and a successful upgrade saves the current configuration at once.
				if (!element.ElementPresent())
				{
					// If an older version of this application was installed, use the form settings
					// found in the older version instead of the default settings.
					System.Configuration.Configuration oldConfig = Provider.GetPreviousConfiguration();
					// GetPreviousConfiguration falls back to the current file's map when no
					// previous version resolves; HasFile is false when the mapped file does not
					// exist.
					if (oldConfig.HasFile)
					{
						FormSettingsSection oldSettings = ReadSection(form, oldConfig, true);
						FormSettingsElement oldElement = GetNamedElement(ref oldConfig, form.Name);
						if (oldElement.ElementPresent())
						{
							element.Upgrade(oldElement);
							section.SectionInformation.ForceSave = true;
							config.Save();
						}
					}
				}
			}
			catch { }

			// Any failure during the upgrade is ignored and the current element is used. An empty
			// Size or Location counts as unsaved and is skipped, so applied is true only if at
			// least one value was copied.
			bool applied = false;
			if (applySize && !element.Size.IsEmpty)
			{
				form.Size = element.Size;
				applied = true;
			}

			if (applyPosition && !element.Location.IsEmpty)
			{
				form.Location = element.Location;
				applied = true;
			}

			// Runs even when nothing was applied, so default bounds are also pulled onto a screen
			// and StartPosition becomes Manual.
			FitToScreen(form);
			return applied;
		}

		/// <summary>
		/// For a minimized or maximized form this uses RestoreBounds, the normal-state bounds,
		/// matching what SaveSettings stores.
		/// </summary>
		private static Rectangle GetFormRectangle(Form form)
		{
			Point location = form.Location;
			Point endPoint = new Point(form.Right, form.Bottom);
			if (form.WindowState != FormWindowState.Normal)
			{
				location = new Point(form.RestoreBounds.Left, form.RestoreBounds.Top);
				endPoint = new Point(form.RestoreBounds.Right, form.RestoreBounds.Bottom);
			}
			Rectangle bounds = new Rectangle(location.X, location.Y, endPoint.X - location.X, endPoint.Y - location.Y);
			return bounds;
		}

		/// <summary>
		/// Only the left edge is clamped when the center is nearer the left. Otherwise the right
		/// edge is pulled inside. Example: screen 0..1920, form X=1800, Width=400 gives center
		/// 2000, nearer the right, so x = max(min(1520, 1800), 0) = 1520. Form X=-100 gives center
		/// 100, nearer the left, so x = 0.
		/// </summary>
		private static Rectangle MoveToClosestHorizontalEdge(Rectangle formRect, Rectangle screenRect)
		{
			// If the horizontal center is closer to the left side, fit to be within the left else the right
			int center = formRect.X + (formRect.Width / 2);
			int x = 0;
			if (Math.Abs(center - screenRect.X) < Math.Abs(center - screenRect.Right))
			{
				x = Math.Min(Math.Max(screenRect.X, formRect.X), screenRect.Right);
			}
			else
			{
				x = Math.Max(Math.Min(screenRect.Right - formRect.Width, formRect.X), screenRect.X);
			}

			return new Rectangle(x, formRect.Y, formRect.Width, formRect.Height);
		}

		/// <summary>
		/// Same rule on the vertical axis: near the top only the top edge is clamped, otherwise the
		/// bottom edge is moved inside the working area.
		/// </summary>
		private static Rectangle MoveToClosestVerticalEdge(Rectangle formRect, Rectangle screenRect)
		{
			// if the vertical center is closer to the top, fit to the top, else fit to the bottom
			int center = formRect.Y + (formRect.Height / 2);
			int y = 0;
			if (Math.Abs(center - screenRect.Y) < Math.Abs(center - screenRect.Bottom))
			{
				y = Math.Min(Math.Max(screenRect.Y, formRect.Y), screenRect.Bottom);
			}
			else
			{
				y = Math.Max(Math.Min(screenRect.Bottom - formRect.Height, formRect.Y), screenRect.Y);
			}
			return new Rectangle(formRect.X, y, formRect.Width, formRect.Height);
		}

		/// <summary>
		/// Tries the unchanged rectangle first, then a horizontal shift, then a vertical one, each
		/// tested against every screen. If none fits, both shifts are combined. screenRect is the
		/// working area of the screen that Screen.GetWorkingArea picks for the rectangle.
		/// </summary>
		private static Rectangle MoveToScreens(Form form)
		{
			Rectangle formRect = GetFormRectangle(form);
			Rectangle screenRect = Screen.GetWorkingArea(formRect);
			if (IsOnScreen(formRect))
				return formRect;

			Rectangle movedHorizontally = MoveToClosestHorizontalEdge(formRect, screenRect);
			if (IsOnScreen(movedHorizontally))
				return movedHorizontally;

			Rectangle movedVertically = MoveToClosestVerticalEdge(formRect, screenRect);
			if (IsOnScreen(movedVertically))
				return movedVertically;

			return new Rectangle(movedHorizontally.X, movedVertically.Y, formRect.Width, formRect.Height);
		}

		/// <summary>
		/// If even the combined move is off screen, the form goes to the working area's top-left
		/// corner and is capped at the area's size. Example: a 2500x1200 form on a 1920x1040 area
		/// becomes 1920x1040 at the area's origin.
		/// </summary>
		private static Rectangle FitToScreen(Form form)
		{
			Rectangle formRect = GetFormRectangle(form);
			Rectangle screenRect = Screen.GetWorkingArea(formRect);
			Rectangle rect = MoveToScreens(form);
			if (!IsOnScreen(rect))
			{
				rect = new Rectangle(screenRect.Location, new Size(Math.Min(rect.Width, screenRect.Width), Math.Min(rect.Height, screenRect.Height)));
			}
			form.StartPosition = FormStartPosition.Manual;
			form.Location = rect.Location;
			form.Width = rect.Width;
			form.Height = rect.Height;

			return rect;
		}

		/// <summary>
		/// Only the top-left and bottom-right corners are tested, and they may lie on different
		/// screens, so a rectangle spanning two monitors still counts as on screen.
		/// </summary>
		private static bool IsOnScreen(Rectangle rect)
		{
			return AnyScreenContains(rect.Location) && AnyScreenContains(new Point(rect.Right, rect.Bottom));
		}

		private static bool AnyScreenContains(Point p)
		{
			Screen[] screens = Screen.AllScreens;
			foreach (Screen screen in screens)
			{
				Rectangle rect = screen.WorkingArea;
				if (p.X.IsBetween(rect.X, rect.Right, true) && p.Y.IsBetween(rect.Y, rect.Bottom, true))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The config argument is replaced before use, so the section comes from a newly opened
		/// configuration chosen by readPreviousVersion.
		/// </summary>
		private static FormSettingsSection ReadSection(Form form, System.Configuration.Configuration config, bool readPreviousVersion)
		{
			if (readPreviousVersion)
			{
				config = Provider.GetPreviousConfiguration();
			}
			else
			{
				config = Provider.GetConfiguration();
			}

			FormSettingsSection section = null;
			section = GetSection(ref config, FormSettingsSectionName);
			return section;
		}

		public static void SaveSettings(Form form)
		{
			SaveSettings(form, true, true);
		}

		/// <summary>
		/// For a minimized or maximized form, the restore bounds are stored rather than the current
		/// ones. ForceSave makes the section be written even when the configuration system sees no
		/// change.
		/// </summary>
		public static void SaveSettings(Form form, bool savePosition, bool saveSize)
		{
			System.Configuration.Configuration config = Provider.GetConfiguration();
			FormSettingsSection section = null;

			section = GetSection(ref config, FormSettingsSectionName);
			FormSettingsElement element = null;

			element = GetNamedElement(ref config, form.Name);

			if (form.WindowState == FormWindowState.Normal)
			{
				if (saveSize)
					element.Size = form.Size;
				if (savePosition)
					element.Location = form.Location;
			}
			else
			{
				if (saveSize)
					element.Size = form.RestoreBounds.Size;
				if (savePosition)
					element.Location = form.RestoreBounds.Location;
			}
			section.SectionInformation.ForceSave = true;
			config.Save();
		}
	}
}
