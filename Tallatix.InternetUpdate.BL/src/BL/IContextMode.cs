using System;
using System.Windows.Forms;

namespace Tallatix.InternetUpdate.BL {

  /// <summary>
  /// Describes whether the update runs manually and which window owns it.
  /// </summary>
  public interface IContextMode {
    /// <summary>
    /// True for a run started by the user. WebAccess then allows interactive proxy dialogs.
    /// </summary>
    bool ManualMode { get; }

    /// <summary>
    /// Window handle passed to the web session as its owner.
    /// </summary>
    IntPtr IntHandle { get; }

    IWin32Window Window { get; }
  }
}
