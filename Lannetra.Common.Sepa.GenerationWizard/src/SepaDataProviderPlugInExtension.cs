using Hmg.Core.Components.Fragments.Config;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// Extension describing a SEPA PlugIn.
    /// </summary>
    public class SepaDataProviderPlugInExtension : Extension
    {
        /// <summary>
        /// The name of the component which is subsequently loaded.
        /// </summary>
        public string ComponentName { get; set; }

        /// <summary>
        /// Gets or sets the name of the context.
        /// </summary>
        public string ContextName { get; set; }

        /// <summary>
        /// The short name of the application from which the plug-in is started.
        /// </summary>
        public string ApplicationShortName { get; set; }
    }
}
