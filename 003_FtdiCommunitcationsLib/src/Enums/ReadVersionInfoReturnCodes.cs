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

      // The names frmILSCMFirmwareUpdateTool and the main form use for the same results.
      VERSION_READ_RC_SUCCESS = Success,
      VERSION_READ_RC_EXCEPTION = Exception,
   }
}
