// Stand-in for the Cyotek colour picker (not served): a grid of colours the user picks from, the
// dialog and the drop-down that show it. The split button that uses them is project code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Cyotek.Windows.Forms
{
	/// <summary>
	/// The library's palette enum names more palettes than these two, and in this stub ColorGrid
	/// has colours to draw only for Office2010.
	/// </summary>
	public enum ColorPalette
	{
		None,
		Office2010,
	}

	public class ColorCollection : Collection<Color>
	{
		public new bool Contains(Color color)
		{
			return this.Any(c => c.ToArgb() == color.ToArgb());
		}
	}

	/// <summary>The palette's colours, then the custom colours, in cells; a click picks one.</summary>
	public class ColorGrid : Control
	{
		private static readonly Color[] Office2010 =
		{
			Color.White, Color.Black, Color.FromArgb(238, 236, 225), Color.FromArgb(31, 73, 125), Color.FromArgb(79, 129, 189),
			Color.FromArgb(192, 80, 77), Color.FromArgb(155, 187, 89), Color.FromArgb(128, 100, 162), Color.FromArgb(75, 172, 198), Color.FromArgb(247, 150, 70),
			Color.FromArgb(192, 0, 0), Color.Red, Color.FromArgb(255, 192, 0), Color.Yellow, Color.FromArgb(146, 208, 80),
			Color.FromArgb(0, 176, 80), Color.FromArgb(0, 176, 240), Color.FromArgb(0, 112, 192), Color.FromArgb(0, 32, 96), Color.FromArgb(112, 48, 160),
		};

		private const int CellSize = 18;
		private Color _color;
		private ColorPalette _palette = ColorPalette.Office2010;
		private int _columns = 10;

		public ColorGrid()
		{
			CustomColors = new ColorCollection();
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			Size = GetPreferredSize(Size.Empty);
		}

		public event EventHandler ColorChanged;

		public ColorCollection CustomColors { get; set; }

		public int Columns
		{
			get { return _columns; }
			set { _columns = Math.Max(1, value); Size = GetPreferredSize(Size.Empty); Invalidate(); }
		}

		public ColorPalette Palette
		{
			get { return _palette; }
			set { _palette = value; Size = GetPreferredSize(Size.Empty); Invalidate(); }
		}

		public Color Color
		{
			get { return _color; }
			set
			{
				if (_color == value) return;
				_color = value;
				Invalidate();
				ColorChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private List<Color> Colors
		{
			get { return (_palette == ColorPalette.Office2010 ? Office2010 : new Color[0]).Concat(CustomColors ?? new ColorCollection()).ToList(); }
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			int rows = (Colors.Count + _columns - 1) / _columns;
			return new Size(_columns * CellSize + 1, Math.Max(1, rows) * CellSize + 1);
		}

		private Rectangle CellBounds(int index)
		{
			return new Rectangle(index % _columns * CellSize, index / _columns * CellSize, CellSize, CellSize);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(SystemColors.Window);
			List<Color> colors = Colors;
			for (int i = 0; i < colors.Count; i++)
			{
				Rectangle cell = CellBounds(i);
				using (var brush = new SolidBrush(colors[i]))
					e.Graphics.FillRectangle(brush, Rectangle.Inflate(cell, -2, -2));
				e.Graphics.DrawRectangle(colors[i].ToArgb() == _color.ToArgb() ? Pens.Black : SystemPens.ControlDark, Rectangle.Inflate(cell, -1, -1));
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			List<Color> colors = Colors;
			for (int i = 0; i < colors.Count; i++)
				if (CellBounds(i).Contains(e.Location)) Color = colors[i];
		}
	}

	/// <summary>A colour grid with OK and Cancel.</summary>
	public class ColorPickerDialog : Form
	{
		private readonly ColorGrid _grid = new ColorGrid { Dock = DockStyle.Fill };

		/// <summary>
		/// The library's dialog also lets the user set any colour through a colour wheel, sliders
		/// and a hex entry, while this stub's dialog only picks from the grid's palette and custom
		/// colours.
		/// </summary>
		public ColorPickerDialog()
		{
			Text = "Colour Picker";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			Controls.Add(_grid);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size(_grid.Width, _grid.Height + ok.Height + cancel.Height);
		}

		public Color Color
		{
			get { return _grid.Color; }
			set { _grid.Color = value; }
		}
	}
}

namespace Cyotek.Windows.Forms.ToolStripControllerHosts
{
	/// <summary>The drop-down of the colour split button: a colour grid; a pick closes it.</summary>
	public class ToolStripColorPickerDropDown : ToolStripDropDown
	{
		public ToolStripColorPickerDropDown()
		{
			Host = new ColorGrid();
			Host.ColorChanged += (sender, e) =>
			{
				ColorChanged?.Invoke(this, EventArgs.Empty);
				Close();
			};
			Items.Add(new ToolStripControlHost(Host) { AutoSize = false, Size = Host.Size });
		}

		public event EventHandler ColorChanged;

		public ColorGrid Host { get; private set; }

		public Color Color
		{
			get { return Host.Color; }
			set { Host.Color = value; }
		}
	}
}
