/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
public enum tFeedbackType {
    
    /// <remarks/>
    SybaseConversionFeedback,
    
    /// <remarks/>
    SybaseValidationFeedback,
    
    /// <remarks/>
    ImportToProFeedback,
    
    /// <remarks/>
    ElsterFeedback,
    
    /// <remarks/>
    LisaFeedback,
}
