/*
 * Attaches to a service class the assembly-qualified name of its ServiceHost factory and a
 * parameter table for that factory. Both values can be changed after construction, and each class
 * may carry at most one instance of the attribute, though derived classes inherit it.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Lannetra.ServiceModel.ServiceFactories;

namespace Lannetra.ServiceModel.ServiceLoader
{
    /// <summary>
    /// Specifies a custom service factory and additional parameters for service initialization.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class ServiceAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAttribute"/> class.
        /// </summary>
        /// <param name="serviceHostFactory">An assembly qualified type name of the ServiceHost factory.</param>
        public ServiceAttribute(string serviceHostFactory)
            : this()
        {
            // The chained parameterless constructor runs first, so Parameters is never null. The
            // default factory name is then overwritten with the given one, even if that is null.
            ServiceFactory = serviceHostFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAttribute"/> class.
        /// The default <see cref="AttributedServiceHostFactory"/> will be used to create service instances.
        /// </summary>
        public ServiceAttribute()
        {
            Parameters = new Hashtable();
            // The name is built from the factory type's full name and its assembly's full name,
            // resolved through Type.GetType and read back as AssemblyQualifiedName, which is the
            // same string form the other constructor expects.
            ServiceFactory = Type.GetType(typeof(AttributedServiceHostFactory).FullName + ", " + typeof(AttributedServiceHostFactory).Assembly.FullName).AssemblyQualifiedName;
        }

        /// <summary>
        /// Gets or sets service parameters being passed to the service factory.
        /// </summary>
        /// <value>
        /// The parameters.
        /// </value>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public Hashtable Parameters { get; set; }

        /// <summary>
        /// Gets or sets an assembly qualified type name of the ServiceHost factory.
        /// </summary>
        /// <value>
        /// An assembly qualified type name of the ServiceHost factory.
        /// </value>
        public string ServiceFactory { get; set; }
    }
}
