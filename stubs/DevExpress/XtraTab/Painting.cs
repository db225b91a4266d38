// Stand-in for DevExpress.XtraTab.Registrator (paint styles) and DevExpress.XtraTab.Drawing (the
// flat painter): a paint style names the view info and painter a tab control uses.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab.Drawing;
using DevExpress.XtraTab.ViewInfo;

namespace DevExpress.XtraTab.Registrator
{
    public class FlatViewInfoRegistrator
    {
        public virtual string ViewName { get { return "Flat"; } }

        public virtual BaseTabPainter CreatePainter(IXtraTab tabControl)
        {
            return new FlatTabPainter(tabControl);
        }

        public virtual BaseTabHeaderViewInfo CreateHeaderViewInfo(BaseTabControlViewInfo viewInfo)
        {
            return new FlatTabHeaderViewInfo(viewInfo);
        }

        public virtual BaseTabControlViewInfo CreateViewInfo(IXtraTab tabControl)
        {
            return new BaseTabControlViewInfo(tabControl, this);
        }

        public Hashtable GetDefaultAppearances(IXtraTab tabControl)
        {
            Hashtable defaultAppearances = new Hashtable();
            RegisterDefaultAppearances(tabControl, defaultAppearances);
            return defaultAppearances;
        }

        protected virtual void RegisterDefaultAppearances(IXtraTab tabControl, Hashtable defaultAppearances)
        {
            defaultAppearances[TabPageAppearance.Default] = new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, HorzAlignment.Center, VertAlignment.Center);
            defaultAppearances[TabPageAppearance.Header] = new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, SystemColors.ControlDark);
            defaultAppearances[TabPageAppearance.HeaderNonSelect] = new AppearanceDefault(SystemColors.ControlText, SystemColors.ControlLight, SystemColors.ControlDark);
        }
    }

    /// <summary>The registered paint styles by name.</summary>
    public class PaintStyleCollection
    {
        private readonly Dictionary<string, FlatViewInfoRegistrator> _styles = new Dictionary<string, FlatViewInfoRegistrator>();

        public static PaintStyleCollection DefaultPaintStyles { get; } = CreateDefault();

        private static PaintStyleCollection CreateDefault()
        {
            PaintStyleCollection styles = new PaintStyleCollection();
            styles.Add(new FlatViewInfoRegistrator());
            return styles;
        }

        public FlatViewInfoRegistrator this[string viewName]
        {
            get
            {
                FlatViewInfoRegistrator registrator;
                return viewName != null && _styles.TryGetValue(viewName, out registrator) ? registrator : null;
            }
        }

        /// <summary>Registers a style; one registered under the same name before is replaced.</summary>
        public void Add(FlatViewInfoRegistrator registrator)
        {
            _styles[registrator.ViewName] = registrator;
        }
    }
}

namespace DevExpress.XtraTab.Drawing
{
    public class TabDrawArgs
    {
        public TabDrawArgs(GraphicsCache cache, BaseTabControlViewInfo viewInfo)
        {
            Cache = cache;
            ViewInfo = viewInfo;
        }

        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public BaseTabControlViewInfo ViewInfo { get; private set; }
    }

    public class TabBorderObjectInfoArgs : ObjectInfoArgs
    {
        public TabBorderObjectInfoArgs(BaseTabControlViewInfo viewInfo, GraphicsCache cache, AppearanceObject appearance, Rectangle bounds)
            : base(cache, bounds)
        {
            ViewInfo = viewInfo;
            Appearance = appearance;
        }

        public BaseTabControlViewInfo ViewInfo { get; private set; }
        public AppearanceObject Appearance { get; private set; }
    }

    public class BaseTabPainter
    {
        public BaseTabPainter(IXtraTab tabControl)
        {
            TabControl = tabControl;
        }

        public IXtraTab TabControl { get; private set; }

        /// <summary>Paints the background, the header rows (in the header frame) and the page border.</summary>
        public virtual void Draw(TabDrawArgs e)
        {
            BaseTabControlViewInfo viewInfo = e.ViewInfo;
            e.Graphics.FillRectangle(e.Cache.GetSolidBrush(TabControl.OwnerControl.BackColor), viewInfo.Bounds);
            System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
            e.Graphics.MultiplyTransform(viewInfo.HeaderTransform);
            foreach (BaseTabRowViewInfo row in viewInfo.HeaderInfo.Rows)
            {
                DrawHeaderRowBackground(e, row);
                foreach (BaseTabPageViewInfo info in row.Pages) DrawHeaderPage(e, row, info);
            }
            e.Graphics.Restore(state);
            if (TabControl.BorderStyle != BorderStyles.NoBorder)
            {
                Rectangle client = viewInfo.PageClientBounds;
                e.Graphics.DrawRectangle(e.Cache.GetPen(viewInfo.HeaderInfo.PaintAppearance.BorderColor),
                                         client.X, client.Y, client.Width - 1, client.Height - 1);
            }
        }

