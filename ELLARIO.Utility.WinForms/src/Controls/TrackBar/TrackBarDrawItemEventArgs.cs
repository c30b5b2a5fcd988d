/*
 * Carries the graphics surface, bounds and item state an owner-draw handler needs to paint one
 * part of a track bar; all three are set in the constructor and exposed read-only.
 */
using System;
using System.Drawing;

namespace ELLARIO.Utility.WinForms.Controls.TrackBar
{
    public class TrackBarDrawItemEventArgs : EventArgs
    {
        public TrackBarDrawItemEventArgs(Graphics graphics, Rectangle bounds, TrackBarItemState state)
        {
            this._graphics = graphics;
            this._bounds = bounds;
            this._state = state;
        }

        Rectangle _bounds;

        public Rectangle Bounds
        {
            get { return _bounds; }
        }
        Graphics _graphics;

        public Graphics Graphics
        {
            get { return _graphics; }
        }

        TrackBarItemState _state;

        public TrackBarItemState State
        {
            get { return _state; }
        }
    }
}
