/*
 * Carries a callback across an application-domain boundary. Because the class derives from
 * MarshalByRefObject, the other domain holds only a proxy, and calling HandleErrorMessage runs the
 * stored action in the domain that created the handler. The action receives the exception read
 * from the stored AppDomain's data slot.
 */
using System;

namespace Lannetra.ServiceModel.Core
{
	/// <summary>
	/// Proxy object used to pass exceptions back to the watchdog domain from an execution domain
	/// running a service.  Used internally to communicate an exception thrown by a service.
	/// </summary>
	internal class ServiceApplicationErrorHandler : MarshalByRefObject
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ServiceApplicationErrorHandler"/> class.
		/// </summary>
		/// <param name="appDomain">The application domain.</param>
		/// <param name="exceptionAction">The exception action.</param>
		public ServiceApplicationErrorHandler(AppDomain appDomain, Action<Exception> exceptionAction)
		{
			Action = exceptionAction;
			AppDomain = appDomain;
		}

		/// <summary>
		/// Gets or sets the application domain.
		/// </summary>
		/// <value>The application domain.</value>
		protected AppDomain AppDomain { get; set; }

		/// <summary>
		/// Gets or sets the action.
		/// </summary>
		/// <value>The action.</value>
		protected Action<Exception> Action { get; set; }

		/// <summary>
		/// Handle messages that are reported from the execution domain.
		/// </summary>
		public void HandleErrorMessage()
		{
			if (Action != null)
			{
				// If the slot is empty or holds something that is not an Exception, the action is
				// still invoked, with null.
				var exception = AppDomain.GetData("ApplicationControllerLastException") as Exception;
				Action.Invoke(exception);
			}
		}
		
	}
}
