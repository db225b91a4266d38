namespace Lannetra.Common.Sepa.GenerationWizard.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lannetra.Common.Sepa.GenerationWizard.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alle bestehenden IBAN- und BIC-Angaben sind korrekt..
        /// </summary>
        internal static string DataTranferResultAllExistingDataOkText {
            get {
                return ResourceManager.GetString("DataTranferResultAllExistingDataOkText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} von {1} korrigierten Datensätzen wurden in die Stammdaten übernommen..
        /// </summary>
        internal static string DataTranferResultCorrectedExistingDataText {
            get {
                return ResourceManager.GetString("DataTranferResultCorrectedExistingDataText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die ausgewählten Datensätze werden in die Stammdaten übernommen. Dieser Vorgang kann einige Zeit in Anspruch nehmen..
        /// </summary>
        internal static string DataTransferProgressText {
            get {
                return ResourceManager.GetString("DataTransferProgressText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} von {1} generierten Datensätzen wurden in die Stammdaten übernommen..
        /// </summary>
        internal static string DataTransferResultText {
            get {
                return ResourceManager.GetString("DataTransferResultText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;Korrigierte Daten&lt;/b&gt;.
        /// </summary>
        internal static string DataTransferResultTitleCorrected {
            get {
                return ResourceManager.GetString("DataTransferResultTitleCorrected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;Generierte Daten&lt;/b&gt;.
        /// </summary>
        internal static string DataTransferResultTitleGenerated {
            get {
                return ResourceManager.GetString("DataTransferResultTitleGenerated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Es wurden keine korrigierten Datensätze zur Übernahme ausgewählt..
        /// </summary>
        internal static string DateTransferNothingSelectedForCorrectionText {
            get {
                return ResourceManager.GetString("DateTransferNothingSelectedForCorrectionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Es wurden keine generierten Datensätze zur Übernahme ausgewählt..
        /// </summary>
        internal static string DateTransferNothingSelectedForGenerationText {
            get {
                return ResourceManager.GetString("DateTransferNothingSelectedForGenerationText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Um korrigierte Daten zu übernehmen, gehen Sie zurück und markieren Sie die gewünschten Datensätze..
        /// </summary>
        internal static string DateTransferNothingSelectedInstructionCorrectionText {
            get {
                return ResourceManager.GetString("DateTransferNothingSelectedInstructionCorrectionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Um generierte Daten zu übernehmen, gehen Sie zurück und markieren Sie die gewünschten Datensätze..
        /// </summary>
        internal static string DateTransferNothingSelectedInstructionGenerationText {
            get {
                return ResourceManager.GetString("DateTransferNothingSelectedInstructionGenerationText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Es ist ein Fehler aufgetreten. Der Assistent wird beendet..
        /// </summary>
        internal static string ErrorOccured {
            get {
                return ResourceManager.GetString("ErrorOccured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Datei '{0}' konnte nicht geschrieben werden. Bitte wählen Sie eine andere Datei..
        /// </summary>
        internal static string ExportedFailed {
            get {
                return ResourceManager.GetString("ExportedFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Liste wurde erfolgreich exportiert..
        /// </summary>
        internal static string ExportedSuccesfull {
            get {
                return ResourceManager.GetString("ExportedSuccesfull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} von {1} Datensätzen wurden bereits geprüft.
        /// </summary>
        internal static string IbanBicGenerationProgressText {
            get {
                return ResourceManager.GetString("IbanBicGenerationProgressText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bitte bestätigen Sie, dass Sie die Hinweise gelesen haben..
        /// </summary>
        internal static string InformationReadConfirmationText {
            get {
                return ResourceManager.GetString("InformationReadConfirmationText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Übernehmen.
        /// </summary>
        internal static string NextButtonTextAcceptValues {
            get {
                return ResourceManager.GetString("NextButtonTextAcceptValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weiter.
        /// </summary>
        internal static string NextButtonTextDefault {
            get {
                return ResourceManager.GetString("NextButtonTextDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to keine Angabe.
        /// </summary>
        internal static string NoDataText {
            get {
                return ResourceManager.GetString("NoDataText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to nicht generiert.
        /// </summary>
        internal static string NotGeneratedText {
            get {
                return ResourceManager.GetString("NotGeneratedText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Möchten Sie den Assistenten wirklich beenden?.
        /// </summary>
        internal static string QueryCancelText {
            get {
                return ResourceManager.GetString("QueryCancelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die bereits übernommenen Daten bleiben in den Stammdaten gespeichert..
        /// </summary>
        internal static string QueryCancelText2 {
            get {
                return ResourceManager.GetString("QueryCancelText2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fertig stellen.
        /// </summary>
        internal static string SaveButtonText {
            get {
                return ResourceManager.GetString("SaveButtonText", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap haken {
            get {
                object obj = ResourceManager.GetObject("haken", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ok {
            get {
                object obj = ResourceManager.GetObject("ok", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
