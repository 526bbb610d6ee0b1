/*
 * Draws a gray track across the middle with the part up to Value in ForeColor and a small black
 * thumb at its end. Left-button presses and drags become Value changes, and each real change
 * repaints and raises ValueChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AudioPlayerCTL
{
    /// <summary>
    /// A horizontal slider from 0 to Maximum; clicking or dragging with the left button sets Value.
    /// </summary>
    public class SliderControlEX : UserControl
    {
        private int maximum = 100;
        private int value;

        public event EventHandler ValueChanged;

        public SliderControlEX()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; Invalidate(); }
        }

        /// <summary>
        /// Raises ValueChanged when the value changes.
        /// </summary>
        public int Value
        {
            get { return value; }
            set
            {
                // Returning early on an equal value means a drag that stays on the same step
                // neither repaints nor raises ValueChanged again.
                if (this.value == value) return;
                this.value = value;
                Invalidate();
                if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int y = Height / 2;
            // Thumb position: with Width 101 and Maximum 100, Value 40 gives 40 * 100 / 100 = 40.
            // Integer division rounds down, and a Maximum of 0 or less keeps it at the left edge.
            int filled = maximum > 0 ? value * (Width - 1) / maximum : 0;
            using (Pen track = new Pen(Color.Gray, 3))
            using (Pen level = new Pen(ForeColor, 3))
            {
                e.Graphics.DrawLine(track, 0, y, Width - 1, y);
                e.Graphics.DrawLine(level, 0, y, filled, y);
                e.Graphics.FillRectangle(Brushes.Black, Math.Max(0, filled - 2), y - 5, 4, 10);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The base call runs first, so MouseDown handlers still see the Value from before this
            // press.
            base.OnMouseDown(e);
            SetValueFromPointer(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SetValueFromPointer(e);
        }

        private void SetValueFromPointer(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && Width > 1)
            {
                // X is clamped to 0 through Width - 1 and then scaled: with Width 101 and Maximum
                // 100, any X past the right edge gives 100.
                Value = Math.Max(0, Math.Min(e.X, Width - 1)) * maximum / (Width - 1);
            }
        }
    }
}
