// Stand-in for DevExpress.Utils appearances, DevExpress.Utils.Drawing, DevExpress.LookAndFeel and
// DevExpress.XtraEditors.Controls.BorderStyles: only the members the parts call, doing the real work.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>
    /// Mostly plain value holders; Combine merges appearances by the first value set, and
    /// GraphicsCache keeps one brush and one pen per colour until disposed.
    /// </summary>
    public enum HorzAlignment { Default, Near, Center, Far }

    public enum VertAlignment { Default, Top, Center, Bottom }

    /// <summary>A set of colours and font; an empty colour or a null font means "not set".</summary>
    public class AppearanceObject
    {
        /// <summary>
        /// Setting these only stores the value, unlike DevExpress, where assigning a colour or font
        /// also switches on the matching Options flag and raises a change notification.
        /// </summary>
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color ForeColor { get; set; }
        public Color BorderColor { get; set; }
        /// <summary>Never null: an appearance without a font of its own gives the default font.</summary>
        public Font Font
        {
            get { return _font ?? Control.DefaultFont; }
            set { _font = value; }
        }

        internal bool IsFontSet { get { return _font != null; } }

        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }

        private Font _font;
    }

    /// <summary>The values an appearance falls back to where nothing is set.</summary>
    public class AppearanceDefault
    {
        public AppearanceDefault(Color foreColor, Color backColor)
            : this(foreColor, backColor, Color.Empty, Color.Empty, null, HorzAlignment.Default, VertAlignment.Default) { }

        public AppearanceDefault(Color foreColor, Color backColor, Color borderColor)
            : this(foreColor, backColor, borderColor, Color.Empty, null, HorzAlignment.Default, VertAlignment.Default) { }

        public AppearanceDefault(Color foreColor, Color backColor, HorzAlignment hAlignment, VertAlignment vAlignment)
            : this(foreColor, backColor, Color.Empty, Color.Empty, null, hAlignment, vAlignment) { }

        public AppearanceDefault(Color foreColor, Color backColor, HorzAlignment hAlignment, VertAlignment vAlignment, Font font)
            : this(foreColor, backColor, Color.Empty, Color.Empty, font, hAlignment, vAlignment) { }

        public AppearanceDefault(Color foreColor, Color backColor, Color borderColor, Color backColor2, Font font, HorzAlignment hAlignment, VertAlignment vAlignment)
        {
            ForeColor = foreColor;
            BackColor = backColor;
            BorderColor = borderColor;
            BackColor2 = backColor2;
            Font = font;
            HAlignment = hAlignment;
            VAlignment = vAlignment;
        }

        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public Color BackColor2 { get; set; }
        public Font Font { get; set; }
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
    }

    public static class AppearanceHelper
    {
        /// <summary>Sets each value of <paramref name="destination"/> to the first one set in
        /// <paramref name="appearances"/>, else to the default's.</summary>
        public static void Combine(AppearanceObject destination, AppearanceObject[] appearances, AppearanceDefault defaults)
        {
            destination.ForeColor = First(appearances, a => a.ForeColor, defaults.ForeColor);
            destination.BackColor = First(appearances, a => a.BackColor, defaults.BackColor);
            destination.BackColor2 = First(appearances, a => a.BackColor2, defaults.BackColor2);
            destination.BorderColor = First(appearances, a => a.BorderColor, defaults.BorderColor);
            destination.Font = null;
            destination.HAlignment = defaults.HAlignment;
            destination.VAlignment = defaults.VAlignment;
            foreach (AppearanceObject a in appearances)
            {
                if (!destination.IsFontSet && a != null && a.IsFontSet) destination.Font = a.Font;
                if (destination.HAlignment == HorzAlignment.Default && a != null) destination.HAlignment = a.HAlignment;
            }
            if (!destination.IsFontSet) destination.Font = defaults.Font;
        }

        private static Color First(AppearanceObject[] appearances, Func<AppearanceObject, Color> get, Color fallback)
        {
            foreach (AppearanceObject a in appearances)
            {
                if (a != null && !get(a).IsEmpty) return get(a);
            }
            return fallback;
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    [Flags]
    public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }

    /// <summary>Brushes and pens by colour for one paint pass.</summary>
    public class GraphicsCache : IDisposable
    {
        private readonly Dictionary<Color, SolidBrush> _brushes = new Dictionary<Color, SolidBrush>();
        private readonly Dictionary<Color, Pen> _pens = new Dictionary<Color, Pen>();

        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; private set; }

        public SolidBrush GetSolidBrush(Color color)
        {
            SolidBrush brush;
            if (!_brushes.TryGetValue(color, out brush)) _brushes[color] = brush = new SolidBrush(color);
            return brush;
        }

        public Pen GetPen(Color color)
        {
            Pen pen;
            if (!_pens.TryGetValue(color, out pen)) _pens[color] = pen = new Pen(color);
            return pen;
        }

        public void Dispose()
        {
            foreach (SolidBrush b in _brushes.Values) b.Dispose();
            foreach (Pen p in _pens.Values) p.Dispose();
            _brushes.Clear();
            _pens.Clear();
        }
    }

    public class GraphicsInfo
    {
        public Graphics Graphics { get; set; }
    }

    public class ObjectInfoArgs
    {
        public ObjectInfoArgs(GraphicsCache cache, Rectangle bounds)
        {
            Cache = cache;
            Bounds = bounds;
        }

        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; set; }
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    /// <summary>
    /// Plain values: changing Style or the theme flags repaints nothing and raises no event here,
    /// whereas DevExpress repaints the controls using the look and feel and raises StyleChanged.
    /// </summary>
    public class UserLookAndFeel
    {
        public bool UseWindowsXPTheme { get; set; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public LookAndFeelStyle Style { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
}
