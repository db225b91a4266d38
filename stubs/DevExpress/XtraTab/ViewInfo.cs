// Stand-in for DevExpress.XtraTab.ViewInfo: the layout of a tab control's header. The header is laid
// out as one row along its edge, in a frame where the row runs left to right with the tab tops up;
// HeaderTransform turns that frame onto the real edge (rotated for Left/Right).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTab.Registrator;

namespace DevExpress.XtraTab.ViewInfo
{
    public enum IndentType { Between, Left, Right }

    public class BaseTabControlViewInfo
    {
        private readonly Hashtable _defaultAppearances;

        public BaseTabControlViewInfo(IXtraTab tabControl, FlatViewInfoRegistrator registrator)
        {
            TabControl = tabControl;
            _defaultAppearances = registrator.GetDefaultAppearances(tabControl);
            HeaderInfo = registrator.CreateHeaderViewInfo(this);
            HeaderTransform = new Matrix();
        }

        public IXtraTab TabControl { get; private set; }
        public BaseTabHeaderViewInfo HeaderInfo { get; private set; }
        public bool IsHeaderAutoFill { get { return TabControl.HeaderAutoFill; } }
        public Rectangle Bounds { get; private set; }
        public Rectangle PageClientBounds { get; private set; }
        public Matrix HeaderTransform { get; private set; }
        public XtraTabPage HotPage { get; set; }

        public AppearanceDefault GetDefaultAppearance(TabPageAppearance appearance)
        {
            return _defaultAppearances[appearance] as AppearanceDefault
                   ?? new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, SystemColors.ControlDark);
        }

