using System;

namespace FtdiCommunitcationsLib
{
  /// <summary>
  /// What NxcadFtdiComm learns of a connected NXCAD module: the versions, hardware id and serial
  /// number of its LinkStart reply, and its part number.
  /// </summary>
  public class NxCadDeviceInfo
  {
    public UInt32 CoreVersion = 0;
    public string CoreVersionString = "";
    public UInt32 AppVersion = 0;
    public string AppVersionString = "";
    public UInt16 HardwareId = 0;
    public string SerialNumber = "";
    public string PartNumber = "";

    public NxCadDeviceInfo()
    {
    }
  }
}
