using System;

using FtdiCommunitcationsLib.Enums;
using ReactSharedObjects;

namespace FtdiCommunitcationsLib
{
    /// <summary>
    /// The React module over its FTDI chip, on the device link (FtdiDeviceLink): the connection with
    /// seed and key unlock, EEPROM and parameter database reads, application and curve data writes.
    /// NxcadFtdiComm was made from this class and keeps its command numbers.
    /// </summary>
    public class ReactFtdiComm
    {
        #region Events

        public event ReactDoApplicationEventsHandler DoApplicationEvents;
        public event ReactFilePacketWrittenHandler PackerWrittenToDevice;

        #endregion

        #region Commands

        public enum Cmd : byte
        {
            ReadParameters = 0x11,
            WriteProgramMemory = 0x22,
            EraseProgramMemory = 0x23,
            ReadEeprom = 0x88,
            WriteCurveData = 0x89,
            CurveDataEnd = 0x8A,
        }

        #endregion

        #region Fields

        public const UInt16 REACT_HARDWARE_ID = 0x0870;

        /// <summary>
        /// Data bytes in one read or write packet.
        /// </summary>
        public const UInt32 MAX_DATA_PAYLOAD = 124;

        public const UInt32 PARAMETER_DATABASE_SIZE_DbVer1 = 720;
        public const UInt32 EEPROM_SIZE = 1024;

        /// <summary>
        /// Largest application the program memory takes (as NxcadFtdiComm).
        /// </summary>
        public const UInt32 PROGRAM_MEMORY_SIZE = 0x74000;

        private FtdiDeviceLink mLink = null;
        private ReactDeviceInfo mConnectedDeviceInfo = null;

        #endregion

        #region Constructor

