namespace FtdiCommunitcationsLib.Enums
{
   /// <summary>
   /// Results of reading part info; default NotSet means no result was recorded.
   /// </summary>
   public enum ReadPartInfoReturnCodes
   {
      NotSet,
      TimedOut,
      ErrorReadingData,
      Success,
      NotConnectedToModule,
      ErrorDecoding,
      ErrorConvertingToStruct,
      Exception,
   }
}
