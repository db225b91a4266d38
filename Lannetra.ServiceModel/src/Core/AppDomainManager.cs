/*
 * Keeps a registry of separate AppDomains, each built from an assembly's directory and a
 * configuration file and then initialized by a caller-supplied callback. CreateAppDomain registers
 * a new entry under a generated id; the id-based LoadAppDomain and UnloadAppDomain then rebuild or
 * tear down the domain while the entry, with its file names and create and delete callbacks, stays
 * in the list, and DeleteAppDomain unloads the domain and drops the entry. The static AddAppDomain
 * and UnloadAppDomain helpers do the actual AppDomain work. Disposing deletes every registered
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Lannetra.ServiceModel.Core
{
    public class AppDomainManager : IDisposable
    {
        /// <summary>
        /// Set by Dispose(bool) and checked by CheckIfObjectIsDisposed.
        /// </summary>
        private bool _disposed;

        #region Public
        public AppDomainManager()
        {
            AppDomainItems = new List<AppDomainItem>();
        }

        public ReadOnlyCollection<string> AppDomainIds
        {
            // A new snapshot list is built on each read, so later adds or removes do not change a
            // collection already returned.
            get { return AppDomainItems.Select(item => item.AppDomainId).ToList().AsReadOnly(); }
        }

        #endregion

        /// <summary>
        /// Entries stay here after UnloadAppDomain, with their AppDomain set to null, and leave
        /// only through DeleteAppDomain or Dispose.
        /// </summary>
        internal List<AppDomainItem> AppDomainItems { get; set; }

        #region Private/internals
        #region Methods

        /// <summary>
        /// Creates the domain with the current domain's evidence, the id as its application name
        /// and the assembly's folder as its base directory (C:\svc\a.dll gives C:\svc). It then
        /// passes the new domain and userData to createAction and returns the domain together with
        /// whatever the callback returned.
        /// </summary>
        internal static Tuple<AppDomain, object> AddAppDomain(string appDomainId,
                                                              string assemblyFileName,
                                                              string configurationFileName,
                                                              Func<AppDomain, object, object> createAction, object userData)
        {
            object initializeData = null;
            var appDomainSetup = new AppDomainSetup();
            appDomainSetup.ApplicationBase = Path.GetDirectoryName(assemblyFileName);
            appDomainSetup.ApplicationName = appDomainId;
            appDomainSetup.ConfigurationFile = configurationFileName;

            AppDomain tempAppDomain = null;
            try
            {
                tempAppDomain = AppDomain.CreateDomain(appDomainSetup.ApplicationName,
                                                       AppDomain.CurrentDomain.Evidence,
                                                       appDomainSetup);

                initializeData = createAction.Invoke(tempAppDomain, userData);
            }
            catch
            {
                // If creating the domain or running the callback throws, a domain that was already
                // created is unloaded before rethrowing, so no half-initialized domain stays
                // loaded.
                if (tempAppDomain != null)
                {
                    AppDomain.Unload(tempAppDomain);
                }
                throw;
            }

            return new Tuple<AppDomain, object>(tempAppDomain, initializeData);
        }
        #endregion
        #endregion

        public Tuple<string, object> CreateAppDomain(string assemblyFileName, string configurationFileName, Func<AppDomain, object, object> createAction, Action<AppDomain, object, object> deleteAction, object userData)
        {
            // The id is "AppGuid_" followed by a new GUID, so each call yields a distinct id.
            var appDomainId = "AppGuid_" + Guid.NewGuid();
            return LoadAppDomain(appDomainId, assemblyFileName, configurationFileName, createAction, deleteAction, userData);
        }

        public void DeleteAppDomain(string appDomainId, object userData)
        {
            // Throws if the id is unknown. An entry that is already unloaded skips the unload step
            // and is only removed.
            var appDomainItem = GetAppDomainItem(appDomainId);
            UnloadAppDomain(appDomainItem.AppDomainId, userData);
            AppDomainItems.Remove(appDomainItem);
        }

        /// <summary>
        /// The domain is created before the entry is built, so a failing createAction leaves
        /// AppDomainItems unchanged. Nothing here rejects an id that is already listed; because
        /// lookups use Single, a second entry with the same id makes later lookups by that id
        /// throw.
        /// </summary>
        internal Tuple<string, object> LoadAppDomain(string appDomainId,
                                                     string assemblyFileName,
                                                     string configurationFileName,
                                                     Func<AppDomain, object, object> createAction,
                                                     Action<AppDomain, object, object> deleteAction,
                                                     object userData)
        {
            var appDomainTuple = AddAppDomain(appDomainId, assemblyFileName, configurationFileName, createAction, userData);

            var newAppDomainItem = new AppDomainItem();
            newAppDomainItem.AppDomainId = appDomainId;
            newAppDomainItem.AppDomain = appDomainTuple.Item1;
            newAppDomainItem.UserDataFromInitializationReturn = appDomainTuple.Item2;
            newAppDomainItem.AssemblyFileName = assemblyFileName;
            newAppDomainItem.ConfigurationFileName = configurationFileName;
            newAppDomainItem.CreateHandler = createAction;
            newAppDomainItem.DeleteHandler = deleteAction;

            AppDomainItems.Add(newAppDomainItem);

            return new Tuple<string, object>(newAppDomainItem.AppDomainId, newAppDomainItem.UserDataFromInitializationReturn);
        }

        public object LoadAppDomain(string appDomainId, object userData)
        {
            var appDomainItem = GetAppDomainItem(appDomainId);

            // Returns null when the domain is already loaded and creates nothing.
            if (appDomainItem.IsCreated)
            {
                return null;
            }

            // Rebuilds the domain from the stored file names and create handler. The userData
            // passed in for this call replaces the one used at first creation.
            var appDomainTuple = AddAppDomain(appDomainId, appDomainItem.AssemblyFileName, appDomainItem.ConfigurationFileName, appDomainItem.CreateHandler, userData);

            appDomainItem.AppDomain = appDomainTuple.Item1;
            appDomainItem.UserDataFromInitializationReturn = appDomainTuple.Item2;

            // Returns the Tuple of domain and callback result, typed as object.
            return appDomainTuple;
        }

        public void UnloadAppDomain(string appDomainId, object userData)
        {
            var appDomainItem = GetAppDomainItem(appDomainId);

            // Does nothing if the domain is already unloaded, so repeated calls are harmless.
            if (!appDomainItem.IsCreated)
            {
                return;
            }

            // The stored initialization result goes to the delete handler as its third argument.
            // The files and handlers stay on the entry, so LoadAppDomain can bring the domain back
            // later.
            UnloadAppDomain(appDomainItem.AppDomain, appDomainItem.DeleteHandler, userData, appDomainItem.UserDataFromInitializationReturn);

            appDomainItem.AppDomain = null;
        }

        /// <summary>
        /// Any exception from deleteAction is swallowed, and the finally block still unloads the
        /// domain, so a failing cleanup callback cannot keep the domain alive. Only exceptions from
        /// AppDomain.Unload itself reach the caller.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static void UnloadAppDomain(AppDomain appDomain, Action<AppDomain, object, object> deleteAction, object userData, object initializeData)
        {
            if (deleteAction != null)
            {
                try
                {
                    try
                    {
                        deleteAction.Invoke(appDomain, userData, initializeData);
                    }
                    catch
                    {}
                }
                finally
                {
                    AppDomain.Unload(appDomain);
                }
            }
            else
            {
                AppDomain.Unload(appDomain);
            }
        }

        protected void CheckIfObjectIsDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().ToString());
        }

        /// <summary>
        /// On the finalizer path (disposing false), domains are left alone and only the flag is
        /// set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Walks the list backwards because DeleteAppDomain removes each entry, which would
                // shift later indices in a forward loop. Each delete handler receives null as
                // userData.
                if (disposing)
                {
                    // Dispose managed resources here...
                    for (var i = AppDomainItems.Count - 1; i >= 0; i--)
                        DeleteAppDomain(AppDomainItems[i].AppDomainId, null);
                }
                // Also set on the finalizer path, so a later Dispose call does nothing.
                _disposed = true;
            }
        }

        #region .ctor
        ~AppDomainManager()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }


        public void Dispose()
        {
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        private AppDomainItem GetAppDomainItem(string appDomainId)
        {
            // Throws InvalidOperationException when no entry, or more than one entry, has this id.
            return AppDomainItems.Where(item => item.AppDomainId == appDomainId).Single();
        }

        /// <summary>
        /// One registry entry. It counts as loaded exactly while AppDomain is non-null.
        /// </summary>
        internal class AppDomainItem
        {
            internal AppDomain AppDomain;
            internal string AppDomainId;
            internal string AssemblyFileName;
            internal string ConfigurationFileName;
            internal Func<AppDomain, object, object> CreateHandler;
            internal Action<AppDomain, object, object> DeleteHandler;
            /// <summary>
            /// Holds the value returned by CreateHandler, which is handed back to DeleteHandler on
            /// unload.
            /// </summary>
            internal object UserDataFromInitializationReturn;

            internal bool IsCreated
            {
                get
                {
                    return AppDomain != null;
                }
            }
        }
    }
}
