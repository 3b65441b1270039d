/*
 * Result codes for a production data write; Success comes last, so its value ten is the highest.
 */
namespace FtdiCommunitcationsLib.Enums
{
   public enum WriteProductionDataReturnCodes
   {
      NotSet,
      CantConnect,
      ErrorSendingCmdData,
      ErrorSendingProductionData,
      ErrorRxData,
      ErrorNoAck,
      RxDataTimeout,
      ErrorReadingDataAfterWrite,
      ErrorProductionDataDidNotCompare,
      ErrorGeneratingData,
      Success
   }
}
