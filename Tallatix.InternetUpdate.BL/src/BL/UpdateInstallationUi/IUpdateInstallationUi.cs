/*
 * Declares a managed interface and a dual COM-visible interface for checking whether an
 * installation is running, blocking startup and starting pending installations. The COM interface
 * takes window handles as int instead of IWin32Window. It takes product ids either as a single
 * string or as a string array, where the managed interface takes an IList.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Tallatix.InternetUpdate.BL.UpdateInstallationUi
{
  public interface IUpdateInstallationUi
  {
    bool IsInstallationRunning();
    bool BlockStartupDueToRunningInstallation(string applicationName, IWin32Window parentWindowHandle);
    void StartPendingInstallations(IList<string> productIds, string applicationName, 
      IWin32Window parentWindowHandle);
  }

  [ComVisible(true)]
  [Guid("87856A2F-E9CB-4F63-B394-B9B53059D1E1")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IUpdateInstallationUiCom
  {
    bool BlockStartupDueToRunningInstallation(string applicationName, int parentWindowHandle);
    bool IsInstallationRunning();
    void StartPendingInstallations(string productId, string applicationName, int parentWindowHandle);
    void StartMultiplePendingInstallations(string[] productIds, string applicationName, int parentWindowHandle);
  }
}
