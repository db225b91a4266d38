/*
 * Declares managed views of a native COM component's web-request, stream, proxy, tunnel, mail and
 * network-status objects, so managed code can call them through runtime-callable wrappers.
 * CreateSession, CreateWebRequest, CreateProxy, CreateTunnel, CreateMail, Execute and the
 * DataStream properties all return IDispatch objects typed as plain object. Callers cast each
 * result to the interface they expect, and the cast makes the runtime query the COM object for
 * that interface. The sink interfaces run the other way: managed code implements them and passes
 * them to the Register methods on ILxWebAccess.
 */
namespace Tallatix.Components.LxWebAccess.Interop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeLibType 0x10c0 combines the dual, non-extensible and dispatchable flags, so calls bind
    /// early through the vtable. In a ComImport interface the declaration order fixes the vtable
    /// slots. Members here and in every interface below must not be reordered, inserted or removed
    /// unless the native type library changes the same way.
    /// </summary>
    [ComImport, Guid("974841DD-B7D3-41E9-BF21-D8FB1B19193A"), TypeLibType((short) 0x10c0)]
    internal interface ILxMail
    {
        /// <summary>
        /// Each read-write property uses two DispId numbers, which is why From, Subject and Text
        /// step by two and AddRecipient starts at 0x60020006. The getter's BSTR is turned into a
        /// managed string by the marshaler.
        /// </summary>
        [DispId(0x60020000)]
        string From { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(0x60020002)]
        string Subject { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(0x60020004)]
        string Text { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// The recipient methods and AddAttach take a single string per call, so several recipients
        /// or attachments need one call each before SendMessage.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020006)]
        void AddRecipient(string recipientName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020007)]
        void AddRecipientCC(string recipientCCName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020008)]
        void AddRecipientBCC(string recipientBCCName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020009)]
        void AddAttach(string attachFileName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000a)]
        void SendMessage();

        /// <summary>
        /// Status is read-only, so it takes a single DispId right after SendMessage's. Callers get
        /// the raw integer and interpret it themselves.
        /// </summary>
        [DispId(0x6002000b)]
        int Status { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

    [ComImport, TypeLibType((short) 0x10c0), Guid("9743EA5F-364D-4AC0-8DB5-5481DDE7F49B")]
    internal interface ILxMailManager
    {
        /// <summary>
        /// The result is a late-bound IDispatch object; the caller casts it to the interface it
        /// needs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateMail();
    }

    [ComImport, TypeLibType((short) 0x10c0), Guid("4C785741-5905-49F2-A376-792E5D392779")]
    internal interface ILxStream
    {
        /// <summary>
        /// CanRead and CanWrite come back as a raw signed byte rather than a marshaled bool, so
        /// callers compare the value themselves.
        /// </summary>
        [DispId(0x60020000)]
        sbyte CanRead { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] get; }

        [DispId(0x60020001)]
        sbyte CanWrite { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] get; }

        [DispId(0x60020002)]
        int AvailableBytes { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)] get; }

        [DispId(0x60020003)]
        int Position { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)] get; }

        /// <summary>
        /// The SAFEARRAY of VT_UI1 elements is surfaced as System.Array, so callers cast or copy it
        /// to reach the bytes; maximumCount is passed through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UI1)]
        Array Read(int maximumCount);
        /// <summary>
        /// The whole array is converted to a SAFEARRAY on every call, whatever startIndex and
        /// writeCount select.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020005)]
        int Write([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UI1)] Array data, int startIndex, int writeCount);
        /// <summary>
        /// The timeout is passed through as a plain int, and the result is marshaled exactly as in
        /// Read.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020006)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UI1)]
        Array ReadWithTimeout(int maximumCount, int millisecondsTimeout);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020007)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ReadString();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020008)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ReadStringWithTimeout(int millisecondsTimeout);
    }

    [ComImport, Guid("4C785741-F86F-448E-B37D-2C44BF941431"), TypeLibType((short) 0x10c0)]
    internal interface ILxWebAccess
    {
        /// <summary>
        /// The parent window handle crosses as an int through the stdole OLE_HANDLE alias, so
        /// callers holding an IntPtr must convert it first.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)]
        void ShowConfigurationDialog([ComAliasName("stdole.OLE_HANDLE")] int parent);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetConfigurationValue([MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)]
        void SetConfigurationValue([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string value);
        /// <summary>
        /// Both handles are passed as int like the dialog's parent, and flags goes through
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateSession([ComAliasName("stdole.OLE_HANDLE")] int ProcessHandle, [ComAliasName("stdole.OLE_HANDLE")] int WindowHandle, int flags);
        /// <summary>
        /// MarshalAs Struct makes query and the result VARIANTs. Any value convertible to a VARIANT
        /// can be sent, and the result's runtime type is whatever the VARIANT holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetInfo([MarshalAs(UnmanagedType.Struct)] object query);
        /// <summary>
        /// The Guid goes by reference as a pointer to the IID, and the result is a raw IUnknown
        /// object that callers cast to a ComImport interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020005)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetExtensionInterface(ref Guid extensionIID);
        /// <summary>
        /// CheckShutdown, CheckNetworkAlive and CheckDestinationReachable all return a raw sbyte
        /// like ILxStream's flags.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020006)]
        sbyte CheckShutdown();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020007)]
        void SaveConfiguration();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020008)]
        void LoadConfiguration();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020009)]
        sbyte CheckNetworkAlive();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000a)]
        sbyte CheckDestinationReachable([MarshalAs(UnmanagedType.BStr)] string destination);
        /// <summary>
        /// The managed sink passed here is exposed to native code through a COM-callable wrapper.
        /// Each Register method has an UnRegister counterpart taking the same sink type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000b)]
        void RegisterSensEventSink([ComAliasName("LxWebAccess.ILxWebAccessSensEventSink")] ILxWebAccessSensEventSink pEventSink);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000c)]
        void UnRegisterSensEventSink([ComAliasName("LxWebAccess.ILxWebAccessSensEventSink")] ILxWebAccessSensEventSink pEventSink);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000d)]
        void RegisterWMINetworkEventSink([ComAliasName("LxWebAccess.ILxWebAccessWMINetworkEventSink")] ILxWebAccessWMINetworkEventSink pEventSink);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000e)]
        void UnRegisterWMINetworkEventSink([ComAliasName("LxWebAccess.ILxWebAccessWMINetworkEventSink")] ILxWebAccessWMINetworkEventSink pEventSink);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000f)]
        void RegisterNetworkEventSink([ComAliasName("LxWebAccess.ILxWebAccessNetworkEventSink")] ILxWebAccessNetworkEventSink pEventSink);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020010)]
        void UnRegisterNetworkEventSink([ComAliasName("LxWebAccess.ILxWebAccessNetworkEventSink")] ILxWebAccessNetworkEventSink pEventSink);
    }

    /// <summary>
    /// InterfaceType 1 is InterfaceIsIUnknown, so callbacks go through the vtable only and need no
    /// DispIds; an implementing class must keep OnEvent in this slot.
    /// </summary>
    [ComImport, InterfaceType((short) 1), TypeLibType((short) 0x80), Guid("4C785741-32CE-42DF-B48D-2EDB7894F793")]
    internal interface ILxWebAccessEventSink
    {
        /// <summary>
        /// Both enums cross as their underlying ints. The parameter arrives as a VARIANT, so
        /// implementers check its runtime type before using it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("LxWebAccess.LxWebAccessEventResult")]
        LxWebAccessEventResult OnEvent([ComAliasName("LxWebAccess.LxWebAccessEventType")] LxWebAccessEventType type, [MarshalAs(UnmanagedType.Struct)] object parameter);
    }

    /// <summary>
    /// TypeLibType 0x180 combines the OLE-automation and non-extensible flags; like the other sinks
    /// it binds through IUnknown.
    /// </summary>
    [ComImport, TypeLibType((short) 0x180), InterfaceType((short) 1), Guid("ADB77F6F-772D-46DB-8009-981ABB61B2BA")]
    internal interface ILxWebAccessNetworkEventSink
    {
        /// <summary>
        /// The three NetworkStatusChanged signatures take (uint, uint), (uint, string, uint) and
        /// (uint), so one class can implement all three sink interfaces with ordinary overloads.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NetworkStatusChanged([In] uint status, [In] uint type);
    }

    [ComImport, Guid("D49B00DC-0B85-47d6-B28B-D1E1E418A41A"), TypeLibType((short) 0x80), InterfaceType((short) 1)]
    internal interface ILxWebAccessPluginConfiguration
    {
        /// <summary>
        /// With IUnknown binding these DispIds are not used for calls; only the order of the two
        /// methods matters. The return string marshals as a BSTR by default.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)]
        string GetConfigurationValue([MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)]
        void SetConfigurationValue([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string value);
    }

    /// <summary>
    /// The Sens variant also passes a connection string as a BSTR alongside its status and type
    /// values.
    /// </summary>
    [ComImport, TypeLibType((short) 0x180), Guid("AF78E26E-F48A-4B99-BA37-8B7B62396F23"), InterfaceType((short) 1)]
    internal interface ILxWebAccessSensEventSink
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NetworkStatusChanged(uint status, [MarshalAs(UnmanagedType.BStr)] string connection, uint type);
    }

    [ComImport, Guid("A2BBAEC1-7C85-4C5B-B601-4ADF37DD61FD"), InterfaceType((short) 1), TypeLibType((short) 0x180)]
    internal interface ILxWebAccessWMINetworkEventSink
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NetworkStatusChanged(uint status);
    }

    [ComImport, Guid("4C785741-AA0D-421F-AF39-3B2F64F3782F"), TypeLibType((short) 0x10c0)]
    internal interface ILxWebProxy
    {
        /// <summary>
        /// Read-only properties take one DispId each, so LocalPort follows LocalHost directly.
        /// </summary>
        [DispId(0x60020000)]
        string LocalHost { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x60020001)]
        int LocalPort { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] get; }
    }

    [ComImport, TypeLibType((short) 0x10c0), Guid("4C785741-9384-4456-ADCB-7518C1EEFF7B")]
    internal interface ILxWebRequest
    {
        /// <summary>
        /// Each call adds one key and value pair, both sent as BSTRs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)]
        void AddHeader([MarshalAs(UnmanagedType.BStr)] string key, [MarshalAs(UnmanagedType.BStr)] string value);

        /// <summary>
        /// The framework's enumerator marshaler wraps the native IEnumVARIANT as a .NET
        /// IEnumerator, so each element arrives as an object converted from a VARIANT.
        /// </summary>
        [DispId(0x60020001)]
        System.Collections.IEnumerator Headers { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] get; }

        /// <summary>
        /// UserAgent, UserName, Password, url and method are read-write and step their DispIds by
        /// two, after the single id of the read-only Headers.
        /// </summary>
        [DispId(0x60020002)]
        string UserAgent { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)] [param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x60020004)]
        string UserName { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)] [param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x60020006)]
        string Password { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020006)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020006)] [param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x60020008)]
        string url { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020008)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020008)] [param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x6002000a)]
        string method { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000a)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000a)] [param: MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// DataStream and Execute both return IDispatch objects that callers cast as needed.
        /// </summary>
        [DispId(0x6002000c)]
        object DataStream { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000c)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6002000d)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Execute();
    }

    [ComImport, TypeLibType((short) 0x10c0), Guid("4C785741-D4F4-4D5B-9A6A-1164CD04273D")]
    internal interface ILxWebResult
    {
        /// <summary>
        /// ResultCode is handed back as a raw int with no mapping applied.
        /// </summary>
        [DispId(0x60020000)]
        int ResultCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] get; }

        [DispId(0x60020001)]
        System.Collections.IEnumerator Headers { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] get; }

        [DispId(0x60020002)]
        object DataStream { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        /// <summary>
        /// The header name goes out as a BSTR and the value comes back as one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetHeaderValue([MarshalAs(UnmanagedType.BStr)] string name);
    }

    [ComImport, Guid("4C785741-9E60-42E3-8B59-81F9BD742AA3"), TypeLibType((short) 0x10c0)]
    internal interface ILxWebSession
    {
        /// <summary>
        /// Both handles come back as int through the OLE_HANDLE alias, matching what CreateSession
        /// takes.
        /// </summary>
        [ComAliasName("stdole.OLE_HANDLE"), DispId(0x60020000)]
        int ProcessHandle { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] [return: ComAliasName("stdole.OLE_HANDLE")] get; }

        [DispId(0x60020001), ComAliasName("stdole.OLE_HANDLE")]
        int WindowHandle { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] [return: ComAliasName("stdole.OLE_HANDLE")] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateWebRequest([MarshalAs(UnmanagedType.BStr)] string url, [MarshalAs(UnmanagedType.BStr)] string method);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateProxy();
        /// <summary>
        /// The host goes as a BSTR and the port as a plain int, and the result is again an
        /// IDispatch object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateTunnel([MarshalAs(UnmanagedType.BStr)] string remoteHost, int remotePort);
    }

    /// <summary>
    /// ILxWebTunnel exposes a local host and port alongside remoteHost and remotePort, all
    /// read-only.
    /// </summary>
    [ComImport, Guid("4C785741-9599-49F4-B233-AB729A7A4B8B"), TypeLibType((short) 0x10c0)]
    internal interface ILxWebTunnel
    {
        [DispId(0x60020000)]
        string LocalHost { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x60020001)]
        int LocalPort { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020001)] get; }

        [DispId(0x60020002)]
        string remoteHost { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x60020003)]
        int remotePort { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)] get; }
    }

    /// <summary>
    /// These numbers cross the COM boundary as ints and must match the native definitions;
    /// renumbering a member changes what the other side sees.
    /// </summary>
    internal enum LxWebAccessEventResult
    {
        OK = 0,
        Veto = 1
    }

    internal enum LxWebAccessEventType
    {
        /// <summary>
        /// Numbering starts at 1, so default(LxWebAccessEventType), which is 0, is not a named
        /// member.
        /// </summary>
        OnQueryShutdown = 1,
        OnShutdown = 2,
        OnUserLogin = 3,
        OnUserLogout = 4
    }
}
