/*
 * Panel that paints itself as a rounded box with a gradient header, a reversed gradient separator
 * band, a solid body and a border line. The outline is kept in one GraphicsPath that Update
 * rebuilds from the size and corner diameters on resize and on most property changes. OnPaint only
 * fills and strokes that path. Radii are exposed as properties but stored as diameters, and the
 * header colours follow the system Control colour.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Tallatix.InternetUpdate
{
    public class RoundedGroup2 : Panel
    {
        /// <summary>
        /// Default 0, and passed unchanged as the pen width when the border is drawn.
        /// </summary>
        private int _borderWidth;
        private Container components;

        /// <summary>
        /// Outline shared by Update and OnPaint. It is reused through Reset rather than replaced,
        /// and disposed with the control.
        /// </summary>
        private GraphicsPath _path = new GraphicsPath();
        /// <summary>
        /// A header height of 0 makes the whole panel one gradient, with no separator or body fill.
        /// </summary>
        private int _headerHeight = 64;
        private int _separatorHeight = 8;
        private Color _colorBorder = SystemColors.ControlDark;
        /// <summary>
        /// The header gradient runs from a lightened Control colour down to the plain Control
        /// colour.
        /// </summary>
        private Color _colorHeaderFrom = GetSystemColor(true);
        private Color _colorHeaderTo = GetSystemColor(false);
        private int _DiameterTop = 24;
        private int _DiameterBottom = 24;

        #region constructors and finalization
        public RoundedGroup2()
        {
            InitializeComponent();

            // ResizeRedraw repaints the whole control on every resize. The other two styles draw
            // through one buffered pass to avoid flicker.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                if (_path != null)
                    _path.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
        }

        #endregion


        /// <summary>
        /// The lighter variant adds 25 to each channel, capped at 255, and keeps alpha. Example:
        /// Control 212,208,200 becomes 237,233,225, while 240,240,240 becomes 255,255,255.
        /// </summary>
        internal static Color GetSystemColor(bool bLighter)
        {
            if (bLighter)
            {
                return Color.FromArgb(SystemColors.Control.A, 
                    SystemColors.Control.R + 25 < Color.White.R ? SystemColors.Control.R + 25 : Color.White.R,
                    SystemColors.Control.G + 25 < Color.White.G ? SystemColors.Control.G + 25 : Color.White.G,
                    SystemColors.Control.B + 25 < Color.White.B ? SystemColors.Control.B + 25 : Color.White.B);
            }
            else
            {
                return SystemColors.Control;
            }
        }

        #region paint methods

        // Builds a rounded rectangle outline.
        // It's a little less complicated than the drawing method.
        // the input parameters may have properties which lead to unexpected results.
        private static void UpdatePath(GraphicsPath outline, int width, int height, int diameterTop, int diameterBottom)
        {
            // Arcs run clockwise from the top-left corner (180°) through top-right, bottom-right
            // and bottom-left. GraphicsPath joins consecutive arcs with straight edges, and
            // CloseFigure adds the left side. A diameter of 0 replaces that pair of corners with
            // one straight line.
            if (diameterTop > 0)
            {
                outline.AddArc(0, 0, diameterTop, diameterTop, 180, 90);
                outline.AddArc(width - diameterTop, 0, diameterTop, diameterTop, 270, 90);
            }
            else
            {
                outline.AddLine(0, 0, width, 0);
            }
            if (diameterBottom > 0)
            {
                outline.AddArc(width - diameterBottom, height - diameterBottom, diameterBottom, diameterBottom, 0, 90);
                outline.AddArc(0, height - diameterBottom, diameterBottom, diameterBottom, 90, 90);
            }
            else
            {
                outline.AddLine(new Point(width, height), new Point(0, height));
            }
            outline.CloseFigure();
        }


        internal void Update(bool refresh)
        {
            this._path.Reset();
            // Diameters are capped at the shorter side so the arcs fit; a 100 by 20 panel with
            // diameter 24 uses 20. Width-1 and Height-1 keep the right and bottom edges inside the
            // client area, where they can still be drawn.
            int smallSize = Math.Min(Width, Height);
            smallSize = Math.Max(0, smallSize);
            int top = Math.Min(smallSize, _DiameterTop);
            int bottom = Math.Min(smallSize, _DiameterBottom);
            UpdatePath(_path, Width - 1, Height - 1, top, bottom);

            if (refresh)
            {
                Refresh();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // A zero or negative size is skipped, leaving the previous path in place.
            if (Width > 0 && Height > 0)
            {
                Update(false);
            }
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Any exception during painting is swallowed, so drawing stops where it failed and no
            // error leaves OnPaint.
            try
            {
                // With a header height of 0 the gradient spans the full height. A control height
                // of 0 then means nothing is drawn, not even the border.
                Rectangle rectTop = new Rectangle(0, 0, Width, _headerHeight == 0 ? Height : _headerHeight);
                if (rectTop.Height == 0)
                    return;

                // The whole outline is filled with the header gradient first. Below rectTop the
                // brush repeats, and the body fill painted later covers that part when a body
                // exists.
                using (Brush brush = new LinearGradientBrush(rectTop, _colorHeaderFrom, _colorHeaderTo, LinearGradientMode.Vertical))
                {
                    e.Graphics.FillPath(brush, _path);
                }
                if (_headerHeight > 0 && _separatorHeight > 0)
                {
                    Rectangle rectSeparator = new Rectangle(0, _headerHeight, Width, _separatorHeight);
                    using (Brush brush = new LinearGradientBrush(rectSeparator, _colorHeaderTo, _colorHeaderFrom, LinearGradientMode.Vertical))
                    {
                        e.Graphics.FillRectangle(brush, rectSeparator);
                    }
                }
                // The body is drawn only when there is a header and header plus separator leave
                // room below; it uses the To colour.
                if (_headerHeight > 0 && _headerHeight+_separatorHeight < Height)
                {
                    Rectangle rectBottom = new Rectangle(0, _headerHeight+_separatorHeight, Width, Height);
                    using (SolidBrush brush = new SolidBrush(_colorHeaderTo))
                    {
                        e.Graphics.FillRectangle(brush, rectBottom);
                    }
                }
                // The border is stroked last, centred on the path, with anti-aliasing so the
                // curved corners are smooth.
                using (Pen p = new Pen(_colorBorder, _borderWidth))
                {
                    p.Alignment = PenAlignment.Center;
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    e.Graphics.DrawPath(p, _path);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
        #region events


        /// <summary>
        /// Resets both header colours from the new system colours, replacing any values set through
        /// ColorHeaderFrom or ColorHeaderTo.
        /// </summary>
        protected override void OnSystemColorsChanged(EventArgs e)
        {
            _colorHeaderFrom = GetSystemColor(true);
            _colorHeaderTo = GetSystemColor(false);

            base.OnSystemColorsChanged(e);
        }


        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the text, which should be displayed as a label in the "header".
        /// </summary>
        [Category("Round Panel Extensions")]
        [Description("The text to display in the header.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override String Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                Update(true);
            }
        }

        /// <summary>
        /// Gets or sets the border width.
        /// </summary>
        [Description("The border width.")]
        [Category("Round Panel Extensions")]
        public int BorderWidth
        {
            get
            {
                return _borderWidth;
            }
            set
            {
                _borderWidth = value;
                Update(true);
            }
        }

        /// <summary>
        /// Gets or sets the header height. 0 means no body.
        /// </summary>
        [Category("Round Panel Extensions")]
        [Description("The header height (0 means no body).")]
        public int HeaderHeight
        {
            get
            {
                return _headerHeight;
            }
            set
            {
                _headerHeight = value;
                Update(true);
            }
        }

        /// <summary>
        /// Gets or sets the height of the separator to draw after the header.
        /// </summary>
        [Category("Round Panel Extensions")]
        [Description("The separator height.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SeparatorHeight
        {
            get
            {
                return _separatorHeight;
            }
            set
            {
                _separatorHeight = value;
                Update(true);
            }
        }

        /// <summary>
        /// Sets both the top and bottom border radius.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BorderRadius
        {
            set
            {
                // Each of the two setters already rebuilds and repaints, and this property has no
                // getter.
                BorderRadiusTop = value;
                BorderRadiusBottom = value;
                Update(true);
            }
        }

        /// <summary>
        /// Gets or sets the top border radius.
        /// </summary>
        [Description("The top border radius.")]
        [Category("Round Panel Extensions")]
        public int BorderRadiusTop
        {
            get
            {
                return _DiameterTop / 2;
            }
            set
            {
                // Stored as a diameter, with negatives clamped to 0. The getter halves it with
                // integer division, so setting 5 reads back 5 and setting -3 reads back 0.
                _DiameterTop = Math.Max(0, value * 2);
                Update(true);
            }
        }
        /// <summary>
        /// Gets or sets the bottom border radius.
        /// </summary>
        [Description("The bottom border radius.")]
        [Category("Round Panel Extensions")]
        public int BorderRadiusBottom
        {
            get
            {
                return _DiameterBottom / 2;
            }
            set
            {
                _DiameterBottom = Math.Max(0, value * 2);
                Update(true);
            }
        }

        /// <summary>
        /// Gets or sets the color of the gradient for the header, from top to bottom .
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Round Panel Extensions")]
        [Description("The header color \'from\'")]
        public Color ColorHeaderFrom
        {
            get { return _colorHeaderFrom; }
            // There is no Update or Invalidate here, so a new colour appears only at the next
            // paint.
            set { _colorHeaderFrom = value; }
        }

        /// <summary>
        /// Gets or sets the color of the gradient for the header, from top to bottom.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Round Panel Extensions")]
        [Description("The header color \'from\'")]
        public Color ColorHeaderTo
        {
            get { return _colorHeaderTo; }
            set { _colorHeaderTo = value; }
        }

        #endregion
    }
}
