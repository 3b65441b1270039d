using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace DeviceInternetUpdate_Net2.TunerUpdate1 {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public enum ApplicaionUpdateStatus {
        
        /// <remarks/>
        Undefined,
        
        /// <remarks/>
        NoUpdate,
        
        /// <remarks/>
        MustUpdateApp,
        
        /// <remarks/>
        UpdateAvailabeForApp,
        
        /// <remarks/>
        MustUpdateAll,
        
        /// <remarks/>
        UpdateForDrivers,
        
        /// <remarks/>
        MustUpdateDrivers,
        
        /// <remarks/>
        MustUpdateFramework,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetConfigFileUpdatesByPersonalityCompletedEventHandler(object sender, GetConfigFileUpdatesByPersonalityCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetConfigFileUpdatesCompletedEventHandler(object sender, GetConfigFileUpdatesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetCCDownloadFileDetailsCompletedEventHandler(object sender, GetCCDownloadFileDetailsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetIUAUpdateStatusCompletedEventHandler(object sender, GetIUAUpdateStatusCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetDbMForA1CompletedEventHandler(object sender, GetDbMForA1CompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetDbMForPP4CompletedEventHandler(object sender, GetDbMForPP4CompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetCamLockerTuningSupportYmmeCompletedEventHandler(object sender, GetCamLockerTuningSupportYmmeCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetDebugStatusForInterceptorCompletedEventHandler(object sender, GetDebugStatusForInterceptorCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void FlashUpLoadCompleteCompletedEventHandler(object sender, FlashUpLoadCompleteCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetDownloadFileDetailsByPlatformCompletedEventHandler(object sender, GetDownloadFileDetailsByPlatformCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void FinalizeSpectrumFileUploadCompletedEventHandler(object sender, FinalizeSpectrumFileUploadCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetHtDaoVersionCompletedEventHandler(object sender, GetHtDaoVersionCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetHascUpdateInformationCompletedEventHandler(object sender, GetHascUpdateInformationCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetHascTablesCompletedEventHandler(object sender, GetHascTablesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void FinalizeMe20FileUploadCompletedEventHandler(object sender, FinalizeMe20FileUploadCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ClearDeviceDownLoadFilesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tuner-service.example/tunerupdate1")]
    public enum FileActions {
        
        /// <remarks/>
        Notset,
        
        /// <remarks/>
        ReadForCalNotFound,
        
        /// <remarks/>
        Write,
        
        /// <remarks/>
        ReadForMiscFile,
        
        /// <remarks/>
        CalNotFoundDoNotRead,
    }
}
