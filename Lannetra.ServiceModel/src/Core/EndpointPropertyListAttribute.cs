/*
 * Class-level attribute that may be applied several times and is inherited by subclasses. It
 * carries a list of EndpointPropertyAttribute entries that starts empty; only the list's contents,
 * not the reference, can be changed from outside.
 */
using System;
using System.Collections.Generic;

namespace Lannetra.ServiceModel.Core
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class EndpointPropertyListAttribute : Attribute
    {
        public IList<EndpointPropertyAttribute> EndpointFactoryParameters { get; private set; }

        #region .ctor
        public EndpointPropertyListAttribute()
        {
            EndpointFactoryParameters = new List<EndpointPropertyAttribute>();
        }
        #endregion
    }
}
