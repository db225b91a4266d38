/*
 * Draws the SimpleTabControl headers when they sit on the Right side and hands every other header
 * location to the inherited FlatTabPainter drawing. In that mode the active tab is a filled
 * outline with rounded top corners, a hovered tab gets only the outline, and other tabs show just
 * image and text. The row background shrinks to a one-pixel line along its bottom edge, and page
 * separators are suppressed.
 */
#region Using Directives

using DevExpress.XtraTab;
using DevExpress.XtraTab.Drawing;
using DevExpress.XtraTab.ViewInfo;
using DevExpress.Utils.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing;

#endregion Using Directives

namespace Tallatix.Common.UI.SimpleTabControl
{
    /// <summary>
    /// Sorgt für das Zeichnen des TabControls. Die Klasse SimpleTabControlPainter ist von FlatTabPainter abgeleitet.
    /// </summary>
    public class SimpleTabControlPainter : FlatTabPainter
    {
        #region Constructor ...

        /// <summary>
        /// Erstellt eine neue Instanz der Klasse SimpleTabControlPainter.
        /// </summary>
        /// <param name="tabControl">Das Tabcontrol.</param>
        public SimpleTabControlPainter(IXtraTab tabControl)
            : base(tabControl)
        {
        }

        #endregion Constructor ...

        #region Private methods ...

        /// <summary>
        /// Stellt den GraphicsPath mit der richtigen Ausrundung zur Verfügung
        /// </summary>
        private static GraphicsPath GetRoundCorneredPath(Rectangle referenceRect, int cornerRadius)
        {
            // Builds an open three-sided path: up the left edge, across the top with optional
            // rounded corners, and down the right edge, with both sides reaching Bottom + 1.
            // Example with X=10, Y=5, Width=40, Height=20 and radius 2: (10,26) to (10,7), arc to
            // (12,5), line to (48,5), arc to (50,7), line to (50,26).
            GraphicsPath path = new GraphicsPath();
            path.AddLine(new Point(referenceRect.X, referenceRect.Bottom + 1), new Point(referenceRect.X, referenceRect.Y + cornerRadius));
            if (cornerRadius != 0)
            {
                // A 2r by 2r box at the corner, starting at 180 degrees and sweeping 90, runs from
                // (X, Y + r) to (X + r, Y).
                path.AddArc(referenceRect.X, referenceRect.Y, 2 * cornerRadius, 2 * cornerRadius, 180, 90);
                path.AddLine(new Point(referenceRect.X + cornerRadius, referenceRect.Y), new Point(referenceRect.Right - cornerRadius, referenceRect.Y));
                path.AddArc(referenceRect.Right - 2 * cornerRadius, referenceRect.Y, 2 * cornerRadius, 2 * cornerRadius, 270, 90);
            }
            else
            {
                // With radius 0 the left line already ends at Y, so a straight top edge is enough.
                path.AddLine(new Point(referenceRect.X, referenceRect.Y), new Point(referenceRect.Right, referenceRect.Y));
            }
            path.AddLine(new Point(referenceRect.Right, referenceRect.Y + cornerRadius), new Point(referenceRect.Right, referenceRect.Bottom + 1));
            return path;
        }
        #endregion Private methods ...

        #region Protected Methods ...

        /// <summary>
        /// Zeichnet die Übergänge der Spiten.
        /// </summary>
        protected override void DrawPageSeparator(DevExpress.XtraTab.Drawing.TabDrawArgs e, DevExpress.XtraTab.ViewInfo.BaseTabPageViewInfo pInfo)
        {
            // do nothing
        }

        /// <summary>
        /// Zeichnet die aktive(immer ausgewählte) Headerpage/Headerseite. 
        /// </summary>
        protected override void DrawActiveHeaderPage(DevExpress.XtraTab.Drawing.TabDrawArgs e, BaseTabPageViewInfo pInfo)
        {
            if (base.TabControl.HeaderLocation == TabHeaderLocation.Right)
            {
                GraphicsPath path = GetRoundCorneredPath(pInfo.Bounds, 2);

                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                // FillPath treats the open path as closed along the bottom, so the whole tab is
                // filled, and the border drawn next stays on top of the fill.
                e.Graphics.FillPath(e.Cache.GetSolidBrush(pInfo.PaintAppearance.BackColor), path);
                e.Graphics.DrawPath(e.Cache.GetPen(pInfo.PaintAppearance.BorderColor), path);
                // Focus, image and text come last so they are painted over the filled shape.
                this.DrawHeaderFocus(e, pInfo);
                this.DrawHeaderPageImageText(e, pInfo);
                return;
            }
            base.DrawActiveHeaderPage(e, pInfo);
        }

        /// <summary>
        /// Zeichnet die nicht aktiven Headerpages/Headerseiten
        /// </summary>
        protected override void DrawHeaderPage(DevExpress.XtraTab.Drawing.TabDrawArgs e, BaseTabRowViewInfo row, BaseTabPageViewInfo pInfo)
        {
            if (base.TabControl.HeaderLocation == TabHeaderLocation.Right)
            {
                // Pages in active state go through the active drawing, so they look the same
                // whichever entry point is used.
                if (pInfo.IsActiveState)
                {
                    this.DrawActiveHeaderPage(e, pInfo);
                    return;
                }

                // A hovered tab gets only the outline, with no fill.
                if (pInfo.PageState == ObjectState.Hot)
                {
                    GraphicsPath path = GetRoundCorneredPath(pInfo.Bounds, 2);
                    e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                    e.Graphics.DrawPath(e.Cache.GetPen(pInfo.PaintAppearance.BorderColor), path);
                }

                // DrawPageSeparator is overridden to draw nothing, so this call paints no
                // separator here.
                this.DrawPageSeparator(e, pInfo);
                this.DrawHeaderPageImageText(e, pInfo);
                return;
            }
            base.DrawHeaderPage(e, row, pInfo);
        }

        /// <summary>
        /// Zeichnet den Headerhintergrund. 
        /// </summary>
        protected override void DrawHeaderRowBackground(DevExpress.XtraTab.Drawing.TabDrawArgs e, BaseTabRowViewInfo rowInfo)
        {
            if (base.TabControl.HeaderLocation == TabHeaderLocation.Right)
            {
                TabBorderObjectInfoArgs horzLine = new TabBorderObjectInfoArgs(e.ViewInfo, e.Cache, e.ViewInfo.HeaderInfo.PaintAppearance, rowInfo.Bounds);
                // Only a one-pixel strip at Bottom - 1, spanning the row width, is filled in the
                // header border color, and the return skips the base background.
                horzLine.Graphics.FillRectangle(e.Cache.GetSolidBrush(rowInfo.Header.PaintAppearance.BorderColor),
                                   new Rectangle(horzLine.Bounds.X, horzLine.Bounds.Bottom - 1, horzLine.Bounds.Width, 1));
                return;
            }
            base.DrawHeaderRowBackground(e, rowInfo);
        }


        #endregion Protected Methods ...
    }
}
