namespace FtdiCommunitcationsLib.Enums
{
    /// <summary>
    /// Which Interceptor module is connected, and in which mode. DeviceDetectFtdiComm names the APP
    /// module's modes AppApplication/AppBootloader; the update
    /// (frmDeviceUpdateApplicationMain.Interceptor.cs) names them APP (running its application: the
    /// reprogram flag must be set first) and APP_USB_2 (in its bootloader, ready for an application
    /// file). The values are the module type byte of the production record.
    /// </summary>
    public enum ConnectedDeviceTypes
    {
        NotSet = 0,
        Unknown = 1,
        AppApplication = 2,
        APP = AppApplication,
        AppBootloader = 3,
        APP_USB_2 = AppBootloader,
        MAP = 4,
    }
}
