[System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
[System.Xml.Serialization.XmlType(AnonymousType=true)]
[System.Serializable()]
[System.Diagnostics.DebuggerStepThrough()]
[System.ComponentModel.DesignerCategory("code")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
public class LoadedModuleInfo {
    
    private LoadedModuleInfoModule[] moduleField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("Module")]
    public LoadedModuleInfoModule[] Module {
        get {
            return this.moduleField;
        }
        set {
            this.moduleField = value;
        }
    }
}
