using System;
using System.Threading;

using FTD2XX_Net;
using FtdiCommunitcationsLib.DataClasses;
using FtdiCommunitcationsLib.Enums;

namespace FtdiCommunitcationsLib
{
    /// <summary>
    /// The Interceptor APP and MAP modules over their FT232R chip: production record, reprogram flag
    /// and application and tune file writes, on the device link (FtdiDeviceLink).
    /// </summary>
    public class InterceptorFtdiComm
    {
        #region Events

        public event DoApplicationEventsHandler DoApplicationEvents;
        public event InterceptorStatusEventHandler GetDeviceConnectionStatus;
        public event InterceptorReadProductionDataEventHandler ReadProductionDataStatus;
        public event FilePacketWrittenEvenHandler FilePacketWritten;

        #endregion

        #region Commands

        public enum Cmd : byte
        {
            ReadProductionData = 0x80,
            SetReprogramFlag = 0x81,
            FileWriteStart = 0x82,
            FileWriteData = 0x83,
            FileWriteEnd = 0x84,
        }

        #endregion

        #region Fields

        /// <summary>
        /// Hardware id of the Interceptor modules in the LinkStart info.
        /// </summary>
        public const UInt16 INTERCEPTOR_HARDWARE_ID = 0x0860;

        /// <summary>
        /// An application file starts with the bootloader's area, which is not written; the update
        /// scales its progress bar to the file length less this size.
        /// </summary>
        public const int APPLICATION_FILE_BOOTLOADER_SIZE = 5376;

        /// <summary>
        /// File bytes in one write packet (the packet also carries a 4-byte offset).
        /// </summary>
        private const int FILE_PACKET_SIZE = FtdiDeviceLink.MAX_DATA_PAYLOAD - 4;

        private FtdiDeviceLink mLink = null;
        private bool mConnectedToDevice = false;
        private string mFtdiSerialNumber = "";
        private ConnectedDeviceTypes mConnectedDeviceType = ConnectedDeviceTypes.NotSet;
        // The record read at the last connect, which sets mConnectedDeviceType.
        private ProductionData mConnectProductionData = new ProductionData();

        #endregion

        #region Constructor

