/*
 * Talks to the inline speedometer module over an FtdiDeviceLink, which this class owns for its
 * whole life. A connect opens one FT232R chip, checks its hardware id and reads the version. It
 * also sets mConnectedToDevice, which every read and write checks first. Reads send a command with
 * an empty payload and decode the reply. Writes follow the sequence WriteStart, WriteData packets,
 * WriteEnd. Progress and status are reported through events whose handlers are called only when
 * subscribed. DoApplicationEvents is raised after each packet and is also handed to the link.
 */
using System;

using FTD2XX_Net;
using FtdiCommunitcationsLib.DataClasses;
using FtdiCommunitcationsLib.Enums;

namespace FtdiCommunitcationsLib
{
    /// <summary>
    /// The inline speedometer calibrator (ISC1: V1 or V3 hardware, ISC2) over its FT232R chip, on the
    /// device link (FtdiDeviceLink): part, version and master parameter reads, application and master
    /// parameter writes.
    /// </summary>
    public class InlineSpeedoFtdiComm
    {
        #region Events

        public event DoApplicationEventsHandler DoApplicationEvents;
        public event InlineSpeedoStatusEventHandler GetDeviceConnectionStatus;
        public event FileWriteStartedEventHandler FileWriteStarted;
        public event FileWriteCompleteEvenHandler FileWriteCompleted;
        public event InlineSpeedometerFilePacketWrittenHandler DataPacketWritten;
        public event InlineSpeedoDataWriteEventHandler InlineSpeedoDataWriteStatus;

        #endregion

        #region Commands

        /// <summary>
        /// These command bytes are sent as the first argument of each link Transact. Reads send an
        /// empty payload; the write commands carry the payloads built in WriteDataToModule.
        /// </summary>
        public enum Cmd : byte
        {
            ReadPartInfo = 0x90,
            ReadVersionInfo = 0x91,
            ReadMasterParm = 0x92,
            WriteStart = 0x93,
            WriteData = 0x94,
            WriteEnd = 0x95,
        }

        #endregion

        #region Fields

        /// <summary>
        /// Hardware ids in the LinkStart info: ISC1 (V1 or V3 hardware) and ISC2.
        /// </summary>
        public const UInt16 ISC1_HARDWARE_ID = 0x0741;
        public const UInt16 ISC2_HARDWARE_ID = 0x0742;

        /// <summary>
        /// Each WriteData packet starts with a 4-byte offset, so the data part is 4 bytes shorter
        /// than the link's largest payload.
        /// </summary>
        private const int DATA_PACKET_SIZE = FtdiDeviceLink.MAX_DATA_PAYLOAD - 4;

        /// <summary>
        /// Made once in the constructor and reused by every connect. DisconnectFromDevice only
        /// closes its port.
        /// </summary>
        private FtdiDeviceLink mLink = null;
        private bool mConnectedToDevice = false;
        /// <summary>
        /// Set on each successful connect from the module's version reply, and set to true after a
        /// successful application write. A failed write leaves it as it was.
        /// </summary>
        private bool mApplicationIsValid = false;
        private string mConnectedFtdiSerialNumber = "";
        /// <summary>
        /// A value of -1 means the connect was made by serial number, as TestForConnectedInline
        /// does.
        /// </summary>
        private long mConnectedFtdiDeviceLocation = -1;
        private InlineSpeedoConnectedDeviceTypes mConnectedDeviceType = InlineSpeedoConnectedDeviceTypes.NotSet;

        #endregion

        #region Constructor

