using FTD2XX_NET;
using System;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// The values are single bits meant to be combined, except Undefined (0) and the combined value
    /// 0x0005. The type has no [Flags] attribute, so ToString on a combination prints a number
    /// rather than names.
    /// </summary>
    public enum ForcedUpdateValues
    {
        Undefined = 0x0000,
        UpdateIfProgrammed = 0x0001,
        UpdateIfAtCurrentVersion = 0x0002,
        SpecialUpdateFileWaiting = 0x0004,
        /// <summary>
        /// 0x0005 is UpdateIfProgrammed (0x0001) | SpecialUpdateFileWaiting (0x0004), not a bit of
        /// its own. Testing for it with &amp; 0x0005 also matches values where only one of those
        /// bits is set.
        /// </summary>
        SpecialUpdateFileWaitingIfProgammed = 0x0005,
        UpdateIfCalNotFoundNotSupported = 0x0008,
        ReadExternalFlash = 0x0010,
        WriteExternalFlash = 0x0020,
        OverideUpgrade   = 0x0040,
        DisableUpates    = 0x0080,
        UpgradeEcon2MaxPromo = 0x0100,
        UpgradeEcon2MaxCustPaid = 0x0200,
        UpgradeAcupro2PwrProCustPaid = 0x0400,
        /// <summary>
        /// The highest bit used is 0x0800, so all the flags together fit in 12 bits (0x0FFF).
        /// </summary>
        WritePreload = 0x0800,
    }




    /// <summary>
    /// Status returned by the Memory Erase Command
    /// </summary>
    public enum ProgrammedStatus : byte
    {
        /// <summary>
        /// Backed by a byte with implicit values 0 to 8. Unused is 0 and ForcePreload is 8.
        /// </summary>
        Unused = 0,
        CalibrationNotFound,
        ProgrammingStarted,
        ProgrammingWasFinished,
        BackToStockWasStarted,
        BackToStockWasFinished,
        CalibrationReadStarted,
        CalibrationReadFinished,
        ForcePreload
    }

    /// <summary>
    /// <para>Commands sent to the device from the PC</para>
    /// <para>Commands preceeded with NACK are not used by the host device</para>
    /// <para>Commands used only by one platform are preceeded by the platform mnemonic.</para>
    /// </summary>
    internal enum Cmd : byte
    {
        /// <summary>
        /// The members are not listed in numeric order. Acknowledge is 0x00, so it is also the
        /// value of an unassigned Cmd. The compiler does not reject two members with the same byte,
        /// so check a new value against the whole list.
        /// </summary>
        WriteTableBlock = 0x1E,
        Acknowledge = 0x00,
        EditTableValue = 0x14,
        LoadDeviceTable = 0x12,
        BroadcastControl = 0x24,
        DebugData = 0x2F,
        DiagnosticTest = 0x01,
        BootMode = 0x2A,
        GetDeviceStatus = 0x02,
        IdRequest = 0x03,
        Initialize = 0x04,
        /// <summary>
        /// These values sit in the 0xA0 range, apart from the 0x00 to 0x49 block used by the other
        /// commands.
        /// </summary>
        TableOffsetsAvailable = 0xA0,
        DeviceReset = 0xA4,
        SensorValuesAvailable = 0xA6,
        Key = 0x05,
        MemoryBlankCheck = 0x06,
        MemoryCalculateChecksum = 0x07,
        MemoryCalculateFullChecksum = 0x08,
        MemoryErase = 0x09,
        MemoryWrite = 0x0A,
        MemoryRead = 0x0B,
        MemoryTest = 0x0C,
        RequestTable = 0x10,
        RequestTableInfo = 0x28,
        SaveTableToFlash = 0x16,
        SeedRequest = 0x0D,
        SetDeviceStatus = 0x0E,
        SetIdInformation = 0x0F,
        SetCommSpeed = 0x11,
        Shutdown = 0x13,
        SpecialFunctionByteSet = 0x15,
        StartSpecialTestMode = 0x19,
        StartLink = 0x17,
        StopLink = 0x1B,
        RequestPassThroughInfo = 0x1C,
        RequestVehicleId = 0x1D,
        UnlockPcm = 0x1F,
        RequestVehicleDtcs = 0x20,
        RequestVinCode = 0x21,    /* PREDATOR */
        ResetPcm = 0x22,
        RequestSinglePidFromDevice = 0x23,
        RequestPidBlockFromDevice = 0x25,
        ClearDtcs = 0x26,
        RequestCalibrationId = 0x27,
        RecievedSinglePidValueFromDevice = 0x2B,
        RecievedPidBlockValueFromDevice = 0x2D,
        StopAllPids = 0x29,
        StopPidBlock = 0x2E,
        StopSinglePid = 0x2C,
        RequestSinglePidStreamFromDevice = 0x35,
        RequestPidBlockStreamFromDevice = 0x36,
        EndPcmDiagnosticMode = 0x3A,
        ReportEvent = 0x31,
        SendReadWormCode = 0x37,
        SendWriteWormCode = 0x38,
        StopAllEvents = 0x34,
        StopEvent = 0x33,
        StartPcmDiagnosticMode = 0x39,
        SetParameter = 0x3B,
        GetParameter = 0x3C,
        SystemCommand = 0x3D,
        TestEncryption = 0x3E,
        GetMemoryMap = 0x47,
        SetupPreload = 0x48,
        /// <summary>
        /// SetUseCount at 0x49 is the highest value in the main command block.
        /// </summary>
        SetUseCount  = 0x49

    };

    /// <summary>
    /// In a default instance EmailAddress is null, all flags are false and PreferenceVersion is 0.
    /// </summary>
    public struct UserPreferencesStruct
    {
        public string EmailAddress;
        public int PreferenceVersion;
        public bool AutoUpdateOn;
        public bool MustUpdate;
        public bool AlwaysPromptForEmailOnCnf;
        public bool UpdateAvailable;
    }

    /// <summary>
    /// Backed by a byte, with values in declaration order from Undefined = 0. The sequence steps
    /// run in the listed order only if the caller advances them that way.
    /// </summary>
    internal enum GetDeviceInfoStates : byte
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Start
        /// </summary>
        Start,
        /// <summary>
        /// Initializes the DeviceInfoStruct
        /// </summary>
        InitDeviceInfoStruct,
        /// <summary>
        /// Sends the DeviceIDRequest command to the device
        /// </summary>
        GetDeviceInformation,
        /// <summary>
        /// Sequence Step that parses the data coming back from the device into the DeviceInfoStruct
        /// </summary>
        ParseDeviceInfoStruct,
        /// <summary>
        /// Retrieve Device Status data from the device
        /// </summary>
        GetDeviceStatus,
        /// <summary>
        /// Sequence Step that parses the data coming back from the device into the DeviceStatusStruct
        /// </summary>
        ParseDeviceStatusStruct,
        /// <summary>
        /// Sequence Step that determines the type of hardware platform based on the data retrieved from the DeviceIdInfoStruct
        /// </summary>
        DetermineHardware,
        /// <summary>
        /// Sequence Step that determines the type of 2129 firmware version based on the data retrieved from the DeviceIdInfoStruct
        /// </summary>
        Get2129FirmwareVersion,
        /// <summary>
        /// Sequence step that determines the product Type based on preiously retrieved data
        /// </summary>
        GetProductTypeValue,
        /// <summary>
        /// Sequence step that determines the Palform type
        /// </summary>
        GetPlatformValue,
        /// <summary>
        /// Get the application version from the table that was retrieved from the device
        /// </summary>
        GetApplicationVersion,
        /// <summary>
        /// Get the core version from the table that was retrieved from the device
        /// </summary>
        GetCoreVersion,
        /// <summary>
        /// Get the data file version from the table that was retrieved from the device
        /// </summary>
        GetDataFileVersion,
        /// <summary>
        /// Get the KAM File Version
        /// </summary>
        GetKamFileVersion,
        /// <summary>
        /// Step to determine device type for Loader bootloader/Program bootloader devices
        /// </summary>
        GetDeviceType,
        /// <summary>
        /// Get the installed tunes data from the device
        /// </summary>
        GetInstalledTunes,
        /// <summary>
        /// Get the Allow Back to Stock setting
        /// </summary>
        GetAllowBackToStock,
        /// <summary>
        /// Get Build dates
        /// </summary>
        BuildVersionStrings,
        /// <summary>
        /// Get Session Records
        /// </summary>
        GetSessionRecords,
        /// <summary>
        /// Get Segment Memory Map
        /// </summary>
        GetSegmentMemoryMap,
        /// <summary>
        /// Get PCM Seed Key Info
        /// </summary>
        GetEcmSeedKeyInfo,
        /// <summary>
        /// Get TCM Seed Key Info
        /// </summary>
        GetTcmSeedKeyInfo,
        /// <summary>
        /// Get Use Count
        /// </summary>
        GetUseCount,
        /// <summary>
        /// Sets the communications baud rate
        /// </summary>
        SetBaud,
        /// <summary>
        /// Error
        /// </summary>
        Error,
        /// <summary>
        /// Success
        /// </summary>
        Success,
        /// <summary>
        /// Exit
        /// </summary>
        Exit
    }


    /// <summary>
    /// Calibration Constants
    /// </summary>
    public struct DeviceCalibrationInfo
    {
        /// <summary>
        /// MemorySegmentNum is an Int32 here, while DeviceMemoryMap.memorySegmentNum is a byte.
        /// Comparing the two widens the byte.
        /// </summary>
        public String CalibrationName;
        public Boolean Required;
        public Boolean Supported;
        public Int32 MemorySegmentNum;
        public UInt32 MemoryAddress;
        public UInt32 Size;
    }

    /// <summary>
    /// Every field is a value type, so copying this struct copies its whole content.
    /// </summary>
    public struct DeviceMemoryMap
    {
        public byte memorySegmentNum;
        public byte memoryType;
        public UInt32 startAddress;
        public UInt32 memorySize;
    }

    /// <summary>
    /// <para></para>
    /// <para>Generic Device Information List</para>
    /// </summary>
    public partial struct DeviceIdentificationInfoData
    {
        /// <summary>
        /// Copying this struct shares the three arrays, since only their references are copied.
        /// </summary>
        public Byte InfoStructerVersion;            /* Version number for this structure           */
        public Byte InitializationFlag;             /* Identifies device as properly Initialized   */
        public String PartNumber;                   /* Part number of the device                   */
        public String SerialNumber;                 /* Serial Number of the device                 */
        public String DeviceHardwareVersion;        /* Device Hardware Version                     */
        public String DeviceSoftwareVersion;        /* Device Software Version                     */
        public UInt32 CommSpeedMask;                /* Supported communication speeds              */
        public UInt32[] SupportedDeviceCommSpeeds;  /* String value of above                       */
        public UInt16 MaxPacketSize;                /* Device buffer size                          */
        public Byte WormCodeSegment;                /* Wormcode Data Memory Segment                */
        /// <summary>
        /// Being a byte, this count is at most 255. It is a separate field, so it can differ from
        /// MemoryMap.Length.
        /// </summary>
        public Byte MemorySegmentCount;             /* Number of information segments available    */
        public DeviceMemoryMap[] MemoryMap;         /* pointer to array of DeviceMemorySegments    */
        public DeviceSegmentMemoryMap[] SegmentMemoryMap; /* pointer to array of device memory info    */
    }

    /// <summary>
    /// Error List Data
    /// </summary>
    public struct ErrorList
    {
        public UInt16 ErrorNumber;
        public UInt32 ErrorAddress;
    }

    /// <summary>
    /// Generic Device Status List
    /// </summary>
    public struct DeviceStatusInfoData
    {
        /// <summary>
        /// CalibrationCount and ErrorCount are bytes, each at most 255. They are stored apart from
        /// the lengths of their arrays, which are null in a default instance.
        /// </summary>
        public Byte StatusStructerVersion;            /* Version number for this structure           */
        public Byte UsageType;                        /* FileTypes for available Flash segments      */
        public Byte UsesRemaining;                    /* Uses Remaining if FileTypes Master/Slave    */
        /// <summary>
        /// A 16-bit field, so at most 16 flags fit.
        /// </summary>
        public UInt16 StatusMask;                     /* The flags that pertain to this status data  */
        public String CurrentVin;                     /* Current VIN read from the device            */
        public Byte CalibrationCount;                 /* Number of CalibrationInfo blocks ready      */
        public DeviceCalibrationInfo[] CalibrationInfo;/* Point to an array of Calibration Info Struct*/
        public Byte ErrorCount;                       /* Number of Error Value ready                 */
        public ErrorList[] ErrorListFields;           /* Pointer to Errors                           */
    }

    /// <summary>
    /// Used to support multi-unit usage on Interceptor/Accelerator2
    /// </summary>
    public enum EcmTypes
    {
        /// <summary>
        /// NotSet is -1, so a default EcmTypes value is PCM (0), not NotSet. An unassigned field
        /// reads as PCM.
        /// </summary>
        NotSet = -1,
        PCM = 0,
        TCM = 1
    }


    /// <summary>
    /// All Status codes returned from the KAM Tid download
    /// </summary>
    internal enum KamDbUpdateReturnCodes
    {
        /// <summary>
        /// NotSet is the only member, so any other code value arrives as an unnamed number.
        /// </summary>
        NotSet = 0
    }

    public enum ParamaterTypes
    {
        /// <summary>
        /// The named values start at 4. Values 1 to 3 have no name, and casting them still
        /// compiles.
        /// </summary>
        NotSet = 0,
        AFR_INF = 4,
        AFR_MOD_0 = 5,
        AFR_MOD_1 = 6,
        AFR_AVG = 7
    }
}