        public InterceptorFtdiComm()
        {
            mLink = new FtdiDeviceLink(HandleDoApplicationEvents);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The FTDI serial number ConnectToDeviceBySerialNumber connects to.
        /// </summary>
        public string FtdiSerialNumber
        {
            get { return mFtdiSerialNumber; }
            set { mFtdiSerialNumber = value; }
        }

        /// <summary>
        /// The connected module and its mode, from its production record.
        /// </summary>
        public ConnectedDeviceTypes ConnectedDeviceType
        {
            get { return mConnectedDeviceType; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The number of FT232R chips that can be opened, without connecting to any.
        /// </summary>
        public int TestForDevicePresent()
        {
            return FtdiDeviceLink.CountOpenableDevices();
        }

        /// <summary>
        /// Connects to the first FT232R chip that answers as an Interceptor.
        /// </summary>
        public ConnectToDeviceReturnCodes ConnectToDevice(bool ClosePortIfOpen, bool SilentConnectionChangedEvent, bool FullConnect)
        {
            SharpFTD2XX lFtdi = new SharpFTD2XX();
            ConnectToDeviceReturnCodes lReturnCode = ConnectToDeviceReturnCodes.CantOpenPort;

            if (lFtdi.LoadDeviceList(SharpFTD2XX.FT_Device.FT_DEVICE_232R) == true)
            {
                for (int i = 0; i < lFtdi.FtdiDevices.Length; i++)
                {
                    lReturnCode = ConnectToDevice(lFtdi.FtdiDevices[i].SerialNumber);
                    if (lReturnCode == ConnectToDeviceReturnCodes.Connected)
                    {
                        break;
                    }
                }
            }
            return lReturnCode;
        }

        /// <summary>
        /// Connects to the chip named by FtdiSerialNumber.
        /// </summary>
        public ConnectToDeviceReturnCodes ConnectToDeviceBySerialNumber(bool ClosePortIfOpen, bool SilentConnectionChangedEvent, bool FullConnect)
        {
            return ConnectToDevice(mFtdiSerialNumber);
        }

        /// <summary>
        /// Reads the production record, connecting to the first Interceptor found when not connected
        /// and ConnectIfNotConnected is set.
        /// </summary>
        public ProductionData ReadProductionData(bool ConnectIfNotConnected)
        {
            if (mConnectedToDevice == false && ConnectIfNotConnected == true)
            {
                ConnectToDevice(true, true, true);
            }
            return ReadProductionDataFromDevice();
        }

        /// <summary>
        /// As ReadProductionData, connecting by FtdiSerialNumber.
        /// </summary>
        public ProductionData ReadProductionDataBySerialNumber(bool ConnectIfNotConnected)
        {
            if (mConnectedToDevice == false && ConnectIfNotConnected == true)
            {
                ConnectToDeviceBySerialNumber(true, true, true);
            }
            return ReadProductionDataFromDevice();
        }

        /// <summary>
        /// Tells an APP module to start its bootloader for an application write. On success the
        /// connection is made again and ConnectedDeviceType holds the new mode.
        /// </summary>
        public bool SetReprogramFlag()
        {
            if (mConnectedToDevice == false || mLink.Transact((byte)Cmd.SetReprogramFlag, new byte[0]) == null)
            {
                return false;
            }

            // The module restarts into its bootloader
            string lSerialNumber = mFtdiSerialNumber;
            DisconnectFromDevice();
            Thread.Sleep(100);
            return ConnectToDevice(lSerialNumber) == ConnectToDeviceReturnCodes.Connected;
        }

        public bool WriteApplicationFileToMapDevice(ref byte[] FileIn)
        {
            return WriteFile(FileType.MAP_APP, ref FileIn, APPLICATION_FILE_BOOTLOADER_SIZE);
        }

        public bool WriteApplicationFileToAppDevice(ref byte[] FileIn)
        {
            return WriteFile(FileType.APP, ref FileIn, APPLICATION_FILE_BOOTLOADER_SIZE);
        }

        public bool WriteTuneFileToMapDevice(ref byte[] FileIn)
        {
            return WriteFile(FileType.MAP_TUNE, ref FileIn, 0);
        }

        public bool WriteTuneFileToAppDevice(ref byte[] FileIn)
        {
            return WriteFile(FileType.APP_TUNE, ref FileIn, 0);
        }

        public void DisconnectFromDevice()
        {
            if (mConnectedToDevice == true)
            {
                HandleDeviceConnectionStatus("Disconnecting from device");
            }
            mConnectedToDevice = false;
            mConnectedDeviceType = ConnectedDeviceTypes.NotSet;
            mLink.ClosePort();
        }

        /// <summary>
        /// Connects to one chip, reads the production record and disconnects: the module type, or
        /// Unknown when the chip does not answer as an Interceptor.
        /// </summary>
        public ConnectedDeviceTypes TestForConnectedInterceptorDevice(string FtdiSerialNumber, ref ProductionData ProductionDataOut)
        {
            ConnectedDeviceTypes lType = ConnectedDeviceTypes.Unknown;

            if (ConnectToDevice(FtdiSerialNumber) == ConnectToDeviceReturnCodes.Connected)
            {
                ProductionDataOut = mConnectProductionData;
                if (ProductionDataOut.ReturnCode == ReadProductionDataReturnCodes.Success)
                {
                    lType = ProductionDataOut.ConnectedDeviceType;
                }
            }
            DisconnectFromDevice();

            return lType;
        }

        #endregion

        #region Private Methods

        private ConnectToDeviceReturnCodes ConnectToDevice(string FtdiSerialNumber)
        {
            byte[] lInfo;
            ConnectToDeviceReturnCodes lReturnCode;

            HandleDeviceConnectionStatus("Testing for connected device");
            mConnectedToDevice = false;
            lReturnCode = mLink.ConnectToModule(FtdiSerialNumber, 0, new UInt16[] { INTERCEPTOR_HARDWARE_ID }, out lInfo);
            if (lReturnCode == ConnectToDeviceReturnCodes.Connected)
            {
                HandleDeviceConnectionStatus("Connected to device");
                mConnectedToDevice = true;
                mFtdiSerialNumber = FtdiSerialNumber;
                mConnectProductionData = ReadProductionDataFromDevice();
                mConnectedDeviceType = mConnectProductionData.ConnectedDeviceType;
            }
            else
            {
                HandleDeviceConnectionStatus("Could not connect to device, error - " + lReturnCode.ToString());
                DisconnectFromDevice();
            }
            return lReturnCode;
        }

        /// <summary>
        /// The production record: the module type byte (ConnectedDeviceTypes), then the serial
        /// number, part number, bootloader version, firmware version and tune id, each zero
        /// terminated.
        /// </summary>
        private ProductionData ReadProductionDataFromDevice()
        {
            ProductionData lData = new ProductionData();
            ReadProductionDataStates lState = ReadProductionDataStates.Start;
            byte[] lRecord = null;

            while (lState != ReadProductionDataStates.Exit)
            {
                HandleDoApplicationEvents();

                switch (lState)
                {
                    case ReadProductionDataStates.Start:
                        {
                            HandleReadProductionDataStatus("Reading production data");
                            lState = ReadProductionDataStates.CheckForConnectedDevice;
                        }
                        break;

                    case ReadProductionDataStates.CheckForConnectedDevice:
                        {
                            if (mConnectedToDevice == true)
                            {
                                lState = ReadProductionDataStates.SendDataCmd;
                            }
                            else
                            {
                                lData.ReturnCode = ReadProductionDataReturnCodes.CantConnect;
                                lState = ReadProductionDataStates.Error;
                            }
                        }
                        break;

                    case ReadProductionDataStates.SendDataCmd:
                        {
                            lRecord = mLink.Transact((byte)Cmd.ReadProductionData, new byte[0]);
                            if (lRecord != null)
                            {
                                lState = ReadProductionDataStates.ParseData;
                            }
                            else
                            {
                                lData.ReturnCode = ReadProductionDataReturnCodes.ErrorRxData;
                                lState = ReadProductionDataStates.Error;
                            }
                        }
                        break;

                    case ReadProductionDataStates.ParseData:
                        {
                            int lOffset = 1;

                            if (lRecord.Length < 6 || Enum.IsDefined(typeof(ConnectedDeviceTypes), (int)lRecord[0]) == false)
                            {
                                lData.ReturnCode = ReadProductionDataReturnCodes.ErrorParsingData;
                                lState = ReadProductionDataStates.Error;
                                break;
                            }
                            lData.ConnectedDeviceType = (ConnectedDeviceTypes)lRecord[0];
                            lData.SerialNumber = FtdiDeviceLink.ReadString(lRecord, ref lOffset);
                            lData.PartNumber = FtdiDeviceLink.ReadString(lRecord, ref lOffset);
                            lData.BootloaderVersion = FtdiDeviceLink.ReadString(lRecord, ref lOffset);
                            lData.FirmwareVersion = FtdiDeviceLink.ReadString(lRecord, ref lOffset);
                            lData.TuneId = FtdiDeviceLink.ReadString(lRecord, ref lOffset);
                            lData.ReturnCode = ReadProductionDataReturnCodes.Success;
                            lState = ReadProductionDataStates.Success;
                        }
                        break;

                    case ReadProductionDataStates.Error:
                        {
                            HandleReadProductionDataStatus("Error reading production data - " + lData.ReturnCode.ToString());
                            lState = ReadProductionDataStates.Exit;
                        }
                        break;

                    case ReadProductionDataStates.Success:
                        {
                            HandleReadProductionDataStatus("Production data read");
                            mConnectedDeviceType = lData.ConnectedDeviceType;
                            lState = ReadProductionDataStates.Exit;
                        }
                        break;

                    default:
                        lState = ReadProductionDataStates.Exit;
                        break;
                }
            }

            return lData;
        }

        /// <summary>
        /// Writes FileIn from StartOffset: FileWriteStart with the file type and length, FileWriteData
        /// packets with their offset, FileWriteEnd with the 32-bit sum of the bytes sent, which the
        /// module checks before it keeps the file. A FilePacketWritten handler that returns true
        /// cancels the write.
        /// </summary>
        private bool WriteFile(FileType Type, ref byte[] FileIn, int StartOffset)
        {
            if (mConnectedToDevice == false || FileIn == null || FileIn.Length < StartOffset)
            {
                return false;
            }

            int lTotal = FileIn.Length - StartOffset;
            int lWritten = 0;
            uint lSum = 0;
            byte[] lStart = new byte[5];

            lStart[0] = (byte)Type;
            BitConverter.GetBytes((UInt32)lTotal).CopyTo(lStart, 1);
            if (mLink.Transact((byte)Cmd.FileWriteStart, lStart, 3000) == null)
            {
                HandleDeviceConnectionStatus("The module refused the " + Type.ToString() + " file");
                return false;
            }

            while (lWritten < lTotal)
            {
                int lLength = Math.Min(FILE_PACKET_SIZE, lTotal - lWritten);
                byte[] lPacket = new byte[lLength + 4];

                BitConverter.GetBytes((UInt32)lWritten).CopyTo(lPacket, 0);
                Array.Copy(FileIn, StartOffset + lWritten, lPacket, 4, lLength);
                if (mLink.Transact((byte)Cmd.FileWriteData, lPacket, 2000) == null)
                {
                    HandleDeviceConnectionStatus("Error writing file at offset " + lWritten.ToString());
                    return false;
                }
                for (int i = 0; i < lLength; i++)
                {
                    lSum += FileIn[StartOffset + lWritten + i];
                }
                lWritten += lLength;

                HandleDoApplicationEvents();
                if (FilePacketWritten != null && FilePacketWritten(new FilePacketWrittenEventArgs(lWritten, lTotal)) == true)
                {
                    HandleDeviceConnectionStatus("File write canceled");
                    return false;
                }
            }

            return mLink.Transact((byte)Cmd.FileWriteEnd, BitConverter.GetBytes(lSum), 3000) != null;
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
                GetDeviceConnectionStatus(new InterceptorStatusEventArgs(StatusText));
            }
        }

        private void HandleReadProductionDataStatus(string StatusText)
        {
            if (ReadProductionDataStatus != null)
            {
                ReadProductionDataStatus(new InterceptorStatusEventArgs(StatusText));
            }
        }

        #endregion
    }
}
