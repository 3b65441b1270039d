using System;
using System.Diagnostics;
using IxnoRix;
using System.Xml.Serialization;
using ReactCommonObjects;

namespace DeviceInternetUpdate_Net2.TunerUpdate1
{
    #region ISC Serialized Update classes

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://device-update.example/tunerupdate1")]
    public class IscUpdateInfoFromDevice {

        private uint[] configMessageIdsField;

        private string currentConfigurationProgrammedNameField;

        private string applicationVersionStringField;

        private uint applicationVersionUintField;

        private bool hasCoreField;

        private string coreVersionStringField;

        private uint coreVersionUintField;

        private bool appIsInstalledField;

        private bool inRecoveryModeField;

        private bool hasValidMasterParmFileField;

        private int hardwareVersionField;

        private long serialNumberField;

        private string partNumberField;

        private MasterParmStruct masterParamField;

        private string updateApplicationVersionField;

        private ulong inlineVersionField;

        public uint[] ConfigMessageIds {
            get {
                return this.configMessageIdsField;
            }
            set {
                this.configMessageIdsField = value;
            }
        }

        public string CurrentConfigurationProgrammedName {
            get {
                return this.currentConfigurationProgrammedNameField;
            }
            set {
                this.currentConfigurationProgrammedNameField = value;
            }
        }

        public string ApplicationVersionString {
            get {
                return this.applicationVersionStringField;
            }
            set {
                this.applicationVersionStringField = value;
            }
        }

        public uint ApplicationVersionUint {
            get {
                return this.applicationVersionUintField;
            }
            set {
                this.applicationVersionUintField = value;
            }
        }

        public bool HasCore {
            get {
                return this.hasCoreField;
            }
            set {
                this.hasCoreField = value;
            }
        }

        public string CoreVersionString {
            get {
                return this.coreVersionStringField;
            }
            set {
                this.coreVersionStringField = value;
            }
        }

        public uint CoreVersionUint {
            get {
                return this.coreVersionUintField;
            }
            set {
                this.coreVersionUintField = value;
            }
        }

        public bool AppIsInstalled {
            get {
                return this.appIsInstalledField;
            }
            set {
                this.appIsInstalledField = value;
            }
        }

        public bool InRecoveryMode {
            get {
                return this.inRecoveryModeField;
            }
            set {
                this.inRecoveryModeField = value;
            }
        }

        public bool HasValidMasterParmFile {
            get {
                return this.hasValidMasterParmFileField;
            }
            set {
                this.hasValidMasterParmFileField = value;
            }
        }

        public int HardwareVersion {
            get {
                return this.hardwareVersionField;
            }
            set {
                this.hardwareVersionField = value;
            }
        }

