using System;

using FtdiCommunitcationsLib.DataClasses;

namespace FtdiCommunitcationsLib
{
    /// <summary>
    /// Tells whether a PP4 tuner is behind an FTDI chip, on the device link (FtdiDeviceLink). The
    /// tuner itself is updated through FTD2DeviceComm.
    /// </summary>
    public class Pp4FtdiComm
    {
        #region Events

        /// <summary>
        /// Progress messages; a handler returning true cancels the test.
        /// </summary>
        public event DoApplicationEventsWithMessageAndReturnHandler DoEventsWithReturn;

        #endregion

        #region Fields

        public const UInt16 PP4_HARDWARE_ID = 0x0410;

        /// <summary>
        /// The PP4's identification request (FTD2DeviceComm's IdRequest). Its reply holds 10 bytes of
        /// link settings, then the part number, zero terminated.
        /// </summary>
        private const byte CMD_ID_REQUEST = 0x33;
        private const int ID_PART_NUMBER_OFFSET = 10;

        private FtdiDeviceLink mLink = null;

        #endregion

        #region Constructor

        public Pp4FtdiComm()
        {
            mLink = new FtdiDeviceLink(null);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Connects to one chip: a PP4 answers the link start with its hardware id and serial number
        /// and the identification request with its part number. The chip is closed again.
        /// </summary>
        public bool TestForConnectedPP4Device(string FtdiSerialNumber, ref DeviceIdentificationInfoData DeviceIdInfo)
        {
            bool lFound = false;

            try
            {
                byte[] lInfo = null;

                if (HandleDoEventsWithReturn("") == false &&
                    mLink.ConnectToModule(FtdiSerialNumber, 0, new UInt16[] { PP4_HARDWARE_ID }, out lInfo) == Enums.ConnectToDeviceReturnCodes.Connected &&
                    HandleDoEventsWithReturn("") == false)
                {
                    byte[] lId = mLink.Transact(CMD_ID_REQUEST, new byte[0]);
                    int lOffset = 6;

                    if (lId != null && lId.Length > ID_PART_NUMBER_OFFSET)
                    {
                        DeviceIdInfo.SerialNumber = FtdiDeviceLink.ReadString(lInfo, ref lOffset);
                        lOffset = ID_PART_NUMBER_OFFSET;
                        DeviceIdInfo.PartNumber = FtdiDeviceLink.ReadString(lId, ref lOffset);
                        lFound = true;
                    }
                }
            }
            finally
            {
                mLink.ClosePort();
            }

            return lFound;
        }

        #endregion

        #region Private Methods

        private bool HandleDoEventsWithReturn(string Message)
        {
            if (DoEventsWithReturn != null)
            {
                return DoEventsWithReturn(Message);
            }
            return false;
        }

        #endregion
    }
}
