using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

// Dieser Quellcode wurde automatisch generiert von xsd, Version=2.0.50727.3038.


[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(AnonymousType=true)]
[XmlRootAttribute(Namespace="", IsNullable=false)]
public class FeedbackInfo {
    
    private FeedbackInfoFeedbackHeader feedbackHeaderField;
    
    private FeedbackInfoCommonData commonDataField;
    
    private FeedbackInfoFeedbackData feedbackDataField;
    
    private string versionField;
    
    public FeedbackInfoFeedbackHeader FeedbackHeader {
        get {
            return this.feedbackHeaderField;
        }
        set {
            this.feedbackHeaderField = value;
        }
    }
    
    public FeedbackInfoCommonData CommonData {
        get {
            return this.commonDataField;
        }
        set {
            this.commonDataField = value;
        }
    }
    
    public FeedbackInfoFeedbackData FeedbackData {
        get {
            return this.feedbackDataField;
        }
        set {
            this.feedbackDataField = value;
        }
    }
    
    [XmlAttributeAttribute()]
    public string version {
        get {
            return this.versionField;
        }
        set {
            this.versionField = value;
        }
    }
}

[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(AnonymousType=true)]
public class FeedbackInfoFeedbackHeader {
    
    private tFeedbackType feedbackTypeField;
    
    private System.DateTime timestampField;
    
    private string guidField;
    
    private bool encryptedField;

    [XmlIgnoreAttribute()]
    public bool EncryptedSpecified {
        get {
            return this.encryptedFieldSpecified;
        }
        set {
            this.encryptedFieldSpecified = value;
        }
    }
    
    private bool encryptedFieldSpecified;
    
    private string emailField;
    
    private FeedbackInfoFeedbackHeaderSenderInfo senderInfoField;
    
    public tFeedbackType FeedbackType {
        get {
            return this.feedbackTypeField;
        }
        set {
            this.feedbackTypeField = value;
        }
    }
    
    public System.DateTime Timestamp {
        get {
            return this.timestampField;
        }
        set {
            this.timestampField = value;
        }
    }
    
    public string Guid {
        get {
            return this.guidField;
        }
        set {
            this.guidField = value;
        }
    }
    
    public bool Encrypted {
        get {
            return this.encryptedField;
        }
        set {
            this.encryptedField = value;
        }
    }
    
    public string Email {
        get {
            return this.emailField;
        }
        set {
            this.emailField = value;
        }
    }
    
    public FeedbackInfoFeedbackHeaderSenderInfo SenderInfo {
        get {
            return this.senderInfoField;
        }
        set {
            this.senderInfoField = value;
        }
    }
}

[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(AnonymousType=true)]
public class FeedbackInfoFeedbackHeaderSenderInfo {
    
    private ProductInfo productInfoField;
    
    public ProductInfo ProductInfo {
        get {
            return this.productInfoField;
        }
        set {
            this.productInfoField = value;
        }
    }
}

[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(AnonymousType=true)]
[XmlRootAttribute(Namespace="", IsNullable=false)]
public class ProductInfo {
    
    private string productField;
    
    private string versionField;
    
    private string systemIdField;
    
    private string componentsField;
    
    private int applicationField;
    
    private int plusVersionField;
    
    private int updateVersionField;
    
    private int officeModeField;
    
    private int proVersionField;
    
    private int premiumVersionField;
    
    private int demoVersionField;
    
    public string Product {
        get {
            return this.productField;
        }
        set {
            this.productField = value;
        }
    }
    
    public string Version {
        get {
            return this.versionField;
        }
        set {
            this.versionField = value;
        }
    }
    
    public string SystemId {
        get {
            return this.systemIdField;
        }
        set {
            this.systemIdField = value;
        }
    }
    
    public string Components {
        get {
            return this.componentsField;
        }
        set {
            this.componentsField = value;
        }
    }
    
    public int Application {
        get {
            return this.applicationField;
        }
        set {
            this.applicationField = value;
        }
    }
    
    public int PlusVersion {
        get {
            return this.plusVersionField;
        }
        set {
            this.plusVersionField = value;
        }
    }
    
