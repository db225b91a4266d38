namespace Lannetra.Common.Feedback.DataModules.SybaseConversion {
    
    /// <summary>
    /// One communication check of the server service test (element CommunicationResult).
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class tCommResult {
    }
    
    /// <summary>
    /// One installation check of the server service test (element InstallationResult).
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class tInstResult {
    }
}