        /// <summary>
        /// AutoPollForDevices: watch the device count (not done by this class; kept for its callers).
        /// </summary>
        public ReactFtdiComm(bool AutoPollForDevices)
        {
            mLink = new FtdiDeviceLink(HandleDoApplicationEvents);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The connected module's information; null while not connected.
        /// </summary>
        public ReactDeviceInfo ConnectedDeviceinfo
        {
            get { return mConnectedDeviceInfo; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Connects to the module behind one FTDI chip: open, reset, ping, link start (React hardware
        /// id), and with FullConnect the seed and key unlock.
        /// </summary>
        public ConnectToDeviceReturnCodes SearchAndConnectToDevice(string FtdiSerialNumber, bool ClosePortIfOpen, bool SilentConnectionChangedEvent, bool FullConnect)
        {
            ReactDeviceInfo lInfo = new ReactDeviceInfo();
            byte[] lLinkInfo;
            ConnectToDeviceReturnCodes lReturnCode;

            mConnectedDeviceInfo = null;
            lReturnCode = mLink.ConnectToModule(FtdiSerialNumber, 0, new UInt16[] { REACT_HARDWARE_ID }, out lLinkInfo);
            if (lReturnCode == ConnectToDeviceReturnCodes.Connected)
            {
                if (lInfo.FromLinkStartInfo(lLinkInfo) == false || (FullConnect == true && mLink.UnlockDevice() == false))
                {
                    lReturnCode = ConnectToDeviceReturnCodes.CantConnectToDevice;
                    DisconnectFromDevice();
                }
                else
                {
                    mConnectedDeviceInfo = lInfo;
                }
            }
            return lReturnCode;
        }

        /// <summary>
        /// Connects, takes the module's information and disconnects.
        /// </summary>
        public bool TestForReactDevice(string FtdiSerialNumber, ref ReactDeviceInfo DeviceInfo)
        {
            bool lFound = (SearchAndConnectToDevice(FtdiSerialNumber, true, true, true) == ConnectToDeviceReturnCodes.Connected);

            if (lFound == true)
            {
                DeviceInfo = mConnectedDeviceInfo;
            }
            DisconnectFromDevice();

            return lFound;
        }

        /// <summary>
        /// The whole EEPROM; an empty array when a read fails.
        /// </summary>
        public byte[] ReadFullEEPROMFromModule()
        {
            return ReadMemory(Cmd.ReadEeprom, EEPROM_SIZE);
        }

        /// <summary>
        /// The whole parameter database; an empty array when a read fails.
        /// </summary>
        public byte[] ReadFullParameterDatabaseFromModule()
        {
            return ReadMemory(Cmd.ReadParameters, PARAMETER_DATABASE_SIZE_DbVer1);
        }

        /// <summary>
        /// Erases program memory and writes the application from address 0.
        /// </summary>
        public bool WriteApplicationToProgramMemory(ref byte[] DataIn)
        {
            if (mConnectedDeviceInfo == null || DataIn.Length > PROGRAM_MEMORY_SIZE)
            {
                return false;
            }
            if (mLink.Transact((byte)Cmd.EraseProgramMemory, new byte[0], 3000) == null)
            {
                return false;
            }
            return WritePackets(Cmd.WriteProgramMemory, ref DataIn);
        }

        /// <summary>
        /// Writes a curve data set (ReactDataManager.ReactCommTools.ConvertRtcDataSetToByteArray) and
        /// ends it with the 32-bit sum of its bytes, which the module checks before it keeps the set.
        /// </summary>
        public bool WriteCurveDataSetToModule(ref byte[] DataIn)
        {
            uint lSum = 0;

            if (mConnectedDeviceInfo == null || WritePackets(Cmd.WriteCurveData, ref DataIn) == false)
            {
                return false;
            }
            for (int i = 0; i < DataIn.Length; i++)
            {
                lSum += DataIn[i];
            }
            return mLink.Transact((byte)Cmd.CurveDataEnd, BitConverter.GetBytes(lSum)) != null;
        }

        public void DisconnectFromDevice()
        {
            if (mLink.PortIsOpen == true)
            {
                mLink.ResetModule();
            }
            mLink.ClosePort();
            mConnectedDeviceInfo = null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads Size bytes from address 0: each request is a 4-byte address and a 2-byte length
        /// (little-endian), each reply exactly that many bytes.
        /// </summary>
        private byte[] ReadMemory(Cmd ReadCmd, UInt32 Size)
        {
            byte[] lBuffer = new byte[Size];
            UInt32 lAddress = 0;

            if (mConnectedDeviceInfo == null)
            {
                return new byte[0];
            }
            while (lAddress < Size)
            {
                UInt16 lLength = (UInt16)Math.Min(MAX_DATA_PAYLOAD, Size - lAddress);
                byte[] lRequest = new byte[6];

                BitConverter.GetBytes(lAddress).CopyTo(lRequest, 0);
                BitConverter.GetBytes(lLength).CopyTo(lRequest, 4);

                byte[] lData = mLink.Transact((byte)ReadCmd, lRequest);
                if (lData == null || lData.Length != lLength)
                {
                    return new byte[0];
                }
                lData.CopyTo(lBuffer, lAddress);
                lAddress += lLength;
                HandleDoApplicationEvents();
            }
            return lBuffer;
        }

        /// <summary>
        /// Writes DataIn in packets of a 4-byte address (little-endian) and the data, each
        /// acknowledged, raising PackerWrittenToDevice after each.
        /// </summary>
        private bool WritePackets(Cmd WriteCmd, ref byte[] DataIn)
        {
            UInt32 lAddress = 0;
            UInt32 lTotal = (UInt32)DataIn.Length;

            while (lAddress < lTotal)
            {
                UInt32 lLength = Math.Min(MAX_DATA_PAYLOAD, lTotal - lAddress);
                byte[] lPacket = new byte[lLength + 4];

                BitConverter.GetBytes(lAddress).CopyTo(lPacket, 0);
                Array.Copy(DataIn, lAddress, lPacket, 4, lLength);
                if (mLink.Transact((byte)WriteCmd, lPacket, 2000) == null)
                {
                    return false;
                }
                lAddress += lLength;

                HandleDoApplicationEvents();
                if (PackerWrittenToDevice != null)
                {
                    PackerWrittenToDevice(new ReactFilePacketWrittenEventArgs(lAddress, lTotal));
                }
            }
            return true;
        }

        private void HandleDoApplicationEvents()
        {
            if (DoApplicationEvents != null)
            {
                DoApplicationEvents();
            }
        }

        #endregion
    }
}
