// Stand-in for the VS2012 light theme of DockPanelSuite (not served for 3.1.1) and for the older
// ThemeBase.Apply(DockPanel). It takes the library's own internal default theme and replaces its
// pane strip, caption and auto-hide strip, which draw nothing, with plain ones that draw each
// tab's text and let the user pick it, and its auto-hide window, which lays out nothing.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
	/// <summary>
	/// Unlike the library's VS2012 light theme, which draws its own Visual Studio 2012 styling with
	/// tab close buttons and caption buttons, this stub copies the default theme's settings and
	/// draws only plain, system-coloured tabs and captions.
	/// </summary>
	public class VS2012LightTheme : ThemeBase
	{
		public VS2012LightTheme()
		{
			var defaults = (ThemeBase)Activator.CreateInstance(typeof(ThemeBase).Assembly.GetType("WeifenLuo.WinFormsUI.Docking.DefaultTheme"), true);
			foreach (PropertyInfo property in typeof(ThemeBase).GetProperties().Where(p => p.GetSetMethod(true) != null))
				property.SetValue(this, property.GetValue(defaults));
			foreach (PropertyInfo factory in typeof(DockPanelExtender).GetProperties())
				factory.SetValue(Extender, factory.GetValue(defaults.Extender));

			Extender.DockPaneStripFactory = new Factory();
			Extender.DockPaneCaptionFactory = new Factory();
			Extender.AutoHideStripFactory = new Factory();
			Extender.AutoHideWindowFactory = new Factory();
		}

		class Factory : DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IDockPaneCaptionFactory, DockPanelExtender.IAutoHideStripFactory,
			DockPanelExtender.IAutoHideWindowFactory
		{
			public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new PaneStrip(pane); }
			public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new PaneCaption(pane); }
			public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new AutoHideStrip(panel); }
			public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new AutoHideWindow(panel); }
		}

		/// <summary>
		/// The window an auto-hidden content slides out in (the library's default lays out nothing):
		/// the splitter on its inner edge, the active pane beside it, the others out of sight.
		/// </summary>
		class AutoHideWindow : DockPanel.AutoHideWindowControl
		{
			public AutoHideWindow(DockPanel panel) : base(panel) { }

			protected override void OnLayout(LayoutEventArgs levent)
			{
				m_splitter.Dock = DockState == DockState.DockLeftAutoHide ? DockStyle.Right : DockState == DockState.DockRightAutoHide ? DockStyle.Left
					: DockState == DockState.DockTopAutoHide ? DockStyle.Bottom : DockStyle.Top;
				Rectangle shown = DisplayingRectangle;
				foreach (DockPane pane in Controls.OfType<DockPane>())
					pane.Bounds = pane == ActivePane ? shown : new Rectangle(-shown.Width, shown.Y, shown.Width, shown.Height);
				base.OnLayout(levent);
			}
		}

		static int TextHeight { get { return SystemFonts.MenuFont.Height + 8; } }

		/// <summary>The tabs of a pane, side by side, the active one highlighted.</summary>
		class PaneStrip : DockPaneStripBase
		{
			public PaneStrip(DockPane pane) : base(pane)
			{
				SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
			}

			protected override int MeasureHeight() { return TextHeight; }

			protected override void OnRefreshChanges() { Invalidate(); }

			/// <summary>
			/// This does nothing here, so a tab that does not fit is not brought into view. The
			/// library's strips offer an overflow drop-down for hidden documents, and this stub has
			/// none.
			/// </summary>
			protected override void EnsureTabVisible(IDockContent content) { }

			protected override Rectangle GetTabBounds(Tab tab)
			{
				int x = 0;
				foreach (Tab t in Tabs)
				{
					int width = TextRenderer.MeasureText(t.Content.DockHandler.TabText ?? "", Font).Width + 16;
					if (t == tab) return new Rectangle(x, 0, width, Height);
					x += width;
				}
				return Rectangle.Empty;
			}

			protected override int HitTest(Point point)
			{
				for (int i = 0; i < Tabs.Count; i++)
					if (GetTabBounds(Tabs[i]).Contains(point)) return i;
				return -1;
			}

			public override GraphicsPath GetOutline(int index)
			{
				var path = new GraphicsPath();
				Rectangle bounds = index < 0 || index >= Tabs.Count ? ClientRectangle : GetTabBounds(Tabs[index]);
				path.AddRectangle(RectangleToScreen(bounds));
				return path;
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);
				int index = HitTest(e.Location);
				if (index >= 0) DockPane.ActiveContent = Tabs[index].Content;
			}

			/// <summary>
			/// These tabs carry no close button, whereas the library's VS2012 document tabs draw
			/// one.
			/// </summary>
			protected override void OnPaint(PaintEventArgs e)
			{
				e.Graphics.Clear(SystemColors.Control);
				foreach (Tab tab in Tabs)
				{
					Rectangle bounds = GetTabBounds(tab);
					bool active = tab.Content == DockPane.ActiveContent;
					if (active) e.Graphics.FillRectangle(SystemBrushes.Window, bounds);
					e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
					TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, Font, bounds, SystemColors.ControlText,
						TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				}
			}
		}

		/// <summary>The caption of a docked pane: the active content's text.</summary>
		class PaneCaption : DockPaneCaptionBase
		{
			public PaneCaption(DockPane pane) : base(pane)
			{
				SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
			}

			protected override int MeasureHeight() { return TextHeight; }

			protected override void OnRefreshChanges() { Invalidate(); }

			/// <summary>
			/// Only the text is drawn, with no close, auto-hide or options buttons as the library's
			/// captions show, so a pane cannot be closed or pinned from its caption.
			/// </summary>
			protected override void OnPaint(PaintEventArgs e)
			{
				e.Graphics.Clear(DockPane.IsActivated ? SystemColors.ActiveCaption : SystemColors.InactiveCaption);
				string text = DockPane.ActiveContent == null ? "" : DockPane.ActiveContent.DockHandler.TabText;
				TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, SystemColors.ControlText,
					TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
		}

		/// <summary>The tabs of auto-hidden contents along the panel's edges.</summary>
		class AutoHideStrip : AutoHideStripBase
		{
			public AutoHideStrip(DockPanel panel) : base(panel)
			{
				SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
			}

			protected override int MeasureHeight() { return TextHeight; }

			protected override void OnRefreshChanges() { Invalidate(); }

			/// <summary>
			/// The strip covers the whole panel, its middle left out by its Region, which Mono does
			/// not apply to a child window: it stays below the panel's other windows.
			/// </summary>
			protected override void OnParentChanged(EventArgs e)
			{
				base.OnParentChanged(e);
				SendToBack();
				if (Parent != null) Parent.ControlAdded += (sender, args) => SendToBack();
			}

			private PaneCollection Panes(DockState state)
			{
				switch (state)
				{
					case DockState.DockTopAutoHide: return PanesTop;
					case DockState.DockBottomAutoHide: return PanesBottom;
					case DockState.DockLeftAutoHide: return PanesLeft;
					default: return PanesRight;
				}
			}

			protected override Rectangle GetTabBounds(Tab tab)
			{
				foreach (DockState state in new[] { DockState.DockTopAutoHide, DockState.DockBottomAutoHide, DockState.DockLeftAutoHide, DockState.DockRightAutoHide })
				{
					Rectangle strip = GetStrip(state);
					int offset = 0;
					foreach (Pane pane in Panes(state))
					{
						foreach (Tab t in pane.AutoHideTabs)
						{
							int length = TextRenderer.MeasureText(t.Content.DockHandler.TabText ?? "", Font).Width + 16;
							if (t == tab)
								return strip.Width > strip.Height
									? new Rectangle(strip.X + offset, strip.Y, length, strip.Height)
									: new Rectangle(strip.X, strip.Y + offset, strip.Width, length);
							offset += length;
						}
					}
				}
				return Rectangle.Empty;
			}

			private Rectangle GetStrip(DockState state)
			{
				int h = MeasureHeight();
				switch (state)
				{
					case DockState.DockTopAutoHide: return new Rectangle(RectangleTopLeft.Width, 0, Width - RectangleTopLeft.Width - RectangleTopRight.Width, h);
					case DockState.DockBottomAutoHide: return new Rectangle(RectangleBottomLeft.Width, Height - h, Width - RectangleBottomLeft.Width - RectangleBottomRight.Width, h);
					case DockState.DockLeftAutoHide: return new Rectangle(0, RectangleTopLeft.Height, h, Height - RectangleTopLeft.Height - RectangleBottomLeft.Height);
					default: return new Rectangle(Width - h, RectangleTopRight.Height, h, Height - RectangleTopRight.Height - RectangleBottomRight.Height);
				}
			}

			private System.Collections.Generic.IEnumerable<Tab> AllTabs()
			{
				foreach (DockState state in new[] { DockState.DockTopAutoHide, DockState.DockBottomAutoHide, DockState.DockLeftAutoHide, DockState.DockRightAutoHide })
					foreach (Pane pane in Panes(state))
						foreach (Tab tab in pane.AutoHideTabs)
							yield return tab;
			}

			protected override IDockContent HitTest(Point point)
			{
				Tab hit = AllTabs().FirstOrDefault(t => GetTabBounds(t).Contains(point));
				return hit == null ? null : hit.Content;
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);
				IDockContent content = HitTest(e.Location);
				if (content != null) DockPanel.ActiveAutoHideContent = content;
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				e.Graphics.Clear(SystemColors.Control);
				foreach (Tab tab in AllTabs())
				{
					Rectangle bounds = GetTabBounds(tab);
					e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
					var flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis;
					if (bounds.Height > bounds.Width)
					{
						var state = e.Graphics.Save();
						e.Graphics.TranslateTransform(bounds.Right, bounds.Top);
						e.Graphics.RotateTransform(90);
						TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, Font, new Rectangle(0, 0, bounds.Height, bounds.Width), SystemColors.ControlText, flags);
						e.Graphics.Restore(state);
					}
					else
						TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, Font, bounds, SystemColors.ControlText, flags);
				}
			}
		}
	}

	public static class ThemeBaseExtensions
	{
		/// <summary>
		/// The older way to apply a theme: the panel takes the theme as its Theme.
		/// </summary>
		public static void Apply(this ThemeBase theme, DockPanel dockPanel)
		{
			if (dockPanel.Theme != theme) dockPanel.Theme = theme;
		}
	}
}
