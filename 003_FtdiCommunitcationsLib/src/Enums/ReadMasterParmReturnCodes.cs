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

   }
}
