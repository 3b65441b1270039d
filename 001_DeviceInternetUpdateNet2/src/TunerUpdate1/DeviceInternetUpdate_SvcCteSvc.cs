using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace DeviceInternetUpdate_Net2.TunerUpdate1 {

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.5485")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class HyperPacCteTuneFileUpdateDetails {
    
    private int fileIdField;

    private int fileSizeField;

    private string versionField;

    private int fileTypeField;

    private string fileNameField;

    private string customNameField;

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

    public string Version {
        get {
            return this.versionField;
        }
        set {
            this.versionField = value;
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
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.5485")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class HyperPacCteUpdateDetails {
    
    private int fileIdField;

    private int fileSizeField;

    private string versionField;

    private int fileTypeField;

    private string fileNameField;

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

    public string Version {
        get {
            return this.versionField;
        }
        set {
            this.versionField = value;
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

    public string FileName {
        get {
            return this.fileNameField;
        }
        set {
            this.fileNameField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.5485")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class HyperPacCteDeviceDetails {
    
    private ulong deviceSerialNumberField;

    private ulong deviceSerialNumberIdField;

    private string deviceApplicationVersionField;

    private string partNumberField;

    private int partNumberIdField;

    private string partDescriptionField;

    private string currentReleasedVersionField;

    private string vINField;

    private string calibrationsField;

    private bool deviceIsProgrammedField;

    private HyperPacCTE_UpdateErrorMsgs updateStatusField;

    private int numberOfUpdatesField;

    private bool hasApplicationUpdateField;

    private HyperPacCteUpdateDetails[] updatesField;

    private int numberOfLoaderTunedFileUpdatesField;

    private bool hasTuneFileUpdatesField;

    private HyperPacCteTuneFileUpdateDetails[] loaderTuneUpdatesField;

    private bool loaderConfigChangedField;

    private bool successFlagField;

    private string updateApplicationVersionField;

    private string daoLibVersionField;

    private string webSvcVersionField;

    private int allowBtsForLoaderField;

    private int loaderCalReaderModeField;

    private int loaderCalNameEncryptionModeField;

    private int numberOfLoaderTunedFilesInstalledField;

    private string downloadFileURLField;

    private byte[] dbFileField;

    public ulong DeviceSerialNumber {
        get {
            return this.deviceSerialNumberField;
        }
        set {
            this.deviceSerialNumberField = value;
        }
    }

    public ulong DeviceSerialNumberId {
        get {
            return this.deviceSerialNumberIdField;
        }
        set {
            this.deviceSerialNumberIdField = value;
        }
    }

    public string DeviceApplicationVersion {
        get {
            return this.deviceApplicationVersionField;
        }
        set {
            this.deviceApplicationVersionField = value;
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

    public int PartNumberId {
        get {
            return this.partNumberIdField;
        }
        set {
            this.partNumberIdField = value;
        }
    }

    public string PartDescription {
        get {
            return this.partDescriptionField;
        }
        set {
            this.partDescriptionField = value;
        }
    }

    public string CurrentReleasedVersion {
        get {
            return this.currentReleasedVersionField;
        }
        set {
            this.currentReleasedVersionField = value;
        }
    }

    public string VIN {
        get {
            return this.vINField;
        }
        set {
            this.vINField = value;
        }
    }

    public string Calibrations {
        get {
            return this.calibrationsField;
        }
        set {
            this.calibrationsField = value;
        }
    }

    public bool DeviceIsProgrammed {
        get {
            return this.deviceIsProgrammedField;
        }
        set {
            this.deviceIsProgrammedField = value;
        }
    }

    public HyperPacCTE_UpdateErrorMsgs UpdateStatus {
        get {
            return this.updateStatusField;
        }
        set {
            this.updateStatusField = value;
        }
    }

    public int NumberOfUpdates {
        get {
            return this.numberOfUpdatesField;
        }
        set {
            this.numberOfUpdatesField = value;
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

    public HyperPacCteUpdateDetails[] Updates {
        get {
            return this.updatesField;
        }
        set {
            this.updatesField = value;
        }
    }

    public int NumberOfLoaderTunedFileUpdates {
        get {
            return this.numberOfLoaderTunedFileUpdatesField;
        }
        set {
            this.numberOfLoaderTunedFileUpdatesField = value;
        }
    }

    public bool HasTuneFileUpdates {
        get {
            return this.hasTuneFileUpdatesField;
        }
        set {
            this.hasTuneFileUpdatesField = value;
        }
    }

    public HyperPacCteTuneFileUpdateDetails[] LoaderTuneUpdates {
        get {
            return this.loaderTuneUpdatesField;
        }
        set {
            this.loaderTuneUpdatesField = value;
        }
    }

    public bool LoaderConfigChanged {
        get {
            return this.loaderConfigChangedField;
        }
        set {
            this.loaderConfigChangedField = value;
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

    public int AllowBtsForLoader {
        get {
            return this.allowBtsForLoaderField;
        }
        set {
            this.allowBtsForLoaderField = value;
        }
    }

    public int LoaderCalReaderMode {
        get {
            return this.loaderCalReaderModeField;
        }
        set {
            this.loaderCalReaderModeField = value;
        }
    }

    public int LoaderCalNameEncryptionMode {
        get {
            return this.loaderCalNameEncryptionModeField;
        }
        set {
            this.loaderCalNameEncryptionModeField = value;
        }
    }

    public int NumberOfLoaderTunedFilesInstalled {
        get {
            return this.numberOfLoaderTunedFilesInstalledField;
        }
        set {
            this.numberOfLoaderTunedFilesInstalledField = value;
        }
    }

    public string DownloadFileURL {
        get {
            return this.downloadFileURLField;
        }
        set {
            this.downloadFileURLField = value;
        }
    }

    [ System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary") ]
    public byte[] DbFile {
        get {
            return this.dbFileField;
        }
        set {
            this.dbFileField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5483")]
public delegate void GetDeviceUpdateDetailsForHyperPacCompletedEventHandler(object sender, GetDeviceUpdateDetailsForHyperPacCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5483")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class GetDeviceUpdateDetailsForHyperPacCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal GetDeviceUpdateDetailsForHyperPacCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    public HyperPacCteDeviceDetails Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((HyperPacCteDeviceDetails)(this.results[0]));
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5483")]
public delegate void ClearHyperPacDownLoadFilesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.5485")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
public enum HyperPacCTE_UpdateErrorMsgs {
    
    NotSet,
    
    ErrorNoCustomTuneDb,
    
    ErrorUpdatesAreDisabled,
    
    ErrorGettingSerialNumberFromTempDb,
    
    ErrorGettingSerialNumberFromDb,
    
    ErrorGettingSerailNumberFromHyperbase,
    
    ErrorSerialNumberMismatch,
    
    ErrorSerialNumberNotFound,
    
    ErrorUpdatingConfgSettings,
    
    ErrorDeterminingUpdateFiles,
    
    ErrorGettingTuneFileUpdateStatus,
    
    ErrorDeterminingTuneFileUpdates,
    
    ErrorReadingCustomTuneDbFromDisk,
    
    ErrorGettingVersionInfoFromSqlSvr,
    
    ErrorGettingVersionInfoFromCuustomTuneDb,
    
    ErrorSettingFlagBts,
    
    ErrorSettingFlagCalReaderMode,
    
    ErrorSettingFlagCalNameEncryptionMode,
    
    ErrorWrittingAppUpdateToDisk,
    
    ErrorWrittingTuneFileToDisk,
    
    ErrorZippingFiles,
    
    ErrorException,
    
    No_Errors,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.5485")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://device-update.example/tunerupdate1")]
public enum Me20FileTypes {
    
    NotSet,
    
    MiscImageFile,
    
    ImageFilesZipped,
    
    StockEcmFileForCnf,
    
    StockTcmFileForCnf,
    
    StockEcmFileForDiag,
    
    StockTcmFileForDiag,
    
    StockFicmFile,
    
    StockBcmFile,
    
    StockAbsFile,
    
    TunedEcmFile,
    
    TunedTcmFile,
    
    TunedFicmFile,
    
    TunedBcmFile,
    
    TunedAbsFile,
    
    SessionRecord,
    
    SysCommandReset,
    
    SelectedOptionsFile,
}

}
