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
   }
}
