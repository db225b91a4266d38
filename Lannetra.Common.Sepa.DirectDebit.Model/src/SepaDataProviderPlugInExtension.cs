/*
 * Configuration extension that only carries three settable strings: a component name, a context
 * name and an application short name.
 */
using Hmg.Core.Components.Fragments.Config;

namespace Lannetra.Common.Sepa.DirectDebit.Model
{
    public class SepaDataProviderPlugInExtension : Extension
    {
        #region Properties

        public string ComponentName { get; set; }
        public string ContextName { get; set; }
        public string ApplicationShortName { get; set; }

        #endregion
    }
}
