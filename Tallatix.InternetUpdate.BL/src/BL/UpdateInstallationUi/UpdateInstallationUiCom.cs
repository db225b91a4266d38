/*
 * COM-registered class that passes calls from native hosts to an UpdateInstallationUi built over a
 * new InstallationServiceClient. Each int window handle becomes an IntPtr, is wrapped in a
 * ContextMode with true, and its Window is passed on as the parent. The single-product call wraps
 * its id in a one-element array and takes the multiple-product path. With ClassInterfaceType.None,
 * COM clients see only the IUpdateInstallationUiCom members.
 */
using System;
using System.Runtime.InteropServices;
using Hmg.InstallationService.Client;

namespace Tallatix.InternetUpdate.BL.UpdateInstallationUi
{
    /// <summary>
    /// COM face of <see cref="UpdateInstallationUi"/> for the native business programs: the window
    /// handle comes as int, one product id as a string, several as an array.
    /// </summary>
    [ComVisible(true)]
    [Guid("5B0C3E1D-7A44-4F5E-9C2B-3D1F6A8E2C47")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Tallatix.InternetUpdate.UpdateInstallationUi")]
    public class UpdateInstallationUiCom : IUpdateInstallationUiCom
    {
        /// <summary>
        /// Each COM instance creates its own client and UI object.
        /// </summary>
        private readonly IUpdateInstallationUi _ui = new UpdateInstallationUi(new InstallationServiceClient());

        public bool BlockStartupDueToRunningInstallation(string applicationName, int parentWindowHandle)
        {
            return _ui.BlockStartupDueToRunningInstallation(applicationName, new ContextMode((IntPtr)parentWindowHandle, true).Window);
        }

        public bool IsInstallationRunning()
        {
            return _ui.IsInstallationRunning();
        }

        public void StartPendingInstallations(string productId, string applicationName, int parentWindowHandle)
        {
            StartMultiplePendingInstallations(new[] { productId }, applicationName, parentWindowHandle);
        }

        public void StartMultiplePendingInstallations(string[] productIds, string applicationName, int parentWindowHandle)
        {
            _ui.StartPendingInstallations(productIds, applicationName, new ContextMode((IntPtr)parentWindowHandle, true).Window);
        }
    }
}
