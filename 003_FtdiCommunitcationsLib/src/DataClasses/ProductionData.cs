using FtdiCommunitcationsLib.Enums;

namespace FtdiCommunitcationsLib.DataClasses
{
    /// <summary>
    /// The production record of an Interceptor module (APP or MAP), as InterceptorFtdiComm reads it.
    /// </summary>
    public class ProductionData
    {
        #region Public Fields

        public string SerialNumber = "";
        public string PartNumber = "";
        public string BootloaderVersion = "";
        public string FirmwareVersion = "";

        /// <summary>
        /// Platform id and tune version, "platform.version", e.g. "12.3".
        /// </summary>
        public string TuneId = "";

        public ConnectedDeviceTypes ConnectedDeviceType = ConnectedDeviceTypes.NotSet;
        public ReadProductionDataReturnCodes ReturnCode = ReadProductionDataReturnCodes.NotSet;

        #endregion

        #region Public Properties

        public string SerialNumberForDisplay
        {
            get { return SerialNumber.Trim(); }
        }

        public string PartNumberForDisplay
        {
            get { return PartNumber.Trim(); }
        }

        #endregion
    }
}
