namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    using System.Xml.Serialization;
    using SpectrumFileActions = FileActions;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public partial class SpectrumUpdateAction {
        
        private SpectrumFileActions fileActionField;
        
        private string fileNameField;
        
        private string imagePathField;
        
        private string httpUrlField;
        
        private bool isZippedField;
        
        private string dbIdField;
        
        private int fileTypeField;

        public SpectrumFileActions FileAction {
            get {
                return this.fileActionField;
            }
            set {
                this.fileActionField = value;
            }
        }
        
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        public string ImagePath {
            get {
                return this.imagePathField;
            }
            set {
                this.imagePathField = value;
            }
        }
        
        public string HttpUrl {
            get {
                return this.httpUrlField;
            }
            set {
                this.httpUrlField = value;
            }
        }
        
        public bool IsZipped {
            get {
                return this.isZippedField;
            }
            set {
                this.isZippedField = value;
            }
        }
        
        public string DbId {
            get {
                return this.dbIdField;
            }
            set {
                this.dbIdField = value;
            }
        }
        
        public int FileType {
            get {
                return this.fileTypeField;
            }
            set {
                this.fileTypeField = value;
            }
        }
    }
}
