/*
 * Steps of writing production data, listing VerifyWrite after WriteProductionData; NotSet is zero
 * and Exit, the last, is fourteen.
 */
namespace FtdiCommunitcationsLib.Enums
{
   public enum WriteProductionDataStates
   {
      NotSet,
      Start,
      CheckForConnectedDevice,
      ConnectToDevice,
      BuildData,
      ValidateDataIn,
      SendDataCmd,
      ReadDataCmd,
      WriteProductionData,
      ReadProductionWriteAck,
      VerifyWrite,
      Error,
      Success,
      PrepareForExit,
      Exit
   }
}
