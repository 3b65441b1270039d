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
      // The names frmILSCMFirmwareUpdateTool and the main form use for the same results.
      PART_READ_RC_SUCCESS = Success,
      PART_READ_RC_EXCEPTION = Exception,
   }
}
