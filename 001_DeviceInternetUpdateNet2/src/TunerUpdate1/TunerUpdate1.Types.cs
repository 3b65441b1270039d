namespace ReactCommonObjects {
    // DeviceTunerUpdateForWeb.cs imports this namespace and uses nothing from it.
}

namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    using System.Xml.Serialization;

    #region Enums of the update service

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public enum UpdateStatusMsgs {
        NotSet, Error, UpdateIsAvailable, UpdatesAreDisabled, UpgradeIsAvailable, CustPaidUpgradeAvailable,
        ReadExternalFlashMemory, ReInitDeviceIsProgrammed, CantUpdateDeviceIsCurrent, CantUpdateDeviceIsProgrammed,
        CantUpdateInvalidSerialNumber, CantUpdateNotRegistered, CantUpgradeNotRegistered, CantUpdateNoVIN,
        CantUpdatePlatformSwitched, CantUpdateVinNotSupported, CantUpdateCalIsNotSupported, CantUpdateCalNotFoundNotRead,
        CantUpdateCalNotFoundRead, CantUpdateCalNotFoundAlreadyOnAnotherPlatform, CantUpdateUndeterminedHardwareType,
        CantUpdateCouldNotDetermineFile, CantUpdateCoreOutOfSync, CantUpdatePreloadCantBeBuilt, CantUpdateNoTunesSetup,
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://device-update.com/tunerupdate1")]
    public enum HardwareTypes { Undefined, HW2129, HW2368_V1, HW2368_V2, }

    /// <remarks/>
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public enum Me20UpdateReturnCodes {
        Success, CantUpdateProgrammed, ErrorGettingSerialNumberInfo, ErrorConvertingProgrammerManifest,
        ErrorConvertingServerManifest, ErrorDeterminingImageFileUpdates, ErrorWrittingUpdateFilesToDisk,
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public enum Me20UpdaterErrors {
        TempUpdateFile, TempUpdateFileRead, TempUpdateFileIo, TempUpdateFileDataMissing, FileWriteGeneric, FileWriteFailed,
        CreateDirectoryFailed, FileRename, FmDoesNotExist, CoreErrorNoApp, CoreNotWrittenDeviceError, CoreDidNotCompleteOnDevice,
        CoreErrorCouldNotReconnect, CoreErrorUnknown, WriteUpdateFileInfoMissing, UpdateFilesIndexOutOfRange, ResetFailed,
        UpdaterNoUpdateActions, InvalidFileAction, ServerError, ServerUnknownReply, UpdaterInitialErroe,
    }

    // Types of properties whose values nothing reads or sets; NotSet is the value the serializer sends.
    [XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")] public enum MessageTypes { NotSet, }
    [XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")] public enum MessageRepeatingTypes { NotSet, }
    [XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")] public enum Me20CalNotFoundStatuses { NotSet, }
    [XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")] public enum Me20PreloadStatuses { NotSet, }
    [XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")] public enum OpCodes { NotSet, }
    public enum ErrorNumbers { }

    [XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")] public enum OnOff { Off, On, }
    [XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")] public enum LedAutoOffSettings { AlwaysOn, AutoOffIsOn, }

    #endregion

    #region TPMS repeater, PowerStay and React: the NXCAD and Interceptor classes under their names

    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://updates.example/tunerupdate1")]
    public partial class TpmsRepeaterWebServiceDeviceDetails : NxcadWebServiceDeviceDetails {
        [XmlIgnoreAttribute()]
        public UpdateStatusMsgs UpdateStatusMessage { get { return this.NxcadUpdateStatusMessage; } set { this.NxcadUpdateStatusMessage = value; } }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://updates.example/tunerupdate1")]
    public partial class PowerStayV1DeviceInfoWeb : TpmsRepeaterDeviceInfoWeb { }

    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://updates.example/tunerupdate1")]
    public partial class PowerStayV1UpdateDetails {
        public PowerStayV1DeviceInfoWeb Device { get; set; }
        public TpmsRepeaterWebServiceDeviceDetails UpdateService { get; set; }
        public NxcadFileDetail[] UpdateServiceFileInfo { get; set; }
        public bool SuccessFlag { get; set; }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class ReactWebServiceDeviceDetails : InterceptorWebServiceDeviceDetails {
        [XmlIgnoreAttribute()]
        public UpdateStatusMsgs ReactUpdateStatusMessage { get { return this.InterceptorUpdateStatusMessage; } set { this.InterceptorUpdateStatusMessage = value; } }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class ReactDeviceInfoWeb : NxcadDeviceInfoWeb {
        public int AutoLearnModeValue { get; set; }
        public uint PclVersion { get; set; }
        public int RawPersonalityTypeValue { get; set; }
        [XmlElementAttribute(DataType="base64Binary")]
        public byte[] DiagnosticDataBinary { get; set; }
        [XmlElementAttribute(DataType="base64Binary")]
        public byte[] CurveDataBinary { get; set; }
        public OnOff DataLogging { get; set; }
        public LedAutoOffSettings LedSetting { get; set; }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class ReactUpdateDetails {
        public ReactDeviceInfoWeb Device { get; set; }
        public ReactWebServiceDeviceDetails UpdateService { get; set; }
        public IntereceptorFileDetail[] UpdateServiceFileInfo { get; set; }
        public bool SuccessFlag { get; set; }
    }

    #endregion

    #region Inline speedometer (ISC): the HASC classes and what the ISC adds

    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class IscUpdateInfoToDevice : HascUpdateInfoToDevice {
        public bool HasCoreUpdate { get; set; }
        public string CoreVersionString { get; set; }
        [XmlElementAttribute(DataType="base64Binary")]
        public byte[] CoreBinary { get; set; }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class MasterParmStruct : HascMasterParmStruct {
        public uint AltCnt { get; set; }
        public MsgAlter[] AltTab { get; set; }
        public CanSpeed CANSpeed { get; set; }
        public uint Flags { get; set; }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class MsgAlter {
        public uint Id { get; set; }
        public byte Len { get; set; }
        public uint Mask { get; set; }
        public uint Scaler { get; set; }
        public byte Start { get; set; }
        public byte util { get; set; }
        public uint Flags { get; set; }
        public uint ChecksumType { get; set; }
        public uint ChecksumMagicNumber { get; set; }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class CanSpeed {
        public uint Bpr { get; set; }
        public uint Sjw { get; set; }
        public uint Speed { get; set; }
        public uint Tseg1 { get; set; }
        public uint Tseg2 { get; set; }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
    public partial class TireAndGearInfo {
        public uint ConfigurationId { get; set; }
        public uint GpsSpeed { get; set; }
        public uint NewGearRatio { get; set; }
        public uint NewTireSizeAspectRatio { get; set; }
        public uint NewTireSizeDiameter { get; set; }
        public uint NewTireSizeHeightorWidth { get; set; }
        public uint NewTireSizeInches { get; set; }
        public uint OldGearRatio { get; set; }
        public uint OldTireSizeAspectRatio { get; set; }
        public uint OldTireSizeDiameter { get; set; }
        public uint OldTireSizeHeightorWidth { get; set; }
        public uint OldTireSizeInches { get; set; }
        public uint OverallRatio { get; set; }
        public uint Settings { get; set; }
        public uint Signature { get; set; }
        public uint SpeedometerSpeed { get; set; }
        public uint Unused { get; set; }
    }

    #endregion
}