    public int UpdateVersion {
        get {
            return this.updateVersionField;
        }
        set {
            this.updateVersionField = value;
        }
    }
    
    public int OfficeMode {
        get {
            return this.officeModeField;
        }
        set {
            this.officeModeField = value;
        }
    }
    
    public int ProVersion {
        get {
            return this.proVersionField;
        }
        set {
            this.proVersionField = value;
        }
    }
    
    public int PremiumVersion {
        get {
            return this.premiumVersionField;
        }
        set {
            this.premiumVersionField = value;
        }
    }
    
    public int DemoVersion {
        get {
            return this.demoVersionField;
        }
        set {
            this.demoVersionField = value;
        }
    }
}

[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(AnonymousType=true)]
public class FeedbackInfoCommonData {
    
    private SystemInfo systemInfoField;
    
    private DatabaseServerInfo databaseServerInfoField;
    
    private FeedbackDirectoryInfo directoryInfoField;

    private LoadedModuleInfoModule[] loadedModuleInfoField;
    
    public SystemInfo SystemInfo {
        get {
            return this.systemInfoField;
        }
        set {
            this.systemInfoField = value;
        }
    }
    
    public DatabaseServerInfo DatabaseServerInfo {
        get {
            return this.databaseServerInfoField;
        }
        set {
            this.databaseServerInfoField = value;
        }
    }
    
    [XmlElementAttribute("DirectoryInfo")]
    public FeedbackDirectoryInfo DirectoryInfo {
        get {
            return this.directoryInfoField;
        }
        set {
            this.directoryInfoField = value;
        }
    }
    
    [XmlArrayItemAttribute("Module", IsNullable=false)]
    public LoadedModuleInfoModule[] LoadedModuleInfo {
        get {
            return this.loadedModuleInfoField;
        }
        set {
            this.loadedModuleInfoField = value;
        }
    }
}

[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(AnonymousType=true)]
[XmlRootAttribute(Namespace="", IsNullable=false)]
public class SystemInfo {
    
    private string osField;

    private string oSVersionField;
    
    private string mACAddressField;
    
    private string cPUField;
    
    private string cPUVendorIDField;
    
    private string cPUFamilyIDField;
    
    private string cPUModelIDField;
    
    private string cPUSteppingCodeField;
    
    private int cPUClockFrequencyField;
    
    private int ramField;
    
    private int ramAvailableField;
    
    private int screenResolutionXField;
    
    private int screenResolutionYField;
    
    private int screenColorDepthField;

    public string MachineName
    {
        get; set;
    }

    public string OS {
        get {
            return this.osField;
        }
        set {
            this.osField = value;
        }
    }
    
    public string OSVersion {
        get {
            return this.oSVersionField;
        }
        set {
            this.oSVersionField = value;
        }
    }
    
    public string MACAddress {
        get {
            return this.mACAddressField;
        }
        set {
            this.mACAddressField = value;
        }
    }
    
    public string CPU {
        get {
            return this.cPUField;
        }
        set {
            this.cPUField = value;
        }
    }
    
    public string CPUVendorID {
        get {
            return this.cPUVendorIDField;
        }
        set {
            this.cPUVendorIDField = value;
        }
    }
    
    public string CPUFamilyID {
        get {
            return this.cPUFamilyIDField;
        }
        set {
            this.cPUFamilyIDField = value;
        }
    }
    
    public string CPUModelID {
        get {
            return this.cPUModelIDField;
        }
        set {
            this.cPUModelIDField = value;
        }
    }
    
    public string CPUSteppingCode {
        get {
            return this.cPUSteppingCodeField;
        }
        set {
            this.cPUSteppingCodeField = value;
        }
    }
    
    public int CPUClockFrequency {
        get {
            return this.cPUClockFrequencyField;
        }
        set {
            this.cPUClockFrequencyField = value;
        }
    }
    
    public int Ram {
        get {
            return this.ramField;
        }
        set {
            this.ramField = value;
        }
    }
    
    public int RamAvailable {
        get {
            return this.ramAvailableField;
        }
        set {
            this.ramAvailableField = value;
        }
    }
    
