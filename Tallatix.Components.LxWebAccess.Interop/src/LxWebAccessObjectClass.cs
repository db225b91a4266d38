/*
 * Exposes a native COM class to managed code: the runtime creates the object registered under the
 * class GUID, and each method call is forwarded to it by dispatch ID instead of running .NET code.
 * The methods cover reading, writing, loading and saving configuration, showing a configuration
 * dialog, creating sessions, checking network and destination state, and registering three kinds
 * of event sink, each with a matching unregister call.
 */
namespace Tallatix.Components.LxWebAccess.Interop
{
	using System;
	using System.CodeDom.Compiler;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Because no class interface is generated, callers reach the object only through
	/// LxWebAccessObject and ILxWebAccess, and FCanCreate marks the class as creatable with new.
	/// </summary>
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[Guid("4C785741-7F95-4309-B372-41BF7CD4804C")]
	internal class LxWebAccessObjectClass : LxWebAccessObject, ILxWebAccess
	{
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020006)]
		public virtual extern sbyte CheckShutdown();
		/// <summary>
		/// Both handles travel as 32-bit integers, and the new session comes back as an object
		/// marshaled through IDispatch.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)][return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern object CreateSession([ComAliasName("stdole.OLE_HANDLE")] int ProcessHandle, [ComAliasName("stdole.OLE_HANDLE")] int WindowHandle, int flags);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)][return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetConfigurationValue([MarshalAs(UnmanagedType.BStr)] string name);
		/// <summary>
		/// The interface ID is passed by reference, and the result is a raw IUnknown object that
		/// the caller casts to the interface it requested.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020005)][return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetExtensionInterface(ref Guid extensionIID);
		/// <summary>
		/// Struct marshaling on an object turns both the query and the result into VARIANTs, so any
		/// VARIANT-compatible value can be exchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)][return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetInfo([MarshalAs(UnmanagedType.Struct)] object query);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020008)]
		public virtual extern void LoadConfiguration();
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020007)]
		public virtual extern void SaveConfiguration();
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)]
		public virtual extern void SetConfigurationValue([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string value);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)]
		public virtual extern void ShowConfigurationDialog([ComAliasName("stdole.OLE_HANDLE")] int parent);
		/// <summary>
		/// The result comes back as a signed byte, and its values are not interpreted anywhere in
		/// this class.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020009)]
		public virtual extern sbyte CheckNetworkAlive();
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000a)]
		public virtual extern sbyte CheckDestinationReachable([MarshalAs(UnmanagedType.BStr)] string destination);
		/// <summary>
		/// Each sink type has its own Register and UnRegister pair, both taking the same interface
		/// type.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000b)]
		public virtual extern void RegisterSensEventSink([ComAliasName("LxWebAccess.ILxWebAccessSensEventSink")] ILxWebAccessSensEventSink pEventSink);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000c)]
		public virtual extern void UnRegisterSensEventSink([ComAliasName("LxWebAccess.ILxWebAccessSensEventSink")] ILxWebAccessSensEventSink pEventSink);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000d)]
		public virtual extern void RegisterWMINetworkEventSink([ComAliasName("LxWebAccess.ILxWebAccessWMINetworkEventSink")] ILxWebAccessWMINetworkEventSink pEventSink);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000e)]
		public virtual extern void UnRegisterWMINetworkEventSink([ComAliasName("LxWebAccess.ILxWebAccessWMINetworkEventSink")] ILxWebAccessWMINetworkEventSink pEventSink);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000f)]
		public virtual extern void RegisterNetworkEventSink([ComAliasName("LxWebAccess.ILxWebAccessNetworkEventSink")] ILxWebAccessNetworkEventSink pEventSink);
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020010)]
		public virtual extern void UnRegisterNetworkEventSink([ComAliasName("LxWebAccess.ILxWebAccessNetworkEventSink")] ILxWebAccessNetworkEventSink pEventSink);
	}
}
