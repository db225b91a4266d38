/*
 * Extension handler whose only code passes the SepaDataProviderPlugInExtension type to its base
 * constructor, binding the handler to that configuration type.
 */
using Hmg.Core.Components.Fragments;
using Hmg.Core.Components.Fragments.Config;

namespace Lannetra.Common.Sepa.DirectDebit.Model
{
    public class SepaDataProviderPlugInExtensionHandler : ExtensionHandlerBase
    {
        #region Constructor

        public SepaDataProviderPlugInExtensionHandler()
            : base(typeof(SepaDataProviderPlugInExtension))
        {
        }

        #endregion
    }
}
