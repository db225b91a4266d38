/*
 * A serializable list of Property items; the collection data contract names the list "propertyBag"
 * and each element "property". It adds nothing to List<Property>, so order and duplicate keys are
 * kept as added.
 */
namespace Lannetra.ServiceModel.Core
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    /// <summary>
    /// A collection of <see cref="Lannetra.ServiceModel.Core.Property"/>.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Name = "propertyBag", ItemName = "property")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class PropertyBag : List<Property>
    {
        /// <summary>
        /// Starts empty.
        /// </summary>
        public PropertyBag()
        {
        }
    }
}
