namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="TunerUpdate1Soap", Namespace="http://tuner-service.example/tunerupdate1")]
    public partial class TunerUpdate1Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private S_Header s_HeaderValueField;
        
        /// <remarks/>
        public TunerUpdate1Service() {
            this.Url = global::DeviceInternetUpdate_Net2.Properties.Settings.Default.DeviceInternetUpdate_Net2_TunerUpdate1_TunerUpdate1Service;
        }
        
        public S_Header S_HeaderValue {
            get {
                return this.s_HeaderValueField;
            }
            set {
                this.s_HeaderValueField = value;
            }
        }

        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetDeviceUpdateDetails", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DeviceDetails GetDeviceUpdateDetails(DeviceDetails Device) {
            object[] results = this.Invoke("GetDeviceUpdateDetails", new object[] {Device});
            return ((DeviceDetails)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetDownloadFileDetailsByPlatform", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public FileDetail[] GetDownloadFileDetailsByPlatform(DeviceDetails Device) {
            object[] results = this.Invoke("GetDownloadFileDetailsByPlatform", new object[] {Device});
            return ((FileDetail[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetPreloadFileDownLoadDetailsForLoader", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public FileDetail[] GetPreloadFileDownLoadDetailsForLoader(DeviceDetails Device) {
            object[] results = this.Invoke("GetPreloadFileDownLoadDetailsForLoader", new object[] {Device});
            return ((FileDetail[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetCCDownloadFileDetails", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CcFileDetail GetCCDownloadFileDetails(DeviceDetails Device) {
            object[] results = this.Invoke("GetCCDownloadFileDetails", new object[] {Device});
            return ((CcFileDetail)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/ClearDeviceDownLoadFiles", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ClearDeviceDownLoadFiles(ulong SerialNumber, bool Success, uint ErrorCode, bool ClearPreloads, DeviceDetails Device) {
            this.Invoke("ClearDeviceDownLoadFiles", new object[] {SerialNumber, Success, ErrorCode, ClearPreloads, Device});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetPlatformInformation2", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PartInfo2 GetPlatformInformation2(ulong SerialNumber, string ApplicationVersion) {
            object[] results = this.Invoke("GetPlatformInformation2", new object[] {SerialNumber, ApplicationVersion});
            return ((PartInfo2)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetSpecialUpdateWaitingFlag", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetSpecialUpdateWaitingFlag(ulong SerialNumber) {
            object[] results = this.Invoke("GetSpecialUpdateWaitingFlag", new object[] {SerialNumber});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/SendDeviceErrorToWebService2", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SendDeviceErrorToWebService2(uint ErrorCode, ulong SerialNumber, string ErrorMsg) {
            object[] results = this.Invoke("SendDeviceErrorToWebService2", new object[] {ErrorCode, SerialNumber, ErrorMsg});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/SendCustomerInfoForPreloadNotFounds", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SendCustomerInfoForPreloadNotFounds(StockFilePreloadInfo PreloadInfo, string EmailAddress) {
            object[] results = this.Invoke("SendCustomerInfoForPreloadNotFounds", new object[] {PreloadInfo, EmailAddress});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/SendCustomerInfoForMe20CalNotFound", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SendCustomerInfoForMe20CalNotFound(string EmailAddress) {
            object[] results = this.Invoke("SendCustomerInfoForMe20CalNotFound", new object[] {EmailAddress});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/SendCustomerInfoForCalNotFounds", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SendCustomerInfoForCalNotFounds(CalibrationUploadDetail CalibrationDetail) {
            object[] results = this.Invoke("SendCustomerInfoForCalNotFounds", new object[] {CalibrationDetail});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/SendCustomerInfoForConfigNotFounds", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SendCustomerInfoForConfigNotFounds(string EmailAddress) {
            object[] results = this.Invoke("SendCustomerInfoForConfigNotFounds", new object[] {EmailAddress});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/SendCustomerInfoForConfigNotFounds_Me20", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SendCustomerInfoForConfigNotFounds_Me20(string EmailAddress) {
            object[] results = this.Invoke("SendCustomerInfoForConfigNotFounds_Me20", new object[] {EmailAddress});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetCamLockerTuningSupportYmme", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataTable GetCamLockerTuningSupportYmme() {
            object[] results = this.Invoke("GetCamLockerTuningSupportYmme", new object[] {});
            return ((System.Data.DataTable)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetIUAUpdateStatusWithPersonality", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ApplicationFileDetail GetIUAUpdateStatusWithPersonality(string ApplicationVersion, int Personality) {
            object[] results = this.Invoke("GetIUAUpdateStatusWithPersonality", new object[] {ApplicationVersion, Personality});
            return ((ApplicationFileDetail)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetPrefUpdates", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int[] GetPrefUpdates() {
            object[] results = this.Invoke("GetPrefUpdates", new object[] {});
            return ((int[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetDbMForPP4", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetDbMForPP4() {
            object[] results = this.Invoke("GetDbMForPP4", new object[] {});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/WriteUpdateSessionRecord", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void WriteUpdateSessionRecord(string SessionLog, ulong SerialNumber, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] PclImage) {
            this.Invoke("WriteUpdateSessionRecord", new object[] {SessionLog, SerialNumber, PclImage});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/PrepareForFlashUpload", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool PrepareForFlashUpload(FlashUploadDetail UploadDetail) {
            object[] results = this.Invoke("PrepareForFlashUpload", new object[] {UploadDetail});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/UploadHeaderFile", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int UploadHeaderFile([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Buffer, uint Offset, uint Length) {
            object[] results = this.Invoke("UploadHeaderFile", new object[] {Buffer, Offset, Length});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/FlashUpLoadComplete", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool FlashUpLoadComplete() {
            object[] results = this.Invoke("FlashUpLoadComplete", new object[] {});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/PrepareForUpload", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool PrepareForUpload(CalibrationUploadDetail UploadDetail) {
            object[] results = this.Invoke("PrepareForUpload", new object[] {UploadDetail});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/UploadFile", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int UploadFile([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Buffer, uint Offset, uint Length) {
            object[] results = this.Invoke("UploadFile", new object[] {Buffer, Offset, Length});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/UpLoadComplete", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpLoadComplete() {
            object[] results = this.Invoke("UpLoadComplete", new object[] {});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/UpdateSerialNumberRecordForCoreUpdate", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateSerialNumberRecordForCoreUpdate() {
            this.Invoke("UpdateSerialNumberRecordForCoreUpdate", new object[] {});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/PingWebServer", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool PingWebServer() {
            object[] results = this.Invoke("PingWebServer", new object[] {});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/KeepAlive", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool KeepAlive() {
            object[] results = this.Invoke("KeepAlive", new object[] {});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/PingWebServerMe20", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PingInfo PingWebServerMe20(string[] SessionRecordFileNames, uint SerialNumber) {
            object[] results = this.Invoke("PingWebServerMe20", new object[] {SessionRecordFileNames, SerialNumber});
            return ((PingInfo)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetRegistrationURL", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetRegistrationURL(string PartNumber, string SerialNumber) {
            object[] results = this.Invoke("GetRegistrationURL", new object[] {PartNumber, SerialNumber});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetWebServiceVersion", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetWebServiceVersion() {
            object[] results = this.Invoke("GetWebServiceVersion", new object[] {});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetHtDaoVersion", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetHtDaoVersion() {
            object[] results = this.Invoke("GetHtDaoVersion", new object[] {});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetMe20UpdateInfo", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Me20UpdateResult GetMe20UpdateInfo(Me20ProgarmmerInfo ProgrammerInfo) {
            object[] results = this.Invoke("GetMe20UpdateInfo", new object[] {ProgrammerInfo});
            return ((Me20UpdateResult)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetNxcadUpdateDetails", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public NxcadUpdateDetails GetNxcadUpdateDetails(NxcadDeviceInfoWeb Device) {
            object[] results = this.Invoke("GetNxcadUpdateDetails", new object[] {Device});
            return ((NxcadUpdateDetails)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/InsertNxcadUpdateResults", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void InsertNxcadUpdateResults(bool Success, uint ErrorCode) {
            this.Invoke("InsertNxcadUpdateResults", new object[] {Success, ErrorCode});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetTpmsRepeaterUpdateDetails", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TpmsRepeaterUpdateDetails GetTpmsRepeaterUpdateDetails(TpmsRepeaterDeviceInfoWeb Device) {
            object[] results = this.Invoke("GetTpmsRepeaterUpdateDetails", new object[] {Device});
            return ((TpmsRepeaterUpdateDetails)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/InsertTpmsRepeaterUpdateResults", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void InsertTpmsRepeaterUpdateResults(bool Success, uint ErrorCode) {
            this.Invoke("InsertTpmsRepeaterUpdateResults", new object[] {Success, ErrorCode});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetPowerStayV1UpdateDetails", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PowerStayV1UpdateDetails GetPowerStayV1UpdateDetails(PowerStayV1DeviceInfoWeb Device) {
            object[] results = this.Invoke("GetPowerStayV1UpdateDetails", new object[] {Device});
            return ((PowerStayV1UpdateDetails)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/InsertPowerStayV1UpdateResults", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void InsertPowerStayV1UpdateResults(bool Success, uint ErrorCode) {
            this.Invoke("InsertPowerStayV1UpdateResults", new object[] {Success, ErrorCode});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetReactUpdateDetails", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReactUpdateDetails GetReactUpdateDetails(ReactDeviceInfoWeb Device) {
            object[] results = this.Invoke("GetReactUpdateDetails", new object[] {Device});
            return ((ReactUpdateDetails)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/InsertReactUpdateResults", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void InsertReactUpdateResults(bool Success, uint ErrorCode) {
            this.Invoke("InsertReactUpdateResults", new object[] {Success, ErrorCode});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetInterceptorDeviceDetails", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InterceptorUpdateDetails GetInterceptorDeviceDetails(InterceptorDeviceDetails Device) {
            object[] results = this.Invoke("GetInterceptorDeviceDetails", new object[] {Device});
            return ((InterceptorUpdateDetails)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetInterceptorUpdateetails", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InterceptorUpdateDetails GetInterceptorUpdateetails(InterceptorUpdateDetails UpdateDetails) {
            object[] results = this.Invoke("GetInterceptorUpdateetails", new object[] {UpdateDetails});
            return ((InterceptorUpdateDetails)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/InsertInterceptorUpdateResults", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void InsertInterceptorUpdateResults(bool Success, uint ErrorCode) {
            this.Invoke("InsertInterceptorUpdateResults", new object[] {Success, ErrorCode});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetIscUpdateInformation", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public IscUpdateInfoToDevice GetIscUpdateInformation(IscUpdateInfoFromDevice FromDevice) {
            object[] results = this.Invoke("GetIscUpdateInformation", new object[] {FromDevice});
            return ((IscUpdateInfoToDevice)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/InsertInlineUpdateResults", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void InsertInlineUpdateResults(bool Success, uint ErrorCode) {
            this.Invoke("InsertInlineUpdateResults", new object[] {Success, ErrorCode});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetIscTables", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetIscTables(bool ModelOnlyFilter) {
            object[] results = this.Invoke("GetIscTables", new object[] {ModelOnlyFilter});
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetHascTables", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetHascTables(bool ModelOnlyFilter) {
            object[] results = this.Invoke("GetHascTables", new object[] {ModelOnlyFilter});
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/GetHascUpdateInformation", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public HascUpdateInfoToDevice GetHascUpdateInformation(HascUpdateInfoFromDevice FromDevice) {
            object[] results = this.Invoke("GetHascUpdateInformation", new object[] {FromDevice});
            return ((HascUpdateInfoToDevice)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/InsertHascUpdateResults", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void InsertHascUpdateResults(bool Success, uint ErrorCode) {
            this.Invoke("InsertHascUpdateResults", new object[] {Success, ErrorCode});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/UploadHascFlashFiles", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UploadHascFlashFiles([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] MainFlash, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] DataFlash, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Eeprom, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] MfgData) {
            this.Invoke("UploadHascFlashFiles", new object[] {MainFlash, DataFlash, Eeprom, MfgData});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("S_HeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tuner-service.example/tunerupdate1/InsertInlineCofigProgrammedResultsBySerialNumber", RequestNamespace="http://tuner-service.example/tunerupdate1", ResponseNamespace="http://tuner-service.example/tunerupdate1", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void InsertInlineCofigProgrammedResultsBySerialNumber(long SerialNumber, ISC_SerialNumbersToProgrammedInfo ProgrammedInfo) {
            this.Invoke("InsertInlineCofigProgrammedResultsBySerialNumber", new object[] {SerialNumber, ProgrammedInfo});
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://tuner-service.example/tunerupdate1", IsNullable=false)]
    public partial class S_Header : System.Web.Services.Protocols.SoapHeader {
        
        private string usernameField;
        
        private string passwordField;
        
        /// <remarks/>
        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
    }
}
