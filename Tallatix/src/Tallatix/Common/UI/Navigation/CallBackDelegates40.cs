/*
 * Declares the callback signatures for navigation-level events such as company switches, tab
 * changes, resizing and docking. Each one returns void, so a handler receives a notification but
 * cannot send a result back through the delegate itself.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Tallatix.Common.UI.Navigation
{
  public delegate void OnF10Handler();
  public delegate void OnFirmaChangeHandler(String firmaItem);
  public delegate void OnBeforeFirmaChangeHandler(String firmaItem);
  public delegate void OnConfigurationLinkClickedHandler();
  /// <summary>
  /// The suppression only silences the spelling rule for the "n" prefix on the integer parameter
  /// names; the signature is unaffected.
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "n")]
  public delegate void OnControlSizeHandler(int nWidth, int nHeight);
  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "n")]
  public delegate void OnBeforeTabChangeHandler(int nIndexSelectedTab);
  public delegate void OnHideControlHandler();
  public delegate void OnDockHandler();
  public delegate void OnDetermineOwnCompanyHandler();
}
