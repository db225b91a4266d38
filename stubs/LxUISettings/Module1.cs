// Stand-in for the product's native UI-settings module (LxUISettings), whose LX_UI_* functions the C++/CLI assembly
// Tallatix.UI (part 015) calls. It holds one table of values by key, built from each key's name: colours are the system
// colours of the key's meaning, measures small pixel values, fonts the default font (bold for bold, selected and active keys).
// The enums carry the native numbers, which equal those of LxColor, LxFont and LxMeasure.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Tallatix.UI
{
    /// <summary>
    /// The static constructor fills three tables once from each enum key's name; the LX_UI_*
    /// getters read them and ignore their settings pointer, giving the default colour, 0 or null
    /// for a missing key. A colour key's role (text, border, background) and state (normal,
    /// selected, mouse over, disabled) pick a system colour, packed with red in the low byte as in
    /// a Win32 COLORREF: TabSelectedText has "Text" and "Selected", so row 0, column 1,
    /// HighlightText. Measures take the first rule that matches: Separator 1, Height 20, WidthMin
    /// 200, Width 6, Radius or Corner 3, else 4. Aliased font values share one unmanaged CFont.
    /// </summary>
    public enum eLxColor : int
    {
        NavbarBackground = 1001,
        NavbarBackgroundGradient = 1002,
        NavbarBackgroundTabulator = 1003,
        NavbarTextTabulator = 1004,
        NavbarTextProgname = 1005,
        NavbarTextContext = 1006,
        ViewBackground = 7001,
        ViewDialogBackground = 7002,
        ViewStaticBackground = 7003,
        ViewSeparatorLineDark = 7004,
        ViewSeparatorLineBright = 7005,
        ViewGripperDark = 7006,
        ViewGripperBright = 7007,
        ViewStartpageGradientTop = 7010,
        ViewStartpageGradientBottom = 7011,
        ViewStartpageTabSelected = 7012,
        ViewStartpageTabNotSelected = 7013,
        SheetRow = 8001,
        SheetAlternateRow = 8002,
        SheetGrid = 8003,
        SheetSum = 8004,
        SheetSelectedRow = 8005,
        RoundCornerBackground = 8006,
        RoundCornerBackgroundGradient = 8007,
        RoundCornerBorder = 8008,
        SheetHeader = 8009,
        SheetBorder = 8010,
        SheetRowText = 8011,
        SheetSelectedRowText = 8012,
        SheetHeaderText = 8013,
        SheetSelectedHeader = 8014,
        SheetInactiveRowText = 8015,
        TabText = 9001,
        TabSelectedText = 9002,
        TabPanelBackground = 9003,
        TabSeparatorLine = 9004,
        TabContent = 9005,
        TabSelectedBackground = 9006,
        TabSelectedBorder = 9007,
        TabMouseOverBorder = 9008,
        TabMouseOverText = 9009,
        TreeBorder = 10001,
        TreeSeparatorLine = 10002,
        TreeSelectedBackground = 10003,
        TreeSelectedText = 10004,
        TreeFocusedBackground = 10005,
        TreeFocusedText = 10006,
        HeaderText = 11001,
        HeaderDropDown = 11002,
        HeaderDropDownMouseOverText = 11003,
        RegisterBackground = 12001,
        RegisterSelectedBackground = 12002,
        RegisterText = 12003,
        RegisterSeparator = 12004,
        RegisterTextMouseOver = 12005,
        DataNavBackground = 13001,
        DataNavText = 13002,
        DataNavDisabled = 13003,
        DataNavMouseOver = 13004,
        TAMWorkTimeColor = 14001,
        TAMCalendarColor = 14002,
        NavigationBackground = 3001,
        NavigationActiveProgramBackground = 3002,
        NavigationProgramBackground = 3003,
        NavigationActiveProgramText = 3004,
        NavigationMouseOverText = 3005,
        NavigationSelectedText = 3006,
        NavigationSelectedBackground = 3007,
        TabPageNormalBackColor = 9010,
        TabPageNormalBackColorFlat = 9011,
        TabPageNormalBorderColorWithFocus = 9012,
        TabPageNormalBorderColorWithoutFocus = 9013,
        TabPageSelectedBackColor = 9014,
        TabPageNonSelectedBorderColorWithFocus = 9015,
        TabPageNonSelectedBorderColorWithoutFocus = 9016,
        TabPageHeaderSelectedBackColor = 9017,
        TabPageHeaderNormalBorderColor = 9018,
        ViewHeaderBackground = 11004,
        ViewHeaderText = 11005,
        ViewHeaderText2 = 11006,
        ViewHeaderMenu = 11007,
        ViewHeaderLogin = 11008,
        SelectionControlBackground = 12006,
        SelectionControlSelectedBackground = 12007,
        SelectionControlSelectedForeground = 12008,
        SelectionControlUnselectedBackground = 12009,
        SelectionControlMouseOverBackground = 12010,
        SelectionControlDisabledBackground = 12011,
        ScriptingExplorerMenuSelected = 15001,
        lxColUIWindowActiveText = 16001,
        lxColUIInactiveGridSelectedText = 16002,
    }

    public enum eLxFont : int
    {
        NavbarProgname = 1001,
        NavbarContext = 1002,
        NavbarContextDetail = 1003,
        NavbarTabulatorLabel = 1004,
        NavbarTabulatorValue = 1005,
        ViewTitle = 7002,
        ViewNormalLabel = 7002,
        ViewBoldLabel = 7001,
        SheetBold = 8002,
        SheetNormal = 8001,
        TabSelected = 9002,
        Tab = 9001,
        Tree = 10001,
        HeaderText = 11001,
        RegisterText = 12001,
        DataNavText = 13001,
        Navigation = 3001,
        NavigationActive = 3002,
        TabPageHeader = 9003,
        ViewHeaderMenu = 11002,
        SelectionControlUnselected = 12002,
    }

    public enum eLxMeasure : int
    {
        NavbarHeight = 1001,
        NavbarMarginLeft = 1002,
        NavbarTabulatorHeight = 1003,
        ViewMarginLeft = 7001,
        ViewMarginRight = 7002,
        ViewMarginTop = 7003,
        ViewMarginBottom = 7004,
        ViewTitleHeight = 7005,
        ViewFilterHeight = 7006,
        ViewFilterPaddingBottom = 7007,
        ViewDialogMarginLeft = 7008,
        ViewDialogMarginRight = 7009,
        ViewDialogMarginTop = 7010,
        ViewDialogMarginBottom = 7011,
        ViewSeparatorHeight = 7012,
        ViewControlSpacingX = 7013,
        ViewControlSpacingY = 7014,
        ViewGroupSpacingY = 7015,
        ViewLabelControlSpacingY = 7016,
        ViewDialogWidthMin = 7017,
        DialogStaticTextSpacingY = 7018,
        ViewGripperWidth = 7019,
        ViewGripperHeight = 7020,
        SheetHeaderRowHeight = 8001,
        SheetRowHeight = 8002,
        SheetSumRowHeight = 8003,
        SheetMinHeight = 8004,
        SheetRoundCornerRadius = 8005,
        TabMarginLeft = 9001,
        TabPaddingLeft = 9002,
        TabPaddingRight = 9003,
        TabHeight = 9004,
        TabSeparatorHeight = 9005,
        HeaderHeight = 11001,
        HeaderDialogMarginTop = 11002,
        RegisterHeight = 12001,
        RegisterSpacing = 12002,
        RegisterSpacingDetailed = 12003,
        DataNavHeight = 13001,
        DataNavSpacing = 13002,
        DataNavStepWidth = 13003,
        DataNavRadius = 13004,
        NavigationGroupHeight = 3001,
        NavigationItemHeight = 3002,
        NavigationTriangleOffset = 3003,
        NavigationTextOffset = 3004,
        TabPageLeftIndent = 9006,
        TabPageRightIndent = 9007,
        TabPageLeftRightHeight = 9008,
        TabPageRightStartPointX = 9009,
        ViewHeaderMarginTop = 11003,
        ViewHeaderMarginLeft = 11004,
        ViewHeaderMarginRight = 11005,
        ViewHeaderTitleHeight = 11006,
        ViewHeaderDialogMarginTop = 11007,
        SelectorToolBarItemSpacing = 12004,
        lxMeasUISpacing = 16001,
        lxMeasUISharpCorner = 16002,
    }

    public struct CUISettingsInternal
    {
        private int _unused;
    }

    public unsafe struct CFont
    {
        public void* hFont;
        public fixed char faceName[32];
        public float emSize;
        public int style;
    }

    public static unsafe class Module1
    {
        private static readonly CUISettingsInternal* _settings = (CUISettingsInternal*)Marshal.AllocHGlobal(sizeof(CUISettingsInternal));
        private static readonly Dictionary<eLxColor, uint> _colors = new Dictionary<eLxColor, uint>();
        private static readonly Dictionary<eLxMeasure, int> _measures = new Dictionary<eLxMeasure, int>();
        private static readonly Dictionary<eLxFont, IntPtr> _fonts = new Dictionary<eLxFont, IntPtr>();
        private static readonly List<Font> _fontObjects = new List<Font>();

        // rows: text, border, background; columns: normal, selected, mouse over, disabled
        private static readonly Color[,] _colorsByMeaning =
        {
            { SystemColors.ControlText, SystemColors.HighlightText, SystemColors.HotTrack, SystemColors.GrayText },
            { SystemColors.ControlDark, SystemColors.Highlight, SystemColors.HotTrack, SystemColors.ControlDark },
            { SystemColors.Control, SystemColors.Highlight, SystemColors.ControlLight, SystemColors.Control },
        };

        static Module1()
        {
            foreach (eLxColor key in Enum.GetValues(typeof(eLxColor)))
            {
                string name = key.ToString();
                int role = Has(name, "Text", "Foreground") || name.EndsWith("Menu") || name.EndsWith("Login") ? 0
                    : Has(name, "Border", "Line", "Separator", "Grid", "Gripper") ? 1 : 2;
                int state = Has(name, "Disabled", "Inactive") ? 3 : Has(name, "MouseOver") ? 2
                    : Has(name, "Selected", "Focused", "Active") && !name.Contains("NonSelected") ? 1 : 0;
                SetColor(_colorsByMeaning[role, state], key);
            }
            // keys that their callers read in another role than their names say: 009 paints the tab header's text and
            // background with the border keys, 014 fills the view header with ViewHeaderText and writes on it in ViewHeaderText2/Menu
            SetColor(SystemColors.ControlText, eLxColor.TabPageNormalBorderColorWithFocus, eLxColor.TabPageNonSelectedBorderColorWithFocus);
            SetColor(SystemColors.Control, eLxColor.TabPageNormalBorderColorWithoutFocus, eLxColor.TabPageNonSelectedBorderColorWithoutFocus);
            SetColor(SystemColors.ActiveCaption, eLxColor.ViewHeaderText);
            SetColor(SystemColors.ActiveCaptionText, eLxColor.ViewHeaderText2, eLxColor.ViewHeaderMenu);
            foreach (eLxMeasure key in Enum.GetValues(typeof(eLxMeasure)))
            {
                string name = key.ToString();
                _measures[key] = name.Contains("Separator") ? 1 : name.Contains("Height") ? 20 : name.Contains("WidthMin") ? 200
                    : name.Contains("Width") ? 6 : Has(name, "Radius", "Corner") ? 3 : 4;
            }
            foreach (eLxFont key in Enum.GetValues(typeof(eLxFont)))
            {
                if (_fonts.ContainsKey(key))
                {
                    continue;
                }
                string name = key.ToString();
                Font font = new Font(SystemFonts.DefaultFont.FontFamily, SystemFonts.DefaultFont.Size,
                    Has(name, "Bold", "Selected", "Active", "Progname") ? FontStyle.Bold : FontStyle.Regular);
                _fontObjects.Add(font);
                CFont* cfont = (CFont*)Marshal.AllocHGlobal(sizeof(CFont));
                cfont->hFont = font.ToHfont().ToPointer();
                string face = font.Name.Length < 32 ? font.Name : font.Name.Substring(0, 31);
                for (int i = 0; i < 32; i++)
                {
                    cfont->faceName[i] = i < face.Length ? face[i] : '\0';
                }
                cfont->emSize = font.Size;
                cfont->style = (int)font.Style;
                _fonts[key] = new IntPtr(cfont);
            }
        }

        private static void SetColor(Color color, params eLxColor[] keys)
        {
            foreach (eLxColor key in keys)
            {
                _colors[key] = (uint)(color.R | (color.G << 8) | (color.B << 16));
            }
        }

        private static bool Has(string name, params string[] parts)
        {
            return Array.Exists(parts, name.Contains);
        }

        public static CUISettingsInternal* LX_UI_Factory_Get()
        {
            return _settings;
        }

        public static void LX_UI_Init(CUISettingsInternal* settings, string settingsFile)
        {
            if (!string.IsNullOrEmpty(settingsFile))
            {
                throw new NotSupportedException("The stand-in holds the default settings only: " + settingsFile);
            }
        }

        public static uint LX_UI_Color_Get(CUISettingsInternal* settings, eLxColor color)
        {
            return LX_UI_Color_Get(settings, color, 0);
        }

        public static uint LX_UI_Color_Get(CUISettingsInternal* settings, eLxColor color, uint defaultColor)
        {
            uint rgb;
            return _colors.TryGetValue(color, out rgb) ? rgb : defaultColor;
        }

        public static int LX_UI_Measure_Get(CUISettingsInternal* settings, eLxMeasure measure)
        {
            int value;
            return _measures.TryGetValue(measure, out value) ? value : 0;
        }

        public static CFont* LX_UI_Font_Get(CUISettingsInternal* settings, eLxFont font)
        {
            IntPtr cfont;
            return _fonts.TryGetValue(font, out cfont) ? (CFont*)cfont : null;
        }
    }
}
