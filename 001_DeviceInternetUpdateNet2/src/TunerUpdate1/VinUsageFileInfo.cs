namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public partial class VinUsageFileInfo {
        
        private byte[] vinUsageFileField;
        
        private bool isZippedField;

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] VinUsageFile {
            get {
                return this.vinUsageFileField;
            }
            set {
                this.vinUsageFileField = value;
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
    }
}
