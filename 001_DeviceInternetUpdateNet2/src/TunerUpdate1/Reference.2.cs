namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.com/tunerupdate1")]
    public partial class DeviceDetails {
        
        private ulong deviceSerialNumberField;
        
        private string deviceApplicationVersionField;
        
        private string deviceApplicationVersionHexField;
        
        private uint deviceApplicationVersionUintField;
        
        private string deviceBootLoaderVersionField;
        
        private string partNumberField;
        
        private string partDescriptionField;
        
        private string currentReleasedVersionField;
        
        private string currentBootLoaderVersionField;
        
        private string vINField;
        
        private string updatingToVINField;
        
        private int updatingToPlatformField;
        
        private int currentPlatformField;
        
        private bool deviceIsUsedField;
        
        private bool deviceIsProgrammedField;
        
        private string deviceHardWareVersionField;
        
        private DeviceCalibrationInfo[] deviceCalibrationDetailsField;
        
        private UpdateStatusMsgs updateStatusField;
        
        private int numberOfUpdatesField;
        
        private UpdateDetailStruct[] updatesField;
        
        private bool successFlagField;
        
        private ulong transactionIdField;
        
        private string updateApplicationVersionField;
        
        private bool hasMessageField;
        
        private string upgradePartNumberField;
        
        private MessageInformationStruct messageInformationField;

        private HardwareTypes hardwareTypeField;
        private uint productTypeEnumValueField;
        private uint platformEnumValueField;
        private uint coreVersionUintField;
        private uint coreVersionUintShortField;
        private uint dataFileVersionUintField;
        private bool hasCCUpdateField;
        private CcUpdateDetailStruct ccUpdatesField;
        private string daoLibVersionField;
        private string webSvcVersionField;
        private bool isLoaderDeliveryDeviceField;
        private bool hasFlashToUpdateField;
        private bool hasDeviceLoadUpdateField;
        private bool resetMarriedVINField;
        private int numberOfLoaderTunedFileUpdatesField;
        private string kamDataFileVersionField;
        private StockFilePreloadInfo stockFilePreloadInfoField;
        private DeviceLoadInfo[] deviceLoadsUpdateField;
        private int deviceLoadCountPriorToUpdateField;
        private int deviceLoadCountAfterUpdateField;
        private bool resetEcmFlagsField;
        private int allowBtsForLoaderField;
        private int loaderCalReaderModeField;
        private int loaderCalNameEncryptionModeField;
        private int loaderFullReadModeField;
        private int numberOfLoaderTunedFilesInstalledField;
        private string picDlcVersionField;
        private bool supportsPicDlcField;
        private bool hasPicDlcUpdateField;
        private byte[] dlcBlbField;
        private bool californiaRestrictedPlatformField;
        private bool californiaRestrictedPartField;
        private bool disabledField;
        private bool overideCaliforniaRestrictionField;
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

        private bool inReaderModeField;

        private bool inFullReadModeField;

        private string[] expandedEcmCalibrationsField;

        private string[] expandedTcmCalibrationsField;

        /// <remarks/>
        public ulong DeviceSerialNumber {
            get {
                return this.deviceSerialNumberField;
            }
            set {
                this.deviceSerialNumberField = value;
            }
        }
        
        /// <remarks/>
        public string DeviceApplicationVersion {
            get {
                return this.deviceApplicationVersionField;
            }
            set {
                this.deviceApplicationVersionField = value;
            }
        }
        
        /// <remarks/>
        public string DeviceApplicationVersionHex {
            get {
                return this.deviceApplicationVersionHexField;
            }
            set {
                this.deviceApplicationVersionHexField = value;
            }
        }
        
        /// <remarks/>
        public uint DeviceApplicationVersionUint {
            get {
                return this.deviceApplicationVersionUintField;
            }
            set {
                this.deviceApplicationVersionUintField = value;
            }
        }
        
        /// <remarks/>
        public string DeviceBootLoaderVersion {
            get {
                return this.deviceBootLoaderVersionField;
            }
            set {
                this.deviceBootLoaderVersionField = value;
            }
        }
        
        /// <remarks/>
        public string PartNumber {
            get {
                return this.partNumberField;
            }
            set {
                this.partNumberField = value;
            }
        }
        
        /// <remarks/>
        public string PartDescription {
            get {
                return this.partDescriptionField;
            }
            set {
                this.partDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public string CurrentReleasedVersion {
            get {
                return this.currentReleasedVersionField;
            }
            set {
                this.currentReleasedVersionField = value;
            }
        }
        
        /// <remarks/>
        public string CurrentBootLoaderVersion {
            get {
                return this.currentBootLoaderVersionField;
            }
            set {
                this.currentBootLoaderVersionField = value;
            }
        }
        
        /// <remarks/>
        public string VIN {
            get {
                return this.vINField;
            }
            set {
                this.vINField = value;
            }
        }
        
        /// <remarks/>
        public string UpdatingToVIN {
            get {
                return this.updatingToVINField;
            }
            set {
                this.updatingToVINField = value;
            }
        }
        
        /// <remarks/>
        public int UpdatingToPlatform {
            get {
                return this.updatingToPlatformField;
            }
            set {
                this.updatingToPlatformField = value;
            }
        }
        
        /// <remarks/>
        public int CurrentPlatform {
            get {
                return this.currentPlatformField;
            }
            set {
                this.currentPlatformField = value;
            }
        }
        
        /// <remarks/>
        public bool DeviceIsUsed {
            get {
                return this.deviceIsUsedField;
            }
            set {
                this.deviceIsUsedField = value;
            }
        }
        
        /// <remarks/>
        public bool DeviceIsProgrammed {
            get {
                return this.deviceIsProgrammedField;
            }
            set {
                this.deviceIsProgrammedField = value;
            }
        }
        
        /// <remarks/>
        public string DeviceHardWareVersion {
            get {
                return this.deviceHardWareVersionField;
            }
            set {
                this.deviceHardWareVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public DeviceCalibrationInfo[] DeviceCalibrationDetails {
            get {
                return this.deviceCalibrationDetailsField;
            }
            set {
                this.deviceCalibrationDetailsField = value;
            }
        }
        
        /// <remarks/>
        public UpdateStatusMsgs UpdateStatus {
            get {
                return this.updateStatusField;
            }
            set {
                this.updateStatusField = value;
            }
        }
        
        /// <remarks/>
        public int NumberOfUpdates {
            get {
                return this.numberOfUpdatesField;
            }
            set {
                this.numberOfUpdatesField = value;
            }
        }
        
        /// <remarks/>
        public UpdateDetailStruct[] Updates {
            get {
                return this.updatesField;
            }
            set {
                this.updatesField = value;
            }
        }
        
        /// <remarks/>
        public bool SuccessFlag {
            get {
                return this.successFlagField;
            }
            set {
                this.successFlagField = value;
            }
        }
        
        /// <remarks/>
        public ulong TransactionId {
            get {
                return this.transactionIdField;
            }
            set {
                this.transactionIdField = value;
            }
        }
        
        /// <remarks/>
        public string UpdateApplicationVersion {
            get {
                return this.updateApplicationVersionField;
            }
            set {
                this.updateApplicationVersionField = value;
            }
        }
        
        /// <remarks/>
        public bool HasMessage {
            get {
                return this.hasMessageField;
            }
            set {
                this.hasMessageField = value;
            }
        }
        
        /// <remarks/>
        public string UpgradePartNumber {
            get {
                return this.upgradePartNumberField;
            }
            set {
                this.upgradePartNumberField = value;
            }
        }
        
        /// <remarks/>
        public MessageInformationStruct MessageInformation {
            get {
                return this.messageInformationField;
            }
            set {
                this.messageInformationField = value;
            }
        }

        /// <remarks/>
        public HardwareTypes HardwareType {
            get {
                return this.hardwareTypeField;
            }
            set {
                this.hardwareTypeField = value;
            }
        }

        /// <remarks/>
        public uint ProductTypeEnumValue {
            get {
                return this.productTypeEnumValueField;
            }
            set {
                this.productTypeEnumValueField = value;
            }
        }

        /// <remarks/>
        public uint PlatformEnumValue {
            get {
                return this.platformEnumValueField;
            }
            set {
                this.platformEnumValueField = value;
            }
        }

        /// <remarks/>
        public uint CoreVersionUint {
            get {
                return this.coreVersionUintField;
            }
            set {
                this.coreVersionUintField = value;
            }
        }

        /// <remarks/>
        public uint CoreVersionUintShort {
            get {
                return this.coreVersionUintShortField;
            }
            set {
                this.coreVersionUintShortField = value;
            }
        }

        /// <remarks/>
        public uint DataFileVersionUint {
            get {
                return this.dataFileVersionUintField;
            }
            set {
                this.dataFileVersionUintField = value;
            }
        }

        /// <remarks/>
        public bool HasCCUpdate {
            get {
                return this.hasCCUpdateField;
            }
            set {
                this.hasCCUpdateField = value;
            }
        }

        /// <remarks/>
        public CcUpdateDetailStruct CcUpdates {
            get {
                return this.ccUpdatesField;
            }
            set {
                this.ccUpdatesField = value;
            }
        }

        /// <remarks/>
        public string DaoLibVersion {
            get {
                return this.daoLibVersionField;
            }
            set {
                this.daoLibVersionField = value;
            }
        }

        /// <remarks/>
        public string WebSvcVersion {
            get {
                return this.webSvcVersionField;
            }
            set {
                this.webSvcVersionField = value;
            }
        }

        /// <remarks/>
        public bool IsLoaderDeliveryDevice {
            get {
                return this.isLoaderDeliveryDeviceField;
            }
            set {
                this.isLoaderDeliveryDeviceField = value;
            }
        }

        /// <remarks/>
        public bool HasFlashToUpdate {
            get {
                return this.hasFlashToUpdateField;
            }
            set {
                this.hasFlashToUpdateField = value;
            }
        }

        /// <remarks/>
        public bool HasDeviceLoadUpdate {
            get {
                return this.hasDeviceLoadUpdateField;
            }
            set {
                this.hasDeviceLoadUpdateField = value;
            }
        }

        /// <remarks/>
        public bool ResetMarriedVIN {
            get {
                return this.resetMarriedVINField;
            }
            set {
                this.resetMarriedVINField = value;
            }
        }

        /// <remarks/>
        public int NumberOfLoaderTunedFileUpdates {
            get {
                return this.numberOfLoaderTunedFileUpdatesField;
            }
            set {
                this.numberOfLoaderTunedFileUpdatesField = value;
            }
        }

        /// <remarks/>
        public string KamDataFileVersion {
            get {
                return this.kamDataFileVersionField;
            }
            set {
                this.kamDataFileVersionField = value;
            }
        }

        /// <remarks/>
        public StockFilePreloadInfo StockFilePreloadInfo {
            get {
                return this.stockFilePreloadInfoField;
            }
            set {
                this.stockFilePreloadInfoField = value;
            }
        }

        /// <remarks/>
        public DeviceLoadInfo[] DeviceLoadsUpdate {
            get {
                return this.deviceLoadsUpdateField;
            }
            set {
                this.deviceLoadsUpdateField = value;
            }
        }

        /// <remarks/>
        public int DeviceLoadCountPriorToUpdate {
            get {
                return this.deviceLoadCountPriorToUpdateField;
            }
            set {
                this.deviceLoadCountPriorToUpdateField = value;
            }
        }

        /// <remarks/>
        public int DeviceLoadCountAfterUpdate {
            get {
                return this.deviceLoadCountAfterUpdateField;
            }
            set {
                this.deviceLoadCountAfterUpdateField = value;
            }
        }

        /// <remarks/>
        public bool ResetEcmFlags {
            get {
                return this.resetEcmFlagsField;
            }
            set {
                this.resetEcmFlagsField = value;
            }
        }

        /// <remarks/>
        public int AllowBtsForLoader {
            get {
                return this.allowBtsForLoaderField;
            }
            set {
                this.allowBtsForLoaderField = value;
            }
        }

        /// <remarks/>
        public int LoaderCalReaderMode {
            get {
                return this.loaderCalReaderModeField;
            }
            set {
                this.loaderCalReaderModeField = value;
            }
        }

        /// <remarks/>
        public int LoaderCalNameEncryptionMode {
            get {
                return this.loaderCalNameEncryptionModeField;
            }
            set {
                this.loaderCalNameEncryptionModeField = value;
            }
        }

        /// <remarks/>
        public int LoaderFullReadMode {
            get {
                return this.loaderFullReadModeField;
            }
            set {
                this.loaderFullReadModeField = value;
            }
        }

        /// <remarks/>
        public int NumberOfLoaderTunedFilesInstalled {
            get {
                return this.numberOfLoaderTunedFilesInstalledField;
            }
            set {
                this.numberOfLoaderTunedFilesInstalledField = value;
            }
        }

        /// <remarks/>
        public string PicDlcVersion {
            get {
                return this.picDlcVersionField;
            }
            set {
                this.picDlcVersionField = value;
            }
        }

        /// <remarks/>
        public bool SupportsPicDlc {
            get {
                return this.supportsPicDlcField;
            }
            set {
                this.supportsPicDlcField = value;
            }
        }

        /// <remarks/>
        public bool HasPicDlcUpdate {
            get {
                return this.hasPicDlcUpdateField;
            }
            set {
                this.hasPicDlcUpdateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] DlcBlb {
            get {
                return this.dlcBlbField;
            }
            set {
                this.dlcBlbField = value;
            }
        }

        /// <remarks/>
        public bool CaliforniaRestrictedPlatform {
            get {
                return this.californiaRestrictedPlatformField;
            }
            set {
                this.californiaRestrictedPlatformField = value;
            }
        }

        /// <remarks/>
        public bool CaliforniaRestrictedPart {
            get {
                return this.californiaRestrictedPartField;
            }
            set {
                this.californiaRestrictedPartField = value;
            }
        }

        /// <remarks/>
        public bool Disabled {
            get {
                return this.disabledField;
            }
            set {
                this.disabledField = value;
            }
        }

        /// <remarks/>
        public bool OverideCaliforniaRestriction {
            get {
                return this.overideCaliforniaRestrictionField;
            }
            set {
                this.overideCaliforniaRestrictionField = value;
            }
        }

        /// <remarks/>
        public bool HasEcmKnf {
            get {
                return this.hasEcmKnfField;
            }
            set {
                this.hasEcmKnfField = value;
            }
        }

        /// <remarks/>
        public bool HasTcmKnf {
            get {
                return this.hasTcmKnfField;
            }
            set {
                this.hasTcmKnfField = value;
            }
        }

        /// <remarks/>
        public bool HasEcmKupdate {
            get {
                return this.hasEcmKupdateField;
            }
            set {
                this.hasEcmKupdateField = value;
            }
        }

        /// <remarks/>
        public bool HasTcmKupdate {
            get {
                return this.hasTcmKupdateField;
            }
            set {
                this.hasTcmKupdateField = value;
            }
        }

        /// <remarks/>
        public ulong Esd {
            get {
                return this.esdField;
            }
            set {
                this.esdField = value;
            }
        }

        /// <remarks/>
        public ulong Tsd {
            get {
                return this.tsdField;
            }
            set {
                this.tsdField = value;
            }
        }

        /// <remarks/>
        public ulong Ekd {
            get {
                return this.ekdField;
            }
            set {
                this.ekdField = value;
            }
        }

        /// <remarks/>
        public ulong Tkd {
            get {
                return this.tkdField;
            }
            set {
                this.tkdField = value;
            }
        }

        /// <remarks/>
        public ulong Esws {
            get {
                return this.eswsField;
            }
            set {
                this.eswsField = value;
            }
        }

        /// <remarks/>
        public ulong Tsws {
            get {
                return this.tswsField;
            }
            set {
                this.tswsField = value;
            }
        }

        /// <remarks/>
        public ulong Ekws {
            get {
                return this.ekwsField;
            }
            set {
                this.ekwsField = value;
            }
        }

        /// <remarks/>
        public ulong Tkdws {
            get {
                return this.tkdwsField;
            }
            set {
                this.tkdwsField = value;
            }
        }

        /// <remarks/>
        public bool Eks {
            get {
                return this.eksField;
            }
            set {
                this.eksField = value;
            }
        }

        /// <remarks/>
        public bool Tks {
            get {
                return this.tksField;
            }
            set {
                this.tksField = value;
            }
        }

        /// <remarks/>
        public bool InReaderMode {
            get {
                return this.inReaderModeField;
            }
            set {
                this.inReaderModeField = value;
            }
        }

        /// <remarks/>
        public bool InFullReadMode {
            get {
                return this.inFullReadModeField;
            }
            set {
                this.inFullReadModeField = value;
            }
        }

        /// <remarks/>
        public string[] ExpandedEcmCalibrations {
            get {
                return this.expandedEcmCalibrationsField;
            }
            set {
                this.expandedEcmCalibrationsField = value;
            }
        }

        /// <remarks/>
        public string[] ExpandedTcmCalibrations {
            get {
                return this.expandedTcmCalibrationsField;
            }
            set {
                this.expandedTcmCalibrationsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.com/tunerupdate1")]
    public partial class UpdateDetailStruct {
        private int fileIdField;
        
        private int fileSizeField;
        
        private int fileTypeField;
        
        /// <remarks/>
        public int FileId {
            get {
                return this.fileIdField;
            }
            set {
                this.fileIdField = value;
            }
        }
        
        /// <remarks/>
        public int FileSize {
            get {
                return this.fileSizeField;
            }
            set {
                this.fileSizeField = value;
            }
        }
        
        /// <remarks/>
        public int FileType {
            get {
                return this.fileTypeField;
            }
            set {
                this.fileTypeField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.com/tunerupdate1")]
    public partial class StockFilePreloadInfo {

        private UpdateDetailStruct preloadDetialsField;

        private string calibrationListFromVehicleField;

        private int statusEnumValueField;

        private int databaseIdField;

        private string vINField;

        private int swPlatformToCalibrationIdField;

        /// <remarks/>
        public UpdateDetailStruct PreloadDetials {
            get {
                return this.preloadDetialsField;
            }
            set {
                this.preloadDetialsField = value;
            }
        }

        /// <remarks/>
        public string CalibrationListFromVehicle {
            get {
                return this.calibrationListFromVehicleField;
            }
            set {
                this.calibrationListFromVehicleField = value;
            }
        }

        /// <remarks/>
        public int StatusEnumValue {
            get {
                return this.statusEnumValueField;
            }
            set {
                this.statusEnumValueField = value;
            }
        }

        /// <remarks/>
        public int DatabaseId {
            get {
                return this.databaseIdField;
            }
            set {
                this.databaseIdField = value;
            }
        }

        /// <remarks/>
        public string VIN {
            get {
                return this.vINField;
            }
            set {
                this.vINField = value;
            }
        }

        /// <remarks/>
        public int SwPlatformToCalibrationId {
            get {
                return this.swPlatformToCalibrationIdField;
            }
            set {
                this.swPlatformToCalibrationIdField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.com/tunerupdate1")]
    public partial class PartInfo2 {
        
        private string partNumberField;
        
        private string partDescriptionField;
        
        private int currentPlatformValueField;
        
        private bool displayMessageField;
        
        private string messageTextField;

        private int partTypeIdField;
        
        private PlatformInformation[] platformInformationField;
        
        /// <remarks/>
        public string PartNumber {
            get {
                return this.partNumberField;
            }
            set {
                this.partNumberField = value;
            }
        }
        
        /// <remarks/>
        public string PartDescription {
            get {
                return this.partDescriptionField;
            }
            set {
                this.partDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public int CurrentPlatformValue {
            get {
                return this.currentPlatformValueField;
            }
            set {
                this.currentPlatformValueField = value;
            }
        }
        
        /// <remarks/>
        public bool DisplayMessage {
            get {
                return this.displayMessageField;
            }
            set {
                this.displayMessageField = value;
            }
        }
        
        /// <remarks/>
        public string MessageText {
            get {
                return this.messageTextField;
            }
            set {
                this.messageTextField = value;
            }
        }

        /// <remarks/>
        public int PartTypeId {
            get {
                return this.partTypeIdField;
            }
            set {
                this.partTypeIdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public PlatformInformation[] PlatformInformation {
            get {
                return this.platformInformationField;
            }
            set {
                this.platformInformationField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.com/tunerupdate1")]
    public partial class PlatformInformation {

        private int platformValueField;

        private string platformDescrptionField;

        /// <remarks/>
        public int PlatformValue {
            get {
                return this.platformValueField;
            }
            set {
                this.platformValueField = value;
            }
        }

        /// <remarks/>
        public string PlatformDescrption {
            get {
                return this.platformDescrptionField;
            }
            set {
                this.platformDescrptionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.com/tunerupdate1")]
    public partial class PartInfo {
        
        private string partNumberField;
        
        private string partDescriptionField;
        
        private int currentPlatformValueField;
        
        private bool displayMessageField;
        
        private string messageTextField;
        
        private PlatformInformation[] platformInformationField;
        
        /// <remarks/>
        public string PartNumber {
            get {
                return this.partNumberField;
            }
            set {
                this.partNumberField = value;
            }
        }
        
        /// <remarks/>
        public string PartDescription {
            get {
                return this.partDescriptionField;
            }
            set {
                this.partDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public int CurrentPlatformValue {
            get {
                return this.currentPlatformValueField;
            }
            set {
                this.currentPlatformValueField = value;
            }
        }
        
        /// <remarks/>
        public bool DisplayMessage {
            get {
                return this.displayMessageField;
            }
            set {
                this.displayMessageField = value;
            }
        }
        
        /// <remarks/>
        public string MessageText {
            get {
                return this.messageTextField;
            }
            set {
                this.messageTextField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public PlatformInformation[] PlatformInformation {
            get {
                return this.platformInformationField;
            }
            set {
                this.platformInformationField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.com/tunerupdate1")]
    public partial class FlashUploadDetail {
        
        private ulong deviceSerialNumberField;
        
        private string vINField;
        
        private uint fileSizeField;
        
        private uint headerFileSizeField;
        
        private bool hasHeaderFileField;
        
        private bool isCompressedField;
        
        /// <remarks/>
        public ulong DeviceSerialNumber {
            get {
                return this.deviceSerialNumberField;
            }
            set {
                this.deviceSerialNumberField = value;
            }
        }
        
        /// <remarks/>
        public string VIN {
            get {
                return this.vINField;
            }
            set {
                this.vINField = value;
            }
        }
        
        /// <remarks/>
        public uint FileSize {
            get {
                return this.fileSizeField;
            }
            set {
                this.fileSizeField = value;
            }
        }
        
        /// <remarks/>
        public uint HeaderFileSize {
            get {
                return this.headerFileSizeField;
            }
            set {
                this.headerFileSizeField = value;
            }
        }
        
        /// <remarks/>
        public bool HasHeaderFile {
            get {
                return this.hasHeaderFileField;
            }
            set {
                this.hasHeaderFileField = value;
            }
        }
        
        /// <remarks/>
        public bool IsCompressed {
            get {
                return this.isCompressedField;
            }
            set {
                this.isCompressedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.com/tunerupdate1")]
    public partial class CalibrationUploadDetail {
        
        private string calibrationNameField;
        
        private ulong deviceSerialNumberField;
        
        private string vINField;
        
        private int segmentNumberField;
        
        private bool eMailWhenAvailableField;
        
        private string emailAddressField;
        
        private uint fileSizeField;
        
        private bool isCompressedField;
        
        /// <remarks/>
        public string CalibrationName {
            get {
                return this.calibrationNameField;
            }
            set {
                this.calibrationNameField = value;
            }
        }
        
        /// <remarks/>
        public ulong DeviceSerialNumber {
            get {
                return this.deviceSerialNumberField;
            }
            set {
                this.deviceSerialNumberField = value;
            }
        }
        
        /// <remarks/>
        public string VIN {
            get {
                return this.vINField;
            }
            set {
                this.vINField = value;
            }
        }
        
        /// <remarks/>
        public int SegmentNumber {
            get {
                return this.segmentNumberField;
            }
            set {
                this.segmentNumberField = value;
            }
        }
        
        /// <remarks/>
        public bool EMailWhenAvailable {
            get {
                return this.eMailWhenAvailableField;
            }
            set {
                this.eMailWhenAvailableField = value;
            }
        }
        
        /// <remarks/>
        public string EmailAddress {
            get {
                return this.emailAddressField;
            }
            set {
                this.emailAddressField = value;
            }
        }
        
        /// <remarks/>
        public uint FileSize {
            get {
                return this.fileSizeField;
            }
            set {
                this.fileSizeField = value;
            }
        }
        
        /// <remarks/>
        public bool IsCompressed {
            get {
                return this.isCompressedField;
            }
            set {
                this.isCompressedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.com/tunerupdate1")]
    public partial class DownLoadFilePaths {

        private string uRLField;

        private string fileNamesField;

        private string applicationNameField;

        private bool returnValueField;

        /// <remarks/>
        public string URL {
            get {
                return this.uRLField;
            }
            set {
                this.uRLField = value;
            }
        }

        /// <remarks/>
        public string FileNames {
            get {
                return this.fileNamesField;
            }
            set {
                this.fileNamesField = value;
            }
        }

        /// <remarks/>
        public string ApplicationName {
            get {
                return this.applicationNameField;
            }
            set {
                this.applicationNameField = value;
            }
        }

        /// <remarks/>
        public bool ReturnValue {
            get {
                return this.returnValueField;
            }
            set {
                this.returnValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.com/tunerupdate1")]
    public partial class ApplicationFileDetail {
        
        private string fullUrlAndFileNameField;
        
        private string fileNameField;
        
        private ApplicaionUpdateStatus updateStatusField;
        
        private int fileTypeField;
        
        private ulong fileCRCField;
        
        private byte[] fileField;
        
        /// <remarks/>
        public string FullUrlAndFileName {
            get {
                return this.fullUrlAndFileNameField;
            }
            set {
                this.fullUrlAndFileNameField = value;
            }
        }
        
        /// <remarks/>
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        /// <remarks/>
        public ApplicaionUpdateStatus UpdateStatus {
            get {
                return this.updateStatusField;
            }
            set {
                this.updateStatusField = value;
            }
        }
        
        /// <remarks/>
        public int FileType {
            get {
                return this.fileTypeField;
            }
            set {
                this.fileTypeField = value;
            }
        }
        
        /// <remarks/>
        public ulong FileCRC {
            get {
                return this.fileCRCField;
            }
            set {
                this.fileCRCField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] File {
            get {
                return this.fileField;
            }
            set {
                this.fileField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.com/tunerupdate1")]
    public partial class ISC_SerialNumbersToProgrammedInfo {
        
        private int iSC_SerialNumberToProgrammedInfoIdField;
        
        private System.DateTime dateTimeAddedField;
        
        private int serialNumberIdField;

        private int isc_YearsToModelsToEparamFileIdField;

        private string nameField;
        
        private string scaleModeField;
        
        private string gPSModeField;
        
        private string tireAreNotStockField;
        
        private string oldTireSizeWidthOrHeigthField;
        
        private string oldTireSizeAspectRatioField;
        
        private string oldTireSizeDiamaterField;
        
        private string oldTireSizeInchesField;
        
        private string newTireSizeWidthOrHeigthField;
        
        private string newTireSizeAspectRatioField;
        
        private string newTireSizeDiamaterField;
        
        private string newTireSizeInchesField;
        
        private string gearsAreNotStockField;
        
        private string oldGearRatioField;
        
        private string newGearRatioField;
        
        private string speedometerSpeedEnteredField;
        
        private string gPSSpeedEnteredField;
        
        private string newOverallScaleFactorField;
        
        private string programmedSuccessfullyField;
        
        /// <remarks/>
        public int ISC_SerialNumberToProgrammedInfoId {
            get {
                return this.iSC_SerialNumberToProgrammedInfoIdField;
            }
            set {
                this.iSC_SerialNumberToProgrammedInfoIdField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DateTimeAdded {
            get {
                return this.dateTimeAddedField;
            }
            set {
                this.dateTimeAddedField = value;
            }
        }
        
        /// <remarks/>
        public int SerialNumberId {
            get {
                return this.serialNumberIdField;
            }
            set {
                this.serialNumberIdField = value;
            }
        }

        /// <remarks/>
        public int Isc_YearsToModelsToEparamFileId {
            get {
                return this.isc_YearsToModelsToEparamFileIdField;
            }
            set {
                this.isc_YearsToModelsToEparamFileIdField = value;
            }
        }

        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public string ScaleMode {
            get {
                return this.scaleModeField;
            }
            set {
                this.scaleModeField = value;
            }
        }
        
        /// <remarks/>
        public string GPSMode {
            get {
                return this.gPSModeField;
            }
            set {
                this.gPSModeField = value;
            }
        }
        
        /// <remarks/>
        public string TireAreNotStock {
            get {
                return this.tireAreNotStockField;
            }
            set {
                this.tireAreNotStockField = value;
            }
        }
        
        /// <remarks/>
        public string OldTireSizeWidthOrHeigth {
            get {
                return this.oldTireSizeWidthOrHeigthField;
            }
            set {
                this.oldTireSizeWidthOrHeigthField = value;
            }
        }
        
        /// <remarks/>
        public string OldTireSizeAspectRatio {
            get {
                return this.oldTireSizeAspectRatioField;
            }
            set {
                this.oldTireSizeAspectRatioField = value;
            }
        }
        
        /// <remarks/>
        public string OldTireSizeDiamater {
            get {
                return this.oldTireSizeDiamaterField;
            }
            set {
                this.oldTireSizeDiamaterField = value;
            }
        }
        
        /// <remarks/>
        public string OldTireSizeInches {
            get {
                return this.oldTireSizeInchesField;
            }
            set {
                this.oldTireSizeInchesField = value;
            }
        }
        
        /// <remarks/>
        public string NewTireSizeWidthOrHeigth {
            get {
                return this.newTireSizeWidthOrHeigthField;
            }
            set {
                this.newTireSizeWidthOrHeigthField = value;
            }
        }
        
        /// <remarks/>
        public string NewTireSizeAspectRatio {
            get {
                return this.newTireSizeAspectRatioField;
            }
            set {
                this.newTireSizeAspectRatioField = value;
            }
        }
        
        /// <remarks/>
        public string NewTireSizeDiamater {
            get {
                return this.newTireSizeDiamaterField;
            }
            set {
                this.newTireSizeDiamaterField = value;
            }
        }
        
        /// <remarks/>
        public string NewTireSizeInches {
            get {
                return this.newTireSizeInchesField;
            }
            set {
                this.newTireSizeInchesField = value;
            }
        }
        
        /// <remarks/>
        public string GearsAreNotStock {
            get {
                return this.gearsAreNotStockField;
            }
            set {
                this.gearsAreNotStockField = value;
            }
        }
        
        /// <remarks/>
        public string OldGearRatio {
            get {
                return this.oldGearRatioField;
            }
            set {
                this.oldGearRatioField = value;
            }
        }
        
        /// <remarks/>
        public string NewGearRatio {
            get {
                return this.newGearRatioField;
            }
            set {
                this.newGearRatioField = value;
            }
        }
        
        /// <remarks/>
        public string SpeedometerSpeedEntered {
            get {
                return this.speedometerSpeedEnteredField;
            }
            set {
                this.speedometerSpeedEnteredField = value;
            }
        }
        
        /// <remarks/>
        public string GPSSpeedEntered {
            get {
                return this.gPSSpeedEnteredField;
            }
            set {
                this.gPSSpeedEnteredField = value;
            }
        }
        
        /// <remarks/>
        public string NewOverallScaleFactor {
            get {
                return this.newOverallScaleFactorField;
            }
            set {
                this.newOverallScaleFactorField = value;
            }
        }
        
        /// <remarks/>
        public string ProgrammedSuccessfully {
            get {
                return this.programmedSuccessfullyField;
            }
            set {
                this.programmedSuccessfullyField = value;
            }
        }
    }
}
