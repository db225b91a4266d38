/*
 * Marks an interface, once per interface, with a service method name and a period. The default
 * period of 50 * 1000 equals the default of ClientProxy.InitializeKeepAliveBehavior, whose period
 * is in milliseconds.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Lannetra.ServiceModel.Runtime
{
    [AttributeUsage(AttributeTargets.Interface, Inherited = true, AllowMultiple = false)]
    public sealed class KeepConnectionAliveAttribute : Attribute
    {
        public String ServiceMethodName { get; private set; }
        public Int32 Period { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public KeepConnectionAliveAttribute(String serviceMethodName, Int32 period = 50 * 1000)
        {
            // The name is stored as given, with no check for null or empty.
            this.ServiceMethodName = serviceMethodName;
            this.Period = period;
        }
    }
}
