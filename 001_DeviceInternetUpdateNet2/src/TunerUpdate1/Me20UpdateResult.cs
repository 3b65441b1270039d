namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public partial class Me20UpdateResult {
        
        private bool resultField;
        
        private Me20UpdateReturnCodes returnCodeField;
        
        private bool hasUpdatesField;
        
        private bool hasPreloadField;
        
        private bool hasCoreUpdateField;
        
        private Me20UpdateAction[] updateActionsField;
        
        private string imageVersionField;
        
        private string mainExeVersionField;
        
        private string imageCoreVersionField;
        
        private string lastSessionRecordField;
        
        private string sessionIdField;
        
        private Me20CalNotFoundStatuses calNotFoundStatusField;
        
        private Me20PreloadStatuses preloadStatusField;
        
        private uint debugField;
        
        private string daoLibVersionField;
        
        private string webSvcVersionField;
        
        private bool hasDiagnoticReadField;
        
        private bool sessionRecordsNeededField;
        
        private bool resetMarriedVinsField;
        
        private bool fullImageUpdateField;
        
        private bool hasSpecialUpdateField;
        
        private int imageFileCOuntField;
        
        private int preloadFileCountField;
        
        private int specialUpdateFileCountField;
        
        private bool hasManifestUpdateField;
        
        private bool hasVinAuthorizationFileField;
        
        private string authorizedVinsField;
        
        private GmSdKyInfo gmSdKyField;
        
        private MultiUseInfo multiUseField;

        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public Me20UpdateReturnCodes ReturnCode {
            get {
                return this.returnCodeField;
            }
            set {
                this.returnCodeField = value;
            }
        }
        
        public bool HasUpdates {
            get {
                return this.hasUpdatesField;
            }
            set {
                this.hasUpdatesField = value;
            }
        }
        
        public bool HasPreload {
            get {
                return this.hasPreloadField;
            }
            set {
                this.hasPreloadField = value;
            }
        }
        
        public bool HasCoreUpdate {
            get {
                return this.hasCoreUpdateField;
            }
            set {
                this.hasCoreUpdateField = value;
            }
        }
        
        public Me20UpdateAction[] UpdateActions {
            get {
                return this.updateActionsField;
            }
            set {
                this.updateActionsField = value;
            }
        }
        
        public string ImageVersion {
            get {
                return this.imageVersionField;
            }
            set {
                this.imageVersionField = value;
            }
        }
        
        public string MainExeVersion {
            get {
                return this.mainExeVersionField;
            }
            set {
                this.mainExeVersionField = value;
            }
        }
        
        public string ImageCoreVersion {
            get {
                return this.imageCoreVersionField;
            }
            set {
                this.imageCoreVersionField = value;
            }
        }
        
        public string LastSessionRecord {
            get {
                return this.lastSessionRecordField;
            }
            set {
                this.lastSessionRecordField = value;
            }
        }
        
        public string SessionId {
            get {
                return this.sessionIdField;
            }
            set {
                this.sessionIdField = value;
            }
        }
        
        public Me20CalNotFoundStatuses CalNotFoundStatus {
            get {
                return this.calNotFoundStatusField;
            }
            set {
                this.calNotFoundStatusField = value;
            }
        }
        
        public Me20PreloadStatuses PreloadStatus {
            get {
                return this.preloadStatusField;
            }
            set {
                this.preloadStatusField = value;
            }
        }
        
        public uint Debug {
            get {
                return this.debugField;
            }
            set {
                this.debugField = value;
            }
        }
        
        public string DaoLibVersion {
            get {
                return this.daoLibVersionField;
            }
            set {
                this.daoLibVersionField = value;
            }
        }
        
        public string WebSvcVersion {
            get {
                return this.webSvcVersionField;
            }
            set {
                this.webSvcVersionField = value;
            }
        }
        
        public bool HasDiagnoticRead {
            get {
                return this.hasDiagnoticReadField;
            }
            set {
                this.hasDiagnoticReadField = value;
            }
        }
        
        public bool SessionRecordsNeeded {
            get {
                return this.sessionRecordsNeededField;
            }
            set {
                this.sessionRecordsNeededField = value;
            }
        }
        
        public bool ResetMarriedVins {
            get {
                return this.resetMarriedVinsField;
            }
            set {
                this.resetMarriedVinsField = value;
            }
        }
        
        public bool FullImageUpdate {
            get {
                return this.fullImageUpdateField;
            }
            set {
                this.fullImageUpdateField = value;
            }
        }
        
        public bool HasSpecialUpdate {
            get {
                return this.hasSpecialUpdateField;
            }
            set {
                this.hasSpecialUpdateField = value;
            }
        }
        
        public int ImageFileCOunt {
            get {
                return this.imageFileCOuntField;
            }
            set {
                this.imageFileCOuntField = value;
            }
        }
        
        public int PreloadFileCount {
            get {
                return this.preloadFileCountField;
            }
            set {
                this.preloadFileCountField = value;
            }
        }
        
        public int SpecialUpdateFileCount {
            get {
                return this.specialUpdateFileCountField;
            }
            set {
                this.specialUpdateFileCountField = value;
            }
        }
        
        public bool HasManifestUpdate {
            get {
                return this.hasManifestUpdateField;
            }
            set {
                this.hasManifestUpdateField = value;
            }
        }
        
        public bool HasVinAuthorizationFile {
            get {
                return this.hasVinAuthorizationFileField;
            }
            set {
                this.hasVinAuthorizationFileField = value;
            }
        }
        
        public string AuthorizedVins {
            get {
                return this.authorizedVinsField;
            }
            set {
                this.authorizedVinsField = value;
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
        
        public MultiUseInfo MultiUse {
            get {
                return this.multiUseField;
            }
            set {
                this.multiUseField = value;
            }
        }
    }
}
