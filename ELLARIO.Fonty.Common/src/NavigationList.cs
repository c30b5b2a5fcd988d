using ELLARIO.Utility.Extensions;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace ELLARIO.Fonty
{
    /// <summary>
    /// Manage a list of named locations with a specific location which you've "moved" to, from which there are "back" and
    /// "forward" locations available.   Just like web browser history.
    /// </summary>
    [Serializable]
    public class NavigationList : INotifyPropertyChanged
    {
        /// <summary>
        /// An item that contains this character is split into several items when restored.
        /// </summary>
        const char SERIALIZATION_SEPARATOR = '|';
        StackList<String> _backItems;
        StackList<String> _forwardItems;
        int _currentPosition;
        String _currentItem;
        public event PropertyChangedEventHandler PropertyChanged;

        public StackList<String> BackItems
        {
            get { return _backItems; }
            set { _backItems = value; OnPropertyChanged("BackItems"); }
        }
        public StackList<String> ForwardItems
        {
            get { return _forwardItems; }
            set { _forwardItems = value; OnPropertyChanged("ForwardItems"); }
        }

        int Count
        {
            get
            {
                // A position of -1 means the list is empty; otherwise the count is the back items,
                // the current item and the forward items.
                return _currentPosition == -1 ? 0 : BackItems.Count + 1 + ForwardItems.Count;
            }
        }
        /// <summary>
        /// Setting position will move to items but that behavior will not be reflected on return to the caller.
        /// </summary>
        public int CurrentPosition
        {
            get { return _currentPosition; }
            // Only stores the number and does not move items between the lists; SetPosition does
            // the moving. -1 also clears the current item.
            set
            {
                _currentPosition = value;
                if (value == -1)
                {
                    _currentItem = null;
                    OnPropertyChanged("CurrentItem");
                }
                OnPropertyChanged("CurrentPosition");
            }
        }

        public string CurrentItem
        {
            get { return _currentItem; }
        }

        public NavigationList()
        {
            _backItems = new StackList<string>();
            _forwardItems = new StackList<string>();
            _currentPosition = -1;
        }

        /// <summary>
        /// A self-check built on Debug.Assert, so it asserts nothing in Release builds.
        /// </summary>
        public static void Test()
        {
            NavigationList nl = new NavigationList();
            nl.AddNew("1");
            nl.AddNew("2");
            nl.AddNew("3");
            nl.AddNew("4");
            nl.AddNew("5");
            nl.GoBack(2);
            Debug.Assert(nl.CurrentItem == "3");
            var x = nl.Serialize();
            Debug.Assert(x == "2|1|2|3|4|5");

            nl = NavigationList.Deserialize(x);

            Debug.Assert(nl.BackItems.Count == 2);
            Debug.Assert(nl.ForwardItems.Count == 2);
            Debug.Assert(nl.BackItems[1] == "1");
            Debug.Assert(nl.BackItems[0] == "2");
            Debug.Assert(nl.CurrentItem == "3");
            Debug.Assert(nl.ForwardItems[0] == "4");
            Debug.Assert(nl.ForwardItems[1] == "5");

            nl.GoBack(2);
            Debug.Assert(nl.CurrentItem == "1");
            nl.GoBack(1);
            Debug.Assert(nl.CurrentItem == "1");
            nl.GoForward(2);
            Debug.Assert(nl.CurrentItem == "3");
            nl.GoForward(2);
            Debug.Assert(nl.CurrentItem == "5");
            nl.GoForward(1);
            Debug.Assert(nl.CurrentItem == "5");

            x = nl.Serialize();
            Debug.Assert(x == "4|1|2|3|4|5");

        }

        /// <summary>
        /// Parse the serialized value, creting new NavigationList when validated.   On error will just make an empty
        /// NavigationList.  Stored values are presumed to be validated so no to try move around to the current item.
        /// If requesting to move past end of a list after restoration it will quietly not happen.
        /// </summary>
        /// <param name="serializedValue"></param>
        /// <returns></returns>
        public static NavigationList Deserialize(string serializedValue)
        {
            // Format: the number of back items, then the back items from oldest to newest, the
            // current item, then the forward items from nearest onward. For example, "2|1|2|3|4|5"
            // gives back items 1 and 2, current 3, and forward items 4 and 5.
            NavigationList nl = new NavigationList();
            // Empty segments are dropped, so "2||1" reads the same as "2|1".
            var strings = serializedValue.SplitRemoveEmpties('|');
            if (strings.Length == 0)
                return nl;

            var i = 0;
            // A first segment that is no number, or more back items than are given, is an error.
            if (!int.TryParse(strings[0], out i) || i >= strings.Length)
            {
                return nl;
            }
            nl._currentPosition = i;

            // Can still keep as many of the back items as are available ...
            var sx = 1;
            if(i >= 0)
            {
                // Each push goes to the front, so the newest back item ends at index 0, the same
                // order AddNew builds.
                for (; sx <= i; sx++)
                {
                    if(nl._backItems.Count == 0 || nl._backItems.Peek() != strings[sx])
                        nl._backItems.Push(strings[sx]);
                }

                // If the string ends before this point, CurrentItem stays null.
                if (sx < strings.Length)
                    nl._currentItem = strings[sx++];

                // Appended in order, so index 0 is the next item forward.
                for (; sx < strings.Length; sx++)
                {
                    if (nl._forwardItems.Count == 0 || nl._forwardItems.Peek(-1) != strings[sx])
                        nl._forwardItems.Add(strings[sx]); // FIFO
                }
            }

            return nl;
        }

        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            // Back items are written from the end of the list backwards, so the oldest comes
            // first, matching what Deserialize reads.
            sb.Append(_backItems.Count.ToString());
            for (int i = _backItems.Count - 1; i >= 0; i--)
            {
                sb.Append(SERIALIZATION_SEPARATOR);
                sb.Append(_backItems[i]);
            }
            // A null current item is left out, so an empty list serializes as "0".
            if (_currentItem != null)
            {
                sb.Append(SERIALIZATION_SEPARATOR);
                sb.Append(_currentItem);
            }
            for (int i = 0; i < _forwardItems.Count; i++)
            {
                sb.Append(SERIALIZATION_SEPARATOR);
                sb.Append(_forwardItems[i]);
            }
            return sb.ToString();
        }

        public void Clear()
        {
            _backItems.Clear();
            _forwardItems.Clear();
            _currentItem = null;
            _currentPosition = -1;
            OnPropertyChanged("CurrentItem");
            OnPropertyChanged("CurrentPosition");
            OnPropertyChanged("BackItems");
            OnPropertyChanged("ForwardItems");
            OnPropertyChanged("Count");
        }

        /// <summary>
        /// Add a new item
        /// </summary>
        /// <param name="item"></param>
        public void AddNew(String item)
        {
            // The current item moves to the back list unless it equals the newest back entry. The
            // position becomes the back count, for example 4 after adding five items, and the
            // forward list is cleared as in a browser.
            if (_currentItem != null)
            {
                if (_backItems.Count == 0 || _backItems.Peek() != _currentItem)
                    _backItems.Push(_currentItem);
            }
            _currentPosition = _backItems.Count;
            _currentItem = item;
            _forwardItems.Clear();
            OnPropertyChanged("CurrentItem");
            OnPropertyChanged("CurrentPosition");
            OnPropertyChanged("BackItems");
            OnPropertyChanged("ForwardItems");
            OnPropertyChanged("Count");
        }

        /// <summary>
        /// Back one step.
        /// </summary>
        public void GoBack()
        {
            GoBack(1);
        }
        public void GoBack(int positions)
        {
            SetPosition(_currentPosition - positions);
        }
        public void GoForward()
        {
            GoForward(1);
        }
        public void GoForward(int positions)
        {
            SetPosition(_currentPosition + positions);
        }
        /// <summary>
        /// Moves one step at a time and stops at 0 or at Count - 1, so out-of-range targets are
        /// clamped without error. In the test, going back 1 from the first item stays there.
        /// </summary>
        public void SetPosition(int newPos)
        {
            while (newPos < _currentPosition && _currentPosition > 0)
            {
                // The item being left goes onto the front of the forward list unless it already
                // equals the item there.
                if (_currentItem != null)
                    if (_forwardItems.Count == 0 || _forwardItems.Peek() != _currentItem)
                        _forwardItems.Push(_currentItem);
                _currentItem = _backItems.Pop();
                _currentPosition--;
            }
            while (newPos > _currentPosition && _currentPosition < Count - 1)
            {
                if (_currentItem != null)
                    if (_backItems.Count == 0 || _backItems.Peek() != _currentItem)
                        _backItems.Push(_currentItem);
                _currentItem = _forwardItems.Pop();
                _currentPosition++;
            }
            OnPropertyChanged("CurrentItem");
            OnPropertyChanged("CurrentPosition");
            OnPropertyChanged("BackItems");
            OnPropertyChanged("ForwardItems");
            OnPropertyChanged("Count");
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
