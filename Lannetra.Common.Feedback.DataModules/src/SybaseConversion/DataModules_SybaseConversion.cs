namespace Lannetra.Common.Feedback.DataModules.SybaseConversion {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xsd2Code", "1.0.20.16")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class SybaseConversionFeedbackServerServiceTestResult {
        
        private bool isInstalledField;
        
        private System.Collections.Generic.List<tCommResult> communicationResultField;
        
        private System.Collections.Generic.List<tInstResult> installationResultField;
        
        private string logFileCountField;
        
        private System.Collections.Generic.List<string> logFilesField;
        
        private long durationField;
        
        public SybaseConversionFeedbackServerServiceTestResult() {
            this.logFilesField = new System.Collections.Generic.List<string>();
            this.installationResultField = new System.Collections.Generic.List<tInstResult>();
            this.communicationResultField = new System.Collections.Generic.List<tCommResult>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool IsInstalled {
            get {
                return this.isInstalledField;
            }
            set {
                this.isInstalledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CommunicationResult", Order=1)]
        public System.Collections.Generic.List<tCommResult> CommunicationResult {
            get {
                return this.communicationResultField;
            }
            set {
                this.communicationResultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("InstallationResult", Order=2)]
        public System.Collections.Generic.List<tInstResult> InstallationResult {
            get {
                return this.installationResultField;
            }
            set {
                this.installationResultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer", Order=3)]
        public string LogFileCount {
            get {
                return this.logFileCountField;
            }
            set {
                this.logFileCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("LogFile", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayAttribute(Order=4)]
        public System.Collections.Generic.List<string> LogFiles {
            get {
                return this.logFilesField;
            }
            set {
                this.logFilesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public long Duration {
            get {
                return this.durationField;
            }
            set {
                this.durationField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xsd2Code", "1.0.20.16")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SybaseConversionFeedbackFileList {
        
        private System.Collections.Generic.List<Folder> folderField;
        
        private string backupField;
        
        public SybaseConversionFeedbackFileList() {
            this.folderField = new System.Collections.Generic.List<Folder>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Folder", Order=0)]
        public System.Collections.Generic.List<Folder> Folder {
            get {
                return this.folderField;
            }
            set {
                this.folderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Backup {
            get {
                return this.backupField;
            }
            set {
                this.backupField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xsd2Code", "1.0.20.16")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Folder {
        
        private System.Collections.Generic.List<FolderFile> fileField;
        
        private System.Collections.Generic.List<Folder> folder1Field;
        
        private tFolderType typeField;
        
        private string pathField;
        
        private int idField;

        private bool idFieldSpecified;

        private string nameField;

        private string guidField;

        private bool optionalField;

        private bool optionalFieldSpecified;

        private string versionField;

        private bool activeField;

        private bool activeFieldSpecified;

        private bool sampleField;

        private bool sampleFieldSpecified;

        private System.DateTime lastAccessField;

        private bool lastAccessFieldSpecified;

        private bool existsField;

        private bool existsFieldSpecified;
        
        public Folder() {
            this.folder1Field = new System.Collections.Generic.List<Folder>();
            this.fileField = new System.Collections.Generic.List<FolderFile>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("File", Order=0)]
        public System.Collections.Generic.List<FolderFile> File {
            get {
                return this.fileField;
            }
            set {
                this.fileField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Folder", Order=1)]
        public System.Collections.Generic.List<Folder> Folder1 {
            get {
                return this.folder1Field;
            }
            set {
                this.folder1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public tFolderType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IdSpecified {
            get {
                return this.idFieldSpecified;
            }
            set {
                this.idFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Optional {
            get {
                return this.optionalField;
            }
            set {
                this.optionalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OptionalSpecified {
            get {
                return this.optionalFieldSpecified;
            }
            set {
                this.optionalFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActiveSpecified {
            get {
                return this.activeFieldSpecified;
            }
            set {
                this.activeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Sample {
            get {
                return this.sampleField;
            }
            set {
                this.sampleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SampleSpecified {
            get {
                return this.sampleFieldSpecified;
            }
            set {
                this.sampleFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime LastAccess {
            get {
                return this.lastAccessField;
            }
            set {
                this.lastAccessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastAccessSpecified {
            get {
                return this.lastAccessFieldSpecified;
            }
            set {
                this.lastAccessFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Exists {
            get {
                return this.existsField;
            }
            set {
                this.existsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExistsSpecified {
            get {
                return this.existsFieldSpecified;
            }
            set {
                this.existsFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xsd2Code", "1.0.20.16")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FolderFile {
        
        private FolderFileFileInfo fileInfoField;
        
        private FolderFileErrorInfo errorInfoField;
        
        private bool optionalField;

        private bool optionalFieldSpecified;

        private tOnError onErrorField;
        
        public FolderFile() {
            this.errorInfoField = new FolderFileErrorInfo();
            this.fileInfoField = new FolderFileFileInfo();
            this.onErrorField = tOnError.areaError;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public FolderFileFileInfo FileInfo {
            get {
                return this.fileInfoField;
            }
            set {
                this.fileInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public FolderFileErrorInfo ErrorInfo {
            get {
                return this.errorInfoField;
            }
            set {
                this.errorInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Optional {
            get {
                return this.optionalField;
            }
            set {
                this.optionalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OptionalSpecified {
            get {
                return this.optionalFieldSpecified;
            }
            set {
                this.optionalFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(tOnError.areaError)]
        public tOnError OnError {
            get {
                return this.onErrorField;
            }
            set {
                this.onErrorField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xsd2Code", "1.0.20.16")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FolderFileFileInfo {
        
        private string fileNameField;
        
        private int durationField;

        private bool durationFieldSpecified;

        private bool existsField;

        private long sizeField;

        private bool sizeFieldSpecified;

        private System.DateTime createdField;

        private bool createdFieldSpecified;

        private System.DateTime modifiedField;

        private bool modifiedFieldSpecified;

        private System.DateTime lastAccessField;

        private bool lastAccessFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Duration {
            get {
                return this.durationField;
            }
            set {
                this.durationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DurationSpecified {
            get {
                return this.durationFieldSpecified;
            }
            set {
                this.durationFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool Exists {
            get {
                return this.existsField;
            }
            set {
                this.existsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public long Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SizeSpecified {
            get {
                return this.sizeFieldSpecified;
            }
            set {
                this.sizeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public System.DateTime Created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreatedSpecified {
            get {
                return this.createdFieldSpecified;
            }
            set {
                this.createdFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public System.DateTime Modified {
            get {
                return this.modifiedField;
            }
            set {
                this.modifiedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ModifiedSpecified {
            get {
                return this.modifiedFieldSpecified;
            }
            set {
                this.modifiedFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public System.DateTime LastAccess {
            get {
                return this.lastAccessField;
            }
            set {
                this.lastAccessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastAccessSpecified {
            get {
                return this.lastAccessFieldSpecified;
            }
            set {
                this.lastAccessFieldSpecified = value;
            }
        }

        public FolderFileFileInfo() {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xsd2Code", "1.0.20.16")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FolderFileErrorInfo {
        
        private string errorCodeField;
        
        private string errorMessageField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string ErrorCode {
            get {
                return this.errorCodeField;
            }
            set {
                this.errorCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ErrorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                this.errorMessageField = value;
            }
        }

        public FolderFileErrorInfo() {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xsd2Code", "1.0.20.16")]
    [System.SerializableAttribute()]
    public enum tResults {
        
        none,
        
        succeeded,
        
        failed,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xsd2Code", "1.0.20.16")]
    [System.SerializableAttribute()]
    public enum tFolderType {
        
        global,
        
        company,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xsd2Code", "1.0.20.16")]
    [System.SerializableAttribute()]
    public enum tCommTypes {
        
        http,
        
        udp,
        
        re,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xsd2Code", "1.0.20.16")]
    [System.SerializableAttribute()]
    public enum tOnError {
        
        areaError,
        
        companyError,
        
        databaseError,
        
        dontCare,
    }
}
