namespace FtdiCommunitcationsLib.Enums
{
   /// <summary>
   /// Results of reading production data; Success is the last value.
   /// </summary>
   public enum ReadProductionDataReturnCodes
   {
      NotSet,
      CantConnect,
      ErrorSendingData,
      ErrorRxData,
      RxDataTimeout,
      ErrorParsingData,
      Success,
      // The names the main form uses for Success (frmDeviceUpdateApplicationMain
      // .ReactLogAndInterceptorStatus.cs, .Interceptor.cs).
      ProductionDatabaseWasRead = Success,
      UnitReadOk = Success,
   }
}
