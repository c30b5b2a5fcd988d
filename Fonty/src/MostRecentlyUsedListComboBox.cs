using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ELLARIO.Fonty
{
    /// <summary>
    /// A ComboBox of the most recently used items, newest first, kept as one string joined by
    /// Separator. Given a drop-down, it also lists the items there as menu items whose Tag is the
    /// item. ItemClicked comes from the combo box (sender: the box) or a menu item (sender: the
    /// item).
    /// </summary>
    public class MostRecentlyUsedListComboBox : ComboBox
    {
        private readonly int _maxItems = 10;
        private readonly ToolStripDropDown _dropDown;
        private readonly List<ToolStripItem> _menuItems = new List<ToolStripItem>();
        // The recent items, kept apart from Items, which the owner may fill with other choices.
        private List<string> _recent = new List<string>();

        public event EventHandler ItemClicked;
        public event EventHandler ItemsChanged;

        public MostRecentlyUsedListComboBox()
        {
            Separator = '|';
            SelectionChangeCommitted += (sender, e) => ItemClicked?.Invoke(this, e);
        }

        public MostRecentlyUsedListComboBox(int maxItems, ToolStripDropDown dropDown)
            : this()
        {
            _maxItems = maxItems;
            _dropDown = dropDown;
        }

        public char Separator { get; set; }

        /// <summary>
        /// Puts the item first; an item already in the list moves up, the oldest fall off.
        /// </summary>
        public void Add(string item)
        {
            if (string.IsNullOrEmpty(item)) return;
            SetItems(new[] { item }.Concat(_recent.Where(i => !string.Equals(i, item, StringComparison.OrdinalIgnoreCase))).ToList());
            ItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        public string Serialize()
        {
            return string.Join(Separator.ToString(), _recent);
        }

        public void Deserialize(string items)
        {
            SetItems((items ?? "").Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Text that is no longer the selected item leaves no item selected, so the typed text is
        /// what counts (Mono keeps the old selection).
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (SelectedIndex >= 0 && (string)SelectedItem != Text)
            {
                string text = Text;
                SelectedIndex = -1;
                Text = text;
            }
            base.OnTextChanged(e);
        }

        private void SetItems(IEnumerable<string> items)
        {
            string text = Text;
            _recent = items.Take(_maxItems).ToList();
            Items.Clear();
            Items.AddRange(_recent.ToArray());
            Text = text;

            if (_dropDown == null) return;
            foreach (ToolStripItem menuItem in _menuItems) _dropDown.Items.Remove(menuItem);
            _menuItems.Clear();
            foreach (string item in Items)
            {
                var menuItem = new ToolStripMenuItem(item) { Tag = item };
                menuItem.Click += (sender, e) => ItemClicked?.Invoke(sender, e);
                _dropDown.Items.Insert(_menuItems.Count, menuItem);
                _menuItems.Add(menuItem);
            }
        }
    }
}
