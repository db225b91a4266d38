/*
 * Declares managed bindings for a COM setup component. LxSetupClass is the creatable coclass,
 * ILxSetup is the dual interface whose eighteen methods it exposes, and _ILxSetupEvents is its
 * outgoing event interface. Every method here is extern, so the runtime carries each call through
 * COM and marshals BSTR parameters to and from managed strings. The event provider finds the
 * component's connection point for the events interface through IConnectionPointContainer. It
 * holds the component only through a weak reference and keeps a list of sink helpers, each of
 * which carries its own connection cookie.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;

namespace LxSetupDllLib
{
    /// <summary>
    /// The Guid on a ComImport class is the CLSID, so constructing this class with new makes the
    /// runtime activate the COM object. ComSourceInterfaces names _ILxSetupEvents as the source of
    /// its events, and FCanCreate marks it as creatable. Its DispIds mirror ILxSetup one for one,
    /// so early-bound and late-bound callers reach the same member.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("03C1B97F-AC41-4674-ABC0-375DF2E908A0"), ComSourceInterfaces(typeof(_ILxSetupEvents)), TypeLibType(TypeLibTypeFlags.FCanCreate)]
public class LxSetupClass : ILxSetup, LxSetup, _ILxSetupEvents_Event
    {
        /// <summary>
        /// InternalCall with MethodCodeType.Runtime means there is no managed body. The runtime
        /// forwards each call to the COM object, and the int return is passed back to the caller
        /// exactly as the component returns it.
        /// </summary>
        [DispId(1), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int CreateInstalledPackageList();

        /// <summary>
        /// All eight out strings are BSTRs that the marshaler converts to managed strings and
        /// releases after the call. Only lPackageId is an input, so the caller reads every other
        /// value from the out parameters.
        /// </summary>
        [DispId(2), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetInstalledPackageInfo([In] int lPackageId, [MarshalAs(UnmanagedType.BStr)] out string bstrPackageName, [MarshalAs(UnmanagedType.BStr)] out string bstrProductName, [MarshalAs(UnmanagedType.BStr)] out string bstrVersion, [MarshalAs(UnmanagedType.BStr)] out string bstrProgramPath, [MarshalAs(UnmanagedType.BStr)] out string bstrDataPath, [MarshalAs(UnmanagedType.BStr)] out string bstrFormularPath, [MarshalAs(UnmanagedType.BStr)] out string bstrDbPath, [MarshalAs(UnmanagedType.BStr)] out string bstrConfigurationPath);

        [DispId(3), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetInstalledPackageVersion([In, MarshalAs(UnmanagedType.BStr)] string bstrPackageName, out int lMajor, out int lMinor, out int lRevision, out int lBuildnumber);

        [DispId(4), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetInstalledPackageVersionAsString([In, MarshalAs(UnmanagedType.BStr)] string bstrPackageName, [MarshalAs(UnmanagedType.BStr)] out string bstrVersion);

        [DispId(5), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int CreatePackageList();

        [DispId(6), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int EnumPackageInfo([In] int lPackageId, [MarshalAs(UnmanagedType.BStr)] out string bstrPackageName, [MarshalAs(UnmanagedType.BStr)] out string bstrProductName);

        [DispId(7), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetPackageInfo([In, MarshalAs(UnmanagedType.BStr)] string bstrPackageName, [MarshalAs(UnmanagedType.BStr)] out string bstrProductName);

        [DispId(8), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int IsPackageInstalled([In, MarshalAs(UnmanagedType.BStr)] string bstrPackageName);

        /// <summary>
        /// This method returns void, so it has no status to check. The OS version, name, service
        /// pack numbers and the 64-bit flag arrive only through the out parameters, and l64Bit is
        /// an int rather than a bool.
        /// </summary>
        [DispId(9), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetOSInfo([MarshalAs(UnmanagedType.BStr)] out string bstrOSVersion, [MarshalAs(UnmanagedType.BStr)] out string bstrOSName, out int lOsSpMajor, out int lOsSpMinor, out int l64Bit);

        [DispId(10), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int IsOsXpOrHigher();

        [DispId(11), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int IsOsVistaOrHigher();

        [DispId(12), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int IsCurrentUserLocalAdmin();

        [DispId(13), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int IsSyncFrameworkV1Installed();

        [DispId(14), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int IsDotNet35Installed();

        [DispId(15), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int IsWindowsInstaller301Installed();

        /// <summary>
        /// Like GetOSInfo, this reports nothing through a return value. Both the browser name and
        /// the version come back as marshaled BSTR strings.
        /// </summary>
        [DispId(16), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetDefaultBrowser([MarshalAs(UnmanagedType.BStr)] out string bstrBrowserName, [MarshalAs(UnmanagedType.BStr)] out string bstrBrowserVersion);

        [DispId(17), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int IsXPSP3OrHigher();

        [DispId(18), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int IsSyncFrameworkProviderServicesV1Installed();
    }

    /// <summary>
    /// The Guid is the IID of the interface. FDual marks it as callable both through its vtable and
    /// through IDispatch, and FNonExtensible means IDispatch will not accept members beyond those
    /// declared here.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible), Guid("68C2303A-AFF8-4BB7-BEBA-B8E6B29B7FE4")]
    public interface ILxSetup
    {
        /// <summary>
        /// For a ComImport interface, declaration order defines the vtable slots. Reordering,
        /// inserting or removing a member would send early-bound calls to the wrong native method,
        /// even though the DispIds would still be correct for late binding.
        /// </summary>
        [DispId(1), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int CreateInstalledPackageList();

        [DispId(2), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetInstalledPackageInfo([In] int lPackageId, [MarshalAs(UnmanagedType.BStr)] out string bstrPackageName, [MarshalAs(UnmanagedType.BStr)] out string bstrProductName, [MarshalAs(UnmanagedType.BStr)] out string bstrVersion, [MarshalAs(UnmanagedType.BStr)] out string bstrProgramPath, [MarshalAs(UnmanagedType.BStr)] out string bstrDataPath, [MarshalAs(UnmanagedType.BStr)] out string bstrFormularPath, [MarshalAs(UnmanagedType.BStr)] out string bstrDbPath, [MarshalAs(UnmanagedType.BStr)] out string bstrConfigurationPath);

        [DispId(3), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetInstalledPackageVersion([In, MarshalAs(UnmanagedType.BStr)] string bstrPackageName, out int lMajor, out int lMinor, out int lRevision, out int lBuildnumber);

        [DispId(4), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetInstalledPackageVersionAsString([In, MarshalAs(UnmanagedType.BStr)] string bstrPackageName, [MarshalAs(UnmanagedType.BStr)] out string bstrVersion);

        [DispId(5), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int CreatePackageList();

        [DispId(6), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int EnumPackageInfo([In] int lPackageId, [MarshalAs(UnmanagedType.BStr)] out string bstrPackageName, [MarshalAs(UnmanagedType.BStr)] out string bstrProductName);

        [DispId(7), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetPackageInfo([In, MarshalAs(UnmanagedType.BStr)] string bstrPackageName, [MarshalAs(UnmanagedType.BStr)] out string bstrProductName);

        [DispId(8), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int IsPackageInstalled([In, MarshalAs(UnmanagedType.BStr)] string bstrPackageName);

        [DispId(9), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetOSInfo([MarshalAs(UnmanagedType.BStr)] out string bstrOSVersion, [MarshalAs(UnmanagedType.BStr)] out string bstrOSName, out int lOsSpMajor, out int lOsSpMinor, out int l64Bit);

        [DispId(10), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int IsOsXpOrHigher();

        [DispId(11), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int IsOsVistaOrHigher();

        [DispId(12), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int IsCurrentUserLocalAdmin();

        [DispId(13), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int IsSyncFrameworkV1Installed();

        [DispId(14), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int IsDotNet35Installed();

        [DispId(15), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int IsWindowsInstaller301Installed();

        [DispId(16), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetDefaultBrowser([MarshalAs(UnmanagedType.BStr)] out string bstrBrowserName, [MarshalAs(UnmanagedType.BStr)] out string bstrBrowserVersion);

        [DispId(17), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int IsXPSP3OrHigher();

        [DispId(18), MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int IsSyncFrameworkProviderServicesV1Installed();
    }

    /// <summary>
    /// This is the managed object that is handed to the component to receive _ILxSetupEvents
    /// callbacks. ClassInterfaceType.None means it exposes only the event interface, and FHidden
    /// keeps it out of type-library browsers.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _ILxSetupEvents_SinkHelper : _ILxSetupEvents
    {
        /// <summary>
        /// This field is public so that code managing the connection can store the cookie and read
        /// it back. The constructor sets it to zero, and any other value must be written by whoever
        /// uses the sink.
        /// </summary>
        public int m_dwCookie;

        internal _ILxSetupEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
        }
    }

    internal sealed partial class _ILxSetupEvents_EventProvider : _ILxSetupEvents_Event, IDisposable
    {
        /// <summary>
        /// The weak reference stops the provider from keeping the component's wrapper alive. Target
        /// becomes null once the wrapper has been collected.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// This list holds the sink helpers attached through this provider. It stays null until
        /// Init runs.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// This is the connection point for the events interface. Like the list above, it is null
        /// until Init assigns it.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Init must run before either field above is used, because the constructor does not call
        /// it. If the weakly held container has been collected, the cast yields null and the
        /// FindConnectionPoint call throws a NullReferenceException.
        /// </summary>
        private void Init()
        {
            IConnectionPoint ppCP = null;
            // These sixteen bytes form the interface ID that FindConnectionPoint asks the
            // container for. The container then returns the matching IConnectionPoint through
            // ppCP.
            Guid guid = new Guid(new byte[] { 0xc4, 9, 0xb9, 0x60, 0x3f, 0x3d, 0x20, 0x45, 0xbd, 0x73, 0xbc, 0xe2, 3, 0x2c, 0x16, 0xea });
            ((IConnectionPointContainer)this.m_wkConnectionPointContainer.Target).FindConnectionPoint(ref guid, out ppCP);
            this.m_ConnectionPoint = ppCP;
            // Each call to Init replaces the list with a new empty one, so any helpers recorded
            // earlier are no longer tracked by this provider.
            this.m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// RCWrapper must implement IConnectionPointContainer. Otherwise the cast in the next line
        /// throws InvalidCastException before the provider is built.
        /// </summary>
        public _ILxSetupEvents_EventProvider(object RCWrapper)
        {
            this.m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)RCWrapper);
        }

        /// <summary>
        /// Dispose runs the same cleanup as the finalizer and then tells the GC not to run it
        /// again. The cleanup therefore happens once, whether it is triggered by Dispose or by the
        /// finalizer.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
