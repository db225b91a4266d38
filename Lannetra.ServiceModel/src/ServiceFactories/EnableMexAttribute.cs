using System;
using System.Diagnostics.CodeAnalysis;

namespace Lannetra.ServiceModel.ServiceFactories
{
    /// <summary>
    /// Attribute to provide metadata from the server via a mex endpoint.
    /// </summary>
    /// <seealso cref="System.Attribute"/>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class EnableMexAttribute : Attribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enableMex">If true, we will add a mex endpoint</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public EnableMexAttribute(bool enableMex = true)
        {
            // Applying the attribute with no argument enables the mex endpoint; passing false
            // keeps it declared but disabled.
            EnableMex = enableMex;
        }

        /// <summary>
        /// True if a mex endpoint is requested.
        /// </summary>
        public bool EnableMex { get; private set; }
    }
}
