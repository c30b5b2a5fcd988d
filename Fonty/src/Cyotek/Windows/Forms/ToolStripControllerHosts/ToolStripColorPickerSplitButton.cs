/*
 * Split button for a tool strip that holds a selected color and shows it as a bar under the button
 * face. It offers two ways to change the color: the drop-down part opens a color grid that is
 * created lazily, and clicking the main part opens a modal picker dialog. The Color setter raises
 * ColorChanged only on a real change, and OnColorChanged pushes the value into the drop-down, so
 * the button and the grid stay in sync in both directions. The equality check in the setter ends
 * the round trip when the grid reports back the same color. The drop-down is created on first need
 * by EnsureDropDownIsCreated and released in Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Cyotek.Windows.Forms.ToolStripControllerHosts
{
  [DefaultProperty(nameof(Color))]
  [DefaultEvent(nameof(ColorChanged))]
  [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
  public class ToolStripColorPickerSplitButton : ToolStripSplitButton
  {
    private Color _color;

    private ToolStripColorPickerDropDown _dropDown;

    public ToolStripColorPickerSplitButton()
    {
      // Setting through the property raises ColorChanged during construction, because the field's
      // default (Color.Empty) differs from Black.
      this.Color = System.Drawing.Color.Black;
    }

    [Category("Property Changed")]
    public event EventHandler ColorChanged;

    [Category("Data")]
    [DefaultValue(typeof(Color), "Black")]
    public virtual Color Color
    {
      get { return _color; }
      set
      {
        // Reassigning the same color causes no event and no repaint.
        if (this.Color != value)
        {
          _color = value;

          this.OnColorChanged(EventArgs.Empty);
        }
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new ToolStripDropDown DropDown
    {
      get { return base.DropDown; }
      set { base.DropDown = value; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ColorGrid Host
    {
      get
      {
        // Reading Host forces the drop-down into existence, so the grid can be set up before it is
        // ever shown.
        this.EnsureDropDownIsCreated();

        return _dropDown.Host;
      }
    }

    void DropDownColorChangedHandler(object sender, EventArgs e)
    {
      // A change made in the grid flows back through the Color setter, which raises this button's
      // own ColorChanged.
      this.Color = _dropDown.Color;
    }

    private void EnsureDropDownIsCreated()
    {
      if (_dropDown == null)
      {
        _dropDown = new ToolStripColorPickerDropDown();
        _dropDown.ColorChanged += DropDownColorChangedHandler;
      }
    }

    protected override ToolStripDropDown CreateDefaultDropDown()
    {
      // The base class calls this when it first needs a drop-down; returning the shared instance
      // keeps Host and the shown drop-down the same object.
      this.EnsureDropDownIsCreated();

      return _dropDown;
    }

    protected override void Dispose(Boolean disposing)
    {
      if (disposing)
      {
        if (_dropDown != null)
        {
          // The drop-down stays attached to the base item while it is disposed: setting DropDown to
          // null throws under Mono.
          _dropDown.Dispose();
          // Detaching the handler and clearing the field stops OnColorChanged from pushing colors
          // into the disposed drop-down.
          _dropDown.ColorChanged -= DropDownColorChangedHandler;
          _dropDown = null;
        }
      }

      base.Dispose(disposing);
    }

    protected override void OnButtonClick(EventArgs e)
    {
      base.OnButtonClick(e);
      using (var dialog = new ColorPickerDialog())
      {
        dialog.Color = this.Color;
        // Only OK commits the choice; cancelling leaves Color untouched.
        if (dialog.ShowDialog(this.GetCurrentParent()) == DialogResult.OK)
        {
          this.Color = dialog.Color;
        }
      }
    }

    protected virtual void OnColorChanged(EventArgs e)
    {
      // Repaints so the bar shows the new color.
      this.Invalidate();

      // Skipped until the drop-down has been created.
      if (_dropDown != null)
      {
        _dropDown.Color = this.Color;
      }

      this.ColorChanged?.Invoke(this, e);
    }

    protected override void OnDropDownShow(EventArgs e)
    {
      this.EnsureDropDownIsCreated();

      base.OnDropDownShow(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // Painted after the base so the bar lies on top of the image and text.
      var bounds = GetUnderlineRectangle(e.Graphics);

      using (var brush = new SolidBrush(this.Color))
      {
        e.Graphics.FillRectangle(brush, bounds);
      }
    }

    /// <summary>
    /// Builds a bar 4 pixels high whose width matches the image, the text, or the button content,
    /// depending on the display style.
    /// </summary>
    private Rectangle GetUnderlineRectangle(Graphics g)
    {
      Int32 left, bottom, right;
      const Int32 height = 4;

      left = this.ContentRectangle.Left;
      // By default the bar starts at the content area's left edge and sits one pixel above its
      // bottom.
      bottom = this.ContentRectangle.Bottom - (height + 1);

      if (this.DisplayStyle == ToolStripItemDisplayStyle.ImageAndText && this.Image != null && !String.IsNullOrEmpty(this.Text))
      {
        // With both image and text, the bar is placed against the image's bottom edge. E.g. a
        // 16-pixel image in a 22-pixel button with Top 0 gives bottom = 0 + 12 + 3 = 15, so the
        // bar covers rows 15–18, the image's last four rows.
        var verticalOffset = this.Image.Height - height;

        right = this.Image.Width;
        bottom = ButtonBounds.Top + verticalOffset + ((ButtonBounds.Height - this.Image.Height) / 2);

        switch (this.TextImageRelation)
        {
          case TextImageRelation.TextBeforeImage:
            left = ButtonBounds.Right - (right + ButtonBounds.Left + 2);
            break;
          case TextImageRelation.ImageAboveText:
            left = ButtonBounds.Left + ((ButtonBounds.Width - this.Image.Width) / 2);
            bottom = ButtonBounds.Top + verticalOffset + 2;
            break;
          case TextImageRelation.TextAboveImage:
            left = ButtonBounds.Left + ((ButtonBounds.Width - this.Image.Width) / 2);
            bottom = this.ContentRectangle.Bottom - height;
            break;
          case TextImageRelation.Overlay:
            left = ButtonBounds.Left + ((ButtonBounds.Width - this.Image.Width) / 2);
            bottom = ButtonBounds.Top + verticalOffset + ((ButtonBounds.Height - this.Image.Height) / 2);
            break;
          default:
            break;
        }
      }
      else if (this.DisplayStyle == ToolStripItemDisplayStyle.Image && this.Image != null)
      {
        right = this.Image.Width;
      }
      else if (this.DisplayStyle == ToolStripItemDisplayStyle.Text && !String.IsNullOrEmpty(this.Text))
      {
        right = TextRenderer.MeasureText(g, this.Text, this.Font).Width;
      }
      else
      {
        // With no image or text to size against, the bar spans the button minus the content inset
        // on both sides.
        right = ButtonBounds.Width - (this.ContentRectangle.Left * 2);
      }

      return new Rectangle(left, bottom, right, height);
    }
  }
}
