/*
 * Contract for the per-domain application object that ServiceFabricController drives. The
 * controller sets ReportErrorCallback, then calls Initialize with the shared fabric info and the
 * application description. OpenCommunication and CloseCommunication serve run and stop, and
 * Dispose runs when the domain is torn down. The exposed host list feeds the controller's count of
 * opened hosts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using Lannetra.ServiceModel.Runtime;

namespace Lannetra.ServiceModel.Core
{
    public interface IApplicationController : IDisposable
    {
        AppDomain AppDomain
        {
            get;
        }

        int ServiceHostCount
        {
            get;
        }

        List<ServiceHostInfo> ServiceHosts
        {
            get;
        }

        CrossAppDomainDelegate ReportErrorCallback
        {
            get;
            set;
        }

        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly")]
        event ApplicationErrorHandler ApplicationErrorHandler;

        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        void CloseCommunication(TimeSpan timeout = default(TimeSpan));

        void Initialize(ServiceFabricInfo serviceFabricInfo, ApplicationDescription applicationDescription);

        void OpenCommunication();
    }
}
