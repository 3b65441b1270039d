using FTD2XX_NET;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// Both arrays are null in a default FlashFile, so check them before use. Copying the struct
    /// copies only the array references, not the bytes.
    /// </summary>
    public struct FlashFile
    {
        public byte[] File;
        public byte[] HeaderFile;
    }

    public struct CalibrationFiles
    {
        public byte[] File;
    }



    /// <summary>
    /// The values are explicit, so reordering members keeps their numbers. NotSet is 0 and is
    /// therefore the value of an unassigned field.
    /// </summary>
    public enum FtdiDeviceTypes
    {
        NotSet = 0,
        Undetermined = 1,
        PP4 = 2,
        Interceptor = 3
    }

    /// <summary>
    /// The numbers are fixed explicitly, so new members must take unused values rather than be
    /// inserted in sequence.
    /// </summary>
    public enum HtDeviceTypes
    {
        Unknown = 0,
        PP4_Programmer = 1,
        PP4_Loader = 2,
        ME20 = 3,
        ME20_Loader = 4,
        InlineSpeedometerCalibrator = 5,
        Interceptor_APP = 6,
        Interceptor_MAP = 7
    }

    /// <summary>
    /// Backed by a byte, with implicit values 0 to 6 in declaration order. Inserting or reordering
    /// members renumbers every later member.
    /// </summary>
    public enum MemoryType : byte
    {
        PacketBufferSize,
        EEPROM,
        ExternalFlash,
        InternalFlash,
        RAM,
        PcmFlashMemory,
        WormCodeMemory
    }

    /// <summary>
    /// Constants for the various file types used by the update process and server.
    /// </summary>
    public enum FileTypes
    {
        /// <summary>
        /// Unknown filetype
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// External Flash which is made up of the Bootloader and any additional files
        /// </summary>
        FlashExternal = 2,
        /// <summary>
        /// The ProductN.exe file
        /// </summary>
        Executable = 8,
        /// <summary>
        /// The file for updating the embded Core
        /// </summary>
        Bootloader_Core = 9,
        /// <summary>
        /// The file for updating the preload on Hyper Units
        /// </summary>
        Preload = 10,
        /// <summary>
        /// The file for updating the PCL Image File on the Interceptor
        /// </summary>
        PclImage = 12,
        /// <summary>
        /// The KPD Database File to use with a custom tune file
        /// </summary>
        KpdDatabase = 13,
        /// <summary>
        /// The DLC Cals file used by the Interceptor pass through
        /// </summary>
        PicDlc = 14,
        /// <summary>
        /// Original definition of the various tune update file types
        /// </summary>
        PCM1 = 0x0200,
        /// <summary>
        /// The tune types start at 0x0200. PCM1, PCM2, TCM1 and TCM2 occupy 0x0200 to 0x0203.
        /// </summary>
        PCM2 = 0x0201,
        TCM1 = 0x0202,
        TCM2 = 0x0203,
        /// <summary>
        /// These definitions added to allow up to 16 tune updates
        /// at one time.
        /// </summary>
        PCM3 = 0x0212,
        /// <summary>
        /// The values resume at 0x0212, leaving 0x0204 to 0x0211 unused. Adding an offset to PCM1
        /// does not reach PCM3. PCMn here equals 0x0212 + (n - 3); for example, PCM10 is 0x0212 + 7
        /// = 0x0219.
        /// </summary>
        PCM4 = 0x0213,
        PCM5 = 0x0214,
        PCM6 = 0x0215,
        PCM7 = 0x0216,
        PCM8 = 0x0217,
        PCM9 = 0x0218,
        PCM10 = 0x0219,
        PCM11 = 0x021a,
        PCM12 = 0x021b,
        PCM13 = 0x021c,
        PCM14 = 0x021d,
        PCM15 = 0x021e,
        /// <summary>
        /// PCM16 at 0x021f is the last value in the 0x021x block. Another tune type needs a value
        /// outside it.
        /// </summary>
        PCM16 = 0x021f,
        /// <summary>
        /// The first and last of the four original tune types (PCM1 to TCM2), the range the
        /// download code accepts as tune files.
        /// </summary>
        TuneFilePcmFirstPart = PCM1,
        TuneFileTcmSecondPart = TCM2,
    }

    /// <summary>
    /// These are used to define how a calibration can be used when the device
    /// is configured for programming.
    /// </summary>
    public enum CalibrationStatus
    {
        /// <summary>
        /// The default, if you see this it means something is  wrong present with the calibration information
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// You can safely update with the calibration
        /// </summary>
        Supported = 1,

        /// <summary>
        /// Device reports this calibration is supported but HyperCobra shows a flag that says the device has not
        /// read the calibration yet. This status means we tell the user when versions in hyper are newer than
        /// the version the device currently has.
        /// </summary>
        NotSupportedRead = 2,

        /// <summary>
        /// Device reports calibration is not supported, it does not exist on the device. If this calibration exists on the web
        /// site it will prompt the user that the cal was not found on their device. If a newer version of this file exists in 
        /// HyperCobra it will tell the user the cal is out of date, a newer version of the cal exists on the web site.
        /// </summary>
        NotSupportedNotRead = 3,

        /// <summary>
        /// Device reports the calibration is not supported, but HyperCobra shows a flag that says that it has read the TID
        /// and is waiting on the enhancements to arrive so the enhancements can be read into the device from HyperCobra. This
        /// flag also triggers the no cal found message to appear since this device may not support the enhancement or be able to use
        /// it, so the cal is not written back to sd card.
        /// </summary>
        NotSupportedReadPending = 4,

        /// <summary>
        /// HyperCobra shows a flag that tells this application to ignore the TID count. This alows the perpetual counter to increase
        /// rather than resetting everytime a file is updated.
        /// </summary>
        WillNotBeSupported = 5,

        /// <summary>
        /// Device reports this cal should be supported but has not yet, although we have read it before so we know it
        /// on our system. This is the same status as NotSupportedRead, the two states will become one soon.
        /// </summary>
        ReReadCalibration = 6,

        /// <summary>
        /// We were able to read a different cal with the same name but on a different platform. Such as Truck PCM readable on accp2fwd hardware.
        /// </summary>
        NotSupportedExistsOnAnotherPlatform = 10
    }

    /// <summary>
    /// Every value after NotSet is implicit and follows declaration order. Inserting a member
    /// renumbers the later states, so only add members at the end if the numbers are stored or
    /// compared.
    /// </summary>
    internal enum HascFlashReadStates
    {
        NotSet = 0,
        Start,
        ReadDeviceFlash,
        WriteFlashToHyperBase,
        Error,
        Success,
        PrepareForExit,
        Exit
    }

    /// <summary>
    /// Undefined is 0, and the rest number upward in declaration order. A new state placed mid-list
    /// shifts the value of every state after it.
    /// </summary>
    internal enum HyperpacUpdateStates
    {
        Undefined = 0,
        Start,
        ExitLoop,
        ReadCustomTuneDbFromSdCard,
        DbNotFoundOnSdCard,
        ReadCustomTuneDbFromSdCardError,
        ReadCustomTuneDbFromSdCardSucces,
        SendInfoToWebServer,
        SendInfoToWebServerError,
        SendInfoToWebServerSuccess,
        DetermineUpdateStatus,
        DetermineUpdateStatusError,
        DetermineUpdateStatusSuccess,
        GetUpdateFilesFromSever,
        GetUpdateFilesFromSeverError,
        GetUpdateFilesFromSeverSuccess,
        WriteUpdateFilesToMedia,
        WriteUpdateFilesToMediaError,
        WriteUpdateFilesToMediaSuccess,
        NoUpdatesAvailable,
        UserCanceledUpdate,
        RemoveFilesFromServer,
        SendUpdateStatusToServer,
        PrepareForExit,
        UpdateError
    }

    /// <summary>
    /// The same implicit numbering as the other state enums applies. NotSet (0) is what a default
    /// field of this type holds.
    /// </summary>
    internal enum InlineUpdateSates
    {
        NotSet = 0,
        Start,
        ConnectToDevice,
        ReadDeviceData,
        ShowDeviceInfoScreen,
        ValidateSerialNumber,
        GetDeviceUpdateDetailsFromHyperbase,
        DetermineUpdateStatus,
        WriteApplicationFileToDevice,
        WriteSerialNumberToHyperBase,
        Error,
        Success,
        PrepareForExit,
        Exit
    }

    /// <summary>
    /// The states are numbered by position. The error and exit states come last, so states added
    /// before them change their numeric values.
    /// </summary>
    internal enum InterceptorUpdateSates
    {
        NotSet = 0,
        Start,
        TestForConnectedDevice,
        CheckDeviceType,
        ReadDataFromDevice,
        DetermineUpdateStatus,
        GetDeviceUpdateDetailsFromHyperbase,
        GetUpdatingToPlatform,
        GetUpdateStatusFromWebServer,
        NoUpdates,
        GetFileInfoFromHyperbase,
        SetupSerialNumberInfo,
        SetReprogramFlag,
        WriteApplicationFileToDevice,
        WriteTuneFileToDevice,
        WriteSerialNumberToHyperBase,
        DisconnectDevice,
        DisconnectDeviceForRetry,
        GoToNextDevice,
        UpdatesAreDisabled,
        HardwareModRequired,
        Error,
        UserCanceled,
        Success,
        PrepareForExit,
        Exit
    }

    /// <summary>
    /// Numbered by declaration order from NotSet = 0. Reordering changes the value of every later
    /// member.
    /// </summary>
    internal enum NxcadUpdateSates
    {
        NotSet = 0,
        Start,
        ConnectToDevice,
        ParseData,
        ShowDeviceInfoScreen,
        GetDeviceUpdateDetailsFromHyperbase,
        NoUpdates,
        DetermineUpdateStatus,
        WriteApplicationFileToDevice,
        WriteSerialNumberBackToModule,
        WriteCoreFileToDevice,
        WaitForCoreUpdaterToFinish,
        ReconectAfterCoreUpdate,
        WriteSerialNumberToHyperBase,
        DisconnectDevice,
        DisconnectDeviceForRetry,
        UpdatesAreDisabled,
        Error,
        UserCanceled,
        Success,
        PrepareForExit,
        Exit
    }

    /// <summary>
    /// Numbered by declaration order from NotSet = 0. Reordering changes the value of every later
    /// member.
    /// </summary>
    internal enum PowerStayV1UpdateStates
    {
        NotSet = 0,
        Start,
        ConnectToDevice,
        ParseData,
        ShowDeviceInfoScreen,
        GetDeviceUpdateDetailsFromPellevel,
        NoUpdates,
        DetermineUpdateStatus,
        WriteApplicationFileToDevice,
        WriteSerialNumberToHyperBase,
        DisconnectDevice,
        DisconnectDeviceForRetry,
        UpdatesAreDisabled,
        Error,
        UserCanceled,
        Success,
        PrepareForExit,
        Exit
    }

    /// <summary>
    /// Numbered by declaration order from NotSet = 0. Reordering changes the value of every later
    /// member.
    /// </summary>
    internal enum ReactUpdateSates
    {
        NotSet = 0,
        Start,
        ConnectToDevice,
        GetDeviceUpdateDetailsFromPellevel,
        NoUpdates,
        DetermineUpdateStatus,
        WriteApplicationFileToDevice,
        WriteTuneFileToDevice,
        WriteSerialNumberToHyperBase,
        DisconnectDevice,
        DisconnectDeviceForRetry,
        UpdatesAreDisabled,
        Error,
        UserCanceled,
        Success,
        PrepareForExit,
        Exit
    }

    /// <summary>
    /// Backed by a byte, so it holds at most 256 states. The values follow declaration order from
    /// Undefined = 0.
    /// </summary>
    internal enum ReadFlashStates : byte
    {
        Undefined = 0,
        Start,
        GetMemorySegmentForFlashFile,
        ReadFlashFromDevice,
        GetMemorySegmentForHeader,
        ReadHeaderFileFromDevice,
        CheckSavePath,
        SaveToDisk,
        Error,
        Success,
        Exit
    }

    /// <summary>
    /// NotSet is 0 and ClearTempFileDir is 1, with the rest following in order. Inserting a state
    /// shifts every later value.
    /// </summary>
    internal enum SpectrumUpdateStates
    {
        NotSet = 0,
        ClearTempFileDir,
        InitObjects,
        ScanForConnectedDevice,
        DeviceFound,
        DeviceNotFound,
        GetDeviceInformation,
        PingUpdateServer,
        PingUpdateServerSuccess,
        PingUpdateServerError,
        ReadSessionRecords,
        CheckGmSkNf,
        SendDeviceInfoToUpdateServer,
        SendDeviceInfoToUpdateServerSuccess,
        SendDeviceInfoToUpdateServerError,
        ProcessUpdateInformation,
        GetUpdateFromUpdateServer,
        WriteNewCoreFile,
        WriteCoreSuccess,
        WriteCoreFailure,
        ReadFiles,
        WriteFiles,
        CheckForNeededRestart,
        NoUpdateDeviceIsCurrent,
        NoUpdateCalNotFoundAndHaveIt,
        NoUpdateCalNotFoundAndNeedIt,
        NoUpdateDeviceIsProgrammed,
        NoUpdateCalNotSupported,
        CantUpdatePreloadNotFound,
        UpdateCanceledByUser,
        Error,
        UpdateProcessComplete,
        Exit
    }

    internal enum TpmsRptrUpdateSates
    {
        NotSet = 0,
        Start,
        ConnectToDevice,
        ParseData,
        ShowDeviceInfoScreen,
        GetDeviceUpdateDetailsFromPellevel,
        NoUpdates,
        DetermineUpdateStatus,
        WriteApplicationFileToDevice,
        WriteSerialNumberToHyperBase,
        DisconnectDevice,
        DisconnectDeviceForRetry,
        UpdatesAreDisabled,
        Error,
        UserCanceled,
        Success,
        PrepareForExit,
        Exit
    }

    /// <summary>
    /// Error is set to -1, so Unknown (0) is the default value, not Error. Idle is 1, and every
    /// later state numbers upward from there by position.
    /// </summary>
    internal enum UpdateLoopStates
    {
        /// <summary>
        /// This negative value sits outside the otherwise ascending range. A check such as "state
        /// &gt; Unknown" excludes it.
        /// </summary>
        Error = -1,
        Unknown = 0,
        Idle,
        Start,
        CheckForApplicationUpdate,
        ApplicationUpdateAvailable,
        ApplicationUpdateRequired,
        ApplicationUpToDate,
        CheckForApplicationError,
        ScanForConnectedDevice,
        DeviceFound,
        DeviceNotFound,
        GetDeviceInformation,
        GetDeviceInformationSuccess,
        GetDeviceInformationError,
        PingUpdateServer,
        PingUpdateServerSuccess,
        PingUpdateServerError,
        GetPlatformInfo,
        GetPlatformInfoSuccess,
        GetPlatformInfoError,
        SendDeviceInfoToUpdateServer,
        SendDeviceInfoToUpdateServerSuccess,
        SendDeviceInfoToUpdateServerError,
        ProcessUpdateInformation,
        NoUpdateCalNotFoundAndHaveIt,
        NoUpdateDeviceIsCurrent,
        NoUpdateDeviceIsProgrammed,
        NoUpdateNotRegistered,
        NoUpdateInvalidSerialNumber,
        NoUpdateVinNotSupported,
        NoUpdateVinIsInvalid,
        NoUpdateOutOfPlatform,
        NoUpdateCalNotSupported,
        NoUpdateCalNotFoundAndNeedIt,
        ReadCalNotFoundFromDevice,
        ReadCalNotFoundFromDeviceSuccess,
        ReadCalNotFoundFromDeviceError,
        SendCalToUpdateServer,
        SendCalToUpdateServerSuccess,
        SendCalToUpdateServerError,
        UpdateIsAvailable,
        GetUpdateFromUpdateServer,
        GetUpdateFromUpdateServerSuccess,
        GetUpdateFromUpdateServerError,
        SendExeUpdateToDevice,
        SendExeUpdateToDeviceSuccess,
        SendExeUpdateToDeviceError,
        SendFlashUpdateToDevice,
        SendFlashUpdateToDeviceSuccess,
        SendFlashUpdateToDeviceError,
        SendKamDbUpdateToDevice,
        SendKamDbUpdateToDeviceSuccess,
        SendKamDbUpdateToDeviceError,
        SendPclImageUpdateToDevice,
        SendPclImageUpdateToDeviceSuccess,
        SendPclImageUpdateToDeviceError,
        SendPreloadUpdateToDevice,
        SendPreloadUpdateToDeviceSuccess,
        SendPreloadUpdateToDeviceError,
        BootLoaderAvailable,
        PreloadAvailable,
        UpdateCanceledByUser,
        UpdateProcessComplete,
        ForceBootloaderUpdate,
        BootloaderUpdateSuccess,
        BootloaderUpdateError,
        ReadExternalFlash,
        ReadExternalFlashSuccess,
        ReadExternalFlashError,
        WriteExternalFlash,
        WriteExternalFlashSuccess,
        WriteExternalFlashError,
        FlashReadWriteSuccess,
        FlashReadWriteError,
        FlashReadWriteComplete,
        SendFlashToServer,
        SendFlashToServerSuccess,
        SendFlashToServerError,
        CheckForMessages,
        CheckForMessagesSuccess,
        CheckForMessagesError,
        DisplayPostMessages,
        DisplayPreMessages,
        CantUpgradeNotRegistered,
        CantUpdateCouldNotDetermineFile,
        CantUpdateCoreOutOfSync,
        UpdatesDisabled,
        GetCcFileFromServer,
        GetCcFileFromServerError,
        GetCcFileFromServerSuccess,
        SendCcFileToDevice,
        SendCcFileToDeviceError,
        SendCcFileToDeviceSuccess,
        CantUpdateUnrecognizedHardware,
        RestartDeviceAfterCoreUpdate,
        RestartDeviceAfterCoreUpdateError,
        RestartDeviceAfterCoreUpdateSuccess,
        CheckForNeededRestart,
        RestartDeviceAfterCoreAndExeUpdate,
        RestartDeviceAfterCoreAndExeUpdateError,
        RestartDeviceAfterCoreAndExeUpdateSuccess,
        RestartDeviceAfterPreloadUpdate,
        RestartDeviceAfterPreloadUpdateError,
        RestartDeviceAfterPreloadUpdateSuccess,
        RestartDeviceAfterTuneFileUpdate,
        RestartDeviceAfterTuneFileUpdateError,
        RestartDeviceAfterTuneFileUpdateSuccess,
        CheckForLoaderTunedFileUpdates,
        GetLoaderTunedFileUpdatesFromServer,
        GetLoaderTunedFileUpdatesFromServerSuccess,
        GetLoaderTunedFileUpdatesFromServerError,
        VerifyFileChecksum,
        SetDeviceStatusForLoaderTunedFile,
        SetDeviceStatusForLoaderTunedFileSuccess,
        SetDeviceStatusForLoaderTunedFileError,
        SetupLoaderTunedFileInfo,
        SetupLoaderTunedFileInfoSuccess,
        SetupLoaderTunedFileInfoError,
        SendLoaderTunedFileInfoToDevice,
        SendLoaderTunedFileInfoToDeviceSuccess,
        SendLoaderTunedFileInfoToDeviceError,
        SendLoaderTunedFileToDevice,
        SendLoaderTunedFileToDeviceError,
        SendLoaderTunedFileToDeviceSuccess,
        SendEcmFlagsAfterLoaderTunedFileUpdate,
        SendEcmFlagsAfterLoaderTunedFileUpdateError,
        SendEcmFlagsAfterLoaderTunedFileUpdateSuccess,
        CheckForDeviceLoadUpdates,
        GetCurrentLoadCount,
        GetNewLoadCount,
        SendDeviceLoadUpdates,
        ValidateLoads,
        LoadValidationError,
        SendDeviceLoadUpdateError,
        SendDeviceLoadUpdateSuccess,
        NoUpdateCalNotFoundOnANotherPlatform,
        AllUpdatesSentToDeviceSuccess,
        AllUpdatesSentToDeviceFaliure,
        CantUpdatePreloadNotFound,
        BuildInfoForPreloadNotFound,
        ReInitializeDevice,
        ReInitializeDeviceSuccess,
        ReInitializeDeviceError,
        FlushReInitFlagToSdCard,
        RestartDeviceAfterReInitFlush,
        RestartDeviceAfterReInitFlushSuccess,
        RestartDeviceAfterReInitFlushError,
        VerifyReInit,
        ReInitSucess,
        ReInitError,
        ReadPcmFlagsFromDevice,
        ReadPcmFlagsFromDeviceSuccess,
        ReadPcmFlagsFromDeviceError,
        ClearPcmFlagsForNewTunes,
        ClearPcmFlagsForNewTunesSuccess,
        ClearPcmFlagsForNewTunesError,
        ReadTcmFlagsFromDevice,
        ReadTcmFlagsFromDeviceSuccess,
        ReadTcmFlagsFromDeviceError,
        ClearTcmFlagsForNewTunes,
        ClearTcmFlagsForNewTunesSuccess,
        ClearTcmFlagsForNewTunesError,
        FlushTunedFilesFor2368Hardware,
        CantUpdateNoTunesSetup,
        SendCustomNames,
        SendCustomNamesSuccess,
        SendCustomNamesError,
        SendFileNames,
        SendFileNamesSuccess,
        SendFileNamesError,
        SetAllowBtsFlag,
        SetAllowBtsFlagError,
        SetAllowBtsFlagSuccess,
        SetCalReaderMode,
        SetCalReaderModeError,
        SetCalReaderModeSuccess,
        SetCalNameEncryptionMode,
        SetCalNameEncryptionError,
        SetCalNameEncryptionSuccess,
        SetFullReadMode,
        SetFullReadModeError,
        SetFullReadModeSuccess,
        SendDlcFile,
        SendDlcFileError,
        SendDlcFileSuccess,
        ReadSessionRecords,
        CheckGmSkNf,
        CheckGmKySupported,
        WriteGmKyToDevice,
        WriteGmKyToDeviceSuccess,
        WriteGmKyToDeviceError,
        GetVinUsageManifest,
        /// <summary>
        /// This is the last member. New states appended after it keep all existing values
        /// unchanged.
        /// </summary>
        RestartDeviceAfterTuneFileAsKamDbError
    }

    /// <summary>
    /// The product personality the application reports to the update server when it asks for
    /// application updates (GetIUAUpdateStatusWithPersonality).
    /// </summary>
    public enum Personalities
    {
        Prirovik = 0
    }

    /// <summary>
    /// Error codes of the React and PowerStay update paths, stored in mErrorCode. They follow the
    /// decimal codes of the TPMS repeater path (29700-29750): the family's base plus the step the
    /// name carries, and base + 50 for the master error.
    /// </summary>
    public enum UpdateAppErrorCodes : uint
    {
        NoError = 0,
        React_1_ErrorGettingUpdateDetails = 29801,
        React_5_BadUpdateServiceStatus = 29805,
        React_7_ErrorWritingFileToDevice = 29807,
        React_8_ErrorWritingTuneFileToDevice = 29808,
        React_9_Error_Application_File_From_Update_Details_Bad = 29809,
        React_10_Error_Tune_File_From_Update_Details_Bad = 29810,
        ReactMasterError = 29850,
        PowerStayV1_1_ErrorGettingUpdateDetails = 29901,
        PowerStayV1_8_ErrorWritingFileToDevice = 29908
    }

    /// <summary>
    /// Server file types of the React module's files: the application, and the tune files A to K,
    /// one type each from RtcTuneFileTypeA to RtcTuneFileTypeK.
    /// </summary>
    public enum DeviceFileTypes : short
    {
        Application = 1,
        RtcTuneFileTypeA = 16,
        RtcTuneFileTypeK = 26
    }

    /// <summary>
    /// Whether an ME20/Spectrum tuner is married to a vehicle; sent to the update server as a
    /// number (Me20ProgarmmerInfo.ProgrammerStatus, where a value above zero means programmed).
    /// </summary>
    public enum ME20ProgramStatus
    {
        NotProgrammed = 0,
        Programmed = 1,
        Undetermined = 2
    }
}