        public InlineSpeedoFtdiComm()
        {
            // Gives the link this class's HandleDoApplicationEvents as its callback, so that calls
            // from the link reach the DoApplicationEvents subscribers.
            mLink = new FtdiDeviceLink(HandleDoApplicationEvents);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The module last connected to; kept after the disconnect.
        /// </summary>
        public InlineSpeedoConnectedDeviceTypes ConnectedDeviceType
        {
            get { return mConnectedDeviceType; }
        }

        public bool ApplicationIsValid
        {
            get { return mApplicationIsValid; }
        }

        public string ConnectedFTDISerialNumber
        {
            get { return mConnectedFtdiSerialNumber; }
        }

        public long ConnectedFTDIDeviceLocation
        {
            get { return mConnectedFtdiDeviceLocation; }
        }

        #endregion

        #region Connection

        /// <summary>
        /// Connects to the first FT232R chip that answers as an inline speedometer, with or without a
        /// valid application (ApplicationIsValid tells). The flags are taken as NxcadFtdiComm's
        /// connects take them; the module needs no wait for its bootloader.
        /// </summary>
        public ConnectToDeviceReturnCodes SearchAndConnectToDevice(bool ClosePortIfOpen, bool SilentConnectionChangedEvent, bool FullConnect, bool WaitForBootloaderToExit)
        {
            SharpFTD2XX lFtdi = new SharpFTD2XX();
            ConnectToDeviceReturnCodes lReturnCode = ConnectToDeviceReturnCodes.CantOpenPort;

            // The device list is limited to FT232R chips. If it cannot be loaded, the method
            // returns CantOpenPort without trying any chip.
            if (lFtdi.LoadDeviceList(SharpFTD2XX.FT_Device.FT_DEVICE_232R) == true)
            {
                for (int i = 0; i < lFtdi.FtdiDevices.Length; i++)
                {
                    // Each failed attempt disconnects before the next chip is tried. If no chip
                    // answers, the code from the last attempt is returned, or CantOpenPort when
                    // the list was empty.
                    lReturnCode = ConnectToDevice(lFtdi.FtdiDevices[i].SerialNumber, (long)lFtdi.FtdiDevices[i].DeviceLocation);
                    if (lReturnCode == ConnectToDeviceReturnCodes.Connected)
                    {
                        break;
                    }
                }
            }
            return lReturnCode;
        }

        /// <summary>
        /// Connects to the chip at Location (after a core update the module comes back there).
        /// </summary>
        public ConnectToDeviceReturnCodes ConnectToDeviceByLocation(bool ClosePortIfOpen, bool SilentConnectionChangedEvent, bool FullConnect, long Location)
        {
            // A null serial number makes ConnectToDevice open by location, and
            // ConnectedFTDISerialNumber becomes empty.
            return ConnectToDevice(null, Location);
        }

        public void DisconnectFromDevice()
        {
            // The flag is cleared first, so later reads see the module as disconnected. The device
            // type and the serial number or location stay as they were.
            mConnectedToDevice = false;
            mLink.ClosePort();
        }

        /// <summary>
        /// The number of FT232R chips that can be opened.
        /// </summary>
        public int TestForConnectedInlineSpeedoModule()
        {
            return FtdiDeviceLink.CountOpenableDevices();
        }

        /// <summary>
        /// Connects to one chip, reads the part information and disconnects; ConnectedDeviceType
        /// then tells ISC1 from ISC2.
        /// </summary>
        public bool TestForConnectedInline(string FtdiSerialNumber, ref SerializationInfo PartInfo)
        {
            bool lFound = false;

            // The chip is opened by serial number only, so -1 is stored as the location. The read
            // is asked neither to connect nor to disconnect, because this method does both itself.
            if (ConnectToDevice(FtdiSerialNumber, -1) == ConnectToDeviceReturnCodes.Connected)
            {
                lFound = (GetPartInfoFromDevice(ref PartInfo, false, false) == ReadPartInfoReturnCodes.Success);
            }
            // Runs whether or not the read succeeded. PartInfo is replaced only on success;
            // otherwise it keeps the caller's value.
            DisconnectFromDevice();

            return lFound;
        }

        #endregion

        #region Reads

        /// <summary>
        /// Part information: the serial number (32-bit, little-endian) and the zero-terminated part
        /// number.
        /// </summary>
        public ReadPartInfoReturnCodes GetPartInfoFromDevice(ref SerializationInfo PartInfo, bool ConnectToModuleFirst, bool DisconnectFromModuleAfterRead)
        {
            ReadPartInfoReturnCodes lReturnCode = ReadPartInfoReturnCodes.NotSet;

            try
            {
                byte[] lData = ReadFromModule(Cmd.ReadPartInfo, ConnectToModuleFirst);

                // Connection is checked before the data, so a module that could not be reached
                // reports NotConnectedToModule rather than ErrorReadingData.
                if (mConnectedToDevice == false)
                {
                    lReturnCode = ReadPartInfoReturnCodes.NotConnectedToModule;
                }
                else if (lData == null)
                {
                    lReturnCode = ReadPartInfoReturnCodes.ErrorReadingData;
                }
                else if (lData.Length < 5)
                {
                    lReturnCode = ReadPartInfoReturnCodes.ErrorDecoding;
                }
                else
                {
                    int lOffset = 4;
                    PartInfo = new SerializationInfo();
                    // For example, leading bytes 0x39 0x30 0x00 0x00 give serial number 0x3039,
                    // which is 12345. The text then starts at offset 4.
                    PartInfo.SerialNumber = BitConverter.ToUInt32(lData, 0);
                    PartInfo.PartNumber = FtdiDeviceLink.ReadString(lData, ref lOffset);
                    lReturnCode = ReadPartInfoReturnCodes.Success;
                }
            }
            catch (Exception)
            {
                lReturnCode = ReadPartInfoReturnCodes.Exception;
            }

            // This sits outside the try, so the disconnect happens after errors and exceptions
            // too.
            if (DisconnectFromModuleAfterRead == true)
            {
                DisconnectFromDevice();
            }
            return lReturnCode;
        }

        /// <summary>
        /// Version information: application and core versions (32-bit, little-endian, 0x00MMmmbb;
        /// core 0 when there is none) and the zero-terminated hardware version text.
        /// </summary>
        public ReadVersionInfoReturnCodes GetVersionInfoFromDevice(ref VersionInfo Version, bool ConnectToModuleFirst, bool DisconnectFromModuleAfterRead)
        {
            ReadVersionInfoReturnCodes lReturnCode = ReadVersionInfoReturnCodes.NotSet;

            try
            {
                byte[] lData = ReadFromModule(Cmd.ReadVersionInfo, ConnectToModuleFirst);

                if (mConnectedToDevice == false)
                {
                    lReturnCode = ReadVersionInfoReturnCodes.NotConnectedToModule;
                }
                else if (lData == null)
                {
                    lReturnCode = ReadVersionInfoReturnCodes.ErrorReadingData;
                }
                else if (lData.Length < 9)
                {
                    lReturnCode = ReadVersionInfoReturnCodes.ErrorDecoding;
                }
                else
                {
                    int lOffset = 8;
                    string lHardware;

                    Version = new VersionInfo();
                    Version.SoftwareVersion[0] = BitConverter.ToUInt32(lData, 0);
                    Version.SoftwareVersion[1] = BitConverter.ToUInt32(lData, 4);
                    lHardware = FtdiDeviceLink.ReadString(lData, ref lOffset);
                    // The array is one character longer than the text, so its last element stays
                    // '\0'. For example, "V3" becomes {'V', '3', '\0'}.
                    Version.HardwareVersion = new char[lHardware.Length + 1];
                    lHardware.CopyTo(0, Version.HardwareVersion, 0, lHardware.Length);
                    lReturnCode = ReadVersionInfoReturnCodes.Success;
                }
            }
            catch (Exception)
            {
                lReturnCode = ReadVersionInfoReturnCodes.Exception;
            }

            if (DisconnectFromModuleAfterRead == true)
            {
                DisconnectFromDevice();
            }
            return lReturnCode;
        }

        /// <summary>
        /// The master parameter file (Device.MasterParm layout, checksum checked). A module with no
        /// configuration refuses the read.
        /// </summary>
        public ReadMasterParmReturnCodes GetMasterParmFromDevice(ref Device.MasterParm MasterParm, bool ConnectToModuleFirst, bool DisconnectFromModuleAfterRead)
        {
            ReadMasterParmReturnCodes lReturnCode = ReadMasterParmReturnCodes.NotSet;

            try
            {
                byte[] lData = ReadFromModule(Cmd.ReadMasterParm, ConnectToModuleFirst);

                if (mConnectedToDevice == false)
                {
                    lReturnCode = ReadMasterParmReturnCodes.NotConnectedToModule;
                }
                else if (lData == null)
                {
                    lReturnCode = ReadMasterParmReturnCodes.ErrorReadingData;
                }
                else
                {
                    // ParseMasterParm does the length and checksum checks and returns its own
                    // code, which becomes the result here.
                    lReturnCode = ParseMasterParm(lData, ref MasterParm);
                }
            }
            catch (Exception)
            {
                lReturnCode = ReadMasterParmReturnCodes.Exception;
            }

            if (DisconnectFromModuleAfterRead == true)
            {
                DisconnectFromDevice();
            }
            return lReturnCode;
        }

        #endregion

        #region Writes

        /// <summary>
        /// Writes an application (the module deletes its old one first) or a master parameter file:
        /// WriteStart with the type and length, WriteData packets with their offset, WriteEnd with the
        /// 32-bit sum of the bytes, which the module checks before it keeps the data.
        /// </summary>
        public DataWriteReturnCodes WriteDataToModule(byte[] Data, InlineSpeedoDataWriteTypes WriteType)
        {
            DataWriteReturnCodes lReturnCode = DataWriteReturnCodes.WRITE_RC_NOT_SET;
            int lWritten = 0;
            uint lSum = 0;

            try
            {
                // This early return sits inside the try, so an unconnected call raises neither the
                // completion status nor FileWriteCompleted. A null Data throws inside the try and
                // ends as WRITE_RC_EXCEPTION.
                if (mConnectedToDevice == false)
                {
                    return DataWriteReturnCodes.WRITE_RC_NOT_CONNECTED;
                }

                HandleDataWriteStatus("Starting write of " + WriteType.ToString());
                if (FileWriteStarted != null)
                {
                    FileWriteStarted(new FileWriteStartedEventArgs(Data.Length));
                }

                // The start payload is byte 0 for the write type, then bytes 1–4 for the data
                // length in BitConverter byte order.
                byte[] lStart = new byte[5];
                lStart[0] = (byte)WriteType;
                BitConverter.GetBytes((UInt32)Data.Length).CopyTo(lStart, 1);
                if (mLink.Transact((byte)Cmd.WriteStart, lStart, 3000) == null)
                {
                    HandleDataWriteStatus("The module refused the write");
                    lReturnCode = DataWriteReturnCodes.WRITE_RC_START_REFUSED;
                }
                else
                {
                    lReturnCode = DataWriteReturnCodes.WRITE_RC_SUCCESS;
                    while (lWritten < Data.Length)
                    {
                        // For a length of 2 × DATA_PACKET_SIZE + 10, three packets go out, at
                        // offsets 0, DATA_PACKET_SIZE and 2 × DATA_PACKET_SIZE, and the last one
                        // carries 10 bytes.
                        int lLength = Math.Min(DATA_PACKET_SIZE, Data.Length - lWritten);
                        byte[] lPacket = new byte[lLength + 4];

                        BitConverter.GetBytes((UInt32)lWritten).CopyTo(lPacket, 0);
                        Array.Copy(Data, lWritten, lPacket, 4, lLength);
                        if (mLink.Transact((byte)Cmd.WriteData, lPacket, 2000) == null)
                        {
                            HandleDataWriteStatus("Error writing packet at " + lWritten.ToString());
                            lReturnCode = DataWriteReturnCodes.WRITE_RC_PACKET_FAILED;
                            break;
                        }
                        // The sum covers only bytes whose packet was acknowledged, and uint wraps
                        // silently on overflow. For example, the bytes 1, 2 and 255 sum to 258.
                        for (int i = 0; i < lLength; i++)
                        {
                            lSum += Data[lWritten + i];
                        }
                        lWritten += lLength;

                        HandleDoApplicationEvents();
                        if (DataPacketWritten != null)
                        {
                            // lWritten has already been advanced here, so the last event reports
                            // the full length, which is 100 percent.
                            DataPacketWritten(new InlineSpeedometerFilePacketWrittenEventArgs(lWritten, Data.Length));
                        }
                    }

                    // Thanks to the short-circuit, WriteEnd is sent only when every packet
                    // succeeded. Empty Data skips the loop and sends WriteEnd with a sum of 0.
                    if (lReturnCode == DataWriteReturnCodes.WRITE_RC_SUCCESS &&
                        mLink.Transact((byte)Cmd.WriteEnd, BitConverter.GetBytes(lSum), 3000) == null)
                    {
                        HandleDataWriteStatus("The module did not accept the data");
                        lReturnCode = DataWriteReturnCodes.WRITE_RC_VERIFY_FAILED;
                    }
                }
            }
            catch (Exception)
            {
                lReturnCode = DataWriteReturnCodes.WRITE_RC_EXCEPTION;
            }

            // Only a successful application write marks the application valid. A master parameter
            // write leaves the flag unchanged.
            if (lReturnCode == DataWriteReturnCodes.WRITE_RC_SUCCESS && WriteType == InlineSpeedoDataWriteTypes.WRITE_APP_DEL_ADD_APP)
            {
                mApplicationIsValid = true;
            }
            HandleDataWriteStatus("Write ended - " + lReturnCode.ToString());
            if (FileWriteCompleted != null)
            {
                FileWriteCompleted(new FileWriteCompleteEventArgs(lReturnCode == DataWriteReturnCodes.WRITE_RC_SUCCESS));
            }
            return lReturnCode;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Opens the chip (by serial number, or by location when SerialNumber is null), pings it and
        /// starts the link; only an ISC1 or ISC2 hardware id is taken.
        /// </summary>
        private ConnectToDeviceReturnCodes ConnectToDevice(string SerialNumber, long Location)
        {
            byte[] lInfo;
            ConnectToDeviceReturnCodes lReturnCode;

            HandleDeviceConnectionStatus("Testing for connected device");
            // The flag is cleared before the attempt, so a failed connect always leaves the object
            // disconnected.
            mConnectedToDevice = false;
            lReturnCode = mLink.ConnectToModule(SerialNumber, Location, new UInt16[] { ISC1_HARDWARE_ID, ISC2_HARDWARE_ID }, out lInfo);
            if (lReturnCode == ConnectToDeviceReturnCodes.Connected)
            {
                // The module reports application version 0 when it holds no valid application.
                byte[] lVersion = mLink.Transact((byte)Cmd.ReadVersionInfo, new byte[0]);
                // A reply shorter than 4 bytes, or no reply at all, also counts as no valid
                // application.
                mApplicationIsValid = (lVersion != null && lVersion.Length >= 4 && BitConverter.ToUInt32(lVersion, 0) != 0);
                // The link accepts only the two listed ids, so any id other than ISC1 is taken to
                // be ISC2. On failure the previous device type is kept.
                mConnectedDeviceType = (FtdiDeviceLink.HardwareIdOf(lInfo) == ISC1_HARDWARE_ID) ?
                    InlineSpeedoConnectedDeviceTypes.InlineSpeedoV1or3 : InlineSpeedoConnectedDeviceTypes.InlineSpeedoV2;
            }

            if (lReturnCode == ConnectToDeviceReturnCodes.Connected)
            {
                HandleDeviceConnectionStatus("Connected to inline module");
                mConnectedToDevice = true;
                mConnectedFtdiSerialNumber = (SerialNumber != null) ? SerialNumber : "";
                mConnectedFtdiDeviceLocation = Location;
            }
            else
            {
                HandleDeviceConnectionStatus("Could not connect to device, error - " + lReturnCode.ToString());
                // Closes the link's port after a failed attempt before SearchAndConnectToDevice
                // tries the next chip.
                DisconnectFromDevice();
            }
            return lReturnCode;
        }

        private byte[] ReadFromModule(Cmd ReadCmd, bool ConnectToModuleFirst)
        {
            // Searches only when the caller asked for it and no connection exists. The search
            // takes the first chip that answers, not any particular one.
            if (mConnectedToDevice == false && ConnectToModuleFirst == true)
            {
                SearchAndConnectToDevice(true, true, true, false);
            }
            if (mConnectedToDevice == false)
            {
                // The read methods check mConnectedToDevice before this null, so a null here
                // reports as NotConnectedToModule.
                return null;
            }
            return mLink.Transact((byte)ReadCmd, new byte[0]);
        }

        private ReadMasterParmReturnCodes ParseMasterParm(byte[] Data, ref Device.MasterParm MasterParm)
        {
            int lOffset = 0;
            uint lSum = 0;

            // The length must match SIZE_WITH_CHECKSUM exactly. The last 4 bytes hold the 32-bit
            // sum of all the bytes before them, so bytes summing to 0x1234 must end with 34 12 00
            // 00.
            if (Data.Length != Device.MasterParm.SIZE_WITH_CHECKSUM)
            {
                return ReadMasterParmReturnCodes.ErrorDecoding;
            }
            for (int i = 0; i < Data.Length - 4; i++)
            {
                lSum += Data[i];
            }
            if (lSum != BitConverter.ToUInt32(Data, Data.Length - 4))
            {
                return ReadMasterParmReturnCodes.ErrorChecksum;
            }

            // MasterParm is filled in place from here on. If the AltCnt check fails, the caller's
            // structure is left partly filled.
            InlineSpeedometer.InitMasterParamStructure(ref MasterParm);
            // The layout runs in this order: Name (NAME_SIZE bytes), PAD_COUNT 4-byte words,
            // AltCnt, then ALT_TAB_SIZE pairs of Id and Scaler, each 4 bytes.
            Array.Copy(Data, 0, MasterParm.Name, 0, Device.MasterParm.NAME_SIZE);
            lOffset = Device.MasterParm.NAME_SIZE;
            for (int i = 0; i < Device.MasterParm.PAD_COUNT; i++)
            {
                MasterParm.Pad[i] = BitConverter.ToUInt32(Data, lOffset);
                lOffset += 4;
            }
            MasterParm.AltCnt = BitConverter.ToUInt32(Data, lOffset);
            lOffset += 4;
            if (MasterParm.AltCnt > Device.MasterParm.ALT_TAB_SIZE)
            {
                return ReadMasterParmReturnCodes.ErrorConvertingToStruct;
            }
            // All ALT_TAB_SIZE entries are read whatever AltCnt says. AltCnt only has to be no
            // larger than the table.
            for (int i = 0; i < Device.MasterParm.ALT_TAB_SIZE; i++)
            {
                MasterParm.AltTab[i].Id = BitConverter.ToUInt32(Data, lOffset);
                MasterParm.AltTab[i].Scaler = BitConverter.ToUInt32(Data, lOffset + 4);
                lOffset += 8;
            }
            return ReadMasterParmReturnCodes.Success;
        }

        private void HandleDoApplicationEvents()
        {
            if (DoApplicationEvents != null)
            {
                DoApplicationEvents();
            }
        }

        private void HandleDeviceConnectionStatus(string StatusText)
        {
            if (GetDeviceConnectionStatus != null)
            {
                GetDeviceConnectionStatus(new InlineSpeedoStatusEventArgs(StatusText));
            }
        }

        private void HandleDataWriteStatus(string Message)
        {
            if (InlineSpeedoDataWriteStatus != null)
            {
                InlineSpeedoDataWriteStatus(new InlineSpeedometerDataWriteStatusEventArgs(Message));
            }
        }

        #endregion
    }
}
