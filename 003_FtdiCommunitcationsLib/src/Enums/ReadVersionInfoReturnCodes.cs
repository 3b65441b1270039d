namespace FtdiCommunitcationsLib.Enums
{
   /// <summary>
   /// Results of reading version info; NotSet is the zero default.
   /// </summary>
   public enum ReadVersionInfoReturnCodes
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
