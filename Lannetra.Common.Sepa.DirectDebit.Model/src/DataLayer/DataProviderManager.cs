/*
 * Selects, from the extenders of one named extension point, the first direct-debit data provider
 * plug-in whose context and application both fit. It then resolves that plug-in's component from
 * the session kernel. If no registry, extension point or matching extender exists, it throws.
 */
using System;
using System.Linq;
using Hmg.Core.Components.Fragments;
using Lannetra.Common.Sepa.DataProvider.Interfaces;
using Tallatix.BusinessComponents.Administration.Objects;
using Tallatix.BusinessComponents.Core.Objects;

namespace Lannetra.Common.Sepa.DirectDebit.Model.DataLayer
{
    /// <summary>
    /// Finds the host's direct-debit data provider among the plug-ins registered for this part's
    /// extension point, with the same context and application filter as the generation wizard.
    /// </summary>
    public class DataProviderManager : IDisposable
    {
        public const string ExtensionPointName = "Lannetra.Common.Sepa.DirectDebit.DataProviderPlugIn";

        private readonly string _applicationShortName;

        public DataProviderManager(string applicationShortName)
        {
            _applicationShortName = applicationShortName;
        }

        public ILannetraCommonSepaDataProviderDirectDebit DataProvider()
        {
            var kernel = SessionInstance.Instance.Kernel;
            var registry = kernel[typeof(IRegistry)] as IRegistry;
            // A missing registry is handled like a missing extension point and ends in the
            // exception below.
            var plugInPoint = registry == null ? null : registry.GetExtensionPoint(ExtensionPointName);
            if (plugInPoint != null)
            {
                // Extenders are checked in the order the registry returns them, and the first one
                // that passes the filter is used.
                var plugInExt = plugInPoint.Extenders.OfType<SepaDataProviderPlugInExtension>().FirstOrDefault(CanSepaDataProviderBeUsed);
                if (plugInExt != null)
                {
                    return (ILannetraCommonSepaDataProviderDirectDebit)kernel[plugInExt.ComponentName];
                }
            }

            throw new InvalidOperationException("No SEPA data provider registered for " + _applicationShortName);
        }

        private bool CanSepaDataProviderBeUsed(SepaDataProviderPlugInExtension plugInExt)
        {
            // A plug-in fits when its context is the session's context, or when its context is
            // "All".
            if (plugInExt.ContextName != SessionInstance.Instance.ContextName && plugInExt.ContextName != "All")
                return false;

            // An empty short name on either side never matches.
            if (string.IsNullOrEmpty(plugInExt.ApplicationShortName) || string.IsNullOrEmpty(_applicationShortName))
                return false;

            var application = _applicationShortName.ToUpperInvariant();
            var plugInApplication = plugInExt.ApplicationShortName.ToUpperInvariant();
            // Names are compared upper-case. For example, the host "lfo" with the plug-in "xyz"
            // becomes "LFO" and "XYZ". "XYZ" is neither FRAMEWORK nor LFO, so
            // IsApplicationEnabled("xyz") decides. A host named "FRAMEWORK" is not in this branch
            // and matches only a plug-in named FRAMEWORK.
            if (application == "LFO" || application == "FRAME")
            {
                if (plugInApplication == "FRAMEWORK" || plugInApplication == "LFO")
                    return true;

                return SessionInstance.Instance.GetManager<ICompanyManager>().IsApplicationEnabled(plugInExt.ApplicationShortName);
            }

            // For all other hosts the names must be equal apart from case: "abc" matches "ABC".
            return application == plugInApplication;
        }

        /// <summary>
        /// Holds only a string, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
