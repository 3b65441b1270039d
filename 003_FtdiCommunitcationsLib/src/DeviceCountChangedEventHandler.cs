using System;

namespace FtdiCommunitcationsLib
{
  /// <summary>
  ///  Defines the signature for the method to be used in the DeviceCountChanged event.
  /// </summary>
  /// <param name="PreviousCount">Device count prior to the most recent change</param>
  /// <param name="NewCount">Device count after the most recent change</param>
  public delegate void DeviceCountChangedEventHandler(UInt32 PreviousCount, UInt32 NewCount);
}
