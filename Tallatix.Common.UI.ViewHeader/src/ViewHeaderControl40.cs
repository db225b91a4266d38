/*
 * Implements a COM-visible WinForms header bar: a tool strip holding a title label, a detail
 * label, year, month, time-mode and custom drop-down buttons and an end label, above a coloured
 * dialog strip, with a close picture box. Menu entries are tool strip menu items whose Name holds
 * the integer id as an invariant string; selection by id or by text checks the matching item,
 * updates the button text, stores the id in a _selected field and shows a lock image for items
 * marked closed. Clicking an entry first raises a cancelable SelectionChanging, then updates the
 * selection and raises SelectionChanged; clicking a button itself raises Clicked. Each
 * notification goes to both the managed EventHandler events and to private int-based delegate
 * events. Layout is height-driven: SizeToFit sets the height from three measures, and
 * OnSizeChanged repositions children and re-shortens the main and custom texts with
 * MakeEllipsisString.
 */
#define CODE_ANALYSIS

using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Tallatix.Common.UI.ViewHeader.Properties;
using Tallatix.UI;
using Microsoft.Win32;

namespace Tallatix.Common.UI.ViewHeader
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IViewHeaderControl40))]
    [Guid("B18AEF1C-B8D9-4FDF-816A-88BA19D92C0F")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IViewHeaderControlEvents40))]
    [ProgId("Tallatix.Common.UI.ViewHeader40")]
    public partial class ViewHeaderControl40 : UserControl, IViewHeaderControl40
    {
        /// <summary>
        /// Int-based counterpart of SelectionChanging, raised by OnSelectionChanging after the
        /// managed event; a handler sets cancelEvent to true to stop the selection.
        /// </summary>
        [ComVisibleAttribute(false)]
        private delegate void SelectionChangingEventHandler(
            int controlType,
            int selectedValue,
            ref bool cancelEvent);

        /// <summary>
        /// Int-based counterpart of SelectionChanged, receiving the control type as its integer
        /// value and the newly selected id.
        /// </summary>
        [ComVisibleAttribute(false)]
        private delegate void SelectionChangedEventHandler(
            int controlType,
            int selectedValue);

        /// <summary>
        /// Int-based counterpart of Clicked, raised by OnClicked with only the control type as an
        /// integer.
        /// </summary>
        [ComVisibleAttribute(false)]
        private delegate void ClickedEventHandler(
            int controlType);

        /// <summary>
        /// Raised only when no SelectionChanging handler already cancelled the change; see
        /// OnSelectionChanging.
        /// </summary>
        private event SelectionChangingEventHandler SelectionChangingEvent;

        private event SelectionChangedEventHandler SelectionChangedEvent;

        private event ClickedEventHandler ClickedEvent;

        /// <summary>
        /// Fore colour applied to every drop-down button through ForeColorDropDown; SetLook2009 and
        /// MoveControlsEnabled replace it with values from ManagedUISettings.
        /// </summary>
        private Color _foreColorDropDown = Color.FromArgb(139, 162, 189);
        private Color _backColor = Color.FromArgb(76, 115, 160);
        /// <summary>
        /// Font given to each menu entry created by AddEntry; it is measured in pixels, while
        /// SetControlFont builds point-sized fonts for the buttons.
        /// </summary>
        private readonly Font _fontMenuItem = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel);
        /// <summary>
        /// Flags that decide whether SetLook2009 and the SetUseMargin methods load the margin
        /// measures from ManagedUISettings or force them to zero.
        /// </summary>
        private bool _useMarginLeftRight = true;
        private bool _useMarginTop = true;
        /// <summary>
        /// Image shown on a drop-down button whose selected entry is marked closed; SetClosedState
        /// does nothing when the resource is null.
        /// </summary>
        private readonly Bitmap lockBmp = Resources.Lock;

        //Größen
        private int _measureViewMarginTop;
        /// <summary>
        /// Horizontal margins subtracted from the control width in SizeControls and SetCustomText;
        /// they stay 0 until SetLook2009 or SetUseMarginLeftRight loads them.
        /// </summary>
        private int _measureViewMarginLeft;
        private int _measureViewMarginRight;
        /// <summary>
        /// Defaults before SetLook2009 runs: 0 top margin, 22 title height and 20 dialog strip
        /// height, so OptimalHeight starts at 42.
        /// </summary>
        private int _measureViewTitleHeight = 22;
        private int _measureMeasureViewDialogMarginTop = 20;

        //Ausgewählte Auswahl
        private int _selectedYear = -1;
        /// <summary>
        /// Each _selected field holds the id of the current entry, or -1 when the last selection by
        /// id or text matched no entry.
        /// </summary>
        private int _selectedMonth = -1;
        private int _selectedTimeMode = -1;
        private int _selectedCustom = -1;

        /// <summary>
        /// Shortens str so it fits roughly in width pixels, estimating a fixed pixel cost per
        /// character from the measured text. Example: a 40-character string measuring 400 px with
        /// width 200 gives a ratio of 2.0 and charsToDefine = 40/2 - 3 = 17, so End keeps the first
        /// 17 characters plus "..." and Middle keeps 8 leading and 9 trailing characters around it.
        /// A string that already fits, or is null or empty, is returned unchanged.
        /// </summary>
        private static string MakeEllipsisString(string str, EllipsisPositions ellipsisPos, Font font, int width)
        {
            const string ellipseStr = @"...";
            string strResult;

            Size textSize = TextRenderer.MeasureText(str, font);
            var pixelsUsedPerChar = 0.0F;

            // The fit test uses the real measured width; only the shortened length is an estimate,
            // so the result may still be slightly wider or narrower than width.
            if (textSize.Width > width && !string.IsNullOrEmpty(str))
            {
                if (width != 0)
                    pixelsUsedPerChar = ((float) textSize.Width)/((float) width);

                var charsToDefine = 0;

                // When width is 0 the ratio stays 0, charsToDefine stays 0 and the method falls
                // through to returning only the ellipsis.
                if (pixelsUsedPerChar != 0)
                    charsToDefine = (int) (str.Length/pixelsUsedPerChar) - 3;

                // Three or fewer kept characters would leave less text than the ellipsis itself,
                // so only "..." is returned.
                if (charsToDefine > 3)
                {
                    switch (ellipsisPos)
                    {
                        case EllipsisPositions.Beginning:
                            strResult = ellipseStr + str.Substring(str.Length - charsToDefine);
                            break;
                        case EllipsisPositions.End:
                            strResult = str.Substring(0, charsToDefine) + ellipseStr;
                            break;
                        case EllipsisPositions.Middle:
                            int part1 = charsToDefine/2;
                            int part2 = charsToDefine - part1;
                            strResult = str.Substring(0, part1) + ellipseStr + str.Substring(str.Length - part2);
                            break;
                        // An EllipsisPositions value outside the three handled ones leaves the
                        // text unshortened.
                        default:
                            strResult = str;
                            break;
                    }
                }
                else
                {
                    strResult = ellipseStr;
                }
            }
            else
            {
                strResult = str;
            }
            return strResult;
        }

        /// <summary>
        /// Fits the full title into half the control width minus one pixel; for a 600-pixel control
        /// the label gets 299 pixels. The full text is kept in _mainTextLong and shown as tooltip
        /// only when shortening occurred.
        /// </summary>
        private void SetMainText()
        {
            _mainText.Text = MakeEllipsisString(_mainTextLong, EllipsisPosition, _mainText.Font, Size.Width/2-1);

            if (_mainTextLong != _mainText.Text)
            {
                _mainText.ToolTipText = _mainTextLong;
            }
            else
            {
                // Clearing the tooltip here overwrites any text set for MainText through
                // SetToolTipText whenever the title is re-fitted.
                _mainText.ToolTipText = "";
            }
        }

        /// <summary>
        /// Re-fits the custom button text; it runs on size changes and whenever the custom text or
        /// selection changes.
        /// </summary>
        private void SetCustomText()
        {
            if (_dropDownCustom.Visible)
            {
                // widthToolstrip is how far the tool strip is wider than the visible view area;
                // that excess is taken off the custom button's current width.
                int widthView = Width - _measureViewMarginLeft - _measureViewMarginRight;
                int widthToolstrip = _toolStrip.Width - widthView;
                int widthMax = 0;

                widthMax = _dropDownCustom.Width - widthToolstrip;
                // The 15 pixels leave room for the drop-down arrow when it is shown. Example: tool
                // strip 520, view 490 gives an excess of 30; a 100-pixel button then allows 70, or
                // 55 with the arrow.
                if (_dropDownCustom.ShowDropDownArrow)
                    widthMax -= 15;

                Size pointSingleDot = TextRenderer.MeasureText(@"100... ", _dropDownCustom.Font);

                // The available width never drops below the measured width of "100... ", so a
                // crowded tool strip still leaves a few readable characters.
                if (widthMax < pointSingleDot.Width) 
                    widthMax = pointSingleDot.Width;

                _dropDownCustom.Text = MakeEllipsisString(_customTextLong, EllipsisPosition, _dropDownCustom.Font, widthMax);

                if (_customTextLong != _dropDownCustom.Text)
                {
                    _dropDownCustom.ToolTipText = _customTextLong;
                }
                else
                {
                    _dropDownCustom.ToolTipText = "";
                }

            }
            else
            {
                // While the button is hidden the full text is stored without shortening; it gets
                // shortened the next time SetCustomText runs with the button visible.
                if (_customTextLong != _dropDownCustom.Text)
                {
                    _dropDownCustom.Text = _customTextLong;
                }
            }
        }

        /// <summary>
        /// After the designer setup it enables double buffering, pushes the default back colour to
        /// the tool strip, and seeds the year menu with the single year 2008, the month menu with
        /// twelve month names, and the main label with the fitted default title.
        /// </summary>
        public ViewHeaderControl40()
        {
            InitializeComponent();

            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                     | ControlStyles.DoubleBuffer, true);

            BackColor = _backColor;
            SetYears(2008, 2008);
            SetMonths();
            SetMainText();
        }
        
        /// <summary>
        /// Applies the styled look: a custom renderer, colours, fonts and measures from
        /// ManagedUISettings. The margin measures must be assigned before the closing SizeToFit,
        /// because the height it sets, and the layout OnSizeChanged then performs, read them.
        /// </summary>
        public void SetLook2009()
        {
            var newRenderer = new ViewHeaderControlRenderer();
            newRenderer.SetDefaultColors();
            _toolStrip.Renderer = newRenderer;

            ManagedUISettings uiSettings = new ManagedUISettings();
            SetCommonStyles(uiSettings);
            ForeColorDropDown = uiSettings.GetColor(LxColor.ViewHeaderMenu);
            // The control back colour comes from the header text colour entry and the dialog strip
            // from the header background entry; both go through the overridden setters, so the
            // tool strip and panel follow.
            BackColor = uiSettings.GetColor(LxColor.ViewHeaderText);
            DialogColor = uiSettings.GetColor(LxColor.ViewHeaderBackground);

            if (_useMarginTop)
            {
                _measureViewMarginTop = uiSettings.GetMeasure(LxMeasure.ViewHeaderMarginTop);
            }
            else
            {
                _measureViewMarginTop = 0;
            }

            if (_useMarginLeftRight)
            {
                _measureViewMarginLeft = uiSettings.GetMeasure(LxMeasure.ViewHeaderMarginLeft);
                _measureViewMarginRight = uiSettings.GetMeasure(LxMeasure.ViewHeaderMarginRight);
            }
            else
            {
                _measureViewMarginLeft = 0;
                _measureViewMarginRight = 0;
            }

            _measureViewTitleHeight = uiSettings.GetMeasure(LxMeasure.ViewHeaderTitleHeight);
            _measureMeasureViewDialogMarginTop = uiSettings.GetMeasure(LxMeasure.ViewHeaderDialogMarginTop);

            SizeToFit();
        }

        /// <summary>
        /// Shared by SetLook2009 and the MoveControlsEnabled setter: one menu font for every button
        /// and label except the detail text, plus the control fore colour. Setting the control Font
        /// last raises OnFontChanged, which re-fits the title with the label font already in place.
        /// </summary>
        private void SetCommonStyles(ManagedUISettings uiSettings)
        {
            ForeColor = uiSettings.GetColor(LxColor.ViewHeaderText2);

            Font font = uiSettings.GetFont(LxFont.ViewHeaderMenu);

            _dropDownMonth.Font = font;
            _dropDownTimeMode.Font = font;
            _dropDownYear.Font = font;
            _dropDownCustom.Font = font;

            _mainText.Font = font;
            _endText.Font = font;
            Font = font;
        }

        /// <summary>
        /// Loads or zeroes the left and right margins and then resizes; SizeToFit only changes the
        /// height, so the new margins reach the layout when that size change triggers
        /// OnSizeChanged.
        /// </summary>
        public void SetUseMarginLeftRight(bool marginValue)
        {
            _useMarginLeftRight = marginValue;

            if (_useMarginLeftRight)
            {
                ManagedUISettings uiSettings = new ManagedUISettings();
                _measureViewMarginLeft = uiSettings.GetMeasure(LxMeasure.ViewHeaderMarginLeft);
                _measureViewMarginRight = uiSettings.GetMeasure(LxMeasure.ViewHeaderMarginRight);
            }
            else
            {
                _measureViewMarginLeft = 0;
                _measureViewMarginRight = 0;
            }

            SizeToFit();
        }

        /// <summary>
        /// Loads or zeroes the top margin and recomputes the height, which moves the tool strip and
        /// dialog strip down or up by that margin.
        /// </summary>
        public void SetUseMarginTop(bool marginValue)
        {
            _useMarginTop = marginValue;

            if (_useMarginTop)
            {
                ManagedUISettings uiSettings = new ManagedUISettings();
                _measureViewMarginTop = uiSettings.GetMeasure(LxMeasure.ViewHeaderMarginTop);
            }
            else
            {
                _measureViewMarginTop = 0;
            }

            SizeToFit();
        }

        /// <summary>
        /// Height that SizeToFit would set; with the defaults this is 0 + 22 + 20 = 42.
        /// </summary>
        public int OptimalHeight
        {
            get { return _measureViewMarginTop + _measureViewTitleHeight + _measureMeasureViewDialogMarginTop; }
        }

        /// <summary>
        /// Keeps the width and sets only the height; the resulting size change drives SizeControls
        /// through OnSizeChanged.
        /// </summary>
        public void SizeToFit()
        {
            Size sizeReal = Size;
            sizeReal.Height = _measureViewMarginTop + _measureViewTitleHeight + _measureMeasureViewDialogMarginTop;
            Size = sizeReal;
        }

        /// <summary>
        /// When false, SizeControls stops positioning the tool strip and dialog panel.
        /// </summary>
        private bool _MoveControlsEnabled = true;

        [DefaultValue(true)]
        public bool MoveControlsEnabled
        {
            get { return _MoveControlsEnabled; }
            // Switching off hides the dialog panel, stretches the tool strip over the whole
            // current client rectangle and restyles it with the scripting explorer selection
            // colour for background, border and drop-down background. Switching back on only
            // resets the flag; the panel and renderer are left as they are.
            set
            {
                _MoveControlsEnabled = value;

                if (!_MoveControlsEnabled)
                {
                    _panelDialog.Visible = false;
#pragma warning disable 0618
                    _toolStrip.Bounds = new Rectangle(0, 0, Width, Height);
#pragma warning restore 0618
                    var newRenderer = new ViewHeaderControlRenderer();
                    ManagedUISettings uiSettings = new ManagedUISettings();

                    Color selectedColor = uiSettings.GetColor(LxColor.ScriptingExplorerMenuSelected);
                    newRenderer.ButtonDropDownBackgroundColor = selectedColor;
                    newRenderer.ToolstripBackgroundColor = selectedColor;
                    newRenderer.ToolstripBorderColor = selectedColor;
                    newRenderer.SelectedTextColor = Color.White;

                    _toolStrip.Renderer = newRenderer;

                    SetCommonStyles(uiSettings);
                    ForeColorDropDown = uiSettings.GetColor(LxColor.ViewHeaderLogin);
                    BackColor = selectedColor;
                }
            }
        }

        /// <summary>
        /// Lays out the children bottom-up. Example with top margin 10, title 22, dialog 20, height
        /// 52, width 500 and side margins 5: the panel sits at (5, 32) sized 490x20, the tool strip
        /// is 490x22 at y = 52 - 20 - 22 = 10, and a 23-pixel close image goes to left 481 and top
        /// 32 - 23 + 14 = 23, overlapping the lower right corner of the title row.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute
            ("Microsoft.Usage", 
            "CA1801:ReviewUnusedParameters",
            MessageId = "height"
            )]
        private void SizeControls(int width, int height)
        {
            int widthView = width - _measureViewMarginLeft - _measureViewMarginRight;

            if (_MoveControlsEnabled)
            {
                int currHeight = height - _measureMeasureViewDialogMarginTop;
                _panelDialog.Location = new Point(_measureViewMarginLeft, currHeight);
#pragma warning disable 0618
                _panelDialog.Size = new Size(widthView, _measureMeasureViewDialogMarginTop);
#pragma warning restore 0618

                _pictureBox.Left = _panelDialog.Right - 14;
                _pictureBox.Top = _panelDialog.Top - _pictureBox.Height + 14;
#pragma warning disable 0618
                _toolStrip.Size = new Size(widthView, _measureViewTitleHeight);
#pragma warning restore 0618

                // The tool strip is placed from the bottom, so any extra height above top margin +
                // title + dialog ends up above the tool strip.
                currHeight = height - _panelDialog.Height - _toolStrip.Height;
                _toolStrip.Location = new Point(_measureViewMarginLeft, currHeight);
            }
        }

        /// <summary>
        /// Mirrors the back colour onto the tool strip so the title row matches the control; the
        /// designer sets both to the same blue.
        /// </summary>
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                _toolStrip.BackColor = value;
                base.BackColor = value;
            }
        }

        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
                _toolStrip.ForeColor = value;
            }
        }

        /// <summary>
        /// Applies the colour only to drop-down buttons already on the tool strip; labels keep the
        /// control fore colour. SetTextColor later overrides a single button.
        /// </summary>
        public Color ForeColorDropDown
        {
            get { return _foreColorDropDown; }
            set
            {
                _foreColorDropDown = value;

                foreach (ToolStripItem item in _toolStrip.Items)
                {
                    var downButton = item as ToolStripDropDownButton;
                    if (downButton != null)
                    {
                        downButton.ForeColor = value;
                    }
                }
            }
        }

        public Color DialogColor
        {
            get { return _panelDialog.BackColor; }
            set { _panelDialog.BackColor = value; }
        }

        private string _mainTextLong = "main";

        /// <summary>
        /// The full title is kept separately from the label text, because the label may show a
        /// shortened version; getting MainText returns the full text.
        /// </summary>
        public string MainText
        {
            get { return _mainTextLong; }
            set
            {
                _mainTextLong = value;
                SetMainText();
            }
        }

        public string DetailText
        {
            get { return _detailText.Text; }
            set { _detailText.Text = value; }
        }

        private EllipsisPositions _ellipsisPosition = EllipsisPositions.End;

        /// <summary>
        /// Changing the position re-fits the title immediately; the custom button picks it up on
        /// its next SetCustomText call.
        /// </summary>
        public EllipsisPositions EllipsisPosition
        {
            get { return _ellipsisPosition; }

            set
            {
                _ellipsisPosition = value;
                SetMainText();
            }
        }

        public bool UseDetailText
        {
            get { return _detailText.Visible; }
            set { _detailText.Visible = value; }
        }

        public bool UseYearButton
        {
            get { return _dropDownYear.Visible; }
            set { _dropDownYear.Visible = value; }
        }

        public bool UseMonthButton
        {
            get { return _dropDownMonth.Visible; }
            set { _dropDownMonth.Visible = value; }
        }

        public bool UseTimeModeButton
        {
            get { return _dropDownTimeMode.Visible; }
            set { _dropDownTimeMode.Visible = value; }
        }

        public bool UseCloseButton
        {
            get { return _pictureBox.Visible; }
            set { _pictureBox.Visible = value; }
        }

        public bool UseCustomButton
        {
            get { return _dropDownCustom.Visible; }
            set { _dropDownCustom.Visible = value; }
        }

        /// <summary>
        /// Dispatches a visibility switch to the matching child; CloseButton hides the picture box.
        /// Any value outside the listed cases throws ArgumentException.
        /// </summary>
        public void SetUseControl(ControlType controlType, bool use)
        {
            switch (controlType)
            {
                case ControlType.MainText:
                    _mainText.Visible = use;
                    break;
                case ControlType.DetailText:
                    UseDetailText = use;
                    break;
                case ControlType.Year:
                    UseYearButton = use;
                    break;
                case ControlType.Month:
                    UseMonthButton = use;
                    break;
                case ControlType.TimeMode:
                    UseTimeModeButton = use;
                    break;
                case ControlType.Custom:
                    UseCustomButton = use;
                    break;
                case ControlType.EndText:
                    _endText.Visible = use;
                    break;
                case ControlType.CloseButton:
                    UseCloseButton = use;
                    break;
                default:
                    throw new ArgumentException("controltype is not valid");
            }
        }

        /// <summary>
        /// A null or empty family falls back to Tahoma and size is taken in points. CloseButton has
        /// no font case and throws ArgumentException like any unknown value.
        /// </summary>
        public void SetControlFont(ControlType controlType, string family, int size)
        {
            if (string.IsNullOrEmpty(family))
                family = "Tahoma";

            var newFont = new Font(family, size, FontStyle.Regular, GraphicsUnit.Point);

            switch (controlType)
            {
                case ControlType.MainText:
                    _mainText.Font = newFont;
                    break;
                case ControlType.DetailText:
                    _detailText.Font = newFont;
                    break;
                case ControlType.Year:
                    _dropDownYear.Font = newFont;
                    break;
                case ControlType.Month:
                    _dropDownMonth.Font = newFont;
                    break;
                case ControlType.TimeMode:
                    _dropDownTimeMode.Font = newFont;
                    break;
                case ControlType.Custom:
                    _dropDownCustom.Font = newFont;
                    break;
                case ControlType.EndText:
                    _endText.Font = newFont;
                    break;
                default:
                    throw new ArgumentException("controltype is not valid");
            }
        }

        /// <summary>
        /// For the drop-down types this goes through the text properties, so the text is also
        /// matched against the menu entries and the selection id updated.
        /// </summary>
        public void SetControlText(ControlType controlType, string text)
        {
            switch (controlType)
            {
                case ControlType.MainText:
                    MainText = text;
                    break;
                case ControlType.DetailText:
                    DetailText = text;
                    break;
                case ControlType.Year:
                    YearText = text;
                    break;
                case ControlType.Month:
                    MonthText = text;
                    break;
                case ControlType.TimeMode:
                    TimeModeText = text;
                    break;
                case ControlType.Custom:
                    CustomText = text;
                    break;
                case ControlType.EndText:
                    _endText.Text = text;
                    break;
                default:
                    throw new ArgumentException("controltype is not valid");
            }
        }

        /// <summary>
        /// Returns the summed width of every item on the tool strip; with the designer sizes that
        /// is 39 + 41 + 90 + 52 + 62 + 71 + 63 = 418.
        /// </summary>
        public int GetX(ControlType controlType)
        {
            int x = 0;

            foreach (ToolStripItem item in _toolStrip.Items)
            {
                x += item.Size.Width;
            }

            return x;
        }

        /// <summary>
        /// Returns the tool strip height, for example 22 after SetLook2009 has applied a title
        /// height of 22.
        /// </summary>
        public int GetY(ControlType controlType)
        {
            return _toolStrip.Size.Height;
        }

        /// <summary>
        /// Rebuilds the year menu with one entry per year, id equal to the year, so 2008 to 2010
        /// gives three entries named and labelled "2008", "2009" and "2010". Equal bounds give a
        /// single entry; firstYear greater than lastYear throws before anything is cleared.
        /// </summary>
        public void SetYears(int firstYear, int lastYear)
        {
            if (firstYear > lastYear)
            {
                throw new ArgumentException("firstYear has to be less or equal lastYear");
            }

            ClearEntries(ControlType.Year);

            for (int year = firstYear; year <= lastYear; year++)
            {
                AddYearEntry(year, year.ToString(CultureInfo.InvariantCulture));
            }
        }

        public string YearText
        {
            get { return _dropDownYear.Text; }
            // The button shows the given text even when no entry matches; the stored selection
            // then becomes -1 and the lock image is removed.
            set
            {
                _dropDownYear.Text = value;
                _selectedYear = SelectMenuItemByText(ControlType.Year, value);
            }
        }

        public int SelectedYear
        {
            get { return _selectedYear; }
            // Stores the given id when an entry with that id exists, otherwise -1; the button text
            // changes only on a match.
            set
            {
                _selectedYear = SelectMenuItemById(ControlType.Year, value);
            }
        }

        public void AddYearEntry(int id, string text)
        {
            AddEntry(ControlType.Year, id, text);
        }

        public void ClearYearEntries()
        {
            ClearEntries(ControlType.Year);
        }

        /// <summary>
        /// Rebuilds the month menu with ids 1 to 12 and the German month names from the de-de
        /// culture, independent of the current UI culture.
        /// </summary>
        public void SetMonths()
        {
            ClearMonthEntries();
            for (int i = 1; i <= 12; i++)
            {
#pragma warning disable 618
                string month = CultureInfo.GetCultureInfo("de-de").DateTimeFormat.GetMonthName(i);
#pragma warning restore 618

                AddMonthEntry(i, month);
            }
        }

        public string MonthText
        {
            get { return _dropDownMonth.Text; }
            set
            {
                _dropDownMonth.Text = value;
                _selectedMonth = SelectMenuItemByText(ControlType.Month, value);
            }
        }

        public int SelectedMonth
        {
            get { return _selectedMonth; }
            set
            {
                _selectedMonth = SelectMenuItemById(ControlType.Month, value);
            }
        }

        public void AddMonthEntry(int id, string text)
        {
            AddEntry(ControlType.Month, id, text);
        }

        public void ClearMonthEntries()
        {
            ClearEntries(ControlType.Month);
        }

        public string TimeModeText
        {
            get { return _dropDownTimeMode.Text; }
            // Same text matching as YearText, applied to the time-mode menu.
            set
            {
                _dropDownTimeMode.Text = value;
                _selectedTimeMode = SelectMenuItemByText(ControlType.TimeMode, value);
            }
        }

        public int SelectedTimeMode
        {
            get { return _selectedTimeMode; }
            set
            {
                _selectedTimeMode = SelectMenuItemById(ControlType.TimeMode, value);
            }
        }

        public void AddTimeModeEntry(int id, string text)
        {
            AddEntry(ControlType.TimeMode, id, text);
        }

        public void ClearTimeModeEntries()
        {
            ClearEntries(ControlType.TimeMode);
        }

        /// <summary>
        /// Full custom text; the button may show an ellipsis-shortened version produced by
        /// SetCustomText.
        /// </summary>
        private string _customTextLong = "main";

        public string CustomText
        {
            get { return _customTextLong; }
            // The text is fitted before matching, and matching uses the full text, so a shortened
            // button caption does not stop the entry from being found.
            set
            {
                _customTextLong = value;
                SetCustomText();
                _selectedCustom = SelectMenuItemByText(ControlType.Custom, value);
            }
        }

        public int SelectedCustom
        {
            get { return _selectedCustom; }
            set
            {
                // On a match SelectMenuItemById also replaces the full custom text with the entry
                // text and re-fits the button.
                _selectedCustom = SelectMenuItemById(ControlType.Custom, value);
            }
        }

        public void AddCustomEntry(int id, string text)
        {
            AddEntry(ControlType.Custom, id, text);
        }

        public void ClearCustomEntries()
        {
            ClearEntries(ControlType.Custom);
        }

        /// <summary>
        /// GetDropDown throws ArgumentException for text, label and close button types, so only the
        /// four drop-down types reach the assignment.
        /// </summary>
        public void ShowDropDownArrow(ControlType control, bool show)
        {
            ToolStripDropDownButton ctrl = GetDropDown(control);
            if (ctrl != null)
            {
                ctrl.ShowDropDownArrow = show;
            }
        }

        public void SetTextColor(ControlType control, Color color)
        {
            ToolStripDropDownButton ctrl = GetDropDown(control);
            if (ctrl != null)
            {
                ctrl.ForeColor = color;
            }
        }

        /// <summary>
        /// Marks the entry whose Name equals id as closed or open by storing the flag in its Tag,
        /// and redraws it. The button image is updated only when that entry is the one the button
        /// currently shows, compared by text.
        /// </summary>
        public void SetClosedState(ControlType control, int id, bool closed)
        {
            ToolStripDropDownButton ctrl = GetDropDown(control);

            if (lockBmp == null)
                return;

            if (ctrl != null)
            {
                foreach (ToolStripMenuItem item in ctrl.DropDownItems)
                {
                    string idText = id.ToString(CultureInfo.InvariantCulture);
                    if (item != null && item.Name == idText)
                    {
                        item.Tag = closed;
                        item.Invalidate();

                        if (ctrl.Text == item.Text)
                        {
                            CheckLockedItems(control, item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the lock image beside the button text when item carries a true Tag, otherwise
        /// returns to text only; a null item, as passed after a failed selection, counts as open.
        /// </summary>
        private void CheckLockedItems(ControlType controlType, ToolStripItem item)
        {
            ToolStripDropDownButton ctrl = GetDropDown(controlType);

            if (ctrl != null)
            {
                bool closed = item != null && item.Tag != null && (bool)item.Tag;

                if (closed)
                {
                    // The pixel at (1, 1) of the lock bitmap is used as the transparent colour, so
                    // the image background blends into the tool strip.
                    Color backgroundColor = lockBmp.GetPixel(1, 1);

                    ctrl.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    ctrl.Image = lockBmp;
                    ctrl.ImageScaling = ToolStripItemImageScaling.None;
                    ctrl.ImageTransparentColor = backgroundColor;
                    ctrl.ImageAlign = ContentAlignment.MiddleLeft;
                    ctrl.TextImageRelation = TextImageRelation.TextBeforeImage;
                }
                else
                {
                    ctrl.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    ctrl.Image = null;
                }
            }
        }

        /// <summary>
        /// Maps the four drop-down types to their buttons; every other type throws, which the
        /// callers rely on instead of a null result.
        /// </summary>
        private ToolStripDropDownButton GetDropDown(ControlType controlType)
        {
            ToolStripDropDownButton control;

            switch (controlType)
            {
                case ControlType.Year:
                    control = _dropDownYear;
                    break;
                case ControlType.Month:
                    control = _dropDownMonth;
                    break;
                case ControlType.TimeMode:
                    control = _dropDownTimeMode;
                    break;
                case ControlType.Custom:
                    control = _dropDownCustom;
                    break;
                default:
                    throw new ArgumentException("controltype is not a dropdown");
            }

            return control;
        }

        /// <summary>
        /// Each entry gets the handler for its own menu, so one click raises the change events for
        /// the right control type.
        /// </summary>
        private EventHandler GetNewClickedEventHandler(ControlType controlType)
        {
            EventHandler clicked;

            switch (controlType)
            {
                case ControlType.Year:
                    clicked = yearItemClicked;
                    break;
                case ControlType.Month:
                    clicked = monthItemClicked;
                    break;
                case ControlType.TimeMode:
                    clicked = timeModeItemClicked;
                    break;
                case ControlType.Custom:
                    clicked = customItemClicked;
                    break;
                default:
                    throw new ArgumentException("controltype has no clicked event handler");
            }

            return clicked;
        }

        /// <summary>
        /// Only removes the entries; the stored selection id and the button text are left as they
        /// were.
        /// </summary>
        public void ClearEntries(ControlType controlType)
        {
            ToolStripDropDownButton comboBox = GetDropDown(controlType);
            comboBox.DropDownItems.Clear();
        }

        /// <summary>
        /// The id is stored as the item Name in invariant form; the click handlers and
        /// SelectMenuItemByText parse it back with Convert.ToInt32, and SelectMenuItemById compares
        /// against it as a string.
        /// </summary>
        public void AddEntry(ControlType controlType, int id, string text)
        {
            var tsItem = new ToolStripMenuItem
                             {
                                 Font = _fontMenuItem,
                                 Name = id.ToString(CultureInfo.InvariantCulture),
                                 Text = text,
                                 ForeColor = Color.Black,
                                 BackColor = Color.White
                             };
            tsItem.Click += GetNewClickedEventHandler(controlType);

            GetDropDown(controlType).DropDownItems.Add(tsItem);
        }

        /// <summary>
        /// Walks all entries, checking those whose Name equals the id and unchecking the rest. If
        /// several entries share the id, each gets checked and the last one decides the button text
        /// and lock image. With no match it returns -1 and clears the lock image.
        /// </summary>
        private int SelectMenuItemById(ControlType controlType, int idToSelect)
        {
            int selectedValue = -1;

            var sIdToSelect = idToSelect.ToString(CultureInfo.InvariantCulture);
            ToolStripDropDownButton tsButton = GetDropDown(controlType);

            foreach (ToolStripItem tsItem in tsButton.DropDownItems)
            {
                var menuItem = tsItem as ToolStripMenuItem;
                if (menuItem != null)
                {
                    if (menuItem.Name == (sIdToSelect))
                    {
                        menuItem.Checked = true;
                        selectedValue = idToSelect;
                        // The custom button goes through SetCustomText so its caption is shortened
                        // to fit; the other buttons take the entry text unchanged.
                        if (controlType == ControlType.Custom)
                        {
                            _customTextLong = menuItem.Text;
                            SetCustomText();
                        }
                        else
                        {
                            tsButton.Text = menuItem.Text;
                        }

                        CheckLockedItems(controlType, menuItem);
                    }
                    else
                    {
                        menuItem.Checked = false;
                    }
                }
            }

            if (selectedValue == -1)
            {
                CheckLockedItems(controlType, null);
            }

            return selectedValue;
        }

        /// <summary>
        /// Same walk as SelectMenuItemById but compares the visible entry text and parses the id
        /// from the entry Name; with duplicate texts the last match's id is returned. It does not
        /// change the button text, which the text properties set beforehand.
        /// </summary>
        private int SelectMenuItemByText(ControlType controlType, string textToSelect)
        {
            int selectedValue = -1;
            ToolStripDropDownButton tsButton = GetDropDown(controlType);

            foreach (ToolStripItem tsItem in tsButton.DropDownItems)
            {
                var menuItem = tsItem as ToolStripMenuItem;
                if (menuItem != null)
                {
                    if (menuItem.Text == textToSelect)
                    {
                        menuItem.Checked = true;
                        selectedValue = Convert.ToInt32(menuItem.Name, CultureInfo.InvariantCulture);

                        CheckLockedItems(controlType, menuItem);
                    }
                    else
                    {
                        menuItem.Checked = false;
                    }
                }
            }

            if (selectedValue == -1)
            {
                CheckLockedItems(controlType, null);
            }

            return selectedValue;
        }

        /// <summary>
        /// The drop-down cases share one path via GetDropDown. A MainText tooltip set here is
        /// replaced whenever SetMainText re-fits the title.
        /// </summary>
        public void SetToolTipText(ControlType controlType, string text)
        {
            switch (controlType)
            {
                case ControlType.MainText:
                    _mainText.ToolTipText = text;
                    break;
                case ControlType.DetailText:
                    _detailText.ToolTipText = text;
                    break;
                case ControlType.Year:
                case ControlType.Month:
                case ControlType.TimeMode:
                case ControlType.Custom:
                    GetDropDown(controlType).ToolTipText = text;
                    break;
                case ControlType.EndText:
                    _endText.ToolTipText = text;
                    break;
                default:
                    throw new ArgumentException("controltype is not valid");
            }
        }

        /// <summary>
        /// The close picture box only reports the click; hiding or closing the view is left to
        /// Clicked subscribers.
        /// </summary>
        private void _pictureBox_Click(object sender, EventArgs e)
        {
            OnClicked(ControlType.CloseButton);
        }

        /// <summary>
        /// Hover swaps in a fresh copy of the highlighted close image, and leaving swaps back to a
        /// copy of the normal one.
        /// </summary>
        private void _pictureBox_MouseEnter(object sender, EventArgs e)
        {
            _pictureBox.Image = new Bitmap(Resources.ViewCloseButtonMouseOver);
        }

        private void _pictureBox_MouseLeave(object sender, EventArgs e)
        {
            _pictureBox.Image = new Bitmap(Resources.ViewCloseButton);
        }

        //wirft die Clicked Events
        private void OnClicked(ControlType controlType)
        {
            // Managed subscribers are notified first, with a value of 0, then the int-based event
            // receives only the control type.
            if (Clicked != null)
            {
                Clicked(this, new ViewHeaderEventArgs(controlType, 0));
            }

            if (ClickedEvent != null)
            {
                ClickedEvent((int)controlType);
            }
        }

        /// <summary>
        /// Asks subscribers first; a cancel leaves the selection untouched. Otherwise SelectedYear
        /// checks the entry, sets the button text and lock image, and SelectionChanged reports the
        /// stored id.
        /// </summary>
        private void yearItemClicked(object sender, EventArgs e)
        {
            var item = (ToolStripItem)sender;
            int val = Convert.ToInt32(item.Name, CultureInfo.InvariantCulture);
            if (OnSelectionChanging(ControlType.Year, val))
            {
                return;
            }

            SelectedYear = Convert.ToInt32(item.Name, CultureInfo.InvariantCulture);

            OnSelectionChanged(ControlType.Year, _selectedYear);
        }

        /// <summary>
        /// Both event variants receive the same type and value, managed handlers first.
        /// </summary>
        private void OnSelectionChanged(ControlType type, int value)
        {
            if (SelectionChanged != null)
            {
                var e = new ViewHeaderEventArgs(type, value);
                SelectionChanged(this, e);
            }

            if (SelectionChangedEvent != null)
            {
                SelectionChangedEvent((int)type, value);
            }
        }

        /// <summary>
        /// Returns true when any subscriber cancels. A cancel from the managed event returns at
        /// once, so the int-based event is not raised in that case; the int-based handler's flag
        /// starts as false.
        /// </summary>
        private bool OnSelectionChanging(ControlType type, int value)
        {
            if (SelectionChanging != null)
            {
                var e = new ViewHeaderCancelEventArgs(type, value);

                SelectionChanging(this, e);

                bool fResult = e.Cancel;

                if (fResult)
                {
                    return fResult;
                }
            }

            if (SelectionChangingEvent != null)
            {
                bool fResult = false;
                SelectionChangingEvent((int)type, value, ref fResult);

                if (fResult)
                {
                    return fResult;
                }
            }

            return false;
        }

        /// <summary>
        /// Same sequence as yearItemClicked, applied to the month menu.
        /// </summary>
        private void monthItemClicked(object sender, EventArgs e)
        {
            var item = (ToolStripItem)sender;
            int val = Convert.ToInt32(item.Name, CultureInfo.InvariantCulture);
            if (OnSelectionChanging(ControlType.Month, val))
            {
                return;
            }

            SelectedMonth = Convert.ToInt32(item.Name, CultureInfo.InvariantCulture);

            OnSelectionChanged(ControlType.Month, _selectedMonth);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute
            ("Microsoft.Globalization", 
            "CA1305:SpecifyIFormatProvider", 
            MessageId = "System.Convert.ToInt32(System.String)"
            )]
        private void timeModeItemClicked(object sender, EventArgs e)
        {
            // Unlike the year and month handlers, it writes the button text and stored id
            // directly, raises SelectionChanged, and only then applies the lock image of the
            // clicked entry.
            var item = (ToolStripItem)sender;
            int val = Convert.ToInt32(item.Name, CultureInfo.InvariantCulture);
            if (OnSelectionChanging(ControlType.TimeMode, val))
            {
                return;
            }

            _dropDownTimeMode.Text = item.Text;
            _selectedTimeMode = val;

            OnSelectionChanged(ControlType.TimeMode, _selectedTimeMode);

            CheckLockedItems(ControlType.TimeMode, item);
        }

        /// <summary>
        /// Stores the full entry text and fits it before recording the id, so SelectionChanged
        /// subscribers see the shortened caption already in place.
        /// </summary>
        private void customItemClicked(object sender, EventArgs e)
        {
            var item = (ToolStripItem)sender;
            int val = Convert.ToInt32(item.Name, CultureInfo.InvariantCulture);
            if (OnSelectionChanging(ControlType.Custom, val))
            {
                return;
            }

            _customTextLong = item.Text;
            SetCustomText();
            _selectedCustom = val;

            OnSelectionChanged(ControlType.Custom, val);

            CheckLockedItems(ControlType.Custom, item);
        }

        /// <summary>
        /// Clicking the button face raises Clicked for the matching control type; the menu entry
        /// handlers above handle the actual selection.
        /// </summary>
        private void monthClicked(object sender, EventArgs e)
        {
            OnClicked(ControlType.Month);
        }

        private void yearClicked(object sender, EventArgs e)
        {
            OnClicked(ControlType.Year);
        }

        private void timeModeClicked(object sender, EventArgs e)
        {
            OnClicked(ControlType.TimeMode);
        }

        private void customButtonClicked(object sender, EventArgs e)
        {
            OnClicked(ControlType.Custom);
        }

        /// <summary>
        /// Re-fits the title before the base raises FontChanged, so handlers see the updated label.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            SetMainText();
            base.OnFontChanged(e);
        }

        /// <summary>
        /// Layout runs first so SetCustomText measures the tool strip at its new size; the base
        /// then raises SizeChanged with everything already placed.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            SizeControls(Width, Height);
            SetMainText();
            SetCustomText();
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Runs during COM registration and adds the keys under HKEY_CLASSES_ROOT\CLSID\{guid} that
        /// mark the type as an ActiveX control: Control, MiscStatus, TypeLib and Version.
        /// </summary>
        [ComRegisterFunction]
        private static void ComRegister(Type t)
        {
            string clsid = @"CLSID\" + t.GUID.ToString("B");
            RegistryKey rk = Registry.ClassesRoot.OpenSubKey(clsid, true);
            try
            {
                rk.CreateSubKey("Control").Close();
                using (RegistryKey miscStatus = rk.CreateSubKey("MiscStatus"))
                {
                    // OLEMISC_RECOMPOSEONRESIZE | OLEMISC_INSIDEOUT |
                    //OLEMISC_ACTIVATEWHENVISIBLE | OLEMISC_SETCLIENTSITEFIRST 
                    miscStatus.SetValue("", "131457");
                }
                using (RegistryKey typeLib = rk.CreateSubKey("TypeLib"))
                {
                    Guid clsidTypelib = Marshal.GetTypeLibGuidForAssembly(t.Assembly);
                    typeLib.SetValue("", clsidTypelib.ToString("B"));
                }
                using (RegistryKey version = rk.CreateSubKey("Version"))
                {
                    // The version key holds major.minor of the assembly version; 0.0 is written as
                    // 1.0.
                    Version ver = t.Assembly.GetName().Version;
                    string verMajor = string.Format(CultureInfo.InvariantCulture,
                                                   "{0}.{1}",
                                                   ver.Major,
                                                   ver.Minor);
                    if (verMajor == "0.0") verMajor = "1.0";
                    version.SetValue("", verMajor);
                }
            }
            finally
            {
                if (rk != null)
                {
                    rk.Close();
                }
            }
        }

        /// <summary>
        /// Removes the whole CLSID key of the type, including the subkeys written by ComRegister.
        /// </summary>
        [ComUnregisterFunction]
        static void ComUnregister(Type t)
        {
            string clsid = @"CLSID\" + t.GUID.ToString("B");
            Registry.ClassesRoot.DeleteSubKeyTree(clsid);
        }

        /// <summary>
        /// Raised before an entry click is applied; setting Cancel on the event args stops the
        /// selection and SelectionChanged.
        /// </summary>
        public event EventHandler<ViewHeaderCancelEventArgs> SelectionChanging;

        public event EventHandler<ViewHeaderEventArgs> SelectionChanged;

        /// <summary>
        /// Raised for clicks on a drop-down button face or the close picture box, with the control
        /// type and a value of 0.
        /// </summary>
        public event EventHandler<ViewHeaderEventArgs> Clicked;

        /// <summary>
        /// Disposes the designer components container when disposing, then lets the base release
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
