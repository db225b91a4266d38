/*
 * Pairs a service host factory with a service type in two settable properties, both null until
 * assigned.
 */
#region Using Directives

using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;

using Lannetra.ServiceModel.Runtime;
using Lannetra.ServiceModel.ServiceLoader;

#endregion

namespace Lannetra.ServiceModel.Core
{
    #region ServiceInstantiationInfo

    public class ServiceInstantiationInfo
    {
        public IServiceHostFactory Factory { get; set; }
        public Type Service { get; set; }
    }

    #endregion
}
