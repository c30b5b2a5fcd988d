using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace ELLARIO.Utility.WinForms.FormsUtility
{
    /// <summary>
    /// UserControl for use with Editors.  Interacts automatically with the <see cref="System.Windows.Forms.Design.IWindowsFormsEditorService"/> object.
    /// </summary>
    public partial class DateTimePickerControl : UserControl
    {
        private bool _accepted = false;
        private System.Windows.Forms.Design.IWindowsFormsEditorService _editorService = null;
        private DateTime _value;

        /// <summary>
        /// Whether original OK or Cancel buttons were selected to close.
        /// </summary>
        public bool Accepted
        {
            get { return _accepted; }
        }

        /// <summary>
        /// Value entered
        /// </summary>
        public DateTime Value
        {
            get { return this._value; }
            set
            {
                this._value = value;
                this.dtp.Value = value;
            }
        }

        /// <summary>
        /// When called from an <see cref="System.Drawing.Design.UITypeEditor"/>'s <see cref="UITypeEditor.EditValue"/> method,
        /// this control will set up the appropriate events with the given editor service.
        /// </summary> 
        /// <param name="editorService"><see cref="System.Windows.Forms.Design.IWindowsFormsEditorService"/> object provided to the <see cref="System.Drawing.Design.UITypeEditor.EditValue"/> method.</param>
        /// <param name="initialValue">Initial value to display</param>
        public DateTimePickerControl(IWindowsFormsEditorService editorService, DateTime initialValue)
            : base()
        {
            // Must run first: it creates dtp and the other child controls used below.
            InitializeComponent();

            _editorService = editorService;
            try
            {
                // DateTimePicker throws ArgumentOutOfRangeException for dates outside
                // MinDate..MaxDate. For example, a null property value becomes DateTime.MinValue
                // through Convert.ToDateTime, which is out of range, so the current time is shown
                // instead.
                this.dtp.Value = initialValue;
            }
            catch (Exception)
            {
                this.dtp.Value = DateTime.Now;
            }
        }

        /// <summary>
        /// Original OK button was pressed.  Indicate this occurrance and close the form.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // DateTimePickerEditor.EditValue reads Accepted after the drop-down closes; only true
            // makes it take Value.
            _accepted = true;
            _editorService.CloseDropDown();
        }

        /// <summary>
        /// Original Cancel button was pressed.  Indicate this occurrance and close the form.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            _accepted = false;
            _editorService.CloseDropDown();
        }

        private void cal_DateSelected(object sender, DateRangeEventArgs e)
        {
            // MaxSelectionCount is 1, so SelectionStart is the single day picked; the time of day
            // set in the picker stays.
            dtp.Value = cal.SelectionStart.Date + dtp.Value.TimeOfDay;
        }

        private void dtp_ValueChanged(object sender, EventArgs e)
        {
            // Keeps the calendar and _value in step with every change, including those coming from
            // the calendar; the calendar gets only the date part.
            cal.SelectionStart = dtp.Value.Date;
            _value = dtp.Value;
        }


        protected override bool ProcessCmdKey(ref Message m, Keys key)
        {
            switch (key)
            {
                // Return and Escape act like OK and Cancel; the key is still passed on to the base
                // handler.
                case Keys.Return:
                    _accepted = true;
                    _editorService.CloseDropDown();
                    break;
                case Keys.Escape:
                    _accepted = false;
                    _editorService.CloseDropDown();
                    break;
            }

            return base.ProcessCmdKey(ref m, key);
        }
    }

    /// <summary>
    /// Dropdown editor example that uses a <see cref="System.Windows.Forms.Design.IWindowsFormsEditorService"/> to code a UserControl as a value editor.
    /// </summary>    
    public class DateTimePickerEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                IWindowsFormsEditorService editorService = null;
                editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

                // Set up the dropdown form.  This approach may look strange, but this method is similar to the
                // creation of a standard modal dialog interaction approach.
                using (DateTimePickerControl ctl = new DateTimePickerControl(editorService, Convert.ToDateTime(value)))
                {
                    // DropDownControl blocks until the drop-down closes, so Accepted and Value are
                    // final when it returns.
                    editorService.DropDownControl(ctl);

                    // Handle return value:
                    if (ctl.Accepted)
                    {
                        // Populate EditValue for return
                        value = ctl.Value;
                    }
                }
            }

            // Without a context instance or a provider, or when not accepted, the incoming value
            // is returned unchanged.
            return value;
        }

        // Required method override for the UI style that this editor supports
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // The drop-down is offered only when there is an instance to edit; otherwise the base
            // style applies.
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }

            return base.GetEditStyle(context);
        }
    }
}
