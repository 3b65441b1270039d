namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public partial class LastConnectedVecichleDetail {
        
        private string vINField;
        
        private Me20CalibrationInfo[] calibrationsField;
        
        private bool isMarriedVinField;

        public string VIN {
            get {
                return this.vINField;
            }
            set {
                this.vINField = value;
            }
        }
        
        public Me20CalibrationInfo[] Calibrations {
            get {
                return this.calibrationsField;
            }
            set {
                this.calibrationsField = value;
            }
        }
        
        public bool IsMarriedVin {
            get {
                return this.isMarriedVinField;
            }
            set {
                this.isMarriedVinField = value;
            }
        }
    }
}
