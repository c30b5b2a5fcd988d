/*
 * Groups controls so one call changes a property on every included member, both in code and
 * through a designer extender property. _controls maps each Control to a Proxy whose Include flag
 * marks membership, and ProxyExists adds an excluded entry on first lookup. ChangeProperty sets
 * properties by reflection, and Enabled and Visible route their setters through it. Controls
 * included through SetInclude also share a VisibleChanged handler that mirrors visibility across
 * included members.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace ELLARIO.Utility.WinForms.Controls
{
    /// <summary>
    /// Provides a way to group controls together and control their common properties
    /// </summary>
    [ProvideProperty("Include", typeof(Control))]
    public partial class ControlGroup
        : Component, IExtenderProvider
    {
        /// <summary>
        /// A key can be present with Include false, so any code that needs only the members checks
        /// the flag.
        /// </summary>
        private Hashtable _controls;

        #region Shared Properties

        [DefaultValue(false)]
        public bool Enabled
        {
            get
            {
                if (DefaultControl == null) return false;
                return DefaultControl.Enabled;
            }
            set
            {
                ChangeProperty("Enabled", value);
            }
        }

        [DefaultValue(false)]
        public bool Visible
        {
            get
            {
                if (DefaultControl == null) return false;
                return DefaultControl.Visible;
            }
            set
            {
                ChangeProperty("Visible", value);
            }
        }

        /// <summary>
        /// Returns whichever key the Hashtable enumerates first, in unspecified order and whether
        /// or not it is included; returns null when the table is empty, which makes the Enabled and
        /// Visible getters return false.
        /// </summary>
        private Control DefaultControl
        {
            get
            {
                if (_controls == null) return null;
                foreach (Control ctl in _controls.Keys)
                {
                    return ctl;
                }
                return null;
            }
        }

        [Browsable(false)]
        public Hashtable Controls
        {
            get { return _controls; }
        }

        #endregion

        #region Init & Disposal

        public ControlGroup()
            : base()
        {
            InitializeComponent();
            _controls = new Hashtable();
        }

        /// <summary>
        /// The container then disposes this component along with the other components it holds.
        /// </summary>
        public ControlGroup(System.ComponentModel.IContainer parent)
            : this()
        {
            parent.Add(this);
        }

        public ControlGroup(params Control[] controls)
            : this()
        {
            Add(controls);
        }

        public ControlGroup(params ControlGroup[] controlGroups)
            : this()
        {
            foreach (ControlGroup grp in controlGroups)
            {
                // Only the controls are taken over; each is included here.
                Add(grp.Controls);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Public Methods
        public void Add(params Control[] controls)
        {
            foreach (Control ctl in controls)
            {
                // Sets the flag only; no VisibleChanged handler is attached, so this control's own
                // visibility changes don't reach the rest of the group.
                ProxyExists(ctl).Include = true;
            }
        }

        public void Add(Hashtable controls)
        {
            // Every key is included, even one whose flag is false in the source table.
            foreach (Control ctl in controls.Keys)
            {
                ProxyExists(ctl).Include = true;
            }
        }

        public void Add(params ControlGroup[] controlGroups)
        {
            foreach (ControlGroup grp in controlGroups)
            {
                Add(grp.Controls);
            }
        }

        /// <summary>
        /// For example, ChangeProperty("Enabled", false) on a group with an included Button and an
        /// excluded Label disables only the Button.
        /// </summary>
        public void ChangeProperty(string propertyName, object value)
        {
            if (_controls == null) return;
            foreach (Control ctl in _controls.Keys)
            {
                // Controls the designer only asked about are not in the group.
                if (!((Proxy)_controls[ctl]).Include) continue;
                // Resolved from each control's runtime type; a type without a public writable
                // instance property of that name is skipped, while a value of the wrong type makes
                // SetValue throw.
                PropertyInfo info = ctl.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
                if (info != null && info.CanWrite)
                {
                    info.SetValue(ctl, value, null);
                }
            }
        }
        #endregion

        #region IExtenderProvider Members

        public bool CanExtend(object extendee)
        {
            if (extendee is Control)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Include extender property

        [Description("Includes a control in a group of controls for the purpose of simultaneously controlling visibility, enabled state, etc.")]
        [Category("Behavior"), DefaultValue(false)]
        public bool GetInclude(Control box)
        {
            // Even this read creates an entry, which is why ChangeProperty and the visibility
            // handler check Include.
            return ProxyExists(box).Include;
        }

        public void SetInclude(Control box, bool value)
        {
            ProxyExists(box).Include = value;
            if (value)
            {
                // The handler is removed when the value is false, so a control that leaves the
                // group stops driving the others.
                box.VisibleChanged += new EventHandler(control_VisibilityChanged);
            }
            else
            {
                box.VisibleChanged -= new EventHandler(control_VisibilityChanged);
            }
        }

        #endregion

        #region Event Triggers

        private void control_VisibilityChanged(object sender, EventArgs e)
        {
            Control c = sender as Control;
            if (c != null)
            {
                // Every included member follows.
                foreach (Control o in _controls.Keys)
                {
                    if (((Proxy)_controls[o]).Include)
                        o.Visible = c.Visible;
                }
            }
        }

        #endregion

        #region Proxy class

        /// <summary>
        /// A reference type, so callers of ProxyExists set Include in place inside the table.
        /// </summary>
        private class Proxy
        {
            public bool Include;

            public Proxy()
            {
                this.Include = false;
            }
        }

        private Proxy ProxyExists(object key)
        {
            // A missing key reads as null here, so it gets a new Proxy with Include false.
            if (!(_controls[key] is Proxy))
            {
                //Create a new extender
                _controls[key] = new Proxy();
            }
            return (Proxy)_controls[key];
        }
        #endregion
    }

}
