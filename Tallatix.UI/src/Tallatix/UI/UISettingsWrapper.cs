/*
 * Gives managed code access to a native UI settings module. Three integer enums name colors, fonts
 * and measures. ManagedUISettings casts each enum value to the matching native enum and passes it,
 * together with the native settings object from Module1's factory, to a native getter. Colors come
 * back packed with red in the low byte and are unpacked into System.Drawing.Color. Measures are
 * returned unchanged, and fonts come back as a pointer to a native font record that becomes a
 * System.Drawing.Font. The wrapper holds no state; each call asks the factory for the native
 * object again.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Tallatix.UI
{
    /// <summary>
    /// Values are grouped by thousands per UI area and are not listed in numeric order. They are
    /// cast straight to eLxColor, so each number must match the native enum.
    /// </summary>
    public enum LxColor : int
    {
          NavbarBackground = 1001
         ,NavbarBackgroundGradient = 1002
         ,NavbarBackgroundTabulator = 1003
         ,NavbarTextTabulator = 1004
         ,NavbarTextProgname = 1005
         ,NavbarTextContext = 1006
         ,ViewBackground = 7001
         ,ViewDialogBackground = 7002
         ,ViewStaticBackground = 7003
         ,ViewSeparatorLineDark = 7004
         ,ViewSeparatorLineBright = 7005
         ,ViewGripperDark = 7006
         ,ViewGripperBright = 7007
         ,ViewStartpageGradientTop = 7010
         ,ViewStartpageGradientBottom = 7011
         ,ViewStartpageTabSelected = 7012
         ,ViewStartpageTabNotSelected = 7013
         ,SheetRow = 8001
         ,SheetAlternateRow = 8002
         ,SheetGrid = 8003
         ,SheetSum = 8004
         ,SheetSelectedRow = 8005
         ,RoundCornerBackground = 8006
         ,RoundCornerBackgroundGradient = 8007
         ,RoundCornerBorder = 8008
         ,SheetHeader = 8009
         ,SheetBorder = 8010
         ,SheetRowText = 8011
         ,SheetSelectedRowText = 8012
         ,SheetHeaderText = 8013
         ,SheetSelectedHeader = 8014
         ,SheetInactiveRowText = 8015
         ,TabText = 9001
         ,TabSelectedText = 9002
         ,TabPanelBackground = 9003
         ,TabSeparatorLine = 9004
         ,TabContent = 9005
         ,TabSelectedBackground = 9006
         ,TabSelectedBorder = 9007
         ,TabMouseOverBorder = 9008
         ,TabMouseOverText = 9009
         ,TreeBorder = 10001
         ,TreeSeparatorLine = 10002
         ,TreeSelectedBackground = 10003
         ,TreeSelectedText = 10004
         ,TreeFocusedBackground = 10005
         ,TreeFocusedText = 10006
         ,HeaderText = 11001
         ,HeaderDropDown = 11002
         ,HeaderDropDownMouseOverText = 11003
         ,RegisterBackground = 12001
         ,RegisterSelectedBackground = 12002
         ,RegisterText = 12003
         ,RegisterSeparator = 12004
         ,RegisterTextMouseOver = 12005
         ,DataNavBackground = 13001
         ,DataNavText = 13002
         ,DataNavDisabled = 13003
         ,DataNavMouseOver = 13004
         ,TAMWorkTimeColor = 14001
         ,TAMCalendarColor = 14002
         ,NavigationBackground = 3001
         ,NavigationActiveProgramBackground = 3002
         ,NavigationProgramBackground = 3003
         ,NavigationActiveProgramText = 3004
         ,NavigationMouseOverText = 3005
         ,NavigationSelectedText = 3006
         ,NavigationSelectedBackground = 3007
         ,TabPageNormalBackColor = 9010
         ,TabPageNormalBackColorFlat = 9011
         ,TabPageNormalBorderColorWithFocus = 9012
         ,TabPageNormalBorderColorWithoutFocus = 9013
         ,TabPageSelectedBackColor = 9014
         ,TabPageNonSelectedBorderColorWithFocus = 9015
         ,TabPageNonSelectedBorderColorWithoutFocus = 9016
         ,TabPageHeaderSelectedBackColor = 9017
         ,TabPageHeaderNormalBorderColor = 9018
         ,ViewHeaderBackground = 11004
         ,ViewHeaderText = 11005
         ,ViewHeaderText2 = 11006
         ,ViewHeaderMenu = 11007
         ,ViewHeaderLogin = 11008
         ,SelectionControlBackground = 12006
         ,SelectionControlSelectedBackground = 12007
         ,SelectionControlSelectedForeground = 12008
         ,SelectionControlUnselectedBackground = 12009
         ,SelectionControlMouseOverBackground = 12010
         ,SelectionControlDisabledBackground = 12011
         ,ScriptingExplorerMenuSelected = 15001
         ,lxColUIWindowActiveText = 16001
         ,lxColUIInactiveGridSelectedText = 16002
    }
    /// <summary>
    /// ViewTitle and ViewNormalLabel both equal 7002, so they are the same value. A switch cannot
    /// tell them apart, and Enum.GetName may return either name.
    /// </summary>
    public enum LxFont : int
    {
          NavbarProgname = 1001
         ,NavbarContext = 1002
         ,NavbarContextDetail = 1003
         ,NavbarTabulatorLabel = 1004
         ,NavbarTabulatorValue = 1005
         ,ViewTitle = 7002
         ,ViewNormalLabel = 7002
         ,ViewBoldLabel = 7001
         ,SheetBold = 8002
         ,SheetNormal = 8001
         ,TabSelected = 9002
         ,Tab = 9001
         ,Tree = 10001
         ,HeaderText = 11001
         ,RegisterText = 12001
         ,DataNavText = 13001
         ,Navigation = 3001
         ,NavigationActive = 3002
         ,TabPageHeader = 9003
         ,ViewHeaderMenu = 11002
         ,SelectionControlUnselected = 12002
    }
    /// <summary>
    /// Values are cast unchanged to eLxMeasure, so a new member must use the number the native
    /// module expects.
    /// </summary>
    public enum LxMeasure : int
    {
          NavbarHeight = 1001
         ,NavbarMarginLeft = 1002
         ,NavbarTabulatorHeight = 1003
         ,ViewMarginLeft = 7001
         ,ViewMarginRight = 7002
         ,ViewMarginTop = 7003
         ,ViewMarginBottom = 7004
         ,ViewTitleHeight = 7005
         ,ViewFilterHeight = 7006
         ,ViewFilterPaddingBottom = 7007
         ,ViewDialogMarginLeft = 7008
         ,ViewDialogMarginRight = 7009
         ,ViewDialogMarginTop = 7010
         ,ViewDialogMarginBottom = 7011
         ,ViewSeparatorHeight = 7012
         ,ViewControlSpacingX = 7013
         ,ViewControlSpacingY = 7014
         ,ViewGroupSpacingY = 7015
         ,ViewLabelControlSpacingY = 7016
         ,ViewDialogWidthMin = 7017
         ,DialogStaticTextSpacingY = 7018
         ,ViewGripperWidth = 7019
         ,ViewGripperHeight = 7020
         ,SheetHeaderRowHeight = 8001
         ,SheetRowHeight = 8002
         ,SheetSumRowHeight = 8003
         ,SheetMinHeight = 8004
         ,SheetRoundCornerRadius = 8005
         ,TabMarginLeft = 9001
         ,TabPaddingLeft = 9002
         ,TabPaddingRight = 9003
         ,TabHeight = 9004
         ,TabSeparatorHeight = 9005
         ,HeaderHeight = 11001
         ,HeaderDialogMarginTop = 11002
         ,RegisterHeight = 12001
         ,RegisterSpacing = 12002
         ,RegisterSpacingDetailed = 12003
         ,DataNavHeight = 13001
         ,DataNavSpacing = 13002
         ,DataNavStepWidth = 13003
         ,DataNavRadius = 13004
         ,NavigationGroupHeight = 3001
         ,NavigationItemHeight = 3002
         ,NavigationTriangleOffset = 3003
         ,NavigationTextOffset = 3004
         ,TabPageLeftIndent = 9006
         ,TabPageRightIndent = 9007
         ,TabPageLeftRightHeight = 9008
         ,TabPageRightStartPointX = 9009
         ,ViewHeaderMarginTop = 11003
         ,ViewHeaderMarginLeft = 11004
         ,ViewHeaderMarginRight = 11005
         ,ViewHeaderTitleHeight = 11006
         ,ViewHeaderDialogMarginTop = 11007
         ,SelectorToolBarItemSpacing = 12004
         ,lxMeasUISpacing = 16001
         ,lxMeasUISharpCorner = 16002
    }

    
    /// <summary>
    /// This is the entry point for the UI Settings. <br></br><br></br>
    /// 
    /// Usage:<br></br>
    ///     ManagedUISettings settings = new ManagedUISettings(); <br></br>
    ///     Color colorBackground = settings.GetColor(LxColor.ViewBackground);<br></br><br></br>
    /// 
    /// To create fallback colors, pass the color via an additional parameter to GetColor().
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public unsafe class ManagedUISettings
    {
        /// <summary>
        /// Returns the pointer the native factory hands out on each call. The class keeps no
        /// pointer field, so every getter and Init go through this call.
        /// </summary>
        private unsafe CUISettingsInternal* GetImpl()
        {
            return  Module1.LX_UI_Factory_Get();
        }
        /// <summary>
        /// Does nothing; all state lives in the native object that GetImpl returns.
        /// </summary>
        public ManagedUISettings()
        {
        }

        /// <summary>
        /// Loads the settings from the given file into the native module; "" keeps the defaults.
        /// </summary>
        public unsafe void Init(string settingsFile)
        {
            // Works on the same native object the getters query.
            Module1.LX_UI_Init(this.GetImpl(), settingsFile);
        }

        
        /// <summary>
        /// The native value holds red in bits 0–7, green in bits 8–15 and blue in bits 16–23. Bits
        /// above 23 are dropped, and FromArgb with three arguments sets alpha to 255. For example,
        /// 0x00336699 gives R=0x99 (153), G=0x66 (102) and B=0x33 (51).
        /// </summary>
        public unsafe System.Drawing.Color GetColor(LxColor color)
        {
            uint rgb = Module1.LX_UI_Color_Get(this.GetImpl(),(eLxColor)color);
            return System.Drawing.Color.FromArgb((int)(rgb & 255), (int)((rgb >> 8) & 255), (int)((rgb >> 16) & 255));
        }

        /// <summary>
        /// Packs defaultColor into the same layout the native getter returns, then unpacks the
        /// result the same way as the one-argument overload. The alpha of defaultColor is not
        /// passed on.
        /// </summary>
        public unsafe System.Drawing.Color GetColor(LxColor color, System.Drawing.Color defaultColor)
        {
            int defaultRGB = 0;
            defaultRGB = defaultColor.R;
            // Green shifts into bits 8–15 and blue into bits 16–23. For R=10, G=20, B=30, the
            // packed value is 10 + 5120 + 1966080 = 1971210.
            defaultRGB = defaultRGB | (defaultColor.G << 8);
            defaultRGB = defaultRGB | (defaultColor.B << 16);
            uint rgb = Module1.LX_UI_Color_Get(this.GetImpl(), (eLxColor)color, (uint)defaultRGB);
            return System.Drawing.Color.FromArgb((int)(rgb & 255), (int)((rgb >> 8) & 255), (int)((rgb >> 16) & 255));
        }

        /// <summary>
        /// Returns the native integer unchanged, in whatever unit the native module uses.
        /// </summary>
        public unsafe int GetMeasure(LxMeasure measure)
        {
            return Module1.LX_UI_Measure_Get(this.GetImpl(), (eLxMeasure)measure);
        }

        public unsafe System.Drawing.Font GetFont(LxFont font)
        {
            // A null pointer means the native module returned no font record for this key.
            CFont* fontWin32 = Module1.LX_UI_Font_Get(this.GetImpl(), (eLxFont)font);
            // Type.GetType("Mono.Runtime") finds a type only when running under Mono, so this
            // branch runs only there.
            if(fontWin32 != null && Type.GetType("Mono.Runtime") != null)
            {
                // Mono's FromHfont cannot read a font handle: the font from the module's face, size and style.
                return new System.Drawing.Font(new string(fontWin32->faceName), fontWin32->emSize, (System.Drawing.FontStyle)fontWin32->style);
            }
            if(fontWin32 != null)
            {
                // Builds a Font from the native GDI font handle. Both branches create a new Font
                // on each call, so the caller owns it and should dispose it.
                return System.Drawing.Font.FromHfont(new IntPtr(fontWin32->hFont));
            }
            else
            {
                // Callers must handle null here, because no fallback font is made.
                return null;
            }
        }
    }
}
