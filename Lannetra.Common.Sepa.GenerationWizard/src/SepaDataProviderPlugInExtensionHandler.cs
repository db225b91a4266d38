using Hmg.Core.Components.Fragments;
using Hmg.Core.Components.Fragments.Config;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// <see cref="ExtensionHandlerBase"/> for extensions of type <see cref="SepaDataProviderPlugInExtension"/>.
    /// </summary>
    public class SepaDataProviderPlugInExtensionHandler : ExtensionHandlerBase
    {
        /// <summary>
        /// Creates a new instance of <see cref="SepaDataProviderPlugInExtensionHandler"/>.
        /// </summary>
        public SepaDataProviderPlugInExtensionHandler()
            : base(typeof(SepaDataProviderPlugInExtension))
        {
        }
    }
}
