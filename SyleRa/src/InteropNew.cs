namespace SyleRa
{
	using System.Runtime.InteropServices;
	using System;

	/// <summary>
	/// Receives event calls from the native component on behalf of a single .NET delegate. Each
	/// instance is advised separately, so one subscription maps to one sink and one cookie.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
	public sealed class DToolBarEvents_SinkHelper : DToolBarEvents
	{
		/// <summary>Storage of helper cookie value</summary>
		public int m_dwCookie;

		/// <summary>
		/// At most one of the two delegate fields is set on a given sink, depending on which add
		/// method created it.
		/// </summary>
		public DToolBarEvents_OnCommandEventHandler m_OnCommandDelegate;

		public DToolBarEvents_OnUpdateCommandEventHandler m_OnUpdateCommandDelegate;

		#region Constructor

		internal DToolBarEvents_SinkHelper()
		{
			// Zero means not yet advised; the real cookie is assigned only after Advise returns.
			m_dwCookie = 0;
			m_OnCommandDelegate = null;
			m_OnUpdateCommandDelegate = null;
		}
		#endregion

		#region Implementation
		public void OnCommand(IXTControl a)
		{
			// A sink created for update events has no command delegate, so this call is simply
			// dropped.
			if (m_OnCommandDelegate != null) m_OnCommandDelegate(a);
		}

		public void OnUpdateCommand(IXTControls a)
		{
			if (m_OnUpdateCommandDelegate != null) m_OnUpdateCommandDelegate(a);
		}
		#endregion
	}

	internal sealed partial class DToolBarEvents_EventProvider : DToolBarEvents_Event, IDisposable
	{
		/// <summary>Collection of event sink helpers</summary>
        System.Collections.ArrayList m_aEventSinkHelpers;
		/// <summary>Cache of Connection Point</summary>
		System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// The container is held weakly so this provider does not keep the native component alive.
		/// </summary>
		System.WeakReference m_wkConnectionPointContainer;

		#region Constructor
        public DToolBarEvents_EventProvider(object source)
		{
			// The cast throws InvalidCastException at construction if the source does not expose
			// connection points.
			m_wkConnectionPointContainer = new System.WeakReference(((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(source)), false);
		}

		#endregion

		/// <summary>
		/// Runs lazily on the first subscription and again after the last one is removed, because
		/// removal clears both the connection point and the list. If the container has been
		/// collected, Target is null and the call throws.
		/// </summary>
		private void Init()
		{
			System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            // This byte order yields the DToolBarEvents interface id,
            // 4E03ABA1-A22D-4741-A959-274492049EEC, since the first three Guid fields are read
            // little-endian.
            Guid _g = new System.Guid(new byte[] { 161, 171, 3, 78, 45, 162, 65, 71, 169, 89, 39, 68, 146, 4, 158, 236 });
			((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref _g, out pCP);

			m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pCP));
			m_aEventSinkHelpers = new System.Collections.ArrayList();
		}

		/// <summary>Add an event handler to receive OnCommand events on this connection point</summary>
		/// <paramref name="value">The OnCommandEventHandler delegate to add as a listener</paramref>
		public void add_OnCommand(DToolBarEvents_OnCommandEventHandler value)
		{
			// Init, Advise and the list update must happen as one step, or a concurrent remove
			// could clear the connection point between them.
			lock(this)
			{
				if (m_ConnectionPoint == null) Init();
				DToolBarEvents_SinkHelper _EventSink = new DToolBarEvents_SinkHelper();
				int cookie = 0;

				// Advise comes before the sink is stored, so if Advise throws nothing is left in
				// the list.
				m_ConnectionPoint.Advise(_EventSink, out cookie);
				_EventSink.m_dwCookie = cookie;
				_EventSink.m_OnCommandDelegate = value;
				m_aEventSinkHelpers.Add(_EventSink);
			}
		}

		/// <summary>Remove an event handler from receiving OnCommand events on this connection point</summary>
		/// <param name="value">The OnCommandEventHandler delegate to remove as a listener</param>
		public void remove_OnCommand(DToolBarEvents_OnCommandEventHandler value)
		{
			lock(this)
			{
				// A null list means no subscriptions are active, or the last one has already been
				// removed.
				if (m_aEventSinkHelpers == null) return;
				int cnt = m_aEventSinkHelpers.Count;

				for (int i = 0;i < cnt; i++)
				{
					DToolBarEvents_SinkHelper _SinkHelper = (DToolBarEvents_SinkHelper)(m_aEventSinkHelpers[i]);
					// Only the first matching sink is removed, so a handler added twice must be
					// removed twice.
					if ((_SinkHelper.m_OnCommandDelegate != null) && ((_SinkHelper.m_OnCommandDelegate.Equals(value))))
					{
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(_SinkHelper.m_dwCookie);
						// cnt is the count taken before RemoveAt, so a value of 1 means the list
						// is now empty. The connection point is then released and nulled, so the
						// next add calls Init again.
						if (cnt == 1)
						{
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						// Breaking out right after RemoveAt keeps the loop from indexing past the
						// shortened list.
						break;
					}
				}
			}
		}

		/// <summary>Add an event handler to receive OnUpdateCommand events on this connection point</summary>
		/// <param name="value">The OnUpdateCommandEventHandler delegate to add as a listener</param>
		public void add_OnUpdateCommand(DToolBarEvents_OnUpdateCommandEventHandler value)
		{
			lock(this)
			{
				// This follows the same order as add_OnCommand. The update delegate goes on its
				// own sink, which is why remove_OnCommand never matches it.
				if (m_ConnectionPoint == null) Init();
				DToolBarEvents_SinkHelper _EventSink = new DToolBarEvents_SinkHelper();
				int cookie = 0;

				m_ConnectionPoint.Advise(_EventSink, out cookie);
				_EventSink.m_dwCookie = cookie;
				_EventSink.m_OnUpdateCommandDelegate = value;
				m_aEventSinkHelpers.Add(_EventSink);
			}
		}

		/// <summary>Remove an event handler from receiving OnUpdateCommand events on this connection point</summary>
		/// <param name="value">The OnUpdateCommandEventHandler delegate to remove as a listener</param>
		public void remove_OnUpdateCommand(DToolBarEvents_OnUpdateCommandEventHandler value)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null) return;
				int cnt = m_aEventSinkHelpers.Count;

				for (int i = 0;i < cnt; i++)
				{
					DToolBarEvents_SinkHelper _SinkHelper = (DToolBarEvents_SinkHelper)(m_aEventSinkHelpers[i]);
					// Sinks for command events have a null update delegate, so the null check
					// skips them.
					if ((_SinkHelper.m_OnUpdateCommandDelegate != null) && ((_SinkHelper.m_OnUpdateCommandDelegate.Equals(value))))
					{
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(_SinkHelper.m_dwCookie);
						if (cnt == 1)
						{
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}

		public void Dispose()
		{
			// Dispose defers entirely to the finalizer in the other part of this partial class.
			this.Finalize();
			System.GC.SuppressFinalize(this);
		}

	}

}
