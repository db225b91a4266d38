#region Using Directives

using DevExpress.XtraTab.ViewInfo;
using DevExpress.XtraTab.Registrator;
using DevExpress.XtraTab.Drawing;
using DevExpress.XtraTab;
using System.Collections;
using Tallatix.UI;
using DevExpress.Utils;
using System.Drawing;

#endregion Using Directives

namespace Tallatix.Common.UI.SimpleTabControl
{
    /// <summary>
    /// A SimpleTabControlViewInfoRegistrator class.
    /// </summary>
    public partial class SimpleTabControlViewInfoRegistrator : FlatViewInfoRegistrator
    {
        # region Properties ...
        /// <summary>
        /// Gets the name of the view that is created/registered by the registrator instance.
        /// </summary>
        /// <value></value>
        /// <returns>the name of the view</returns>
        public override string ViewName
        {
            // This must equal the name that SimpleTabControl.SetLook2009 assigns to
            // PaintStyleName, or that style will not be found.
            get { return "TabControlStyle2009"; }
        }
        #endregion Properties ...

        #region Methods...
        /// <summary>
        /// Creates a new painter for the specifed tab control. This method is used to create a custom painter that will be used to draw the tab control and pages.
        /// </summary>
        /// <param name="tabControl">The tab control for which a new painter should be created.</param>
        /// <returns>Returns a newly created tab control painter.</returns>
        public override BaseTabPainter CreatePainter(IXtraTab tabControl)
        {
            // Every control using this style gets its own painter.
            return new SimpleTabControlPainter(tabControl);
        }

        /// <summary>
        /// When overriden in a derived class, creates a new instance of an XtraTabControl or CollapsedTabControl's ViewInfo to be used for retrieving its visual information. This method is used to create a custom ViewInfo.
        /// </summary>
        /// <param name="viewInfo">An XtraTabControl.ViewInfo or BarCollapsedTabControl.ViewInfo to initialize a new XtraTabControl.HeaderViewInfo or BarCollapsedTabControl.HeaderViewInfo.</param>
        /// <returns>A FlatTabHeaderViewInfo.</returns>
        public override BaseTabHeaderViewInfo CreateHeaderViewInfo(BaseTabControlViewInfo viewInfo)
        {
            // The header view info is what applies the settings-based indents and the right-side
            // auto fill.
            return new SimpleTabHeaderViewInfo(viewInfo);
        }

        /// <summary>
        /// Registers the default appearances for a tab control.
        /// </summary>
        /// <param name="tabControl">The tab control whose appearances will be registered.</param>
        /// <param name="DefaultAppearances">A collection (Hashtable) of the corresponding default appearances.</param>
        protected override void RegisterDefaultAppearances(IXtraTab tabControl, Hashtable DefaultAppearances)
        {
            // The settings manager is created here and not in a constructor, so the appearances
            // always reflect the settings at the moment of registration.
            this._lxUISettingsMgr = new ManagedUISettings();
            this._lxUISettingsMgr.Init("");

            // The base defaults are cleared, so any appearance not set below has no default entry.
            DefaultAppearances.Clear();

            // Default
            Color clrDefault = this._lxUISettingsMgr.GetColor(LxColor.TabPageNormalBackColor);
            // One header font is shared by the default, header, non-selected and active bar
            // appearances.
            Font defaultFont = this._lxUISettingsMgr.GetFont(LxFont.TabPageHeader);
            DefaultAppearances[TabPageAppearance.Default] = new AppearanceDefault(SystemColors.ControlText, clrDefault, HorzAlignment.Center, VertAlignment.Center, defaultFont);

            // Flat
            Color clrFlat = this._lxUISettingsMgr.GetColor(LxColor.TabPageNormalBackColorFlat);
            // The flat appearance sets colors and alignment but no font.
            DefaultAppearances[TabPageAppearance.Flat] = new AppearanceDefault(SystemColors.ControlText, clrFlat, HorzAlignment.Center, VertAlignment.Center);

            // Header
            Color clrHeaderBorder = this._lxUISettingsMgr.GetColor(LxColor.TabPageNormalBorderColorWithFocus);
            Color clrHeaderBorderLight = this._lxUISettingsMgr.GetColor(LxColor.TabPageNormalBorderColorWithoutFocus);
            Color clrHeaderBorderSect = this._lxUISettingsMgr.GetColor(LxColor.TabPageSelectedBackColor);
            // In this constructor the first three colors are fore, back and border, so the colors
            // named as borders act as text and background here, and the selected back color
            // becomes the border color.
            DefaultAppearances[TabPageAppearance.Header] = new AppearanceDefault(clrHeaderBorder, clrHeaderBorderLight, clrHeaderBorderSect, Color.Empty, defaultFont, HorzAlignment.Center, VertAlignment.Center);

            Color clrHeaderNonSelectBorder = this._lxUISettingsMgr.GetColor(LxColor.TabPageNonSelectedBorderColorWithFocus);
            Color clrHeaderNonSelectBorderLight = this._lxUISettingsMgr.GetColor(LxColor.TabPageNonSelectedBorderColorWithoutFocus);
            Color clrHeaderNonSelectBG = this._lxUISettingsMgr.GetColor(LxColor.TabPageHeaderSelectedBackColor);
            // The non-selected header follows the same order, so its border is the header's
            // selected back color.
            DefaultAppearances[TabPageAppearance.HeaderNonSelect] = new AppearanceDefault(clrHeaderNonSelectBorder, clrHeaderNonSelectBorderLight, clrHeaderNonSelectBG, Color.Empty, defaultFont, HorzAlignment.Center, VertAlignment.Center);

            // ClosingAreaBar
            DefaultAppearances[TabPageAppearance.Bar] = new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, HorzAlignment.Center, VertAlignment.Center);
            Color clrClosingAreaBarNormalBorder = this._lxUISettingsMgr.GetColor(LxColor.TabPageHeaderNormalBorderColor);
            Color clrClosingAreaBarActiveBG = this._lxUISettingsMgr.GetColor(LxColor.TabPageHeaderSelectedBackColor);
            // The active closing bar reuses the header's selected back color as its border,
            // matching the non-selected header.
            DefaultAppearances[TabPageAppearance.BarActive] = new AppearanceDefault(clrClosingAreaBarNormalBorder, SystemColors.Control, clrClosingAreaBarActiveBG, Color.Empty, defaultFont, HorzAlignment.Center, VertAlignment.Center);

            // Arrow
            DefaultAppearances[TabPageAppearance.Arrow] = new AppearanceDefault(SystemColors.GrayText, SystemColors.Control, HorzAlignment.Center, VertAlignment.Center);
        }
        #endregion Methods...
    }
}
