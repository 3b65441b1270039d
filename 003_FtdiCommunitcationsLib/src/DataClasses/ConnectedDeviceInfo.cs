using FtdiCommunitcationsLib.Enums;

namespace FtdiCommunitcationsLib.DataClasses
{
    /// <summary>
    /// One device found by DeviceDetectFtdiComm: where it is (FTDI chip or COM port), what it is and
    /// which serial and part number it reported.
    /// </summary>
    public class ConnectedDeviceInfo
    {
        #region Public Fields

        public string ComportName = "";
        public string FtdiSerialNumber = "";
        public int FtdiDeviceId = 0;
        public int FtdiIndex = 0;
        public int FtdiLocation = 0;
        public bool IsFtdi = false;
        public bool IsTi = false;

        /// <summary>
        /// UnkownDevice until a probe recognises the device.
        /// </summary>
        public PrirovikDeviceTypes PrirovikDeviceType = PrirovikDeviceTypes.UnkownDevice;

        public string DevicePartNumber = "";
        public string DeviceSerialNumber = "";

        #endregion
    }
}
