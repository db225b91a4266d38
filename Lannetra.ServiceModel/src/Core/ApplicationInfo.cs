/*
 * Record ServiceFabricController keeps per loaded application: domain id, controller and the
 * description it was loaded from.
 */
using Lannetra.ServiceModel.Runtime;

namespace Lannetra.ServiceModel.Core
{
    internal class ApplicationInfo
    {
        public string AppDomainId { get; set; }
        public IApplicationController Controller { get; set; }
        public ApplicationDescription StartupDescription { get; set; }
    }
}
