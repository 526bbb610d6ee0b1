using System;
using System.Drawing;
using System.Windows.Forms;

namespace AudioPlayerCTL
{
    /// <summary>
    /// A bar filled to Value of Maximum in ForeColor at Opacity over a transparent back. With
    /// SetValueOnClick, a left press or drag sets Value from the pointer before MouseDown and
    /// MouseMove are raised, so their handlers read the new Value.
    /// </summary>
    public class ProgressBarTX : Control
    {
        private float value;
        private int maximum = 100;
        private float opacity = 1F;

        public ProgressBarTX()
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
        /// May hold fractions and values a little past Maximum; the bar is drawn full then.
        /// </summary>
        public float Value
        {
            get { return value; }
            set { this.value = value; Invalidate(); }
        }

        /// <summary>
        /// 0 (clear) to 1 (solid).
        /// </summary>
        public float Opacity
        {
            get { return opacity; }
            set { opacity = value; Invalidate(); }
        }

        public bool SetValueOnClick { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (maximum <= 0) return;
            float filled = Math.Max(0F, Math.Min(value / maximum, 1F)) * Width;
            int alpha = (int)(Math.Max(0F, Math.Min(opacity, 1F)) * 255);
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, ForeColor)))
            {
                e.Graphics.FillRectangle(brush, 0, 0, filled, Height);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            SetValueFromPointer(e);
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            SetValueFromPointer(e);
            base.OnMouseMove(e);
        }

        private void SetValueFromPointer(MouseEventArgs e)
        {
            if (SetValueOnClick && e.Button == MouseButtons.Left && Width > 0)
            {
                Value = Math.Max(0, Math.Min(e.X, Width)) * (float)maximum / Width;
            }
        }
    }
}
