using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace LxSetupDllLib
{
    /// <summary>
    /// Coclass interface of LxSetupClass: "new LxSetup()" creates the COM object.
    /// </summary>
    [ComImport, Guid("68C2303A-AFF8-4BB7-BEBA-B8E6B29B7FE4"), CoClass(typeof(LxSetupClass))]
    public interface LxSetup : ILxSetup, _ILxSetupEvents_Event
    {
    }

    /// <summary>
    /// Source interface of the component; it declares no events.
    /// </summary>
    [ComImport, Guid("60B909C4-3D3F-4520-BD73-BCE2032C16EA"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _ILxSetupEvents
    {
    }

    [ComEventInterface(typeof(_ILxSetupEvents), typeof(_ILxSetupEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _ILxSetupEvents_Event
    {
    }

    internal sealed partial class _ILxSetupEvents_EventProvider
    {
        /// <summary>
        /// Unadvises every sink and releases the connection point.
        /// </summary>
        public void Finalize()
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint != null)
                {
                    foreach (_ILxSetupEvents_SinkHelper sinkHelper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
                Monitor.Exit(this);
            }
        }
    }
}
