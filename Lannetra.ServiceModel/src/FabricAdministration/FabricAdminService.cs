/*
 * Exposes a ServiceFabricController over WCF as one service instance that handles one call at a
 * time. Each operation forwards to the controller. The run, stop and list operations log any
 * exception as an error and rethrow it as a FaultException with code FabricAdminServiceError, so
 * clients receive a SOAP fault instead of the original exception. The info and name getters
 * forward without that wrapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Lannetra.ServiceModel.Core;
using Hmg.Core.Diagnostics.Logging;

namespace Lannetra.ServiceModel.FabricAdministration
{
    /// <summary>
    /// Single instance mode together with a constructor that takes an argument means the host has
    /// to be built from an existing instance. Single concurrency means controller calls made
    /// through this service never overlap.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class FabricAdminService : IFabricAdminService
    {
        #region [  PROPERTIES  ]

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private ServiceFabricController Fabric { get; set; }

        #endregion [  PROPERTIES  ]

        #region [  CTORS  ]

        /// <summary>
        /// The controller is stored as given and used by every operation.
        /// </summary>
        public FabricAdminService(ServiceFabricController fabric)
        {
            try
            {
                Fabric = fabric;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "Fail to create FabricAdminService instance.");
                throw new FaultException("Fail to create the FabricAdminService instance.", new FaultCode("FabricAdminServiceError"));
            }
        }

        #endregion [  CTORS  ]

        #region [  IFabricAdminService Members  ]

        /// <summary>
        /// Unlike the run, stop and list operations, this getter and GetUniqueName have no
        /// try/catch, so their exceptions reach WCF unconverted.
        /// </summary>
        public ServiceFabricInfo GetServiceFabricInfo()
        {
            return Fabric.ServiceFabricInfo;
        }

        public void StopApplication(string applicationId)
        {
            try
            {
                Fabric.StopApplication(applicationId);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "Fail to stop hosted services.");
                throw new FaultException("Fail to stop all hosted services.", new FaultCode("FabricAdminServiceError"));
            }
        }

        public void StopAllApplications()
        {
            try
            {
                Fabric.StopAllApplications();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "Fail to stop all hosted services.");
                throw new FaultException("Fail to start all hosted services.", new FaultCode("FabricAdminServiceError"));
            }
        }

        public void RunAllApplications()
        {
            try
            {
                Fabric.RunAllApplications();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "Fail to start all hosted services.");
                throw new FaultException("Fail to start all hosted services.", new FaultCode("FabricAdminServiceError"));
            }
        }

        public void RunApplication(string applicationId)
        {
            try
            {
                Fabric.RunApplication(applicationId);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "Fail to start hosted services.");
                throw new FaultException("Fail to start all hosted services.", new FaultCode("FabricAdminServiceError"));
            }
        }

        public ICollection<ServiceHostInfo> ServiceHosts()
        {
            try
            {
                // ToList copies the controller's current services into a new list, so the caller
                // receives a snapshot; an exception thrown while enumerating also becomes a fault.
                return Fabric.Services.ToList();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "Unable to receive the service host info list.");
                throw new FaultException("Unable to receive the service host info list.", new FaultCode("FabricAdminServiceError"));
            }
        }

        public string GetUniqueName()
        {
            return Fabric.Identifier;
        }

        #endregion [  IFabricAdminService Members  ]
    }
}
