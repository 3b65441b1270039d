/*
 * Steps and outcomes of connecting to a device, where OpenPort, SendPingCmd, StartLink and
 * UnlockDevice each have a matching Failure value; NotSet is zero, the default of an unset field.
 */
namespace FtdiCommunitcationsLib.Enums
{
   public enum ReactConnectToDeviceStates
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
      StartLink,
      StartLinkFailure,
      UnlockDevice,
      UnlockDeviceFailure,
      NotConnected,
      WaitForBootloaderToExit,
      Connected,
      Error,
      NotTesterBox,
      NotAppUnderTest,
      Exit
   }
}
