using System.Runtime.InteropServices;

namespace Tallatix.Common.UI.ViewHeader
{
    /// <summary>
    /// The events ViewHeaderControl40 raises to COM clients; each method is named like the private
    /// event that backs it.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("2EAFDC39-196A-487C-92F5-6B894CA5B59F")]
    public interface IViewHeaderControlEvents40
    {
        [DispId(1)]
        void SelectionChangingEvent(int controlType, int selectedValue, ref bool cancelEvent);

        [DispId(2)]
        void SelectionChangedEvent(int controlType, int selectedValue);

        [DispId(3)]
        void ClickedEvent(int controlType);
    }
}
