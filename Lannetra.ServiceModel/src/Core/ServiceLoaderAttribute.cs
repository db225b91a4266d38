/*
 * Marks an assembly with one or more loader types. The constructor rejects null and any type that
 * lacks an interface named IServiceLoader, so after construction LoaderType holds a type that
 * passed this check.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Lannetra.ServiceModel.Core
{
	/// <summary>
	/// Defines an attribute that can be applied to an assembly to indicate that its services should be automatically loaded 
	/// by the service host using a specified load strategy.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, Inherited = true, AllowMultiple = true)]
	public class ServiceLoaderAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ServiceLoaderAttribute"/> class.
		/// </summary>
		/// <param name="serviceLoaderType">Type of the service loader.</param>
		/// <exception cref="ArgumentException"></exception>
		/// <exception cref="ArgumentNullException"></exception>
		public ServiceLoaderAttribute(Type serviceLoaderType)
		{
			if (serviceLoaderType == null)
				throw new ArgumentNullException("serviceLoaderType");
			// GetInterface matches by simple name, so any interface called IServiceLoader passes,
			// whatever its namespace.
			if (serviceLoaderType.GetInterface("IServiceLoader") == null)
				throw new ArgumentException("Constructor fails of type ServiceLoaderAttribute. The serivceLoaderType must implement IServiceLoader interface.", "serviceLoaderType");

			LoaderType = serviceLoaderType;
		}

		/// <summary>
		/// The protected setter lets derived attributes replace the value without going through the
		/// check above.
		/// </summary>
		public Type LoaderType { get; protected set; }
	}
}
