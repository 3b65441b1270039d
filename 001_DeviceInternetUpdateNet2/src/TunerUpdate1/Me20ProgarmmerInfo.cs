namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public partial class Me20ProgarmmerInfo {
        
        private uint serialNumberField;
        
        private string partNumberField;
        
        private LastConnectedVecichleDetail lastConnectedVehicleField;
        
        private byte[] fileManifestField;
        
        private uint[] preloadTypesField;
        
        private Me20Error[] deviceErrorsField;
        
        private int programmerStatusField;
        
        private string marriedVinField;
        
        private string pcAppVersionField;
        
        private string[] sessionRecordFileNamesOnDeviceField;
        
        private string counterField;
        
        private byte[] sessionRecordsField;
        
        private bool inBootloaderModeField;
        
        private string imageVersionFromME20Field;
        
        private string mainExeVersionFromME20Field;
        
        private string spectrumCoreVersionStrField;
        
        private GmSdKyInfo gmSdKyField;
        
        private bool isMultiLoadPartField;
        
        private MultiUseInfoWithVinFile multiUseField;
        
        private bool isSpectrumField;

        public uint SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        public string PartNumber {
            get {
                return this.partNumberField;
            }
            set {
                this.partNumberField = value;
            }
        }
        
        public LastConnectedVecichleDetail LastConnectedVehicle {
            get {
                return this.lastConnectedVehicleField;
            }
            set {
                this.lastConnectedVehicleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] FileManifest {
            get {
                return this.fileManifestField;
            }
            set {
                this.fileManifestField = value;
            }
        }
        
        public uint[] PreloadTypes {
            get {
                return this.preloadTypesField;
            }
            set {
                this.preloadTypesField = value;
            }
        }
        
        public Me20Error[] DeviceErrors {
            get {
                return this.deviceErrorsField;
            }
            set {
                this.deviceErrorsField = value;
            }
        }
        
        public int ProgrammerStatus {
            get {
                return this.programmerStatusField;
            }
            set {
                this.programmerStatusField = value;
            }
        }
        
        public string MarriedVin {
            get {
                return this.marriedVinField;
            }
            set {
                this.marriedVinField = value;
            }
        }
        
        public string PcAppVersion {
            get {
                return this.pcAppVersionField;
            }
            set {
                this.pcAppVersionField = value;
            }
        }
        
        public string[] SessionRecordFileNamesOnDevice {
            get {
                return this.sessionRecordFileNamesOnDeviceField;
            }
            set {
                this.sessionRecordFileNamesOnDeviceField = value;
            }
        }
        
        public string Counter {
            get {
                return this.counterField;
            }
            set {
                this.counterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] SessionRecords {
            get {
                return this.sessionRecordsField;
            }
            set {
                this.sessionRecordsField = value;
            }
        }
        
        public bool InBootloaderMode {
            get {
                return this.inBootloaderModeField;
            }
            set {
                this.inBootloaderModeField = value;
            }
        }
        
        public string ImageVersionFromME20 {
            get {
                return this.imageVersionFromME20Field;
            }
            set {
                this.imageVersionFromME20Field = value;
            }
        }
        
        public string MainExeVersionFromME20 {
            get {
                return this.mainExeVersionFromME20Field;
            }
            set {
                this.mainExeVersionFromME20Field = value;
            }
        }
        
        public string SpectrumCoreVersionStr {
            get {
                return this.spectrumCoreVersionStrField;
            }
            set {
                this.spectrumCoreVersionStrField = value;
            }
        }
        
        public GmSdKyInfo GmSdKy {
            get {
                return this.gmSdKyField;
            }
            set {
                this.gmSdKyField = value;
            }
        }
        
        public bool IsMultiLoadPart {
            get {
                return this.isMultiLoadPartField;
            }
            set {
                this.isMultiLoadPartField = value;
            }
        }
        
        public MultiUseInfoWithVinFile MultiUse {
            get {
                return this.multiUseField;
            }
            set {
                this.multiUseField = value;
            }
        }
        
        public bool IsSpectrum {
            get {
                return this.isSpectrumField;
            }
            set {
                this.isSpectrumField = value;
            }
        }
    }
}
