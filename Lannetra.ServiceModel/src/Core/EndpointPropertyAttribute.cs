using System;
using System.Globalization;

namespace Lannetra.ServiceModel.Core
{
	/// <summary>
	/// With this atribute, it is possible to attach a property (key and value) to an endpoint, by its name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public class EndpointPropertyAttribute : Attribute
	{
		/// <summary>
		/// AllowMultiple lets a class attach several properties, and Inherited passes them on to
		/// subclasses.
		/// </summary>
		public EndpointPropertyAttribute(string endpointName, string key, object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			// The check uses the runtime type of value, not the declared object type.
			if (!value.GetType().IsSerializable)
			{
				throw new ArgumentException(string.Format(
					CultureInfo.InvariantCulture,
					"The endpoint attribute value on {0} key {1} is not serializable", endpointName, key), "endpointName");
			}

			DescriptionObject = new Property(endpointName, key, value);
		}

		public Property DescriptionObject { get; set; }
	}
}
