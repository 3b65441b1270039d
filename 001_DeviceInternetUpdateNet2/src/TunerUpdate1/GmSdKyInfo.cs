namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public partial class GmSdKyInfo {
        
        private bool hasEcmKnfField;
        
        private bool hasTcmKnfField;
        
        private bool hasEcmKupdateField;
        
        private bool hasTcmKupdateField;
        
        private ulong esdField;
        
        private ulong tsdField;
        
        private ulong ekdField;
        
        private ulong tkdField;
        
        private ulong eswsField;
        
        private ulong tswsField;
        
        private ulong ekwsField;
        
        private ulong tkdwsField;
        
        private bool eksField;
        
        private bool tksField;

        public bool HasEcmKnf {
            get {
                return this.hasEcmKnfField;
            }
            set {
                this.hasEcmKnfField = value;
            }
        }
        
        public bool HasTcmKnf {
            get {
                return this.hasTcmKnfField;
            }
            set {
                this.hasTcmKnfField = value;
            }
        }
        
        public bool HasEcmKupdate {
            get {
                return this.hasEcmKupdateField;
            }
            set {
                this.hasEcmKupdateField = value;
            }
        }
        
        public bool HasTcmKupdate {
            get {
                return this.hasTcmKupdateField;
            }
            set {
                this.hasTcmKupdateField = value;
            }
        }
        
        public ulong Esd {
            get {
                return this.esdField;
            }
            set {
                this.esdField = value;
            }
        }
        
        public ulong Tsd {
            get {
                return this.tsdField;
            }
            set {
                this.tsdField = value;
            }
        }
        
        public ulong Ekd {
            get {
                return this.ekdField;
            }
            set {
                this.ekdField = value;
            }
        }
        
        public ulong Tkd {
            get {
                return this.tkdField;
            }
            set {
                this.tkdField = value;
            }
        }
        
        public ulong Esws {
            get {
                return this.eswsField;
            }
            set {
                this.eswsField = value;
            }
        }
        
        public ulong Tsws {
            get {
                return this.tswsField;
            }
            set {
                this.tswsField = value;
            }
        }
        
        public ulong Ekws {
            get {
                return this.ekwsField;
            }
            set {
                this.ekwsField = value;
            }
        }
        
        public ulong Tkdws {
            get {
                return this.tkdwsField;
            }
            set {
                this.tkdwsField = value;
            }
        }
        
        public bool Eks {
            get {
                return this.eksField;
            }
            set {
                this.eksField = value;
            }
        }
        
        public bool Tks {
            get {
                return this.tksField;
            }
            set {
                this.tksField = value;
            }
        }
    }
}