        public void CalcViewInfo(Graphics g, Rectangle bounds)
        {
            Bounds = bounds;
            TabHeaderLocation location = TabControl.HeaderLocation;
            bool side = location == TabHeaderLocation.Left || location == TabHeaderLocation.Right;
            HeaderInfo.CalcViewInfo(g, side ? bounds.Height : bounds.Width);
            int h = HeaderInfo.Bounds.Height;
            Matrix m = new Matrix();
            switch (location)
            {
                case TabHeaderLocation.Bottom:
                    m.Translate(bounds.X, bounds.Bottom - h);
                    PageClientBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height - h);
                    break;
                case TabHeaderLocation.Left:
                    m.Translate(bounds.X, bounds.Bottom);
                    m.Rotate(-90);
                    PageClientBounds = new Rectangle(bounds.X + h, bounds.Y, bounds.Width - h, bounds.Height);
                    break;
                case TabHeaderLocation.Right:
                    m.Translate(bounds.Right, bounds.Y);
                    m.Rotate(90);
                    PageClientBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width - h, bounds.Height);
                    break;
                default:
                    m.Translate(bounds.X, bounds.Y);
                    PageClientBounds = new Rectangle(bounds.X, bounds.Y + h, bounds.Width, bounds.Height - h);
                    break;
            }
            HeaderTransform = m;
        }

        /// <summary>The page whose header lies under the point (control coordinates), or null.</summary>
        public BaseTabPageViewInfo CalcHitInfo(Point pt)
        {
            Matrix inverse = HeaderTransform.Clone();
            inverse.Invert();
            Point[] points = { pt };
            inverse.TransformPoints(points);
            foreach (BaseTabRowViewInfo row in HeaderInfo.Rows)
            {
                foreach (BaseTabPageViewInfo info in row.Pages)
                {
                    if (info.Bounds.Contains(points[0])) return info;
                }
            }
            return null;
        }
    }

    public class BaseTabPageViewInfo
    {
        public BaseTabPageViewInfo(XtraTabPage page)
        {
            Page = page;
            PaintAppearance = new AppearanceObject();
        }

        public XtraTabPage Page { get; private set; }
        public Rectangle Bounds { get; set; }
        public Size Separator { get; set; }
        /// <summary>The room for the page's text.</summary>
        public Rectangle Text { get; set; }
        public bool IsActiveState { get; set; }
        public ObjectState PageState { get; set; }
        public AppearanceObject PaintAppearance { get; private set; }
    }

    public class BaseTabRowViewInfo
    {
        public BaseTabRowViewInfo(BaseTabHeaderViewInfo header)
        {
            Header = header;
            Pages = new List<BaseTabPageViewInfo>();
        }

        public BaseTabHeaderViewInfo Header { get; private set; }
        public List<BaseTabPageViewInfo> Pages { get; private set; }
        public Rectangle Bounds { get; set; }
        public Rectangle Client { get; set; }
    }

    public class BaseTabHeaderViewInfo
    {
        /// <summary>Space above and below the text of a header.</summary>
        private const int PageVerticalPadding = 3;

        public BaseTabHeaderViewInfo(BaseTabControlViewInfo viewInfo)
        {
            ViewInfo = viewInfo;
            Rows = new List<BaseTabRowViewInfo>();
            GraphicsInfo = new GraphicsInfo();
            PaintAppearance = new AppearanceObject();
            HeaderButtonPaintAppearance = new AppearanceObject();
        }

        public BaseTabControlViewInfo ViewInfo { get; private set; }
        public IXtraTab Properties { get { return ViewInfo.TabControl; } }
        public TabHeaderLocation HeaderLocation { get { return Properties.HeaderLocation; } }

        /// <summary>True when the pages stack one under another (a side header with level text). This
        /// stand-in lays every header out as one row along its edge, so it is never the case.</summary>
        public bool IsSideLocation { get { return false; } }

        public AppearanceObject PaintAppearance { get; private set; }
        public AppearanceObject HeaderButtonPaintAppearance { get; private set; }
        public GraphicsInfo GraphicsInfo { get; private set; }
        public List<BaseTabRowViewInfo> Rows { get; private set; }
        public Rectangle Bounds { get; private set; }

        public virtual void UpdatePaintAppearance()
        {
            AppearanceHelper.Combine(PaintAppearance, new[] { Properties.AppearancePage.Header },
                                     ViewInfo.GetDefaultAppearance(TabPageAppearance.Header));
            AppearanceHelper.Combine(HeaderButtonPaintAppearance, new[] { Properties.AppearancePage.Header },
                                     ViewInfo.GetDefaultAppearance(TabPageAppearance.HeaderNonSelect));
        }

        internal void CalcViewInfo(Graphics g, int length)
        {
            GraphicsInfo.Graphics = g;
            UpdatePaintAppearance();
            Rows.Clear();
            BaseTabRowViewInfo row = new BaseTabRowViewInfo(this);
            int height = TextRenderer.MeasureText(g, "Wg", Properties.OwnerControl.Font).Height + 2 * PageVerticalPadding;
            foreach (XtraTabPage page in Properties.TabPages)
            {
                BaseTabPageViewInfo info = new BaseTabPageViewInfo(page);
                info.IsActiveState = page == Properties.SelectedTabPage;
                info.PageState = page == ViewInfo.HotPage ? ObjectState.Hot : ObjectState.Normal;
                AppearanceObject[] set = info.IsActiveState
                    ? new[] { page.Appearance.HeaderActive, Properties.AppearancePage.HeaderActive, page.Appearance.Header, Properties.AppearancePage.Header }
                    : new[] { page.Appearance.Header, Properties.AppearancePage.Header };
                AppearanceHelper.Combine(info.PaintAppearance, set,
                    ViewInfo.GetDefaultAppearance(info.IsActiveState ? TabPageAppearance.Header : TabPageAppearance.HeaderNonSelect));
                info.Text = new Rectangle(0, 0, length, short.MaxValue);

                Size size = CalcHPageSize(info);
                size.Width += CalcPageIndent(info, IndentType.Left) + CalcPageIndent(info, IndentType.Right);
                size.Height += 2 * PageVerticalPadding;
                height = Math.Max(height, size.Height);
                info.Bounds = new Rectangle(Point.Empty, size);
                row.Pages.Add(info);
            }
            foreach (BaseTabPageViewInfo info in row.Pages) info.Bounds = new Rectangle(Point.Empty, new Size(info.Bounds.Width, height));
            row.Bounds = row.Client = new Rectangle(0, 0, length, height);
            Rows.Add(row);
            if (ViewInfo.IsHeaderAutoFill) CalcRowAutoFill(row, Size.Empty);

            Point topLeft = CalcStartPoint(row.Client.Location);
            foreach (BaseTabPageViewInfo info in row.Pages)
            {
                info.Bounds = new Rectangle(topLeft, info.Bounds.Size);
                NextStartPoint(info, ref topLeft);
            }
            Bounds = row.Bounds;
        }

        public int CalcPageIndent(BaseTabPageViewInfo info, IndentType indent)
        {
            return CalcHPageIndent(info, indent);
        }

        protected virtual int CalcHPageIndent(BaseTabPageViewInfo info, IndentType indent)
        {
            if (indent == IndentType.Between) return IsShowPageImage(info) && IsShowPageText(info) ? 3 : 0;
            return 6;
        }

        protected virtual Size CalcHPageSize(BaseTabPageViewInfo info)
        {
            Size text = CalcPageTextSize(GraphicsInfo.Graphics, info);
            Size image = CalcPageImageSize(GraphicsInfo.Graphics, info);
            return new Size(text.Width + image.Width + CalcPageIndent(info, IndentType.Between), Math.Max(text.Height, image.Height));
        }

        protected virtual Point CalcStartPoint(Point startPoint)
        {
            return startPoint;
        }

        protected virtual void NextStartPoint(BaseTabPageViewInfo info, ref Point topLeft)
        {
            topLeft.X += info.Bounds.Width + info.Separator.Width;
        }

        /// <summary>Hands the free room of the row out to its pages.</summary>
        protected virtual void CalcRowAutoFill(BaseTabRowViewInfo row, Size buttonsSize)
        {
            int res = row.Client.Width - CalcRowPagesSize(row).Width - buttonsSize.Width;
            int count = row.Pages.Count;
            if (res < 1 || count == 0) return;
            int filled = 0;
            for (int i = 0; i < count; i++)
            {
                int add = i == count - 1 ? res - filled : res / count;
                Rectangle bounds = row.Pages[i].Bounds;
                bounds.Width += add;
                row.Pages[i].Bounds = bounds;
                filled += add;
            }
        }

        protected bool IsShowPageImage(BaseTabPageViewInfo info)
        {
            return info.Page.Image != null;
        }

        protected bool IsShowPageText(BaseTabPageViewInfo info)
        {
            return !string.IsNullOrEmpty(info.Page.Text);
        }

        protected Size CalcPageTextSize(Graphics g, BaseTabPageViewInfo info)
        {
            return IsShowPageText(info) ? TextRenderer.MeasureText(g, info.Page.Text, info.PaintAppearance.Font) : Size.Empty;
        }

        protected Size CalcPageImageSize(Graphics g, BaseTabPageViewInfo info)
        {
            return IsShowPageImage(info) ? info.Page.Image.Size : Size.Empty;
        }

        /// <summary>How far an active page reaches past the others; flat headers are all one size.</summary>
        protected int CalcMaxPageExtent()
        {
            return 0;
        }

        protected Size CalcRowPagesSize(BaseTabRowViewInfo row)
        {
            Size size = Size.Empty;
            foreach (BaseTabPageViewInfo info in row.Pages)
            {
                size.Width += info.Bounds.Width;
                size.Height = Math.Max(size.Height, info.Bounds.Height);
            }
            return size;
        }
    }

    public class FlatTabHeaderViewInfo : BaseTabHeaderViewInfo
    {
        public FlatTabHeaderViewInfo(BaseTabControlViewInfo viewInfo)
            : base(viewInfo)
        {
        }
    }
}