        protected virtual void DrawHeaderRowBackground(TabDrawArgs e, BaseTabRowViewInfo rowInfo)
        {
        }

        protected virtual void DrawHeaderPage(TabDrawArgs e, BaseTabRowViewInfo row, BaseTabPageViewInfo pInfo)
        {
        }

        protected virtual void DrawActiveHeaderPage(TabDrawArgs e, BaseTabPageViewInfo pInfo)
        {
        }

        protected virtual void DrawPageSeparator(TabDrawArgs e, BaseTabPageViewInfo pInfo)
        {
        }
    }

    public class FlatTabPainter : BaseTabPainter
    {
        public FlatTabPainter(IXtraTab tabControl)
            : base(tabControl)
        {
        }

        protected override void DrawHeaderRowBackground(TabDrawArgs e, BaseTabRowViewInfo rowInfo)
        {
            AppearanceObject appearance = rowInfo.Header.PaintAppearance;
            Rectangle r = rowInfo.Bounds;
            e.Graphics.FillRectangle(e.Cache.GetSolidBrush(appearance.BackColor), r);
            e.Graphics.FillRectangle(e.Cache.GetSolidBrush(appearance.BorderColor), r.X, r.Bottom - 1, r.Width, 1);
        }

        protected override void DrawHeaderPage(TabDrawArgs e, BaseTabRowViewInfo row, BaseTabPageViewInfo pInfo)
        {
            if (pInfo.IsActiveState)
            {
                DrawActiveHeaderPage(e, pInfo);
                return;
            }
            Rectangle r = pInfo.Bounds;
            e.Graphics.FillRectangle(e.Cache.GetSolidBrush(pInfo.PaintAppearance.BackColor), r.X, r.Y, r.Width, r.Height - 1);
            if (pInfo.PageState == ObjectState.Hot)
            {
                e.Graphics.DrawRectangle(e.Cache.GetPen(pInfo.PaintAppearance.BorderColor), r.X, r.Y, r.Width - 1, r.Height - 2);
            }
            DrawPageSeparator(e, pInfo);
            DrawHeaderPageImageText(e, pInfo);
        }

        protected override void DrawActiveHeaderPage(TabDrawArgs e, BaseTabPageViewInfo pInfo)
        {
            Rectangle r = pInfo.Bounds;
            Pen pen = e.Cache.GetPen(pInfo.PaintAppearance.BorderColor);
            e.Graphics.FillRectangle(e.Cache.GetSolidBrush(pInfo.PaintAppearance.BackColor), r);
            e.Graphics.DrawLines(pen, new[] { new Point(r.X, r.Bottom), new Point(r.X, r.Y), new Point(r.Right - 1, r.Y), new Point(r.Right - 1, r.Bottom) });
            DrawHeaderFocus(e, pInfo);
            DrawHeaderPageImageText(e, pInfo);
        }

        protected override void DrawPageSeparator(TabDrawArgs e, BaseTabPageViewInfo pInfo)
        {
            Rectangle r = pInfo.Bounds;
            e.Graphics.DrawLine(e.Cache.GetPen(pInfo.PaintAppearance.BorderColor), r.Right - 1, r.Y + 3, r.Right - 1, r.Bottom - 4);
        }

        protected void DrawHeaderFocus(TabDrawArgs e, BaseTabPageViewInfo pInfo)
        {
            if (pInfo.IsActiveState && TabControl.OwnerControl.Focused)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, Rectangle.Inflate(pInfo.Bounds, -2, -2));
            }
        }

        /// <summary>Draws the page's image at the left indent and its text in the room after it.</summary>
        protected void DrawHeaderPageImageText(TabDrawArgs e, BaseTabPageViewInfo pInfo)
        {
            BaseTabHeaderViewInfo header = e.ViewInfo.HeaderInfo;
            Rectangle r = pInfo.Bounds;
            int left = header.CalcPageIndent(pInfo, IndentType.Left);
            r = new Rectangle(r.X + left, r.Y, r.Width - left - header.CalcPageIndent(pInfo, IndentType.Right), r.Height);
            Image image = pInfo.Page.Image;
            if (image != null)
            {
                e.Graphics.DrawImage(image, r.X, r.Y + (r.Height - image.Height) / 2, image.Width, image.Height);
                int used = image.Width + header.CalcPageIndent(pInfo, IndentType.Between);
                r.X += used;
                r.Width -= used;
            }
            pInfo.Text = r;
            if (string.IsNullOrEmpty(pInfo.Page.Text)) return;
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            {
                HorzAlignment h = pInfo.PaintAppearance.HAlignment;
                format.Alignment = h == HorzAlignment.Near ? StringAlignment.Near : h == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                e.Graphics.DrawString(pInfo.Page.Text, pInfo.PaintAppearance.Font, e.Cache.GetSolidBrush(pInfo.PaintAppearance.ForeColor), r, format);
            }
        }
    }
}
