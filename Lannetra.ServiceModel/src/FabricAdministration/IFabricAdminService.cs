/*
 * WCF service contract for administering a fabric. It reports fabric info, a unique name and the
 * service hosts. It runs or stops all applications or one by id, matching
 * ServiceFabricController's public method names. LocalConnectionHandler calls GetUniqueName only
 * to check that a connection works.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.FabricAdministration
{
    [ServiceContract]
    public interface IFabricAdminService
    {
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        [OperationContract]
        ServiceFabricInfo GetServiceFabricInfo();

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        [OperationContract]
        string GetUniqueName();

        [OperationContract]
        void RunAllApplications();

        [OperationContract]
        void RunApplication(string applicationId);

        [OperationContract]
        ICollection<ServiceHostInfo> ServiceHosts();

        [OperationContract]
        void StopAllApplications();

        [OperationContract]
        void StopApplication(string applicationId);
    }
}
