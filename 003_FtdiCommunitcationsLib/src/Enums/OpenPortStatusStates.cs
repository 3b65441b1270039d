/*
 * Steps and outcomes of opening a device port; NotSet is first, so it is zero and the default
 * value.
 */
namespace FtdiCommunitcationsLib.Enums
{
   public enum OpenPortStatusStates
   {
      NotSet,
      Start,
      ResetDevice,
      CloseDevice,
      LoadDeviceList,
      OpenDevice,
      DeviceNotFound,
      DeviceFound,
      PrepareForExit,
      Error,
      Exit
   }
}
