/*
 * Defines the dispatch identifiers and callback signatures for panel group and item changes. There
 * are three parallel delegate families: the Fw set, a plain set with identical parameters, and a
 * FwSite set that adds a leading flag and returns a Boolean. The two enums are COM-visible with
 * fixed GUIDs, so their numeric values form part of the exported contract.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;


namespace Tallatix.Common.UI.Navigation
{
  /// <summary>
  /// Only the first member has an explicit value, so the rest count up from it: OnGroupChange is 2,
  /// OnBeforeItemChange 3 and OnItemChange 4. Inserting or reordering members would renumber the
  /// later ones for every COM client.
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "dispid")]
  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "dispid")]
  [ComVisible(true), 
  Guid("10BA3984-5197-4B36-8E2E-DD496D453F9E")]
  public enum dispid
  {
    OnBeforeGroupChange = 1,
    OnGroupChange,
    OnBeforeItemChange,
    OnItemChange
  }



  #region Callbackdefiniton 

  /// <summary>
  /// Group callbacks take only the group, while item callbacks take the group and the item. All of
  /// them are typed as Object, so handlers must cast.
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Fw")]
  public delegate void OnFwBeforeGroupChangeHandler(Object panelGroup);
  [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Fw")]
  public delegate void OnFwGroupChangeHandler(Object panelGroup);
  [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Fw")]
  public delegate void OnFwBeforeItemChangeHandler(Object panelGroup, Object panelItem);
  [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Fw")]
  public delegate void OnFwItemChangeHandler(Object panelGroup, Object panelItem);
 

  /// <summary>
  /// Same parameter lists as the Fw delegates above, but they are separate types, so a delegate of
  /// one set cannot be assigned to a variable of the other.
  /// </summary>
  public delegate void OnBeforeGroupChangeHandler(Object panelGroup);
  public delegate void OnGroupChangeHandler(Object panelGroup);
  public delegate void OnBeforeItemChangeHandler(Object panelGroup, Object panelItem);
  public delegate void OnItemChangeHandler(Object panelGroup, Object panelItem);
  /// <summary>
  /// Takes a collection of groups rather than a single group or item.
  /// </summary>
  public delegate void OnConsultantChangedHandler(Object panelGroups);

  #endregion Callbackdefiniton


  #region Panelevents
  /// <summary>
  /// Numbering starts at 7, which gives ImportXml the value 8 implicitly.
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dispid")]
  [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "panel")]
  [ComVisible(true),
  Guid("C9748077-848F-4B57-BE0B-00C24F4C7744")]
  public enum panelDispid
  {
    ExportXml = 7,
    ImportXml
  }
  #endregion Panelevents

  /// <summary>
  /// Unlike the void callbacks above, these take a leading Boolean "before" flag and return a
  /// Boolean result to whoever invokes them.
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Fw")]
  public delegate bool OnFwSiteBeforeGroupChangeHandler(bool before, Object panelGroup);
  [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Fw")]
  public delegate bool OnFwSiteGroupChangeHandler(bool before, Object panelGroup);
  [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Fw")]
  public delegate bool OnFwSiteBeforeItemChangeHandler(bool before, Object panelGroup, Object panelItem);
  [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Fw")]
  public delegate bool OnFwSiteItemChangeHandler(bool before, Object panelGroup, Object panelItem);



}
