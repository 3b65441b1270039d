namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public partial class MultiUseInfoWithVinFile {
        
        private VinUsageFileInfo vinFileField;
        
        private MultiUseInfo vinUseInfoField;

        public VinUsageFileInfo VinFile {
            get {
                return this.vinFileField;
            }
            set {
                this.vinFileField = value;
            }
        }
        
        public MultiUseInfo VinUseInfo {
            get {
                return this.vinUseInfoField;
            }
            set {
                this.vinUseInfoField = value;
            }
        }
    }
}
