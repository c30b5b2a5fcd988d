/*
 * Edits a TransparentTrackBar's OwnerDrawParts in the property grid as a drop-down checklist of
 * Ticks, Thumb and Channel, each pre-checked from the control's current flags. After the drop-down
 * closes, the checked item names are parsed back into flags and combined; a value of another type,
 * or a missing editor service, is returned unchanged.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace ELLARIO.Utility.WinForms.Controls.TrackBar
{
    public class TrackDrawModeEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            TrackBarOwnerDrawParts drawMode = TrackBarOwnerDrawParts.None;
            if (!(value is TrackBarOwnerDrawParts) || (provider == null))
            {
                return value;
            }

            IWindowsFormsEditorService srv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (srv == null)
            {
                return value;
            }

          
            CheckedListBox clb = new CheckedListBox();
            clb.BorderStyle = BorderStyle.None;

            clb.CheckOnClick = true;
            clb.Items.Add("Ticks", ((((TransparentTrackBar)context.Instance) as TransparentTrackBar).OwnerDrawParts & (TrackBarOwnerDrawParts.Ticks)) == TrackBarOwnerDrawParts.Ticks);
            clb.Items.Add("Thumb", ((((TransparentTrackBar)context.Instance) as TransparentTrackBar).OwnerDrawParts & (TrackBarOwnerDrawParts.Thumb)) == TrackBarOwnerDrawParts.Thumb);
            clb.Items.Add("Channel", ((((TransparentTrackBar)context.Instance) as TransparentTrackBar).OwnerDrawParts & (TrackBarOwnerDrawParts.Channel)) == TrackBarOwnerDrawParts.Channel);
            // Blocks until the user closes the drop-down.
            srv.DropDownControl(clb);

            // Item names must match the enum members for Enum.Parse; checking Ticks and Thumb
            // yields Ticks | Thumb, and checking nothing yields None.
            foreach (object flag in clb.CheckedItems)
            {
                drawMode |= (TrackBarOwnerDrawParts)(Enum.Parse(typeof(TrackBarOwnerDrawParts), flag.ToString()));
            }
            clb.Dispose();

            srv.CloseDropDown();

            return drawMode;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
