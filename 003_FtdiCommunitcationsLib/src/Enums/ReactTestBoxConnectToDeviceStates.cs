/*
 * A shorter connect sequence than ReactConnectToDeviceStates, with no StartLink, UnlockDevice or
 * bootloader values; NotSet is zero.
 */
namespace FtdiCommunitcationsLib.Enums
{
   public enum ReactTestBoxConnectToDeviceStates
   {
      NotSet,
      Start,
      LoadDeviceList,
      TestForPortOpen,
      CloseOpenPort,
      OpenPort,
      OpenPortFailure,
      SendPingCmd,
      SendPingCmdFailure,
      NotConnected,
      Connected,
      Error,
      Exit
   }
}