    public int ScreenResolutionX {
        get {
            return this.screenResolutionXField;
        }
        set {
            this.screenResolutionXField = value;
        }
    }
    
    public int ScreenResolutionY {
        get {
            return this.screenResolutionYField;
        }
        set {
            this.screenResolutionYField = value;
        }
    }
    
    public int ScreenColorDepth {
        get {
            return this.screenColorDepthField;
        }
        set {
            this.screenColorDepthField = value;
        }
    }
}

[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(AnonymousType=true)]
[XmlRootAttribute(Namespace="", IsNullable=false)]
public class DatabaseServerInfo {
    
    private string commandLineField;
    
    private int currentCacheSizeField;
    
    private string languageField;
    
    private string machineNameField;
    
    private string platformVersionField;
    
    public string CommandLine {
        get {
            return this.commandLineField;
        }
        set {
            this.commandLineField = value;
        }
    }
    
    public int CurrentCacheSize {
        get {
            return this.currentCacheSizeField;
        }
        set {
            this.currentCacheSizeField = value;
        }
    }
    
    public string Language {
        get {
            return this.languageField;
        }
        set {
            this.languageField = value;
        }
    }
    
    public string MachineName {
        get {
            return this.machineNameField;
        }
        set {
            this.machineNameField = value;
        }
    }
    
    public string PlatformVersion {
        get {
            return this.platformVersionField;
        }
        set {
            this.platformVersionField = value;
        }
    }
}

[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(AnonymousType=true)]
[XmlRootAttribute(Namespace="", IsNullable=false)]
public class FeedbackDirectoryInfo {
    
    private Folder[] folderField;
    
    private FeedbackFile[] fileField;
    
    private string[] textField;
    
    private string pathField;
    
    [XmlElementAttribute("Folder")]
    public Folder[] Folder {
        get {
            return this.folderField;
        }
        set {
            this.folderField = value;
        }
    }
    
    [XmlElementAttribute("File")]
    public FeedbackFile[] FeedbackFile {
        get {
            return this.fileField;
        }
        set {
            this.fileField = value;
        }
    }
    
    [XmlTextAttribute()]
    public string[] Text {
        get {
            return this.textField;
        }
        set {
            this.textField = value;
        }
    }
    
    [XmlAttributeAttribute()]
    public string path {
        get {
            return this.pathField;
        }
        set {
            this.pathField = value;
        }
    }
}

[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(AnonymousType=true)]
[XmlRootAttribute(Namespace="", IsNullable=false)]
public class Folder {
    
    private Folder[] folder1Field;
    
    private FeedbackFile[] fileField;
    
    private string nameField;
    
    [XmlElementAttribute("Folder")]
    public Folder[] Folder1 {
        get {
            return this.folder1Field;
        }
        set {
            this.folder1Field = value;
        }
    }
    
    [XmlElementAttribute("File")]
    public FeedbackFile[] File {
        get {
            return this.fileField;
        }
        set {
            this.fileField = value;
        }
    }
    
    [XmlAttributeAttribute()]
    public string name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
}

[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(AnonymousType=true)]
[XmlRootAttribute(Namespace="", IsNullable=false)]
public class FeedbackFile {
    
    private string versionField;
    
    private string valueField;
    
    [XmlAttributeAttribute()]
    public string version {
        get {
            return this.versionField;
        }
        set {
            this.versionField = value;
        }
    }
    
    [XmlTextAttribute()]
    public string Value {
        get {
            return this.valueField;
        }
        set {
            this.valueField = value;
        }
    }
}

[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(AnonymousType=true)]
public class LoadedModuleInfoModule {
    
    private string versionField;
    
    private string valueField;
    
    [XmlAttributeAttribute()]
    public string version {
        get {
            return this.versionField;
        }
        set {
            this.versionField = value;
        }
    }
    
    [XmlTextAttribute()]
    public string Value {
        get {
            return this.valueField;
        }
        set {
            this.valueField = value;
        }
    }
}

[GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(AnonymousType=true)]
public class FeedbackInfoFeedbackData {
}
