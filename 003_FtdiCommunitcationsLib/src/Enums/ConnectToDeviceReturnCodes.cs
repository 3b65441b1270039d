namespace FtdiCommunitcationsLib.Enums
{
   /// <summary>
   /// Results of connecting to a device. The program names a successful connect in four ways;
   /// Success, FTD2XX_Net_Wrapper_Successfully_Opened_Port and INLINE_SPPED_CONNECT_RC_SUCCESS are
   /// the same value as Connected.
   /// </summary>
   public enum ConnectToDeviceReturnCodes
   {
      NotSet,
      CantOpenPort,
      CantConnectToDevice,
      NotATesterBox,
      NotAppTestFirmware,
      Connected,
      Success = Connected,
      FTD2XX_Net_Wrapper_Successfully_Opened_Port = Connected,
      INLINE_SPPED_CONNECT_RC_SUCCESS = Connected
   }
}
