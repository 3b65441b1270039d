/*
 * Result codes for a data read; NotSet is zero, so Success has the value four.
 */
namespace FtdiCommunitcationsLib.Enums
{
   public enum ReadDataReturnCodes
   {
      NotSet,
      TimedOut,
      ZeroBytesReturned,
      IncorrectByterRead,
      Success,
      UnableToConnect,
      ErrorChecksum,
      ErrorDecoding,
      ErrorConvertingToStruct,
   }
}
