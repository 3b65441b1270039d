// Namespaces that files of this program name in using lines only: nothing in them is used and
// nothing defines them, so they are declared here, empty, for those using lines to compile.
// (FTD2XX_NET, ReactCommonObjects, ReactSharedObjects, ReactDataManager and the 003 and 005
// namespaces that hold types are defined where their types are.)
namespace DeviceInternetUpdate_Net2.MyDataSetTableAdapters { }
namespace HT_DB_TD { }
namespace csCheckForInternetConnection { }
namespace System.Rpg.Communications.FtdiDevices { }
namespace React.TimeTools { }
namespace React.Common { }
namespace React.IO { }
namespace React.Threading { }
namespace React.USB { }
namespace React.Environment { }
namespace React.Diagnostics { }
namespace React.PlatformType { }
namespace React.Generic { }
namespace React.FtdiCommunitcationsLib { }
namespace React.UsbSerialLib { }
namespace React.IxnoRix { }
namespace USBCommon { }
namespace UsbSerial { }
namespace ReactCommon { }
namespace HardwareObjects { }
namespace GetSysFiles { }
namespace TaskAudit { }
namespace TaskProgressLib { }
namespace UsbSerialLib.DataClasses { }
namespace FtdiCommunitcationsLib.SpeedoCalibratorCfg { }
namespace FtdiCommunitcationsLib.HascCfg { }
namespace FtdiCommunitcationsLib.Communications { }
