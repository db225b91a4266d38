using System;
using System.Globalization;

namespace Lannetra.ServiceModel.Core
{
    /// <summary>
    /// Attribute to apply a <see cref="Property" /> on the <see cref="IServiceEndpointFactory.CreateEndpoints"/> method
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class ServicePropertyAttribute : Attribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="group">Group (or section) of the property</param>
        /// <param name="key">Name (or key) of the property</param>
        /// <param name="value">Value of the property</param>
        internal ServicePropertyAttribute(string group, string key, object value)
        {
            // Unlike the public constructor there is no null check here, so a null value throws
            // NullReferenceException rather than ArgumentNullException.
            if (!value.GetType().IsSerializable)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture,
                        "The attribute value on {0} key {1} is not serializable",
                        group,
                        key),
                    "value");
            }

            // The group becomes the Property section, used to filter properties when endpoints are
            // created.
            DescriptionObject = new Property(group, key, value);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="key">Name (or key) of the property</param>
        /// <param name="value">Value of the property</param>
        public ServicePropertyAttribute(string key, object value)
        {
            // Check paramters
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // The value must be of a [Serializable] type; the check looks at the runtime type, not
            // the declared object type.
            if (!value.GetType().IsSerializable)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture,
                        "The attribute key {0} is not serializable",
                        key),
                    "value");
            }

            // Properties made through this constructor have an empty section.
            DescriptionObject = new Property(string.Empty, key, value);
        }

        /// <summary>
        /// Gets or sets the description object.
        /// </summary>
        /// <value>
        /// The description object.
        /// </value>
        public Property DescriptionObject { get; set; }
    }
}
