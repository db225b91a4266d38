/*
 * Draws a progress bar whose fill colour follows ProgressBarState when IsUserPaint is on, and
 * otherwise leaves painting to the standard control.
 */
namespace Lannetra.Controls.ProgressIndicator.CustomControls
{
    using System.Drawing;
    using System.Windows.Forms;

    using Lannetra.Controls.ProgressIndicator.Enums;

    /// <summary>
    /// Progress bar that draws itself in the colour of its state (green, yellow, red) while
    /// IsUserPaint is on; otherwise, as for marquee, the standard bar draws itself.
    /// </summary>
    public class CustomProgressBar : ProgressBar
    {
        private ProgressBarState _progressBarState;

        public ProgressBarState ProgressBarState
        {
            get { return _progressBarState; }
            set
            {
                _progressBarState = value;
                Invalidate();
            }
        }

        public bool IsUserPaint
        {
            get { return GetStyle(ControlStyles.UserPaint); }
            set
            {
                // UserPaint routes all painting to OnPaint, and double buffering keeps the repaint
                // from flickering; switching off returns the bar to its native look.
                SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, value);
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!IsUserPaint)
            {
                base.OnPaint(e);
                return;
            }
            Rectangle bounds = ClientRectangle;
            e.Graphics.FillRectangle(SystemBrushes.Control, bounds);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, bounds.Width - 1, bounds.Height - 1);
            int range = Maximum - Minimum;
            // Inner width times progress over the range, computed in long so the product cannot
            // overflow. With width 202, Minimum 0, Maximum 50 and Value 10: 200 * 10 / 50 = 40
            // pixels. A zero range draws no fill.
            int width = range > 0 ? (int)((long)(bounds.Width - 2) * (Value - Minimum) / range) : 0;
            // Error is red, Paused is yellow, and every other state is green.
            Color color = _progressBarState == ProgressBarState.Error ? Color.FromArgb(218, 38, 38)
                : _progressBarState == ProgressBarState.Paused ? Color.FromArgb(218, 203, 38) : Color.FromArgb(6, 176, 37);
            using (var brush = new SolidBrush(color))
            {
                e.Graphics.FillRectangle(brush, 1, 1, width, bounds.Height - 2);
            }
        }
    }
}
