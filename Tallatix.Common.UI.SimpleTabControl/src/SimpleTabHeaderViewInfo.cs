/*
 * Lays out and colors the tab headers for the SimpleTabControl view, taking spacing values from a
 * ManagedUISettings instance that the constructor prepares and the layout overrides read.
 * UpdatePaintAppearance merges user appearances with the registered default colors. For the Right
 * header location, tabs use a tightly measured text width and a fixed height, the first tab starts
 * at a configured X, the horizontal advance adds 2 pixels per tab, and auto fill spreads leftover
 * width over the pages. Other locations mostly defer to FlatTabHeaderViewInfo.
 */
#region Using Directives

using System;
using DevExpress.XtraTab.ViewInfo;
using DevExpress.XtraTab.Registrator;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.XtraTab;
using Tallatix.UI;
using DevExpress.XtraTab.Drawing;
using System.Windows.Forms;

#endregion Using Directives

namespace Tallatix.Common.UI.SimpleTabControl
{
    /// <summary>
    /// Configures the Look of SimpleTabControl. This class inherits from FlatTabHeaderViewInfo.
    /// </summary>
    internal partial class SimpleTabHeaderViewInfo : FlatTabHeaderViewInfo
    {
        /// <summary>
        /// Erstellt eine neue Instanz der Klasse SimpleTabHeaderViewInfo.
        /// </summary>
        /// <param name="viewInfo">Die  ViewInfo.</param>
        public SimpleTabHeaderViewInfo(BaseTabControlViewInfo viewInfo)
            : base(viewInfo)
        {
            // Created before any layout runs, because the indent, size, start point and auto-fill
            // calculations all read measures from it.
            this._lxUISettingsMgr = new ManagedUISettings();
            this._lxUISettingsMgr.Init("");
        }

        /// <summary>
        /// Aktualisiert das PaintApperance. 
        /// </summary>
        public override void UpdatePaintAppearance()
        {
            // Bottom and Left headers take their border color from the Header appearance, and all
            // other locations take it from HeaderActive.
            bool bUseDockColor = this.HeaderLocation == TabHeaderLocation.Bottom
                        || this.HeaderLocation == TabHeaderLocation.Left;

            AppearanceObject aoppBack = this.Properties.AppearancePage.Header;

            // dem Standard Header die Background - und ForeColor zuweisen 
            AppearanceHelper.Combine(
                this.PaintAppearance,
                new AppearanceObject[] { aoppBack },
                new AppearanceDefault(
                    SystemColors.ControlText,
                    this.ViewInfo.GetDefaultAppearance(TabPageAppearance.Header).BackColor,
                    this.ViewInfo.GetDefaultAppearance(TabPageAppearance.Header).BorderColor));

            // now the BorderColor
            aoppBack = bUseDockColor ? this.Properties.AppearancePage.Header : this.Properties.AppearancePage.HeaderActive;
            // Only a border color the user actually set replaces the merged one; an empty color
            // keeps it.
            if (!aoppBack.BorderColor.IsEmpty)
                this.PaintAppearance.BorderColor = aoppBack.BorderColor;

            // Header buttons use the same colors, except that the last default comes from
            // HeaderNonSelect.
            AppearanceHelper.Combine(
                this.HeaderButtonPaintAppearance,
                new AppearanceObject[] { this.Properties.AppearancePage.Header },
                new AppearanceDefault(
                SystemColors.ControlText,
                this.ViewInfo.GetDefaultAppearance(TabPageAppearance.Header).BackColor,
                this.ViewInfo.GetDefaultAppearance(TabPageAppearance.HeaderNonSelect).BorderColor)
            );

        }
        /// <summary>
        /// Berechnet den Raum für die Inddents. 
        /// </summary>
        /// <returns>Der Raum für die Indents</returns>
        protected override int CalcHPageIndent(BaseTabPageViewInfo info, IndentType indent)
        {
            // The gap between image and text is 3 pixels, and only when both are shown.
            if (indent == IndentType.Between)
            {
                if (IsShowPageImage(info) && IsShowPageText(info))
                    return 3;
                return 0; // no interdent
            }
            if (indent == IndentType.Right)
            {
                // padding muss angepasst werden
                return this._lxUISettingsMgr.GetMeasure(LxMeasure.TabPageRightIndent);
            }
            if (indent == IndentType.Left)
            {
                // padding muss angepasst werden
                return this._lxUISettingsMgr.GetMeasure(LxMeasure.TabPageLeftIndent);
            }
            return 0;
        }

