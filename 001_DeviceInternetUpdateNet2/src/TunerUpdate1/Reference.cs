#pragma warning disable 1591

namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class NxcadWebServiceDeviceDetails {
        
        private int serialNumberIdField;
        
        private int partNumberIdField;
        
        private string partNumberField;
        
        private long forcedUpdateValueField;
        
        private string partNumberDescriptionField;
        
        private bool successFlagField;
        
        private int currentSwPlatformEnumValueField;
        
        private string currentSwPlatformVersionFullField;
        
        private string currentSwPlatformDecsriptionField;
        
        private string currentApplicationVersionField;
        
        private string currentCoreVersionField;
        
        private UpdateStatusMsgs nxcadUpdateStatusMessageField;
        
        private bool hasApplicationUpdateField;
        
        private bool hasCoreFileUpdateField;
        
        private string daoLibVersionField;
        
        private string webSvcVersionField;
        
        public int SerialNumberId {
            get {
                return this.serialNumberIdField;
            }
            set {
                this.serialNumberIdField = value;
            }
        }
        
        public int PartNumberId {
            get {
                return this.partNumberIdField;
            }
            set {
                this.partNumberIdField = value;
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
        
        public long ForcedUpdateValue {
            get {
                return this.forcedUpdateValueField;
            }
            set {
                this.forcedUpdateValueField = value;
            }
        }
        
        public string PartNumberDescription {
            get {
                return this.partNumberDescriptionField;
            }
            set {
                this.partNumberDescriptionField = value;
            }
        }
        
        public bool SuccessFlag {
            get {
                return this.successFlagField;
            }
            set {
                this.successFlagField = value;
            }
        }
        
        public int CurrentSwPlatformEnumValue {
            get {
                return this.currentSwPlatformEnumValueField;
            }
            set {
                this.currentSwPlatformEnumValueField = value;
            }
        }
        
        public string CurrentSwPlatformVersionFull {
            get {
                return this.currentSwPlatformVersionFullField;
            }
            set {
                this.currentSwPlatformVersionFullField = value;
            }
        }
        
        public string CurrentSwPlatformDecsription {
            get {
                return this.currentSwPlatformDecsriptionField;
            }
            set {
                this.currentSwPlatformDecsriptionField = value;
            }
        }
        
        public string CurrentApplicationVersion {
            get {
                return this.currentApplicationVersionField;
            }
            set {
                this.currentApplicationVersionField = value;
            }
        }
        
        public string CurrentCoreVersion {
            get {
                return this.currentCoreVersionField;
            }
            set {
                this.currentCoreVersionField = value;
            }
        }
        
        public UpdateStatusMsgs NxcadUpdateStatusMessage {
            get {
                return this.nxcadUpdateStatusMessageField;
            }
            set {
                this.nxcadUpdateStatusMessageField = value;
            }
        }
        
        public bool HasApplicationUpdate {
            get {
                return this.hasApplicationUpdateField;
            }
            set {
                this.hasApplicationUpdateField = value;
            }
        }
        
        public bool HasCoreFileUpdate {
            get {
                return this.hasCoreFileUpdateField;
            }
            set {
                this.hasCoreFileUpdateField = value;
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class NxcadUpdateDetails {
        
        private NxcadDeviceInfoWeb deviceField;
        
        private NxcadWebServiceDeviceDetails updateServiceField;
        
        private NxcadFileDetail[] updateServiceFileInfoField;
        
        private bool successFlagField;
        
        public NxcadDeviceInfoWeb Device {
            get {
                return this.deviceField;
            }
            set {
                this.deviceField = value;
            }
        }
        
        public NxcadWebServiceDeviceDetails UpdateService {
            get {
                return this.updateServiceField;
            }
            set {
                this.updateServiceField = value;
            }
        }
        
        public NxcadFileDetail[] UpdateServiceFileInfo {
            get {
                return this.updateServiceFileInfoField;
            }
            set {
                this.updateServiceFileInfoField = value;
            }
        }
        
        public bool SuccessFlag {
            get {
                return this.successFlagField;
            }
            set {
                this.successFlagField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class NxcadDeviceInfoWeb {
        
        private uint coreVersionField;
        
        private uint appVersionField;
        
        private string appVersionStringField;
        
        private ushort hardwareIdField;
        
        private string serialNumberField;
        
        private string partNumberField;
        
        private bool successFlagField;
        
        private string updateApplicationVersionField;
        
        public uint CoreVersion {
            get {
                return this.coreVersionField;
            }
            set {
                this.coreVersionField = value;
            }
        }
        
        public uint AppVersion {
            get {
                return this.appVersionField;
            }
            set {
                this.appVersionField = value;
            }
        }
        
        public string AppVersionString {
            get {
                return this.appVersionStringField;
            }
            set {
                this.appVersionStringField = value;
            }
        }
        
        public ushort HardwareId {
            get {
                return this.hardwareIdField;
            }
            set {
                this.hardwareIdField = value;
            }
        }
        
        public string SerialNumber {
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
        
        public bool SuccessFlag {
            get {
                return this.successFlagField;
            }
            set {
                this.successFlagField = value;
            }
        }
        
        public string UpdateApplicationVersion {
            get {
                return this.updateApplicationVersionField;
            }
            set {
                this.updateApplicationVersionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class IntereceptorFileDetail {
        
        private ulong fileSizeField;
        
        private string fileNameField;
        
        private int fileTypeField;
        
        private byte[] fileField;
        
        private bool successFlagField;
        
        public ulong FileSize {
            get {
                return this.fileSizeField;
            }
            set {
                this.fileSizeField = value;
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
        
        public int FileType {
            get {
                return this.fileTypeField;
            }
            set {
                this.fileTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] File {
            get {
                return this.fileField;
            }
            set {
                this.fileField = value;
            }
        }
        
        public bool SuccessFlag {
            get {
                return this.successFlagField;
            }
            set {
                this.successFlagField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class InterceptorWebServiceDeviceDetails {
        
        private int serialNumberIdField;
        
        private int partNumberIdField;
        
        private string partNumberField;
        
        private long forcedUpdateValueField;
        
        private InterceptorPlatformDetails[] availabePlatformsField;
        
        private string partNumberDescriptionField;
        
        private bool successFlagField;
        
        private int currentSwPlatformEnumValueField;
        
        private string currentSwPlatformVersionFullField;
        
        private string currentSwPlatformDecsriptionField;
        
        private string currentApplicationVersionField;
        
        private string currentTuneVersionField;
        
        private UpdateStatusMsgs interceptorUpdateStatusMessageField;
        
        private bool hasApplicationUpdateField;
        
        private bool hasTuneFileUpdateField;
        
        private bool hasMessageField;
        
        private string messageField;
        
        private string daoLibVersionField;
        
        private string webSvcVersionField;
        
        public int SerialNumberId {
            get {
                return this.serialNumberIdField;
            }
            set {
                this.serialNumberIdField = value;
            }
        }
        
        public int PartNumberId {
            get {
                return this.partNumberIdField;
            }
            set {
                this.partNumberIdField = value;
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
        
        public long ForcedUpdateValue {
            get {
                return this.forcedUpdateValueField;
            }
            set {
                this.forcedUpdateValueField = value;
            }
        }
        
        public InterceptorPlatformDetails[] AvailabePlatforms {
            get {
                return this.availabePlatformsField;
            }
            set {
                this.availabePlatformsField = value;
            }
        }
        
        public string PartNumberDescription {
            get {
                return this.partNumberDescriptionField;
            }
            set {
                this.partNumberDescriptionField = value;
            }
        }
        
        public bool SuccessFlag {
            get {
                return this.successFlagField;
            }
            set {
                this.successFlagField = value;
            }
        }
        
        public int CurrentSwPlatformEnumValue {
            get {
                return this.currentSwPlatformEnumValueField;
            }
            set {
                this.currentSwPlatformEnumValueField = value;
            }
        }
        
        public string CurrentSwPlatformVersionFull {
            get {
                return this.currentSwPlatformVersionFullField;
            }
            set {
                this.currentSwPlatformVersionFullField = value;
            }
        }
        
        public string CurrentSwPlatformDecsription {
            get {
                return this.currentSwPlatformDecsriptionField;
            }
            set {
                this.currentSwPlatformDecsriptionField = value;
            }
        }
        
        public string CurrentApplicationVersion {
            get {
                return this.currentApplicationVersionField;
            }
            set {
                this.currentApplicationVersionField = value;
            }
        }
        
        public string CurrentTuneVersion {
            get {
                return this.currentTuneVersionField;
            }
            set {
                this.currentTuneVersionField = value;
            }
        }
        
        public UpdateStatusMsgs InterceptorUpdateStatusMessage {
            get {
                return this.interceptorUpdateStatusMessageField;
            }
            set {
                this.interceptorUpdateStatusMessageField = value;
            }
        }
        
        public bool HasApplicationUpdate {
            get {
                return this.hasApplicationUpdateField;
            }
            set {
                this.hasApplicationUpdateField = value;
            }
        }
        
        public bool HasTuneFileUpdate {
            get {
                return this.hasTuneFileUpdateField;
            }
            set {
                this.hasTuneFileUpdateField = value;
            }
        }
        
        public bool HasMessage {
            get {
                return this.hasMessageField;
            }
            set {
                this.hasMessageField = value;
            }
        }
        
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class InterceptorPlatformDetails {
        
        private int swPlatformIdField;
        
        private int platformIdField;
        
        private string currentVersionField;
        
        private string platformDescriptionField;
        
        private int tuneIdField;
        
        private int swPlatformEnumValueField;
        
        private string applicationVersionField;
        
        private string tuneIdVersionField;
        
        private bool successFlagField;
        
        public int SwPlatformId {
            get {
                return this.swPlatformIdField;
            }
            set {
                this.swPlatformIdField = value;
            }
        }
        
        public int PlatformId {
            get {
                return this.platformIdField;
            }
            set {
                this.platformIdField = value;
            }
        }
        
        public string CurrentVersion {
            get {
                return this.currentVersionField;
            }
            set {
                this.currentVersionField = value;
            }
        }
        
        public string PlatformDescription {
            get {
                return this.platformDescriptionField;
            }
            set {
                this.platformDescriptionField = value;
            }
        }
        
        public int TuneId {
            get {
                return this.tuneIdField;
            }
            set {
                this.tuneIdField = value;
            }
        }
        
        public int SwPlatformEnumValue {
            get {
                return this.swPlatformEnumValueField;
            }
            set {
                this.swPlatformEnumValueField = value;
            }
        }
        
        public string ApplicationVersion {
            get {
                return this.applicationVersionField;
            }
            set {
                this.applicationVersionField = value;
            }
        }
        
        public string TuneIdVersion {
            get {
                return this.tuneIdVersionField;
            }
            set {
                this.tuneIdVersionField = value;
            }
        }
        
        public bool SuccessFlag {
            get {
                return this.successFlagField;
            }
            set {
                this.successFlagField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class InterceptorUpdateDetails {
        
        private InterceptorDeviceDetails deviceField;
        
        private InterceptorWebServiceDeviceDetails updateServiceField;
        
        private IntereceptorFileDetail[] updateServiceFileInfoField;
        
        private bool successFlagField;
        
        public InterceptorDeviceDetails Device {
            get {
                return this.deviceField;
            }
            set {
                this.deviceField = value;
            }
        }
        
        public InterceptorWebServiceDeviceDetails UpdateService {
            get {
                return this.updateServiceField;
            }
            set {
                this.updateServiceField = value;
            }
        }
        
        public IntereceptorFileDetail[] UpdateServiceFileInfo {
            get {
                return this.updateServiceFileInfoField;
            }
            set {
                this.updateServiceFileInfoField = value;
            }
        }
        
        public bool SuccessFlag {
            get {
                return this.successFlagField;
            }
            set {
                this.successFlagField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class InterceptorDeviceDetails {
        
        private string serialNumberField;
        
        private string applicationVersionField;
        
        private string bootLoaderVersionField;
        
        private string tuneIdVersionField;
        
        private string partNumberField;
        
        private int connectedDeviceStatusField;
        
        private bool successFlagField;
        
        private string updateApplicationVersionField;
        
        private int installedPlatformIdField;
        
        private int updatingToPlatformIndexField;
        
        private InterceptorPlatformDetails updatingToPlatformField;
        
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        public string ApplicationVersion {
            get {
                return this.applicationVersionField;
            }
            set {
                this.applicationVersionField = value;
            }
        }
        
        public string BootLoaderVersion {
            get {
                return this.bootLoaderVersionField;
            }
            set {
                this.bootLoaderVersionField = value;
            }
        }
        
        public string TuneIdVersion {
            get {
                return this.tuneIdVersionField;
            }
            set {
                this.tuneIdVersionField = value;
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
        
        public int ConnectedDeviceStatus {
            get {
                return this.connectedDeviceStatusField;
            }
            set {
                this.connectedDeviceStatusField = value;
            }
        }
        
        public bool SuccessFlag {
            get {
                return this.successFlagField;
            }
            set {
                this.successFlagField = value;
            }
        }
        
        public string UpdateApplicationVersion {
            get {
                return this.updateApplicationVersionField;
            }
            set {
                this.updateApplicationVersionField = value;
            }
        }
        
        public int InstalledPlatformId {
            get {
                return this.installedPlatformIdField;
            }
            set {
                this.installedPlatformIdField = value;
            }
        }
        
        public int UpdatingToPlatformIndex {
            get {
                return this.updatingToPlatformIndexField;
            }
            set {
                this.updatingToPlatformIndexField = value;
            }
        }
        
        public InterceptorPlatformDetails UpdatingToPlatform {
            get {
                return this.updatingToPlatformField;
            }
            set {
                this.updatingToPlatformField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class LoaderTuneFileUpdateInfo {
        
        private string fileNameField;
        
        private string customNameField;
        
        private int fileTypeField;
        
        private string userNameField;
        
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        public string CustomName {
            get {
                return this.customNameField;
            }
            set {
                this.customNameField = value;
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
        
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class LoaderUpdateInfo {
        
        private int loaderToolTypeIdField;
        
        private bool allowBtsField;
        
        private bool isReaderField;
        
        private LoaderTuneFileUpdateInfo[] loaderTuneFileInfoField;
        
        public int LoaderToolTypeId {
            get {
                return this.loaderToolTypeIdField;
            }
            set {
                this.loaderToolTypeIdField = value;
            }
        }
        
        public bool AllowBts {
            get {
                return this.allowBtsField;
            }
            set {
                this.allowBtsField = value;
            }
        }
        
        public bool IsReader {
            get {
                return this.isReaderField;
            }
            set {
                this.isReaderField = value;
            }
        }
        
        public LoaderTuneFileUpdateInfo[] LoaderTuneFileInfo {
            get {
                return this.loaderTuneFileInfoField;
            }
            set {
                this.loaderTuneFileInfoField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class CcFileDetail {
        
        private string remoteUriField;
        
        private string filePathAbsField;
        
        private string filePathUriField;
        
        private string fullUrlAndFileNameField;
        
        private ulong fileSizeField;
        
        private string fileNameField;
        
        private string fileTransferNameField;
        
        private int fileTypeField;
        
        private int startAddressField;
        
        private int segmentNumberField;
        
        private int segmentSizeField;
        
        private ulong fileCRCField;
        
        private byte[] fileField;
        
        private bool sendParamField;
        
        private bool isCompressedField;
        
        private uint versionField;
        
        public string RemoteUri {
            get {
                return this.remoteUriField;
            }
            set {
                this.remoteUriField = value;
            }
        }
        
        public string FilePathAbs {
            get {
                return this.filePathAbsField;
            }
            set {
                this.filePathAbsField = value;
            }
        }
        
        public string FilePathUri {
            get {
                return this.filePathUriField;
            }
            set {
                this.filePathUriField = value;
            }
        }
        
        public string FullUrlAndFileName {
            get {
                return this.fullUrlAndFileNameField;
            }
            set {
                this.fullUrlAndFileNameField = value;
            }
        }
        
        public ulong FileSize {
            get {
                return this.fileSizeField;
            }
            set {
                this.fileSizeField = value;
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
        
        public string FileTransferName {
            get {
                return this.fileTransferNameField;
            }
            set {
                this.fileTransferNameField = value;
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
        
        public int StartAddress {
            get {
                return this.startAddressField;
            }
            set {
                this.startAddressField = value;
            }
        }
        
        public int SegmentNumber {
            get {
                return this.segmentNumberField;
            }
            set {
                this.segmentNumberField = value;
            }
        }
        
        public int SegmentSize {
            get {
                return this.segmentSizeField;
            }
            set {
                this.segmentSizeField = value;
            }
        }
        
        public ulong FileCRC {
            get {
                return this.fileCRCField;
            }
            set {
                this.fileCRCField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] File {
            get {
                return this.fileField;
            }
            set {
                this.fileField = value;
            }
        }
        
        public bool SendParam {
            get {
                return this.sendParamField;
            }
            set {
                this.sendParamField = value;
            }
        }
        
        public bool IsCompressed {
            get {
                return this.isCompressedField;
            }
            set {
                this.isCompressedField = value;
            }
        }
        
        public uint Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class FileDetail {
        
        private string remoteUriField;
        
        private string filePathAbsField;
        
        private string filePathUriField;
        
        private string fullUrlAndFileNameField;
        
        private ulong fileSizeField;
        
        private string fileNameField;
        
        private string fileTransferNameField;
        
        private int fileTypeField;
        
        private int startAddressField;
        
        private int segmentNumberField;
        
        private int segmentSizeField;
        
        private ulong fileCRCField;
        
        private uint fileChecksumField;
        
        private bool isPreloadOrTunedFileField;
        
        private byte[] fileField;
        
        private bool sendParamField;
        
        private bool isCompressedField;
        
        private string loaderFileNameField;
        
        private string loaderCustomFileNameField;
        
        public string RemoteUri {
            get {
                return this.remoteUriField;
            }
            set {
                this.remoteUriField = value;
            }
        }
        
        public string FilePathAbs {
            get {
                return this.filePathAbsField;
            }
            set {
                this.filePathAbsField = value;
            }
        }
        
        public string FilePathUri {
            get {
                return this.filePathUriField;
            }
            set {
                this.filePathUriField = value;
            }
        }
        
        public string FullUrlAndFileName {
            get {
                return this.fullUrlAndFileNameField;
            }
            set {
                this.fullUrlAndFileNameField = value;
            }
        }
        
        public ulong FileSize {
            get {
                return this.fileSizeField;
            }
            set {
                this.fileSizeField = value;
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
        
        public string FileTransferName {
            get {
                return this.fileTransferNameField;
            }
            set {
                this.fileTransferNameField = value;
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
        
        public int StartAddress {
            get {
                return this.startAddressField;
            }
            set {
                this.startAddressField = value;
            }
        }
        
        public int SegmentNumber {
            get {
                return this.segmentNumberField;
            }
            set {
                this.segmentNumberField = value;
            }
        }
        
        public int SegmentSize {
            get {
                return this.segmentSizeField;
            }
            set {
                this.segmentSizeField = value;
            }
        }
        
        public ulong FileCRC {
            get {
                return this.fileCRCField;
            }
            set {
                this.fileCRCField = value;
            }
        }

        public uint FileChecksum {
            get {
                return this.fileChecksumField;
            }
            set {
                this.fileChecksumField = value;
            }
        }
        
        public bool IsPreloadOrTunedFile {
            get {
                return this.isPreloadOrTunedFileField;
            }
            set {
                this.isPreloadOrTunedFileField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] File {
            get {
                return this.fileField;
            }
            set {
                this.fileField = value;
            }
        }
        
        public bool SendParam {
            get {
                return this.sendParamField;
            }
            set {
                this.sendParamField = value;
            }
        }
        
        public bool IsCompressed {
            get {
                return this.isCompressedField;
            }
            set {
                this.isCompressedField = value;
            }
        }
        
        public string LoaderFileName {
            get {
                return this.loaderFileNameField;
            }
            set {
                this.loaderFileNameField = value;
            }
        }
        
        public string LoaderCustomFileName {
            get {
                return this.loaderCustomFileNameField;
            }
            set {
                this.loaderCustomFileNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class DeviceLoadInfo {
        
        private int deviceLoadsMasterIdField;
        
        private uint loadCountField;
        
        private int opCodeField;
        
        private bool successfullyUpdatedField;
        
        private string orderNumberField;
        
        private string customerPoNumberField;
        
        private System.DateTime orderDateField;
        
        public int DeviceLoadsMasterId {
            get {
                return this.deviceLoadsMasterIdField;
            }
            set {
                this.deviceLoadsMasterIdField = value;
            }
        }
        
        public uint LoadCount {
            get {
                return this.loadCountField;
            }
            set {
                this.loadCountField = value;
            }
        }
        
        public int OpCode {
            get {
                return this.opCodeField;
            }
            set {
                this.opCodeField = value;
            }
        }
        
        public bool SuccessfullyUpdated {
            get {
                return this.successfullyUpdatedField;
            }
            set {
                this.successfullyUpdatedField = value;
            }
        }
        
        public string OrderNumber {
            get {
                return this.orderNumberField;
            }
            set {
                this.orderNumberField = value;
            }
        }
        
        public string CustomerPoNumber {
            get {
                return this.customerPoNumberField;
            }
            set {
                this.customerPoNumberField = value;
            }
        }
        
        public System.DateTime OrderDate {
            get {
                return this.orderDateField;
            }
            set {
                this.orderDateField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class CcUpdateDetailStruct {
        
        private int fileIdField;
        
        private int fileSizeField;
        
        private int fileTypeField;
        
        public int FileId {
            get {
                return this.fileIdField;
            }
            set {
                this.fileIdField = value;
            }
        }
        
        public int FileSize {
            get {
                return this.fileSizeField;
            }
            set {
                this.fileSizeField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class MessageInformationStruct {
        
        private string messageField;
        
        private MessageTypes messageTypeField;
        
        private MessageRepeatingTypes messageRepeatingField;
        
        private string messageCaptionField;
        
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        public MessageTypes MessageType {
            get {
                return this.messageTypeField;
            }
            set {
                this.messageTypeField = value;
            }
        }
        
        public MessageRepeatingTypes MessageRepeating {
            get {
                return this.messageRepeatingField;
            }
            set {
                this.messageRepeatingField = value;
            }
        }
        
        public string MessageCaption {
            get {
                return this.messageCaptionField;
            }
            set {
                this.messageCaptionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class DeviceCalibrationInfo {
        
        private string calibrationNameField;
        
        private bool requiredField;
        
        private bool supportedField;
        
        private int statusEnumValueField;
        
        private int memorySegmentNumField;
        
        private uint memoryAddressField;

        private uint sizeField;
        
        public string CalibrationName {
            get {
                return this.calibrationNameField;
            }
            set {
                this.calibrationNameField = value;
            }
        }
        
        public bool Required {
            get {
                return this.requiredField;
            }
            set {
                this.requiredField = value;
            }
        }
        
        public bool Supported {
            get {
                return this.supportedField;
            }
            set {
                this.supportedField = value;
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
        
        public int MemorySegmentNum {
            get {
                return this.memorySegmentNumField;
            }
            set {
                this.memorySegmentNumField = value;
            }
        }
        
        public uint MemoryAddress {
            get {
                return this.memoryAddressField;
            }
            set {
                this.memoryAddressField = value;
            }
        }
        
        public uint Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
    }
}

#pragma warning restore 1591
