namespace Lannetra.ServiceModel.Core
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    /// <summary>
    /// A property used in a <see cref="System.ServiceModel.ServiceHost"/> in order to
    /// make additional settings to the service host that is not possible in WCF
    /// through the configuration file.
    /// </summary>
    [Serializable]
    [DataContract]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Property")]
    public class Property
    {
        /// <summary>
        /// Needed for serialization, which makes the object first and then sets its members.
        /// </summary>
        public Property()
        {
        }

        /// <summary>
        /// Values are stored as given; none of them is checked.
        /// </summary>
        public Property(String section, String key, Object value)
        {
            this.Section = section;
            this.Key = key;
            this.Value = value;
        }

        /// <summary>
        /// Gets or sets the key of the property.
        /// </summary>
        /// <value>
        /// The Key.
        /// </value>
        [DataMember]
        public String Key
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the section of the property.
        /// </summary>
        /// <value>
        /// The section.
        /// </value>
        [DataMember]
        public String Section
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        [DataMember]
        public Object Value
        {
            // Value must be serializable by the data contract and by binary serialization to cross
            // a domain or service boundary.
            get;
            set;
        }
    }
}
