/*
 * Steps of reading production data; values count up from NotSet at zero, so Exit is ten.
 */
namespace FtdiCommunitcationsLib.Enums
{
   public enum ReadProductionDataStates
   {
      NotSet,
      Start,
      CheckForConnectedDevice,
      ConnectToDevice,
      SendDataCmd,
      ReadData,
      ParseData,
      Error,
      Success,
      PrepareForExit,
      Exit
   }
}
