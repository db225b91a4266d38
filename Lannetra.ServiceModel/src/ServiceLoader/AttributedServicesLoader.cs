/*
 * Builds one ServiceInstantiationInfo for each ServiceAttribute found on the types of an
 * application's assembly. For each attribute it instantiates the named host factory and sets its
 * fabric info, its parameters (the attribute's parameters plus the application's parameter bag)
 * and the service type. A type carrying two attributes therefore yields two entries with separate
 * factories.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using Lannetra.ServiceModel.Core;
using Lannetra.ServiceModel.Runtime;
using System.Globalization;

namespace Lannetra.ServiceModel.ServiceLoader
{
	/// <summary>
	/// Implementation of IServiceLoader that scans for types in an assembly 
	/// with the <see cref="ServiceAttribute"/> attribute applied.
	/// </summary>
	public class AttributedServicesLoader : IServiceLoader
	{
		#region IServiceLoader Members

		/// <summary>
		/// Gets the service instantiation infos.
		/// </summary>
		/// <param name="serviceFabricInfo"></param>
		/// <param name="applicationDescription">The application description.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		[SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Reflection.Assembly.LoadFrom")]
		public ReadOnlyCollection<ServiceInstantiationInfo> GetServiceInstantiationInfos(ServiceFabricInfo serviceFabricInfo, ApplicationDescription applicationDescription)
		{
			if (applicationDescription == null) { throw new ArgumentNullException("applicationDescription"); }

			var instantiationCollection = new List<ServiceInstantiationInfo>();

			// LoadFrom loads by path; a missing file or one that is not an assembly throws here,
			// before any type is inspected.
			var serviceAssembly = Assembly.LoadFrom(applicationDescription.ServiceAssemblyFileName);

			foreach (Type serviceType in serviceAssembly.GetTypes().Where(t => t.GetCustomAttributes(false).Any(a => a is ServiceAttribute)).ToList())
			{
				foreach (ServiceAttribute serviceAttr in serviceType.GetCustomAttributes(false).OfType<ServiceAttribute>())
				{
					// Type.GetType resolves the factory name only when it is assembly-qualified or
					// defined in the calling assembly or mscorlib. An unresolved name gives null,
					// which Activator.CreateInstance rejects with ArgumentNullException.
					var factory = Activator.CreateInstance(Type.GetType(serviceAttr.ServiceFactory))
						as IServiceHostFactory;
					if (factory == null)
						throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Could not create ServiceHostFactory of type: {0}. Check that the type implements IServiceHostFactory", serviceAttr.ServiceFactory));

					factory.ServiceFabricInfo = serviceFabricInfo;
					factory.Parameters = serviceAttr.Parameters;
					// Hashtable.Add throws ArgumentException if the attribute's parameters already
					// contain this key.
					factory.Parameters.Add("ApplicationDescriptionParameters", applicationDescription.Parameters);
					factory.ServiceTypeOrInstance = serviceType;

					instantiationCollection.Add(new ServiceInstantiationInfo() { Factory = factory, Service = serviceType });
				}
			}
			return instantiationCollection.AsReadOnly();
		}


		#endregion
	}
}
