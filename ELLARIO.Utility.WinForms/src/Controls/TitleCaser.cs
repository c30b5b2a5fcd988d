/*
 * Adds a TitleCase property to TextBox and ComboBox controls. Setting it true subscribes to the
 * control's TextChanged event, and each change then rewrites the text in en-US title case while
 * keeping the caret position. Per-control settings live in a hashtable keyed by the control and
 * are created on first get or set.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;

namespace ELLARIO.Utility.WinForms.Controls
{
    [ProvideProperty("TitleCase", typeof(Control))]
    public class TitleCaser : Component, IExtenderProvider
    {
        private class Properties
        {
            public bool TitleCase;

            public Properties()
            {
                TitleCase = false;
            }
        }

        private Hashtable _properties;
        private IContainer components;
        /// <summary>
        /// Passing false turns off user overrides, so casing follows plain en-US rules rather than
        /// machine settings.
        /// </summary>
        TextInfo ti = new CultureInfo("en-US", false).TextInfo;

        public TitleCaser()
        {
            InitializeComponent();
            _properties = new Hashtable();
        }

        public TitleCaser(IContainer parent)
            : this()
        {
            parent.Add(this);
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

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #region IExtenderProvider Members

        /// <summary>
        /// Only these two types are accepted, which matches the two casts tried in box_TextChanged.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            if (extendee is TextBox)
                return true;
            else if (extendee is ComboBox)
                return true;
            else
                return false;
        }

        [Description("Applies title case as you type.")]
        [Category("Behavior")]
        [DefaultValue(false)]
        public bool GetTitleCase(Control box)
        {
            return EnsurePropertiesExists(box).TitleCase;
        }

        public void SetTitleCase(Control box, bool value)
        {
            EnsurePropertiesExists(box).TitleCase = value;
            if (value)
            {
                box.TextChanged += new EventHandler(box_TextChanged);
            }
            else
            {
                // Removing a newly built delegate still works because delegates compare by target
                // and method.
                box.TextChanged -= new EventHandler(box_TextChanged);
            }
        }

        #endregion

        void box_TextChanged(object sender, EventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box != null)
            {
                int selectionStart = box.SelectionStart;
                // ToTitleCase leaves all-caps words alone, so "hello WORLD" becomes "Hello WORLD".
                // Assigning Text moves the caret, so the saved SelectionStart is restored on the
                // next line.
                box.Text = ti.ToTitleCase(box.Text);
                box.Select(selectionStart, 0);
            }
            else
            {
                ComboBox cbo = sender as ComboBox;
                if (cbo != null)
                {
                    int selectionStart = cbo.SelectionStart;
                    cbo.Text = ti.ToTitleCase(cbo.Text);
                    cbo.Select(selectionStart, 0);
                }
            }
        }

        /// <summary>
        /// Creates default settings (TitleCase false) the first time a control is seen, so callers
        /// never get null.
        /// </summary>
        private Properties EnsurePropertiesExists(object key)
        {
            Properties prop = _properties[key] as Properties;
            if (prop == null)
            {
                prop = new Properties();
                _properties[key] = prop;
            }
            return prop;
        }
    }
}
