namespace Lannetra.Common.Feedback.DataModules.FeedbackInfoV1_0 {
    using System.Xml.Serialization;
    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xsd2Code", "3.4.0.38968")]
    [System.SerializableAttribute()]
    public enum tFeedbackType {
        
        SybaseConversionFeedback,
        
        SybaseValidationFeedback,
        
        ImportToProFeedback,
        
        ElsterFeedback,
        
        LisaFeedback,
        
        LannetraDataCheckFeedback,
        
        LogeFeedback,
    }
}
