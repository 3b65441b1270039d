/*
 * Result codes for a master parm write; NotSet is zero, and Success, seventh in order, has the
 * value six.
 */
namespace FtdiCommunitcationsLib.Enums
{
   public enum WriteMasterParmReturnCodes
   {
      NotSet,
      TimedOut,
      ErrorWritingData,
      ErrorEnteringProgramMode,
      ErrorReadingAck,
      ErrorBuildingPacket,
      Success,
      NotConnectedToModule,
      ErrorChecksum,
      ErrorEncoding,
      ErrorConvertingToRawData,
      ErrorIncorrectSizeWritten,
      Exception,

   }
}
