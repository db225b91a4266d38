namespace SyleRa
{
	using System;
	using System.Runtime.InteropServices;
	using System.Threading;

	/// <summary>
	/// Common base of the tool bar, menu bar and popup bar interfaces. Its id lies in the free slot of the
	/// library's 4E03AB10..4E03ABC0 sequence. The derived interfaces re-declare what they use of it.
	/// </summary>
	[ComImport, Guid("4E03AB20-A22D-4741-A959-274492049EEC"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IXTCommandBar
	{
	}

	/// <summary>
	/// Coclass interface of XTToolBarClass: "new XTToolBar()" creates the COM object.
	/// </summary>
	[ComImport, Guid("4E03ABA0-A22D-4741-A959-274492049EEC"), CoClass(typeof(XTToolBarClass))]
	public interface XTToolBar : IXTToolBar2, DToolBarEvents_Event
	{
	}

	/// <summary>
	/// Event interface of DToolBarEvents; its provider subscribes through add_OnCommand and add_OnUpdateCommand.
	/// </summary>
	[ComEventInterface(typeof(DToolBarEvents), typeof(DToolBarEvents_EventProvider)), ComVisible(false)]
	public interface DToolBarEvents_Event
	{
	}

	internal sealed partial class DToolBarEvents_EventProvider
	{
		/// <summary>
		/// Unadvises every sink and releases the connection point.
		/// </summary>
		public void Finalize()
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint != null)
				{
					foreach (DToolBarEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
					{
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					}
					Marshal.ReleaseComObject(m_ConnectionPoint);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
				Monitor.Exit(this);
			}
		}
	}
}
