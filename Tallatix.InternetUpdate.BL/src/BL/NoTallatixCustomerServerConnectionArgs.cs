/*
 * Event arguments that carry one message text, set only through the constructor.
 */
using System;

namespace Tallatix.InternetUpdate.BL {
	public class NoTallatixCustomerServerConnectionArgs : EventArgs {
		
		public string Message {
			get;
			private set;
		}

		public NoTallatixCustomerServerConnectionArgs(string message) {
			this.Message = message;
		}
	}
}
