// Stands in for the update web service: the contract of TunerUpdate1.asmx, one operation for each
// web method that the program's client proxy (001 TunerUpdate1Service) calls, same names, SOAP
// actions and parameter names.
using System.ServiceModel;
using DeviceInternetUpdate_Net2.TunerUpdate1;

namespace UpdateService
{
    // The tables go out as XmlReply: the DataSet/DataTable content under the usual result element.
    [ServiceContract(Namespace = "http://tuner-service.example/tunerupdate1")]
    public interface ITunerUpdate1
    {
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetDeviceUpdateDetails")] DeviceDetails GetDeviceUpdateDetails(DeviceDetails Device);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetDownloadFileDetailsByPlatform")] FileDetail[] GetDownloadFileDetailsByPlatform(DeviceDetails Device);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetPreloadFileDownLoadDetailsForLoader")] FileDetail[] GetPreloadFileDownLoadDetailsForLoader(DeviceDetails Device);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetCCDownloadFileDetails")] CcFileDetail GetCCDownloadFileDetails(DeviceDetails Device);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/ClearDeviceDownLoadFiles")] void ClearDeviceDownLoadFiles(ulong SerialNumber, bool Success, uint ErrorCode, bool ClearPreloads, DeviceDetails Device);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetPlatformInformation2")] PartInfo2 GetPlatformInformation2(ulong SerialNumber, string ApplicationVersion);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetSpecialUpdateWaitingFlag")] int GetSpecialUpdateWaitingFlag(ulong SerialNumber);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/SendDeviceErrorToWebService2")] bool SendDeviceErrorToWebService2(uint ErrorCode, ulong SerialNumber, string ErrorMsg);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/SendCustomerInfoForPreloadNotFounds")] bool SendCustomerInfoForPreloadNotFounds(StockFilePreloadInfo PreloadInfo, string EmailAddress);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/SendCustomerInfoForMe20CalNotFound")] bool SendCustomerInfoForMe20CalNotFound(string EmailAddress);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/SendCustomerInfoForCalNotFounds")] bool SendCustomerInfoForCalNotFounds(CalibrationUploadDetail CalibrationDetail);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/SendCustomerInfoForConfigNotFounds")] bool SendCustomerInfoForConfigNotFounds(string EmailAddress);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/SendCustomerInfoForConfigNotFounds_Me20")] bool SendCustomerInfoForConfigNotFounds_Me20(string EmailAddress);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetCamLockerTuningSupportYmme")] XmlReply GetCamLockerTuningSupportYmme();
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetIUAUpdateStatusWithPersonality")] ApplicationFileDetail GetIUAUpdateStatusWithPersonality(string ApplicationVersion, int Personality);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetPrefUpdates")] int[] GetPrefUpdates();
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetDbMForPP4")] bool GetDbMForPP4();
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/WriteUpdateSessionRecord")] void WriteUpdateSessionRecord(string SessionLog, ulong SerialNumber, byte[] PclImage);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/PrepareForFlashUpload")] bool PrepareForFlashUpload(FlashUploadDetail UploadDetail);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/UploadHeaderFile")] int UploadHeaderFile(byte[] Buffer, uint Offset, uint Length);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/FlashUpLoadComplete")] bool FlashUpLoadComplete();
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/PrepareForUpload")] bool PrepareForUpload(CalibrationUploadDetail UploadDetail);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/UploadFile")] int UploadFile(byte[] Buffer, uint Offset, uint Length);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/UpLoadComplete")] bool UpLoadComplete();
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/UpdateSerialNumberRecordForCoreUpdate")] void UpdateSerialNumberRecordForCoreUpdate();
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/PingWebServer")] bool PingWebServer();
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/KeepAlive")] bool KeepAlive();
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/PingWebServerMe20")] PingInfo PingWebServerMe20(string[] SessionRecordFileNames, uint SerialNumber);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetRegistrationURL")] string GetRegistrationURL(string PartNumber, string SerialNumber);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetWebServiceVersion")] string GetWebServiceVersion();
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetHtDaoVersion")] string GetHtDaoVersion();
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetMe20UpdateInfo")] Me20UpdateResult GetMe20UpdateInfo(Me20ProgarmmerInfo ProgrammerInfo);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetNxcadUpdateDetails")] NxcadUpdateDetails GetNxcadUpdateDetails(NxcadDeviceInfoWeb Device);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/InsertNxcadUpdateResults")] void InsertNxcadUpdateResults(bool Success, uint ErrorCode);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetTpmsRepeaterUpdateDetails")] TpmsRepeaterUpdateDetails GetTpmsRepeaterUpdateDetails(TpmsRepeaterDeviceInfoWeb Device);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/InsertTpmsRepeaterUpdateResults")] void InsertTpmsRepeaterUpdateResults(bool Success, uint ErrorCode);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetPowerStayV1UpdateDetails")] PowerStayV1UpdateDetails GetPowerStayV1UpdateDetails(PowerStayV1DeviceInfoWeb Device);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/InsertPowerStayV1UpdateResults")] void InsertPowerStayV1UpdateResults(bool Success, uint ErrorCode);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetReactUpdateDetails")] ReactUpdateDetails GetReactUpdateDetails(ReactDeviceInfoWeb Device);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/InsertReactUpdateResults")] void InsertReactUpdateResults(bool Success, uint ErrorCode);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetInterceptorDeviceDetails")] InterceptorUpdateDetails GetInterceptorDeviceDetails(InterceptorDeviceDetails Device);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetInterceptorUpdateetails")] InterceptorUpdateDetails GetInterceptorUpdateetails(InterceptorUpdateDetails UpdateDetails);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/InsertInterceptorUpdateResults")] void InsertInterceptorUpdateResults(bool Success, uint ErrorCode);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetIscUpdateInformation")] IscUpdateInfoToDevice GetIscUpdateInformation(IscUpdateInfoFromDevice FromDevice);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/InsertInlineUpdateResults")] void InsertInlineUpdateResults(bool Success, uint ErrorCode);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetIscTables")] XmlReply GetIscTables(bool ModelOnlyFilter);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetHascTables")] XmlReply GetHascTables(bool ModelOnlyFilter);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/GetHascUpdateInformation")] HascUpdateInfoToDevice GetHascUpdateInformation(HascUpdateInfoFromDevice FromDevice);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/InsertHascUpdateResults")] void InsertHascUpdateResults(bool Success, uint ErrorCode);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/UploadHascFlashFiles")] void UploadHascFlashFiles(byte[] MainFlash, byte[] DataFlash, byte[] Eeprom, byte[] MfgData);
        [OperationContract(Action = "http://tuner-service.example/tunerupdate1/InsertInlineCofigProgrammedResultsBySerialNumber")] void InsertInlineCofigProgrammedResultsBySerialNumber(long SerialNumber, ISC_SerialNumbersToProgrammedInfo ProgrammedInfo);
    }
}
