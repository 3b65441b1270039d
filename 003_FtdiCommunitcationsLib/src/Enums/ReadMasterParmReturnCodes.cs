namespace FtdiCommunitcationsLib.Enums
{
   /// <summary>
   /// Results of reading master parameters, including a magic-number check.
   /// </summary>
   public enum ReadMasterParmReturnCodes
   {
      NotSet,
      TimedOut,
      ErrorReadingData,
      ErrorMagicNumber,
      Success,
      NotConnectedToModule,
      ErrorChecksum,
      ErrorDecoding,
      ErrorConvertingToStruct,
      Exception,

      // The names frmILSCMFirmwareUpdateTool and the main form use for the same results.
      MASTER_PARM_RC_SUCCESS = Success,
      MASTER_PARM_RC_READ_EXCEPTION = Exception,
   }
}
