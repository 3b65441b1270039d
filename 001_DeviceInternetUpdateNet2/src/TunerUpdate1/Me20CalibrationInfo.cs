namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public partial class Me20CalibrationInfo {
        
        private string calibrationNameField;
        
        private bool isRequiredField;
        
        private bool isSupportedField;
        
        private int statusEnumValueField;
        
        private int moduleTypeIdField;

        public string CalibrationName {
            get {
                return this.calibrationNameField;
            }
            set {
                this.calibrationNameField = value;
            }
        }
        
        public bool IsRequired {
            get {
                return this.isRequiredField;
            }
            set {
                this.isRequiredField = value;
            }
        }
        
        public bool IsSupported {
            get {
                return this.isSupportedField;
            }
            set {
                this.isSupportedField = value;
            }
        }
        
        public int StatusEnumValue {
            get {
                return this.statusEnumValueField;
            }
            set {
                this.statusEnumValueField = value;
            }
        }
        
        public int ModuleTypeId {
            get {
                return this.moduleTypeIdField;
            }
            set {
                this.moduleTypeIdField = value;
            }
        }
    }
}
