using System;
using System.Threading;

namespace Tallatix.Components.LxWebRequestNet {
	/// <summary>
	/// Reports completion at once with an already signalled wait handle; AsyncState returns the request, not the
	/// state passed by the caller.
	/// </summary>
	internal class LxAsyncResult : IAsyncResult {
		
		private LxHttpWebRequest _request;
		private AsyncCallback _callback;
		private readonly ManualResetEvent _waitHandle = new ManualResetEvent(true);

		public LxAsyncResult(LxHttpWebRequest request, AsyncCallback callback) {
			_request = request;
			_callback = callback;
		}

		public bool IsCompleted {
			get { return true; }
		}

		public WaitHandle AsyncWaitHandle {
			get { return _waitHandle; }
		}

		public object AsyncState {
			get { return _request; }
		}

		public bool CompletedSynchronously { 
			get { return false; }
		}

		public AsyncCallback Callback { 
			get { return _callback; }
		}
	}
}
