/*
 * Extends the grid so that each mouse press on a row either starts a drag-and-drop or changes the
 * row selection, depending on ClickDragMode. OnMouseDown records the pressed buttons, the hit row
 * and column, and whether the hit cell was already selected. OnMouseMove, OnCellMouseDown and
 * OnCellMouseUp read those fields afterwards. In Smart mode, a plain press on a selected cell arms
 * a small box around the cursor, and DragDropStarted fires once the cursor leaves it with the left
 * button held. _protectCurrentSelection keeps the base cell handling from changing the selection
 * in the meantime.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using ELLARIO.Utility.Extensions;

namespace ELLARIO.Fonty.Controls
{
    /// <summary>
    /// Read by OnMouseDown and CheckStartDragAndDrog to choose what a press on a row starts.
    /// </summary>
    public enum ClickDragModes
    {
        [Description("Begin a drag and drop operation.")]
        DragAndDrop,
        [Description("Begin a multiple selection.")]
        MultiSelect,
        [Description("If the clicked cell is selected, and Control and Shift keys are not pressed, start a drag and drop operation. Otherwise, start a selection.")]
        Smart,
    }

    public class DataGridView : System.Windows.Forms.DataGridView
    {
        /// <summary>
        /// The DefaultValue attribute only informs the designer; the constructor is what actually
        /// sets Smart.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(ClickDragModes.Smart)]
        [Description("Gets or sets what operation is started when the user clicks on the grid.")]
        public ClickDragModes ClickDragMode { get; set; }

        /// <summary>
        /// Makes the base's protected scroll bar readable from outside the grid; the same applies
        /// to HorizontalScrollBar below.
        /// </summary>
        public new ScrollBar VerticalScrollBar
        {
            get { return base.VerticalScrollBar; }
        }

        public new ScrollBar HorizontalScrollBar
        {
            get { return base.HorizontalScrollBar; }
        }

        #region Constructor
        public DataGridView()
            : base()
        {
            ClickDragMode = ClickDragModes.Smart;
            // Rows come only from the bound list. Mono shows the new-row line even for a list that
            // does not allow new items, and that row has no DataBoundItem.
            AllowUserToAddRows = false;
        }
        #endregion

        #region Events
        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check.
        /// </summary>
        [Browsable(true)]
        [Category("Mouse")]
        [Description("Occurs when a cell is clicked a drag and drop operation is started, as allowed by the ClickDragMode.")]
        public event MouseEventHandler DragDropStarted = delegate { };

        [Browsable(true)]
        [Category("Mouse")]
        [Description("Occurs when a cell is clicked and a multiple selection operation is started, as allowed by the ClickDragMode.")]
        public event MouseEventHandler MultiSelectStarted = delegate { };
        #endregion

        /// <summary>
        /// While a press on an already selected cell is pending, the base handler is skipped so
        /// that it cannot change the existing multi-row selection before a possible drag.
        /// OnMouseDown sets the flag before it calls its base handler.
        /// </summary>
        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            if (!_protectCurrentSelection)
            {
                base.OnCellMouseDown(e);
            }
        }

        /// <summary>
        /// Taken from Control.MouseButtons, which is the state of all buttons at the press rather
        /// than e.Button. OnCellMouseUp only collapses the selection when the left button was among
        /// them.
        /// </summary>
        MouseButtons _clickedMouseButton;
        /// <summary>
        /// The row index from the hit test is -1 when the press is not on a row. In that case the
        /// switch below is skipped and the selection fields are reset.
        /// </summary>
        int _clickedRowIndex;
        int _clickedColIndex;
        /// <summary>
        /// Selection state of the hit cell before this press changed anything. A row-header press
        /// has column -1, so this stays false.
        /// </summary>
        bool _clickedCellIsSelected;
        /// <summary>
        /// True from a press on a selected cell until the next cell mouse-up. It is also set when
        /// Escape cancels a drag.
        /// </summary>
        bool _protectCurrentSelection;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _clickedMouseButton = Control.MouseButtons;
            var hitTest = HitTest(e.X, e.Y);
            _clickedRowIndex = hitTest.RowIndex;
            _clickedColIndex = hitTest.ColumnIndex;
            if (_clickedRowIndex >= 0 && _clickedColIndex >= 0)
            {
                var row = Rows[_clickedRowIndex];
                var col = row.Cells[_clickedColIndex];
                _clickedCellIsSelected = col.Selected;
                _protectCurrentSelection = _clickedCellIsSelected;
            }
            else
            {
                _protectCurrentSelection = false;
                _clickedCellIsSelected = false;
            }
            bool doMouseDown = true;
            // Only left or right presses on a row choose an operation. Every other press goes
            // straight to the base handler.
            if (_clickedRowIndex >= 0 && e.Button.HasAnyFlag(MouseButtons.Left, MouseButtons.Right))
            {
                #region Determine operation
                switch (ClickDragMode)
                {
                    case ClickDragModes.DragAndDrop:
                        #region DragAndDrop
                        OnDragDropStarted(e);
                        #endregion
                        break;
                    case ClickDragModes.MultiSelect:
                        #region MultiSelect
                        OnMultiSelectStarted(e);
                        // With no modifier keys, the row is added to the selection and the base
                        // handler still runs. With Control, the row is toggled and the base is
                        // skipped so that it does not undo the toggle. With Shift, the base
                        // extends the range.
                        if (ModifierKeys == Keys.None)
                        {
                            Rows[_clickedRowIndex].Selected = true;
                        }
                        else if (ModifierKeys.HasFlag(Keys.Control))
                        {
                            Rows[_clickedRowIndex].Selected = !_clickedCellIsSelected;
                            doMouseDown = false;
                        }
                        else if (ModifierKeys.HasFlag(Keys.Shift))
                            doMouseDown = true;
                        #endregion
                        break;
                    case ClickDragModes.Smart:
                        #region Smart
                        // True here only when the hit cell was selected and neither Control nor
                        // Shift is held. Otherwise the press is handled as a selection.
                        if (CheckStartDragAndDrog())
                        {
                            if (_clickedCellIsSelected)
                            {
                                var pt = Cursor.Position;
                                // Cursor.Position is in screen coordinates. For example, a cursor
                                // at (200,300) gives a box covering x 195–204 and y 295–304, so
                                // moving to x 205 leaves it and starts the drag.
                                _dragBounds = new Rectangle(pt.X - 5, pt.Y - 5, 10, 10);
                            }
                            else
                            {
                                _dragBounds = Rectangle.Empty;
                            }
                        }
                        else
                        {
                            OnMultiSelectStarted(e);
                            if (ModifierKeys == Keys.None)
                            {
                                // A plain right-click first clears the selection, so that only the
                                // clicked row stays selected. A plain left-click instead collapses
                                // the selection on mouse-up.
                                if (e.Button.HasFlag(MouseButtons.Right))
                                    ClearSelection();
                                Rows[_clickedRowIndex].Selected = true;
                            }
                            else if (ModifierKeys.HasFlag(Keys.Control))
                            {
                                Rows[_clickedRowIndex].Selected = !_clickedCellIsSelected;
                                doMouseDown = false;
                            }
                            else if (ModifierKeys.HasFlag(Keys.Shift))
                                doMouseDown = true;
                        }
                        #endregion
                        break;
                }
                #endregion
            }
            if (doMouseDown)
                base.OnMouseDown(e);
        }

        Rectangle _dragBounds = Rectangle.Empty;


        protected override void OnMouseMove(MouseEventArgs e)
        {
            // A drag fires only while the box is armed and the left button is still down.
            if (_dragBounds != Rectangle.Empty && Control.MouseButtons.HasFlag(MouseButtons.Left))
            {
                var pt = Cursor.Position;
                if (!_dragBounds.Contains(pt))
                {
                    // OnDragDropStarted disarms the box, so DragDropStarted fires once per press.
                    OnDragDropStarted(e);
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnCellMouseUp(DataGridViewCellMouseEventArgs e)
        {
            // Every mouse-up disarms a pending drag and ends selection protection.
            _dragBounds = Rectangle.Empty;
            _protectCurrentSelection = false;
            // A plain left click released on the row it started on reduces the selection to that
            // row. This is how clicking inside a multi-selection without dragging selects just one
            // row.
            if (e.RowIndex == _clickedRowIndex && e.RowIndex >= 0 && !Control.ModifierKeys.HasAnyFlag(Keys.Control, Keys.Shift) && _clickedMouseButton.HasFlag(MouseButtons.Left))
            {
                ClearSelection();
                Rows[e.RowIndex].Selected = true;
            }
            base.OnCellMouseUp(e);
        }

        protected override void SetSelectedRowCore(int rowIndex, bool selected)
        {
            base.SetSelectedRowCore(rowIndex, selected);
        }


        /// <summary>
        /// Returns true for DragAndDrop on a row and false for MultiSelect. In Smart mode it
        /// returns true only for a selected cell pressed without Control or Shift.
        /// </summary>
        private bool CheckStartDragAndDrog()
        {
            if (_clickedRowIndex <= -1)
                return false;
            if (ClickDragMode == ClickDragModes.MultiSelect)
                return false;
            if (ClickDragMode == ClickDragModes.Smart)
            {
                if (!_clickedCellIsSelected)
                    return false;
                var modKeys = Control.ModifierKeys;
                if (modKeys.HasFlag(Keys.Control) || modKeys.HasFlag(Keys.Shift))
                    return false;
            }
            return true;
        }

        #region Event Sender

        /// <summary>
        /// When Escape cancels a drag, the flag makes the base cell mouse-down handling skip until
        /// the next press or mouse-up resets it.
        /// </summary>
        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
        {
            if (qcdevent.EscapePressed)
                _protectCurrentSelection = true;
            base.OnQueryContinueDrag(qcdevent);
        }

        protected virtual void OnDragDropStarted(MouseEventArgs e)
        {
            // Disarming here stops OnMouseMove from raising the event again during the same press.
            _dragBounds = Rectangle.Empty;
            Console.WriteLine("Start DragAndDrop");
            DragDropStarted(this, e);
        }

        protected virtual void OnMultiSelectStarted(MouseEventArgs e)
        {
            Console.WriteLine("Start MultiSelection");
            MultiSelectStarted(this, e);
        }

        #endregion
    }
}
