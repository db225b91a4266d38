/*
 * Serializable description of one service application: the assembly file to load, its
 * configuration file, and a bag of extra parameters that loaders pass on to host factories.
 */
using System;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.Runtime
{
	/// <summary>
	/// This class contains the location of what to run for a service.
	/// </summary>
	[Serializable]
	public class ApplicationDescription
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationDescription"/> class.
		/// </summary>
		/// <param name="serviceAssemblyFileName">Name of the service assembly file.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public ApplicationDescription(string serviceAssemblyFileName)
		{
			// Every constructor chains here, so a null assembly name always throws
			// ArgumentNullException.
			if (serviceAssemblyFileName == null) { throw new ArgumentNullException("serviceAssemblyFileName"); }

			ServiceAssemblyFileName = serviceAssemblyFileName.Trim();
			// The config name is derived from the trimmed assembly name; for example " Svc.dll "
			// gives "Svc.dll" and "Svc.dll.config".
			ServiceConfigFileName = this.ServiceAssemblyFileName + ".config";
			Parameters = new PropertyBag();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationDescription"/> class.
		/// </summary>
		/// <param name="serviceAssemblyFileName"></param>
		/// <param name="configurationFileName"></param>
		public ApplicationDescription(string serviceAssemblyFileName, string configurationFileName)
			: this(serviceAssemblyFileName)
		{
			// Overwrites what the chained constructor set: the assembly name is kept untrimmed,
			// and the config name is the argument as given, which is not checked for null.
			this.ServiceAssemblyFileName = serviceAssemblyFileName;
			this.ServiceConfigFileName = configurationFileName;
			Parameters = new PropertyBag();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationDescription"/> class.
		/// </summary>
		/// <param name="serviceAssemblyFileName"></param>
		/// <param name="configurationFileName"></param>
		/// <param name="parameters"></param>
		public ApplicationDescription(string serviceAssemblyFileName, string configurationFileName, PropertyBag parameters)
			: this(serviceAssemblyFileName)
		{
			this.ServiceAssemblyFileName = serviceAssemblyFileName;
			this.ServiceConfigFileName = configurationFileName;
			// The supplied bag is stored as given, replacing the empty one from the chained
			// constructor; null is not rejected.
			Parameters = parameters;
		}

		/// <summary>
		/// Gets the file name of the service assembly.
		/// </summary>
		public string ServiceAssemblyFileName { get; private set; }

		/// <summary>
		/// Gets the parameters.
		/// </summary>
		/// <value>
		/// The parameters.
		/// </value>
		public PropertyBag Parameters { get; private set; }

		/// <summary>
		/// Gets the ServiceConfigFileName
		/// </summary>
		public string ServiceConfigFileName { get; private set; }
	}
}