        /// <summary>
        /// Berechnet die Größe der Tabseite.
        /// </summary>
        /// <returns>Das Rectangle mit der Größe der Tabseite.</returns>
        protected override Size CalcHPageSize(BaseTabPageViewInfo info)
        {
            // Right example: text width 50 and image width 16, both shown, give width 50 + 16 + 3
            // = 69, with the height taken from settings. Elsewhere the height is the larger of
            // text and image, so 13 and 16 give 16.
            Size sText = this.CalcPageTextSize(this.GraphicsInfo.Graphics, info);
            Size sImage = this.CalcPageImageSize(this.GraphicsInfo.Graphics, info);
            if (this.HeaderLocation == TabHeaderLocation.Right)
            {
                // NoPadding measures the text in its header font without TextRenderer's side
                // padding, which keeps the tab narrow.
                sText.Width = TextRenderer.MeasureText(this.GraphicsInfo.Graphics, info.Page.Text, info.Page.Appearance.Header.Font, info.Text.Size, TextFormatFlags.NoPadding).Width;
                // Die Standardbreite ist zu groß
                sText.Height = this._lxUISettingsMgr.GetMeasure(LxMeasure.TabPageLeftRightHeight);
            }
            else
            {
                sText.Height = Math.Max(sText.Height, sImage.Height);
            }

            sText.Width += sImage.Width;
            sText.Width += this.CalcPageIndent(info, IndentType.Between);
            return sText;
        }

        /// <summary>
        /// Berechnet den nächsten Startpunkt. 
        /// </summary>
        protected override void NextStartPoint(BaseTabPageViewInfo info, ref Point topLeft)
        {
            // Side locations advance Y by the tab height plus the separator.
            if (this.IsSideLocation)
            {
                topLeft.Y += info.Bounds.Height;
                topLeft.Y += info.Separator.Height;
                return;
            }

            if (this.HeaderLocation == TabHeaderLocation.Right)
            {
                // These 2 extra pixels per tab match the 2 per page that CalcRowAutoFill
                // subtracts.
                topLeft.X += (info.Bounds.Width + 2);
            }
            else
            {
                topLeft.X += info.Bounds.Width;
            }

            topLeft.X += info.Separator.Width;
        }

        /// <summary>
        /// Berechnet den Startpunkt.
        /// </summary>
        /// <param name="startPoint">Der ursprüngliche Startpunkt.</param>
        /// <returns>Der Startpunkt für die TabPages.</returns>
        protected override Point CalcStartPoint(Point startPoint)
        {
            // The base Y is kept, and for Right the X is replaced outright rather than offset.
            startPoint = base.CalcStartPoint(startPoint);

            // padding muss angepasst werden
            if (this.HeaderLocation == TabHeaderLocation.Right)
                startPoint.X = this._lxUISettingsMgr.GetMeasure(LxMeasure.TabPageRightStartPointX);
            return startPoint;
        }


        /// <summary>
        /// Berechnet die Breite der Tabs Horizontal gesehen bezogen auf die Seitenmitte
        /// </summary>
        protected override void CalcRowAutoFill(BaseTabRowViewInfo row, Size buttonsSize)
        {

            if (this.HeaderLocation == TabHeaderLocation.Right && this.ViewInfo.IsHeaderAutoFill)
            {
                // Only the last row reserves room for the header buttons.
                bool lastRow = (Rows.Count > 0) && (Rows[Rows.Count - 1] == row);

                Size az = row.Client.Size;
                az.Width -= CalcMaxPageExtent();
                az.Height -= CalcMaxPageExtent();
                Size pagesSize = CalcRowPagesSize(row);
                int count = row.Pages.Count;
                int fillWidth = 0;
                // Free space is the reduced client width minus the pages, the last-row buttons,
                // the start X and 2 pixels per page. For example, 400 - 240 - (6 + 6) gives 148
                // for three pages.
                int res = az.Width - pagesSize.Width - (lastRow ? buttonsSize.Width : 0);
                res -= (this._lxUISettingsMgr.GetMeasure(LxMeasure.TabPageRightStartPointX) + (row.Pages.Count * 2));
                // Without positive space or without pages nothing changes, which also avoids
                // dividing by zero.
                if (res >= 1 && count != 0)
                {
                    int average = res / count;

                    for (int i = 0; i < row.Pages.Count; i++)
                    {
                        BaseTabPageViewInfo info = row.Pages[i];

                        // The last page takes the remainder, so the additions total exactly res:
                        // 148 over three pages gives 49, 49 and 50.
                        int addCount = (i == row.Pages.Count - 1) ? (res - fillWidth) : average;
                        Rectangle bounds = info.Bounds;

                        // The extra goes into the height for side locations and into the width
                        // otherwise.
                        if (IsSideLocation)
                            bounds.Height += addCount;
                        else
                            bounds.Width += addCount;
                        info.Bounds = bounds;
                        fillWidth += addCount;
                    }
                }
            }
            else
            {
                base.CalcRowAutoFill(row, buttonsSize);
            }
        }
    }
}
