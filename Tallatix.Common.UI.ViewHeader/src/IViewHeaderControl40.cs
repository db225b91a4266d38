/*
 * Dual COM interface through which a host drives the ViewHeaderControl40 header: layout and
 * margins, colors, main and detail text, and the drop-down buttons for year, month, time mode and
 * a custom list. Each list kind has its own named text, selection and entry members. The methods
 * that take a ControlType address a single header control by its kind instead. Because the
 * interface is dual, its member order fixes the vtable slots, so inserting or reordering members
 * breaks COM clients that are already compiled.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace Tallatix.Common.UI.ViewHeader
{
    /// <summary>
    /// The interface of the ActiveX control ViewHeaderControl40 for its COM host.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("053F9F61-320A-4DF2-BB17-7DA9108BD0D7")]
    public interface IViewHeaderControl40
    {
        void SetLook2009();
        void SetUseMarginLeftRight(bool marginValue);
        void SetUseMarginTop(bool marginValue);
        int OptimalHeight { get; }
        void SizeToFit();
        bool MoveControlsEnabled { get; set; }

        /// <summary>
        /// Colors cross the COM boundary as System.Drawing.Color values.
        /// </summary>
        Color BackColor { get; set; }
        Color ForeColor { get; set; }
        Color ForeColorDropDown { get; set; }
        Color DialogColor { get; set; }

        string MainText { get; set; }
        string DetailText { get; set; }
        EllipsisPositions EllipsisPosition { get; set; }
        bool UseDetailText { get; set; }
        bool UseYearButton { get; set; }
        bool UseMonthButton { get; set; }
        bool UseTimeModeButton { get; set; }
        bool UseCloseButton { get; set; }
        bool UseCustomButton { get; set; }

        /// <summary>
        /// These generic members take a ControlType and apply one setting to that single control.
        /// </summary>
        void SetUseControl(ControlType controlType, bool use);
        void SetControlFont(ControlType controlType, string family, int size);
        void SetControlText(ControlType controlType, string text);
        void SetToolTipText(ControlType controlType, string text);
        int GetX(ControlType controlType);
        int GetY(ControlType controlType);

        void SetYears(int firstYear, int lastYear);
        string YearText { get; set; }
        int SelectedYear { get; set; }
        /// <summary>
        /// Entries pair an integer id with display text; the Clear methods empty the list of their
        /// kind.
        /// </summary>
        void AddYearEntry(int id, string text);
        void ClearYearEntries();

        void SetMonths();
        string MonthText { get; set; }
        int SelectedMonth { get; set; }
        void AddMonthEntry(int id, string text);
        void ClearMonthEntries();

        string TimeModeText { get; set; }
        int SelectedTimeMode { get; set; }
        void AddTimeModeEntry(int id, string text);
        void ClearTimeModeEntries();

        string CustomText { get; set; }
        int SelectedCustom { get; set; }
        void AddCustomEntry(int id, string text);
        void ClearCustomEntries();

        /// <summary>
        /// The same per-control settings, addressed by ControlType.
        /// </summary>
        void ShowDropDownArrow(ControlType control, bool show);
        void SetTextColor(ControlType control, Color color);
        void SetClosedState(ControlType control, int id, bool closed);
        void ClearEntries(ControlType controlType);
        void AddEntry(ControlType controlType, int id, string text);
    }
}
