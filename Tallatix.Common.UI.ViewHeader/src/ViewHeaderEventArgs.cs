using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Tallatix.Common.UI.ViewHeader
{
    /// <summary>
    /// Which part of the header raised the event and, for a selection, the id of the chosen entry.
    /// </summary>
    [ComVisible(false)]
    public class ViewHeaderEventArgs : EventArgs
    {
        public ViewHeaderEventArgs(ControlType controlType, int selectedValue)
        {
            ControlType = controlType;
            SelectedValue = selectedValue;
        }

        public ControlType ControlType { get; private set; }

        public int SelectedValue { get; private set; }
    }

    /// <summary>
    /// As ViewHeaderEventArgs, for SelectionChanging: setting Cancel keeps the old selection.
    /// </summary>
    [ComVisible(false)]
    public class ViewHeaderCancelEventArgs : CancelEventArgs
    {
        public ViewHeaderCancelEventArgs(ControlType controlType, int selectedValue)
        {
            ControlType = controlType;
            SelectedValue = selectedValue;
        }

        public ControlType ControlType { get; private set; }

        public int SelectedValue { get; private set; }
    }
}
