/*
 * Declares managed views of a native command-bar COM library: interfaces for controls, control
 * collections, menu bars, popup bars and toolbars, the enums and struct they exchange, and a
 * creatable toolbar class. A caller gets an IXTControls from a menu bar's indexer, a popup bar or
 * a popup control, then reads, finds, adds or removes controls through it. A popup control leads
 * to its own IXTPopupBar and that bar's Controls, so menus can nest. Calls bind to native vtable
 * slots in declaration order, so members must keep the order shown.
 */
namespace SyleRa
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// IUnknown-only, so members bind by vtable slot and not by DispId. The IXTControlButton
    /// members are restated first because .NET COM interop lays out only the members a ComImport
    /// interface declares itself. The base slots therefore have to come, in their order, before
    /// Style, Controls and PopupBar.
    /// </summary>
    [ComImport, Guid("4E03AB90-A22D-4741-A959-274492049EEC"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IXTControlPopup : IXTControlButton
    {
        [DispId(0x60010000)]
        XTControlType Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x60010001)]
        int ID { [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(0x60010003)]
        int Index { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x60010004)]
        string Caption { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: MarshalAs(UnmanagedType.BStr), In] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// The BOOL alias marshals as a 32-bit int: zero is false and any nonzero value is true, so
        /// test against 0 rather than 1.
        /// </summary>
        [ComAliasName("SyleRa.BOOL")]
        [DispId(0x60010006)]
        int BeginGroup { [return: ComAliasName("SyleRa.BOOL")] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: ComAliasName("SyleRa.BOOL"), In] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(0x60010008)]
        uint Flags { [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(0x6001000a)]
        string Tooltip { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: MarshalAs(UnmanagedType.BStr), In] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(0x6001000c)]
        [ComAliasName("SyleRa.BOOL")]
        int Enabled { [return: ComAliasName("SyleRa.BOOL")] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: ComAliasName("SyleRa.BOOL"), In] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [ComAliasName("SyleRa.BOOL")]
        [DispId(0x6001000e)]
        int Checked { [return: ComAliasName("SyleRa.BOOL")] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: ComAliasName("SyleRa.BOOL"), In] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(0x60010010)]
        [ComAliasName("SyleRa.BOOL")]
        int Visible { [return: ComAliasName("SyleRa.BOOL")] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: ComAliasName("SyleRa.BOOL"), In] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove();
        [DispId(0x60020000)]
        XTButtonStyle Style { [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(0x60030000)]
        IXTControls Controls { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x60030001)]
        IXTPopupBar PopupBar { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

    /// <summary>
    /// The control collection handed out by menu bars, popup bars and popup controls; controls come
    /// back as IXTControl.
    /// </summary>
    [Guid("4E03AB60-A22D-4741-A959-274492049EEC"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IXTControls
    {
        [DispId(0x60010000)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IXTControl GetAt([In] int nIndex);
        /// <summary>
        /// bVisible and bRecursive are BOOL ints like those above, so pass 0 or a nonzero value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IXTControl Find([In] XTControlType XTControlType, [In] int nID, [In, ComAliasName("SyleRa.BOOL")] int bVisible, [In, ComAliasName("SyleRa.BOOL")] int bRecursive);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IXTControl FindByName([In] XTControlType XTControlType, [MarshalAs(UnmanagedType.BStr), In] string bstrCaption, [In, ComAliasName("SyleRa.BOOL")] int bVisible, [In, ComAliasName("SyleRa.BOOL")] int bRecursive);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IXTControl Add([In] XTControlType XTControlType, [In] int nID, [MarshalAs(UnmanagedType.BStr), In] string bstrCaption, [In] int nBefore);
        /// <summary>
        /// The HMENU__ is passed by ref, so native code receives the address of the caller's value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IXTControlPopup AddMenuItem([ComAliasName("SyleRa.HMENU"), In] ref HMENU__ HMENU, [In] int nIndex, [In] int nBefore);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove(int nIndex);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveAll();
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("4E03AB40-A22D-4741-A959-274492049EEC")]
    public interface IXTMenuBar : IXTCommandBar
    {
        [DispId(0x60010000)]
        XTBarType Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// IndexerName makes this parameterised getter appear under the name Controls. In C# it is
        /// read as bar[XTControlsType.xtControlsMenuItem], and the enum value is passed straight to
        /// native code.
        /// </summary>
        [IndexerName("Controls")]
        [DispId(0x60020000)]
        IXTControls this[[In] XTControlsType XTControlsType] { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

    /// <summary>
    /// Unlike the menu bar's indexer, Controls here takes no argument.
    /// </summary>
    [ComImport, Guid("4E03AB50-A22D-4741-A959-274492049EEC"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IXTPopupBar : IXTCommandBar
    {
        [DispId(0x60010000)]
        XTBarType Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x60020000)]
        IXTControls Controls { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

    [ComImport, Guid("4E03AB30-A22D-4741-A959-274492049EEC"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IXTToolBar : IXTCommandBar
    {
        /// <summary>
        /// The HINSTANCE and HWND handles go by ref, so native code receives their addresses.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, ComAliasName("SyleRa.HINSTANCE")] ref HINSTANCE__ HINSTANCE, [In, ComAliasName("SyleRa.UINT")] uint nResource, [In, ComAliasName("SyleRa.HWND")] ref HWND__ HWND);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove();
    }

    /// <summary>
    /// Load and Remove are restated, in IXTToolBar's order, to hold the inherited slots. The second
    /// Load then takes the next slot.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("4E03ABA0-A22D-4741-A959-274492049EEC")]
    public interface IXTToolBar2 : IXTToolBar
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, ComAliasName("SyleRa.HINSTANCE")] ref HINSTANCE__ HINSTANCE, [In, ComAliasName("SyleRa.UINT")] uint nResource, [In, ComAliasName("SyleRa.HWND")] ref HWND__ HWND);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove();
        /// <summary>
        /// A C# overload of the same name; it gets its own slot after Remove. pCommands is by ref,
        /// so native code receives the address of the caller's uint, paired with the count in
        /// nCommands.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In] int himl, [In, ComAliasName("SyleRa.UINT")] uint nCommands, [In, ComAliasName("SyleRa.UINT")] ref uint pCommands, [MarshalAs(UnmanagedType.BStr), In] string bstrButtonText);
    }

    /// <summary>
    /// Values are implicit from 0, so xtBarTop is 0 and xtBarRight is 3; reordering the names
    /// changes what native code receives.
    /// </summary>
    public enum XTBarPosition
    {
        xtBarTop,
        xtBarBottom,
        xtBarLeft,
        xtBarRight
    }

    public enum XTBarType
    {
        xtBarTypeMenuBar,
        xtBarTypeNormal,
        xtBarTypePopup
    }

    public enum XTButtonStyle
    {
        xtButtonAutomatic,
        xtButtonCaption,
        xtButtonIcon,
        xtButtonIconAndCaption
    }

    /// <summary>
    /// Sequential layout with Pack = 4 fixes the field offsets. cbSize sits at 0 and dwCode at 4.
    /// pUnknown sits at 8, and pUnknown2 at 12 on a 32-bit process or 16 on a 64-bit one.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct XTCOMMAND
    {
        [ComAliasName("SyleRa.UINT")]
        public uint cbSize;
        public uint dwCode;
        /// <summary>
        /// Each object field marshals as a raw IUnknown pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.IUnknown)]
        public object pUnknown;
        [MarshalAs(UnmanagedType.IUnknown)]
        public object pUnknown2;
    }

    /// <summary>
    /// xtControlError is 0, and the implicit values run from 0 to 4.
    /// </summary>
    public enum XTControlType
    {
        xtControlError,
        xtControlButton,
        xtControlPopup,
        xtControlButtonPopup,
        xtControlSplitButtonPopup,
        /// <summary>
        /// The explicit 12 leaves 5 to 11 unnamed; casting those values still compiles but matches
        /// no member.
        /// </summary>
        xtControlActiveX = 12
    }

    public enum XTControlsType
    {
        xtControlsAll,
        xtControlsContainer,
        xtControlsDocServer,
        xtControlsMenuItem
    }

    /// <summary>
    /// A ComImport class: new XTToolBarClass() creates the native object for this Guid.
    /// ClassInterfaceType.None means no class interface is generated. ComSourceInterfaces names the
    /// event source with a double-null-terminated list.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("4E03ABB0-A22D-4741-A959-274492049EEC"), ComSourceInterfaces("SyleRa.DToolBarEvents\0\0"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class XTToolBarClass : IXTToolBar2, XTToolBar, DToolBarEvents_Event
    {
        /// <summary>
        /// Each extern method forwards to the matching slot of the implemented interfaces. The two
        /// Load overloads differ only by parameter list.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Load([In, ComAliasName("SyleRa.HINSTANCE")] ref HINSTANCE__ HINSTANCE, [In, ComAliasName("SyleRa.UINT")] uint nResource, [In, ComAliasName("SyleRa.HWND")] ref HWND__ HWND);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Remove();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Load([In] int himl, [In, ComAliasName("SyleRa.UINT")] uint nCommands, [In, ComAliasName("SyleRa.UINT")] ref uint pCommands, [MarshalAs(UnmanagedType.BStr), In] string bstrButtonText);
    }

    /// <summary>
    /// Fixed numeric codes; CBN_XT_EXECUTE and CBN_XT_UPDATE are adjacent, 0x1357 and 0x1358.
    /// </summary>
    public enum xtCommands
    {
        WM_XT_COMMAND = 0x9357,
        CBN_XT_EXECUTE = 0x1357,
        CBN_XT_UPDATE = 0x1358
    }
}