        public long SerialNumber {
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

        public MasterParmStruct MasterParam {
            get {
                return this.masterParamField;
            }
            set {
                this.masterParamField = value;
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

        public ulong InlineVersion {
            get {
                return this.inlineVersionField;
            }
            set {
                this.inlineVersionField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://device-update.example/tunerupdate1")]
    public class ParamFile {

        private string fileNameField;

        private byte[] fileBinField;

        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] FileBin {
            get {
                return this.fileBinField;
            }
            set {
                this.fileBinField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://device-update.example/tunerupdate1")]
    public class HascUpdateInfoToDevice {

        private bool hasApplicationUpdateField;

        private string applicationVersionStringField;

        private uint applicationVersionUintField;

        private byte[] applicationBinaryField;

        private string bootloaderVersionStringField;

        private int returnCodeField;

        private bool successField;

        private string messageField;

        private bool isRequiredField;

        private bool hasSpecialUpdateField;

        private string specialUpdateFileNameField;

        private bool readFlashField;

        private long serialNumberField;

        private string partNumberField;

        private int serialNumberIdField;

        private int partNumberIdField;

        private long forcedUpdateValueField;

        private string partNumberDescriptionField;

        private string daoLibVersionField;

        private int currentSwPlatformEnumValueField;

        private string currentSwPlatformVersionFullField;

        private string currentSwPlatformDecsriptionField;

        private string webSvcVersionField;

        private bool haveValidSerialNumberField;

        private UpdateStatusMsgs inLineUpdateStatusMessageField;

        public bool HasApplicationUpdate {
            get {
                return this.hasApplicationUpdateField;
            }
            set {
                this.hasApplicationUpdateField = value;
            }
        }

        public string ApplicationVersionString {
            get {
                return this.applicationVersionStringField;
            }
            set {
                this.applicationVersionStringField = value;
            }
        }

        public uint ApplicationVersionUint {
            get {
                return this.applicationVersionUintField;
            }
            set {
                this.applicationVersionUintField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] ApplicationBinary {
            get {
                return this.applicationBinaryField;
            }
            set {
                this.applicationBinaryField = value;
            }
        }

        public string BootloaderVersionString {
            get {
                return this.bootloaderVersionStringField;
            }
            set {
                this.bootloaderVersionStringField = value;
            }
        }

        public int ReturnCode {
            get {
                return this.returnCodeField;
            }
            set {
                this.returnCodeField = value;
            }
        }

        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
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

        public bool IsRequired {
            get {
                return this.isRequiredField;
            }
            set {
                this.isRequiredField = value;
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

        public string SpecialUpdateFileName {
            get {
                return this.specialUpdateFileNameField;
            }
            set {
                this.specialUpdateFileNameField = value;
            }
        }

        public bool ReadFlash {
            get {
                return this.readFlashField;
            }
            set {
                this.readFlashField = value;
            }
        }

        public long SerialNumber {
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

        public string DaoLibVersion {
            get {
                return this.daoLibVersionField;
            }
            set {
                this.daoLibVersionField = value;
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

        public string WebSvcVersion {
            get {
                return this.webSvcVersionField;
            }
            set {
                this.webSvcVersionField = value;
            }
        }

        public bool HaveValidSerialNumber {
            get {
                return this.haveValidSerialNumberField;
            }
            set {
                this.haveValidSerialNumberField = value;
            }
        }

        public UpdateStatusMsgs InLineUpdateStatusMessage {
            get {
                return this.inLineUpdateStatusMessageField;
            }
            set {
                this.inLineUpdateStatusMessageField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://device-update.example/tunerupdate1")]
    public class HascUpdateInfoFromDevice {

        private uint[] configMessageIdsField;

        private string currentConfigurationProgrammedNameField;

        private string applicationVersionStringField;

        private uint applicationVersionUintField;

        private string bootloaderVerField;

        private bool appIsInstalledField;

        private bool hasValidMasterParmFileField;

        private int hardwareVersionField;

        private long serialNumberField;

        private string partNumberField;

        private HascMasterParmStruct masterParamField;

        private string updateApplicationVersionField;

        private ulong inlineVersionField;

        public uint[] ConfigMessageIds {
            get {
                return this.configMessageIdsField;
            }
            set {
                this.configMessageIdsField = value;
            }
        }

        public string CurrentConfigurationProgrammedName {
            get {
                return this.currentConfigurationProgrammedNameField;
            }
            set {
                this.currentConfigurationProgrammedNameField = value;
            }
        }

        public string ApplicationVersionString {
            get {
                return this.applicationVersionStringField;
            }
            set {
                this.applicationVersionStringField = value;
            }
        }

        public uint ApplicationVersionUint {
            get {
                return this.applicationVersionUintField;
            }
            set {
                this.applicationVersionUintField = value;
            }
        }

        public string BootloaderVer {
            get {
                return this.bootloaderVerField;
            }
            set {
                this.bootloaderVerField = value;
            }
        }

        public bool AppIsInstalled {
            get {
                return this.appIsInstalledField;
            }
            set {
                this.appIsInstalledField = value;
            }
        }

        public bool HasValidMasterParmFile {
            get {
                return this.hasValidMasterParmFileField;
            }
            set {
                this.hasValidMasterParmFileField = value;
            }
        }

        public int HardwareVersion {
            get {
                return this.hardwareVersionField;
            }
            set {
                this.hardwareVersionField = value;
            }
        }

        public long SerialNumber {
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

        public HascMasterParmStruct MasterParam {
            get {
                return this.masterParamField;
            }
            set {
                this.masterParamField = value;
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

        public ulong InlineVersion {
            get {
                return this.inlineVersionField;
            }
            set {
                this.inlineVersionField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://device-update.example/tunerupdate1")]
    public class HascMasterParmStruct {

        private uint magicNumberField;

        private string currentConfigurationProgrammedNameField;

        private uint scaleFactorField;

        private TireAndGearInfo programmedInfoField;

        private byte[] padField;

        private uint checksumField;

        public uint MagicNumber {
            get {
                return this.magicNumberField;
            }
            set {
                this.magicNumberField = value;
            }
        }

        public string CurrentConfigurationProgrammedName {
            get {
                return this.currentConfigurationProgrammedNameField;
            }
            set {
                this.currentConfigurationProgrammedNameField = value;
            }
        }

        public uint ScaleFactor {
            get {
                return this.scaleFactorField;
            }
            set {
                this.scaleFactorField = value;
            }
        }

        public TireAndGearInfo ProgrammedInfo {
            get {
                return this.programmedInfoField;
            }
            set {
                this.programmedInfoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] Pad {
            get {
                return this.padField;
            }
            set {
                this.padField = value;
            }
        }

        public uint Checksum {
            get {
                return this.checksumField;
            }
            set {
                this.checksumField = value;
            }
        }
    }
    #endregion

    #region ME20 Serialized Update classes

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://device-update.example/tunerupdate1")]
    public class Me20UpdateAction {

        private FileActions fileActionField;

        private string fileNameField;

        private string imagePathField;

        private string httpUrlField;

        private bool isZippedField;

        private string dbIdField;

        private int fileTypeField;

        public FileActions FileAction {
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

    #endregion

}
