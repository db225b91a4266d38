/*
 * Declares the managed views of a toolbar COM component: vtable interfaces for the command-bar
 * container and its controls, the IDispatch event interface DToolBarEvents, and the delegate types
 * used to subscribe to its events. Calls on IXTCommandBars and the IXTControl family go straight
 * through COM vtable slots, so each interface's member order must match the native layout. Event
 * traffic runs the other way: the component invokes DToolBarEvents by DispId on a
 * DToolBarEvents_SinkHelper, which forwards each call to a stored delegate of the matching type
 * below.
 */
namespace SyleRa
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Sequential layout with Pack=4 holding one 4-byte int; the struct only gives this handle kind
	/// its own type, and the field named unused carries no meaning of its own.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
	public struct HWND__
	{
		public int unused;
	}

	/// <summary>
	/// Same one-int layout as HWND__, giving this handle kind a separate type so the handles cannot
	/// be mixed up by the compiler.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
	public struct HINSTANCE__
	{
		public int unused;
	}

	/// <summary>
	/// Same one-int layout as HWND__ and HINSTANCE__, a distinct type for this handle kind.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
	public struct HMENU__
	{
		public int unused;
	}

	#region Interfaces
	/// <summary>
	/// Called through the vtable (InterfaceIsIUnknown), so slot order follows declaration order:
	/// the ToolBar getter, then MenuBar, AddToolBar and RemoveToolBar. Inserting or reordering
	/// members would send calls to the wrong native function.
	/// </summary>
	[ComImport, Guid("4E03AB10-A22D-4741-A959-274492049EEC"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	public interface IXTCommandBars
	{
		/// <summary>
		/// IndexerName makes the indexer appear as a property named ToolBar to other languages,
		/// while C# callers write bars[id]; the id is an unsigned 32-bit value marked with the UINT
		/// alias.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("ToolBar")]
		[DispId(1610678272)]
		IXTToolBar this[[In, System.Runtime.InteropServices.ComAliasName("SyleRa.UINT")] uint nID]
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Read-only; the result is marshalled as a COM interface pointer and reaches managed code
		/// as an IXTMenuBar.
		/// </summary>
		[DispId(1610678273)]
		IXTMenuBar MenuBar
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Creates a toolbar under the given unsigned id; the title is passed as a BSTR, and the
		/// position enum is passed as its underlying integer value.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		IXTToolBar AddToolBar([In, System.Runtime.InteropServices.ComAliasName("SyleRa.UINT")] uint nID, [In, MarshalAs(UnmanagedType.BStr)] string bstrTitle, [In] XTBarPosition xtPosition);

		/// <summary>
		/// Takes the same kind of unsigned id that the ToolBar indexer and AddToolBar use.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void RemoveToolBar([In, System.Runtime.InteropServices.ComAliasName("SyleRa.UINT")] uint nID);

	}

	/// <summary>
	/// A derived COM interface does not inherit vtable slots from its managed base, so every
	/// IXTControl member is declared again here with new, in the base's order, before the
	/// ActiveX-specific member; dropping or reordering them would shift ControlUnknown into the
	/// wrong slot.
	/// </summary>
	[ComImport, Guid("4E03ABC0-A22D-4741-A959-274492049EEC"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	public interface IXTControlActiveX : IXTControl
	{
		/// <summary>
		/// The DispIds match IXTControl's; from here to Remove this block must stay identical to
		/// the base declaration in both order and signature.
		/// </summary>
		[DispId(1610678272)]
		new XTControlType Type
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(1610678273)]
		new int ID
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[DispId(1610678275)]
		new int Index
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(1610678276)]
		new string Caption
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// A 32-bit BOOL, not a managed bool: zero means false and any nonzero value means true, so
		/// compare against zero rather than against 1.
		/// </summary>
		[DispId(1610678278)]
		[System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
		new int BeginGroup
		{
			[return: System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			set;
		}

		/// <summary>
		/// Unsigned 32-bit flag word passed through unchanged; the bits are not interpreted
		/// anywhere in the code shown here.
		/// </summary>
		[DispId(1610678280)]
		new uint Flags
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[DispId(1610678282)]
		new string Tooltip
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(1610678284)]
		[System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
		new int Enabled
		{
			[return: System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			set;
		}

		[DispId(1610678286)]
		[System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
		new int Checked
		{
			[return: System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			set;
		}

		[DispId(1610678288)]
		[System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
		new int Visible
		{
			[return: System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			set;
		}

		/// <summary>
		/// Carries no DispId, but as the last base member it still occupies the final inherited
		/// vtable slot before the derived members.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		new void Remove();

		/// <summary>
		/// Returns the hosted control's raw IUnknown as an object, which callers cast to a more
		/// specific interface. Its DispId lies outside the base members' number range.
		/// </summary>
		[DispId(1610743808)]
		object ControlUnknown
		{
			[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		}

	}

	/// <summary>
	/// Same layout rule as IXTControlActiveX: the inherited IXTControl members are restated with
	/// new in base order, and Style follows them as the one button-specific slot.
	/// </summary>
	[ComImport, Guid("4E03AB80-A22D-4741-A959-274492049EEC"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	public interface IXTControlButton : IXTControl
	{
		[DispId(1610678272)]
		new XTControlType Type
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(1610678273)]
		new int ID
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[DispId(1610678275)]
		new int Index
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(1610678276)]
		new string Caption
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: MarshalAs(UnmanagedType.BStr), In]
			set;
		}

		[DispId(1610678278)]
		[System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
		new int BeginGroup
		{
			[return: System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			set;
		}

		[DispId(1610678280)]
		new uint Flags
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[DispId(1610678282)]
		new string Tooltip
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: MarshalAs(UnmanagedType.BStr), In]
			set;
		}

		[DispId(1610678284)]
		[System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
		new int Enabled
		{
			[return: System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			set;
		}

		[DispId(1610678286)]
		[System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
		new int Checked
		{
			[return: System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			set;
		}

		[DispId(1610678288)]
		[System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
		new int Visible
		{
			[return: System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			set;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		new void Remove();

		/// <summary>
		/// Button style read and written as the XTButtonStyle enum; it is the only member this
		/// interface adds after the inherited slots.
		/// </summary>
		[DispId(1610743808)]
		XTButtonStyle Style
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

	}

	/// <summary>
	/// Base control interface that every derived control interface repeats.
	/// DToolBarEvents.OnCommand hands the control it concerns to its handler as this type, and a
	/// handler can cast it to a derived interface when the object supports one.
	/// </summary>
	[ComImport, InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown), Guid("4E03AB70-A22D-4741-A959-274492049EEC")]
	public interface IXTControl
	{
		[DispId(1610678272)]
		XTControlType Type
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Read and write. The DispIds skip one number after each property that has a setter: ID is
		/// 1610678273 and Index is 1610678275.
		/// </summary>
		[DispId(1610678273)]
		int ID
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		/// <summary>
		/// Read-only position value; it has no setter, so the next DispId, for Caption, is simply
		/// one higher.
		/// </summary>
		[DispId(1610678275)]
		int Index
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
		}

		[DispId(1610678276)]
		string Caption
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// A 32-bit BOOL like Enabled, Checked and Visible: zero is false and any nonzero value is
		/// true.
		/// </summary>
		[DispId(1610678278)]
		[System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
		int BeginGroup
		{
			[return: System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			set;
		}

		/// <summary>
		/// Unsigned flag word. Flags and Tooltip each take two DispId numbers, 1610678280 and
		/// 1610678282, following the same getter/setter spacing as ID.
		/// </summary>
		[DispId(1610678280)]
		uint Flags
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[DispId(1610678282)]
		string Tooltip
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(1610678284)]
		[System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
		int Enabled
		{
			[return: System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			set;
		}

		[DispId(1610678286)]
		[System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
		int Checked
		{
			[return: System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			set;
		}

		[DispId(1610678288)]
		[System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
		int Visible
		{
			[return: System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
			[param: In, System.Runtime.InteropServices.ComAliasName("SyleRa.BOOL")]
			set;
		}

		/// <summary>
		/// Last slot of the base vtable, declared without a DispId; derived interfaces place their
		/// own members directly after it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void Remove();

	}

	#endregion Interfaces

	#region Events Details

	#region DToolBarEvents Event Metadata
	/// <summary>
	/// Unlike the interfaces above, this is a dispinterface, so the component raises events through
	/// IDispatch::Invoke using DispIds rather than vtable slots. DispIds 1 and 2 are what route
	/// each call to OnCommand or OnUpdateCommand on DToolBarEvents_SinkHelper, so changing them
	/// stops those events from arriving.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[ComImport, Guid("4E03ABA1-A22D-4741-A959-274492049EEC"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface DToolBarEvents
	{
		/// <summary>
		/// Raised with the single control a command concerns; the sink helper passes it on only if
		/// it holds an OnCommand delegate.
		/// </summary>
		[DispId(1)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[PreserveSig]
		void OnCommand([MarshalAs(UnmanagedType.Interface), In] IXTControl pControl);

		/// <summary>
		/// Raised with a control collection, so a handler can refresh the state of several controls
		/// in a single call.
		/// </summary>
		[DispId(2)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[PreserveSig]
		void OnUpdateCommand([MarshalAs(UnmanagedType.Interface), In] IXTControls pControls);
	}
	#endregion DToolBarEvents Event Metadata

	/// <summary>
	/// Not exposed to COM; it is the handler type the event provider stores on each sink helper,
	/// and its parameter mirrors OnCommand exactly.
	/// </summary>
	[ComVisible(false)]
	public delegate void DToolBarEvents_OnCommandEventHandler([MarshalAs(UnmanagedType.Interface), In] IXTControl pControl);
	/// <summary>
	/// Handler type for OnUpdateCommand, also kept out of COM; the event provider pairs each
	/// delegate of this type with its own sink helper and connection cookie.
	/// </summary>
	[ComVisible(false)]
	public delegate void DToolBarEvents_OnUpdateCommandEventHandler([MarshalAs(UnmanagedType.Interface), In] IXTControls pControls);
	#endregion Event Details
}
