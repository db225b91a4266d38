namespace Tallatix.InternetUpdate.BL.Feedback
{
    /// <summary>
    /// The values are implicit: Running is 0, Successful 1, SuccessfulRestartRequired 2, Canceled 3
    /// and Failed 4. Inserting a member shifts every later number.
    /// </summary>
    public enum ActionResult : int
    {
        Running,               //Der vom LISA-Client gestartete Vorgang läuft
        Successful,            //Vorgang erfolgreich beendet
        SuccessfulRestartRequired, //Vorgang erfolgreich beendet, Lisa-Neustart erforderlich       
        Canceled,              //Vorgang wurde abgebrochen
        Failed                 //Vorgang fehlgeschlagen
    }

  /// <summary>
  /// Wert für Operation = 0 standardisiert leer
  /// Nachfolgende Nummern sind für neue Einträge fest.
  /// </summary>
  public enum ErrorTypeForLisaFeedback : int
  {
    /// <summary>
    /// Wert für Operation = 0 standardisiert leer.
    /// </summary>
    NotSpecified = 0,
    /// <summary>
    /// Wird genutzt wenn kein Fehler auftrat.
    /// </summary>
    NoError = 1,
    /// <summary>
    /// Wird genutzt, wenn die Art des Fehlers nicht bestimmt werden kann.
    /// </summary>
    Unknown = 2,
    /// <summary>
    /// Wird genutzt, wenn die Operation Installation ist, ein allgemeiner Fehler auftrat aber nicht 
    /// bestimmt werden kann welcher.
    /// </summary>
    Installation = 3,
    /// <summary>
    /// Wird in Verbindung mit Operation = 2 genutzt wenn das Herunterladen eines Updates fehlschlug.
    /// </summary>
    DownloadError = 4,
    /// <summary>
    /// Wird genutzt wenn es Probleme mit dem InstallationsService gibt.
    /// </summary>
    InstallationServiceConnection = 5

  }

    /// <summary>
    /// The values are implicit: Undefined is 0, Installation 1, Download 2, ProcessLdcFile 3 and
    /// ClientServerConnection 4. The "Operation = 2" in the DownloadError comment therefore means
    /// Download, and inserting a member here would silently change that reference.
    /// </summary>
    public enum Operation : int
    {
      /// <summary>
      /// Standard Wert
      /// </summary>
      Undefined = 0,
      /// <summary>
      /// Operation, während der ein Update installiert wurde.
      /// </summary>
      Installation,
      /// <summary>
      /// Operation während der ein Update heruntergeladen wurde.
      /// </summary>
      Download,
      /// <summary>
      /// Operation während der eine ldc-Datei abgearbeitet wird.
      /// </summary>
      ProcessLdcFile,
      /// <summary>
      /// Operation während der eine Verbindung zum InstallationsService hergestellt wird.
      /// </summary>
      ClientServerConnection,
      /// <summary>
      /// Beim Programmstart: die Abfrage, ob eine Installation läuft, erreichte den InstallationsService nicht.
      /// </summary>
      IntStartupCheckForUpdatesRunningAlertError,
      /// <summary>
      /// Beim Programmstart: die Abfrage, ob eine Installation läuft, schlug fehl.
      /// </summary>
      IntStartupCheckForUpdatesAlertError
    }
}
