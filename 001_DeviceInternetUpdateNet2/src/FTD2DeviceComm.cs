using System;
using System.Text;
using System.Threading;
using FTD2XX_Net;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// The link to a PP4/CTS tuner over its FTDI USB port. Frames are A0 C9 LEN CMD DATA CK, the
    /// replies carry the command byte back (A0 C9 00 EE CK refuses a command), at most 128 data
    /// bytes a frame, so memory moves in pages by address. Progress of reads and writes is shown on
    /// the main form's status bar.
    /// </summary>
    public class FTD2DeviceComm
    {
        #region Enumerations
        /// <summary>
        /// Result of reading a module's GM seed.
        /// </summary>
        public enum GmSdRt
        {
            NotSet,
            NotRequired,
            HasSd
        }

        /// <summary>
        /// Result of reading a module's GM key.
        /// </summary>
        public enum GmKyRt
        {
            NotSet,
            NotRequired,
            KyNotSet
        }

        /// <summary>
        /// Commands of the link. 00 and 01 are common to every device on the link, 0x30 to 0x4F
        /// belong to this family.
        /// </summary>
        private enum Cmd : byte
        {
            Ping = 0x00,
            LinkStart = 0x01,
            SessionStart = 0x30,
            SessionEnd = 0x31,
            SetCommSpeed = 0x32,
            IdRequest = 0x33,
            GetMemoryMapEntry = 0x34,
            GetDeviceStatus = 0x35,
            GetCalibrationEntry = 0x36,
            GetErrorEntry = 0x37,
            GetValue = 0x38,
            GetSegmentMapEntry = 0x39,
            MemoryRead = 0x3A,
            MemoryWriteStart = 0x3B,
            MemoryWrite = 0x3C,
            MemoryWriteEnd = 0x3D,
            Acknowledge = 0x3E,
            SetUseCount = 0x3F,
            GetEcmFlags = 0x40,
            SetEcmFlags = 0x41,
            SetLoaderOption = 0x42,
            LoaderTuneSetup = 0x43,
            SetTuneName = 0x44,
            GetTuneName = 0x45,
            SetProgrammedStatus = 0x46,
            Reinitialize = 0x47,
            GetGmSd = 0x48,
            GetGmKy = 0x49,
            WriteGmKy = 0x4A,
            Refused = 0xEE
        }

        /// <summary>
        /// The values GetValue reads, one 32-bit number each.
        /// </summary>
        private enum DeviceValues : byte
        {
            FirmwareVersion = 0,
            ProductType = 1,
            PlatformType = 2,
            CoreVersion = 3,
            KamDataFileVersion = 4,
            DataFileVersion = 5,
            DeviceType = 6,
            UseCount = 7
        }

        private enum LoaderOptions : byte
        {
            AllowBackToStock = 0,
            CalReaderMode = 1
        }

        private enum TuneNameKinds : byte
        {
            CustomName = 0,
            FileName = 1
        }

        private enum ScanStates
        {
            Start,
            LoadDeviceList,
            OpenPort,
            StartLink,
            StartSession,
            NextDevice,
            DeviceFound,
            DeviceNotFound,
            Exit
        }

        private enum WriteStates
        {
            Start,
            WriteStart,
            WritePacket,
            WriteEnd,
            Error,
            Success,
            Exit
        }
        #endregion

        #region Constants
        public const UInt32 MAX_DATA_PAYLOAD = 128;
        /// <summary>
        /// Data bytes of one write packet; a segment byte and a 4-byte address go before them.
        /// </summary>
        private const UInt32 WRITE_DATA_PAYLOAD = 120;
        private const UInt16 PP4_HARDWARE_ID = 0x0410;
        private const UInt32 DEFAULT_BAUD_RATE = 57600;
        private const UInt32 RX_TIMEOUT = 1000;
        private const UInt32 SHORT_RX_TIMEOUT = 100;
        private const UInt32 TX_TIMEOUT = 1000;
        private const int PACKET_RETRIES = 3;
        #endregion

        #region Fields
        private frmDeviceUpdateApplicationMain mMainForm;
        private SharpFTD2XX mFtdiPort = null;
        private bool mDeviceIsOpen = false;
        private UInt32 mBaudRate = DEFAULT_BAUD_RATE;
        private string mRxDataBufForDebug = "";
        private byte[] mLastReply = new byte[0];
        private string mSavedStatusText = "";
        private bool mSavedProgressBarVisible = false;
        /// <summary>
        /// The seed the tuner hands out when a session starts; with the serial number it makes the
        /// transaction id sent to the update server.
        /// </summary>
        public UInt64 mSeed = 0;
        #endregion

        #region Constructors
        public FTD2DeviceComm(frmDeviceUpdateApplicationMain MainForm)
        {
            mMainForm = MainForm;
        }
        #endregion

        #region Properties
        public bool DeviceIsOpen
        {
            get { return mDeviceIsOpen; }
        }

        /// <summary>
        /// The data of the tuner's last reply to a failed write in hex (EE when it refused, "No
        /// reply" when it did not answer), or "" when the last write worked.
        /// </summary>
        public string RxDataBufForDebug
        {
            get { return mRxDataBufForDebug; }
        }
        #endregion

        #region Port and connection
        /// <summary>
        /// True when the FTDI D2XX driver library can be loaded.
        /// </summary>
        public bool CheckForUsbDrivers()
        {
            try
            {
                SharpFTD2XX ftdi = new SharpFTD2XX();
                ftdi.LoadDeviceList();
                return ftdi.LastReturnCode != SharpFTD2XX.ReturnCodes.FTD2XXDLL_UNABLE_TO_LOAD_LIBRARY;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Looks for the tuner with FTDI serial number FtdiSerialNumber (any PP4 tuner when it is
        /// empty), opens it and starts a session; StartBootloader starts it in the loader's update
        /// mode. Returns true with the port open when a tuner answered.
        /// </summary>
        public bool ScanForDevice(bool StartBootloader, string FtdiSerialNumber)
        {
            ScanStates state = ScanStates.Start;
            int deviceIndex = 0;
            bool found = false;

            while (state != ScanStates.Exit)
            {
                switch (state)
                {
                    case ScanStates.Start:
                        if (mDeviceIsOpen)
                        {
                            ClosePort(0);
                        }
                        mSeed = 0;
                        mBaudRate = DEFAULT_BAUD_RATE;
                        mFtdiPort = new SharpFTD2XX();
                        state = ScanStates.LoadDeviceList;
                        break;
                    case ScanStates.LoadDeviceList:
                        if (mFtdiPort.LoadDeviceList() && mFtdiPort.FtdiDevices != null)
                        {
                            deviceIndex = 0;
                            state = ScanStates.OpenPort;
                        }
                        else
                        {
                            state = ScanStates.DeviceNotFound;
                        }
                        break;
                    case ScanStates.OpenPort:
                        if (deviceIndex >= mFtdiPort.FtdiDevices.Length)
                        {
                            state = ScanStates.DeviceNotFound;
                        }
                        else if (!String.IsNullOrEmpty(FtdiSerialNumber) && mFtdiPort.FtdiDevices[deviceIndex].SerialNumber != FtdiSerialNumber)
                        {
                            deviceIndex++;
                        }
                        else if (mFtdiPort.OpenDevice(mFtdiPort.FtdiDevices[deviceIndex].SerialNumber))
                        {
                            mDeviceIsOpen = true;
                            SetUpPort();
                            state = ScanStates.StartLink;
                        }
                        else
                        {
                            state = ScanStates.NextDevice;
                        }
                        break;
                    case ScanStates.StartLink:
                        state = (PingDevice() && StartLink()) ? ScanStates.StartSession : ScanStates.NextDevice;
                        break;
                    case ScanStates.StartSession:
                        state = StartSession(StartBootloader) ? ScanStates.DeviceFound : ScanStates.NextDevice;
                        break;
                    case ScanStates.NextDevice:
                        ClosePort(0);
                        deviceIndex++;
                        state = ScanStates.OpenPort;
                        break;
                    case ScanStates.DeviceFound:
                        found = true;
                        state = ScanStates.Exit;
                        break;
                    case ScanStates.DeviceNotFound:
                        found = false;
                        state = ScanStates.Exit;
                        break;
                    case ScanStates.Exit:
                        break;
                }
            }
            return found;
        }

        /// <summary>
        /// 8 data bits, 1 stop bit, no parity, no flow control, the link's time-outs and the
        /// current speed; both buffers are purged.
        /// </summary>
        public void SetUpPort()
        {
            if (mFtdiPort == null || !mDeviceIsOpen)
            {
                return;
            }
            mFtdiPort.SetDataCharacteristics(SharpFTD2XX.FtWordLengths.FT_BITS_8, SharpFTD2XX.FtStopBits.FT_STOP_BITS_1, SharpFTD2XX.FtParity.FT_PARITY_NONE);
            mFtdiPort.SetFlowControl(SharpFTD2XX.FtFlowControl.FT_FLOW_NONE, 0x00, 0x00);
            mFtdiPort.SetTimeOuts(RX_TIMEOUT, TX_TIMEOUT);
            mFtdiPort.SetBaudRate((int)mBaudRate);
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);
        }

        /// <summary>
        /// Restarts the tuner by flipping its reset line (RTS): set, purge, clear.
        /// </summary>
        public void SetHardwareLines()
        {
            if (mFtdiPort == null || !mDeviceIsOpen)
            {
                return;
            }
            mFtdiPort.SetRts();
            Thread.Sleep(10);
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);
            mFtdiPort.ClearRts();
            Thread.Sleep(10);
        }

        /// <summary>
        /// Ends the session (the tuner saves what it holds to its card), waits FlushTime
        /// milliseconds for it to finish, then closes the port.
        /// </summary>
        public void CloseDevice(int FlushTime)
        {
            if (mFtdiPort == null || !mDeviceIsOpen)
            {
                return;
            }
            byte[] data = new byte[] { (byte)(FlushTime > 0 ? 1 : 0) };
            SendCommand(Cmd.SessionEnd, data, SHORT_RX_TIMEOUT);
            Wait(FlushTime);
            ClosePort(0);
        }

        /// <summary>
        /// Closes the port after Delay milliseconds, without telling the tuner.
        /// </summary>
        public void ClosePort(int Delay)
        {
            Wait(Delay);
            if (mFtdiPort != null && mDeviceIsOpen)
            {
                mFtdiPort.CloseDevice();
            }
            mDeviceIsOpen = false;
        }

        /// <summary>
        /// Tells the tuner to change its link speed to BaudRate.
        /// </summary>
        public bool SetDeviceBaudRate(UInt32 BaudRate)
        {
            return SendCommand(Cmd.SetCommSpeed, GetBytes(BaudRate)) != null;
        }

        /// <summary>
        /// Changes the FTDI port to BaudRate and checks that the tuner answers at that speed.
        /// </summary>
        public bool SetFtdiSpeed(UInt32 BaudRate)
        {
            if (mFtdiPort == null || !mDeviceIsOpen)
            {
                return false;
            }
            mBaudRate = BaudRate;
            mFtdiPort.SetBaudRate((int)BaudRate);
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);
            return PingDevice();
        }

        /// <summary>
        /// Acknowledges the tuner, which drops a write it could not finish.
        /// </summary>
        public bool SendAck()
        {
            return SendCommand(Cmd.Acknowledge, new byte[0]) != null;
        }

        /// <summary>
        /// Reads whatever the tuner sends by itself, up to Buffer.Length bytes; returns the count.
        /// </summary>
        public UInt32 ReadDataDirect(ref byte[] Buffer)
        {
            if (mFtdiPort == null || !mDeviceIsOpen)
            {
                return 0;
            }
            return mFtdiPort.Read(ref Buffer, (UInt32)Buffer.Length);
        }

        /// <summary>
        /// Tells the tuner to rebuild its files on the next start.
        /// </summary>
        public bool ReinitializeDevice()
        {
            return SendCommand(Cmd.Reinitialize, new byte[0]) != null;
        }
        #endregion

        #region Identification and status
        /// <summary>
        /// Reads the identification and the memory map into Info.
        /// </summary>
        public bool GetDeviceInformation(ref DeviceIdentificationInfoData Info)
        {
            byte[] reply = SendCommand(Cmd.IdRequest, new byte[0]);
            if (reply == null || reply.Length < 10)
            {
                return false;
            }
            int index = 10;
            Info.InfoStructerVersion = reply[0];
            Info.InitializationFlag = reply[1];
            Info.MaxPacketSize = (UInt16)GetUInt(reply, 2, 2);
            Info.CommSpeedMask = GetUInt(reply, 4, 4);
            Info.WormCodeSegment = reply[8];
            Info.MemorySegmentCount = reply[9];
            Info.PartNumber = GetString(reply, ref index);
            Info.SerialNumber = GetString(reply, ref index);
            Info.DeviceHardwareVersion = GetString(reply, ref index);
            Info.DeviceSoftwareVersion = GetString(reply, ref index);
            Info.SupportedDeviceCommSpeeds = new BaudRates().GetBaudRatesInBitMask(Info.CommSpeedMask);
            Info.SegmentMemoryMap = new DeviceSegmentMemoryMap[0];
            Info.MemoryMap = new DeviceMemoryMap[Info.MemorySegmentCount];
            for (int i = 0; i < Info.MemorySegmentCount; i++)
            {
                reply = SendCommand(Cmd.GetMemoryMapEntry, new byte[] { (byte)i });
                if (reply == null || reply.Length < 10)
                {
                    return false;
                }
                Info.MemoryMap[i].memorySegmentNum = reply[0];
                Info.MemoryMap[i].memoryType = reply[1];
                Info.MemoryMap[i].startAddress = GetUInt(reply, 2, 4);
                Info.MemoryMap[i].memorySize = GetUInt(reply, 6, 4);
            }
            return true;
        }

        /// <summary>
        /// Reads the status, its calibrations and its errors into Status.
        /// </summary>
        public bool GetDeviceStatus(ref DeviceStatusInfoData Status)
        {
            byte[] reply = SendCommand(Cmd.GetDeviceStatus, new byte[0]);
            if (reply == null || reply.Length < 7)
            {
                return false;
            }
            int index = 7;
            Status.StatusStructerVersion = reply[0];
            Status.UsageType = reply[1];
            Status.UsesRemaining = reply[2];
            Status.StatusMask = (UInt16)GetUInt(reply, 3, 2);
            Status.CalibrationCount = reply[5];
            Status.ErrorCount = reply[6];
            Status.CurrentVin = GetString(reply, ref index);
            Status.CalibrationInfo = new DeviceCalibrationInfo[Status.CalibrationCount];
            for (int i = 0; i < Status.CalibrationCount; i++)
            {
                reply = SendCommand(Cmd.GetCalibrationEntry, new byte[] { (byte)i });
                if (reply == null || reply.Length < 11)
                {
                    return false;
                }
                index = 11;
                Status.CalibrationInfo[i].Required = reply[0] != 0;
                Status.CalibrationInfo[i].Supported = reply[1] != 0;
                Status.CalibrationInfo[i].MemorySegmentNum = reply[2];
                Status.CalibrationInfo[i].MemoryAddress = GetUInt(reply, 3, 4);
                Status.CalibrationInfo[i].Size = GetUInt(reply, 7, 4);
                Status.CalibrationInfo[i].CalibrationName = GetString(reply, ref index);
            }
            Status.ErrorListFields = new ErrorList[Status.ErrorCount];
            for (int i = 0; i < Status.ErrorCount; i++)
            {
                reply = SendCommand(Cmd.GetErrorEntry, new byte[] { (byte)i });
                if (reply == null || reply.Length < 6)
                {
                    return false;
                }
                Status.ErrorListFields[i].ErrorNumber = (UInt16)GetUInt(reply, 0, 2);
                Status.ErrorListFields[i].ErrorAddress = GetUInt(reply, 2, 4);
            }
            return true;
        }

        public bool GetDeviceFirmwareVersion(ref UInt32 Value)
        {
            return GetDeviceValue(DeviceValues.FirmwareVersion, ref Value);
        }

        public bool GetDeviceProductTypeValue(ref UInt32 Value)
        {
            return GetDeviceValue(DeviceValues.ProductType, ref Value);
        }

        public bool GetDevicePlatformTypeValue(ref UInt32 Value)
        {
            return GetDeviceValue(DeviceValues.PlatformType, ref Value);
        }

        public bool GetDeviceCoreVersion(ref UInt32 Value)
        {
            return GetDeviceValue(DeviceValues.CoreVersion, ref Value);
        }

        public bool GetKamDataFileVersion(ref UInt32 Value)
        {
            return GetDeviceValue(DeviceValues.KamDataFileVersion, ref Value);
        }

        public bool GetDeviceDataFileVersion(ref UInt32 Value)
        {
            return GetDeviceValue(DeviceValues.DataFileVersion, ref Value);
        }

        /// <summary>
        /// 1 marks a loader delivery device; Value is left as it is when the tuner does not answer.
        /// </summary>
        public void GetDeviceType(ref UInt32 Value)
        {
            GetDeviceValue(DeviceValues.DeviceType, ref Value);
        }

        /// <summary>
        /// The loads left on the tuner, or -1 when it does not answer.
        /// </summary>
        public int GetUseCount()
        {
            UInt32 count = 0;
            if (GetDeviceValue(DeviceValues.UseCount, ref count))
            {
                return (int)count;
            }
            return -1;
        }

        /// <summary>
        /// Sets (OpCode 0), adds (1) or subtracts (2) Count loads.
        /// </summary>
        public bool SetUseCount(int OpCode, UInt32 Count)
        {
            byte[] data = new byte[5];
            data[0] = (byte)OpCode;
            GetBytes(Count).CopyTo(data, 1);
            return SendCommand(Cmd.SetUseCount, data) != null;
        }

        /// <summary>
        /// Reads where each loader tune file type goes; SegmentMap is left as it is when the tuner
        /// does not answer.
        /// </summary>
        public void GetDeviceSegmentMemoryMap(ref DeviceSegmentMemoryMap[] SegmentMap)
        {
            DeviceSegmentMemoryMap[] map = new DeviceSegmentMemoryMap[0];
            byte[] reply = SendCommand(Cmd.GetSegmentMapEntry, new byte[] { 0 });
            if (reply == null || reply.Length < 1)
            {
                return;
            }
            int count = reply[0];
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                {
                    reply = SendCommand(Cmd.GetSegmentMapEntry, new byte[] { (byte)i });
                }
                if (reply == null || reply.Length < 14)
                {
                    return;
                }
                Array.Resize<DeviceSegmentMemoryMap>(ref map, map.Length + 1);
                map[i].FileType = GetUInt(reply, 1, 4);
                map[i].SegmentNumber = reply[5];
                map[i].Address = GetUInt(reply, 6, 4);
                map[i].Size = GetUInt(reply, 10, 4);
            }
            SegmentMap = map;
        }
        #endregion

        #region Reads
        public bool ReadExternalFlashFromDevice(ref DeviceMemoryMap Segment, ref byte[] FileOut)
        {
            return ReadSegment(Segment, ref FileOut, "Reading Tuner Flash...");
        }

        public bool ReadKamDbFromDevice(ref DeviceMemoryMap Segment, ref byte[] FileOut)
        {
            return ReadSegment(Segment, ref FileOut, "Reading KAM Database...");
        }

        public bool ReadSessionRecordsFromDevice(ref DeviceMemoryMap Segment, ref byte[] FileOut)
        {
            return ReadSegment(Segment, ref FileOut, "Reading Session Records...");
        }

        /// <summary>
        /// Reads Calibration.Size bytes of the calibration from its segment and address.
        /// </summary>
        public bool ReadCalibrationFromDevice(ref TunerUpdate1.DeviceCalibrationInfo Calibration, ref byte[] FileOut)
        {
            byte[] file = new byte[Calibration.Size];
            if (!ReadMemory((byte)Calibration.MemorySegmentNum, Calibration.MemoryAddress, ref file, "Reading Calibration " + Calibration.CalibrationName + "..."))
            {
                return false;
            }
            FileOut = file;
            return true;
        }

        /// <summary>
        /// Reads the whole segment; FileOut is replaced only when the read worked.
        /// </summary>
        private bool ReadSegment(DeviceMemoryMap Segment, ref byte[] FileOut, string StatusText)
        {
            byte[] file = new byte[Segment.memorySize];
            if (!ReadMemory(Segment.memorySegmentNum, Segment.startAddress, ref file, StatusText))
            {
                return false;
            }
            FileOut = file;
            return true;
        }

        /// <summary>
        /// Reads Buffer.Length bytes from Address of segment SegmentNumber, a page at a time, each
        /// page retried up to PACKET_RETRIES times.
        /// </summary>
        private bool ReadMemory(byte SegmentNumber, UInt32 Address, ref byte[] Buffer, string StatusText)
        {
            UInt32 offset = 0;
            UInt32 length = 0;
            byte[] data = new byte[7];
            byte[] reply = null;
            bool result = true;

            ShowProgressStart(StatusText);
            while (offset < Buffer.Length && result)
            {
                length = Math.Min(MAX_DATA_PAYLOAD, (UInt32)Buffer.Length - offset);
                data[0] = SegmentNumber;
                GetBytes(Address + offset).CopyTo(data, 1);
                data[5] = (byte)length;
                data[6] = (byte)(length >> 8);
                reply = null;
                for (int retry = 0; retry < PACKET_RETRIES && (reply == null || reply.Length != length); retry++)
                {
                    reply = SendCommand(Cmd.MemoryRead, data);
                }
                if (reply != null && reply.Length == length)
                {
                    Array.Copy(reply, 0, Buffer, offset, length);
                    offset += length;
                    ShowProgress(offset, (UInt32)Buffer.Length);
                }
                else
                {
                    result = false;
                }
            }
            ShowProgressEnd();
            return result;
        }
        #endregion

        #region Writes
        public bool WriteFileToDevice(ref TunerUpdate1.FileDetail File)
        {
            UInt32 statusCode = 0;
            return WriteFileToDevice(ref File, false, ref statusCode);
        }

        /// <summary>
        /// Writes File.File to the segment and start address the file names. When GetStatusCode is
        /// true, StatusCode receives the tuner's answer to the end of the write (0 = written).
        /// </summary>
        public bool WriteFileToDevice(ref TunerUpdate1.FileDetail File, bool GetStatusCode, ref UInt32 StatusCode)
        {
            UInt32 status = 0;
            bool result = WriteMemory((byte)File.SegmentNumber, (UInt32)File.FileType, (UInt32)File.StartAddress, File.File, (UInt32)File.FileSize, frmDeviceUpdateApplicationMain.CalculateFileChecksums(File.File), "Writing File...", ref status);
            if (GetStatusCode)
            {
                StatusCode = status;
            }
            return result;
        }

        public bool WriteFileToDevice(ref TunerUpdate1.CcFileDetail File)
        {
            UInt32 status = 0;
            return WriteMemory((byte)File.SegmentNumber, (UInt32)File.FileType, (UInt32)File.StartAddress, File.File, (UInt32)File.FileSize, frmDeviceUpdateApplicationMain.CalculateFileChecksums(File.File), "Writing Core Update...", ref status);
        }

        /// <summary>
        /// Writes the padded image of a loader tune file to its segment and address; the tuner
        /// checks it against the checksum sent with the setup info.
        /// </summary>
        public bool WriteLoaderTuneFileToDevice(ref LoaderTuneFileInfo TuneFile, int Index, string FileName, string EcmName)
        {
            UInt32 status = 0;
            return WriteMemory((byte)TuneFile.SegmentNumber, TuneFile.FileType, TuneFile.Address, TuneFile.FullImage, TuneFile.FileSize, TuneFile.CheckSum, "Writing " + EcmName + " " + FileName + " File...", ref status);
        }

        /// <summary>
        /// Starts a write (the tuner erases the area), sends the data in packets, each retried up to
        /// PACKET_RETRIES times, and ends it with the checksum, to which the tuner answers a status
        /// word (0 = written).
        /// </summary>
        private bool WriteMemory(byte SegmentNumber, UInt32 FileType, UInt32 Address, byte[] Data, UInt32 FileSize, UInt32 CheckSum, string StatusText, ref UInt32 StatusCode)
        {
            WriteStates state = WriteStates.Start;
            UInt32 offset = 0;
            UInt32 length = 0;
            byte[] packet;
            byte[] reply = null;
            bool result = false;

            while (state != WriteStates.Exit)
            {
                switch (state)
                {
                    case WriteStates.Start:
                        mRxDataBufForDebug = "";
                        StatusCode = 0;
                        ShowProgressStart(StatusText);
                        state = WriteStates.WriteStart;
                        break;
                    case WriteStates.WriteStart:
                        packet = new byte[17];
                        packet[0] = SegmentNumber;
                        GetBytes(FileType).CopyTo(packet, 1);
                        GetBytes(Address).CopyTo(packet, 5);
                        GetBytes((UInt32)Data.Length).CopyTo(packet, 9);
                        GetBytes(FileSize).CopyTo(packet, 13);
                        reply = SendCommand(Cmd.MemoryWriteStart, packet);
                        state = (reply != null) ? WriteStates.WritePacket : WriteStates.Error;
                        break;
                    case WriteStates.WritePacket:
                        if (offset >= Data.Length)
                        {
                            state = WriteStates.WriteEnd;
                            break;
                        }
                        length = Math.Min(WRITE_DATA_PAYLOAD, (UInt32)Data.Length - offset);
                        packet = new byte[5 + length];
                        packet[0] = SegmentNumber;
                        GetBytes(Address + offset).CopyTo(packet, 1);
                        Array.Copy(Data, offset, packet, 5, length);
                        reply = null;
                        for (int retry = 0; retry < PACKET_RETRIES && reply == null; retry++)
                        {
                            reply = SendCommand(Cmd.MemoryWrite, packet);
                        }
                        if (reply == null)
                        {
                            state = WriteStates.Error;
                        }
                        else
                        {
                            offset += length;
                            ShowProgress(offset, (UInt32)Data.Length);
                        }
                        break;
                    case WriteStates.WriteEnd:
                        packet = new byte[5];
                        packet[0] = SegmentNumber;
                        GetBytes(CheckSum).CopyTo(packet, 1);
                        reply = SendCommand(Cmd.MemoryWriteEnd, packet);
                        if (reply != null && reply.Length >= 2)
                        {
                            StatusCode = GetUInt(reply, 0, 2);
                        }
                        state = (reply != null && reply.Length >= 2 && StatusCode == 0) ? WriteStates.Success : WriteStates.Error;
                        break;
                    case WriteStates.Error:
                        mRxDataBufForDebug = (mLastReply.Length > 0) ? BitConverter.ToString(mLastReply).Replace("-", "") : "No reply";
                        result = false;
                        state = WriteStates.Exit;
                        break;
                    case WriteStates.Success:
                        result = true;
                        state = WriteStates.Exit;
                        break;
                    case WriteStates.Exit:
                        break;
                }
            }
            ShowProgressEnd();
            return result;
        }
        #endregion

        #region Loader settings
        /// <summary>
        /// Byte 0 is 1 when the read worked, byte 1 holds the PCM tune flags (bit n = tune n+1).
        /// </summary>
        public byte[] GetPcmFlagsFromDevice()
        {
            return GetEcmFlags(EcmTypes.PCM);
        }

        public byte[] GetTcmFlagsFromDevice()
        {
            return GetEcmFlags(EcmTypes.TCM);
        }

        /// <summary>
        /// Sets the PCM tune flags; LowerRxTimeout waits only briefly for the answer, for when the
        /// tuner starts saving its tunes on receiving them.
        /// </summary>
        public bool SetPcmFlags(byte FlagValue, bool LowerRxTimeout)
        {
            return SetEcmFlags(EcmTypes.PCM, FlagValue, LowerRxTimeout);
        }

        public bool SetTcmFlags(byte FlagValue, bool LowerRxTimeout)
        {
            return SetEcmFlags(EcmTypes.TCM, FlagValue, LowerRxTimeout);
        }

        public bool SetAllowBackToStock(bool AllowBackToStock)
        {
            return SendCommand(Cmd.SetLoaderOption, new byte[] { (byte)LoaderOptions.AllowBackToStock, (byte)(AllowBackToStock ? 1 : 0) }) != null;
        }

        public bool SetLoaderCalReaderMode(bool On)
        {
            return SendCommand(Cmd.SetLoaderOption, new byte[] { (byte)LoaderOptions.CalReaderMode, (byte)(On ? 1 : 0) }) != null;
        }

        /// <summary>
        /// Sends the setup name, then each tune file's type, module, segment, address, size and
        /// checksum, ahead of the files themselves.
        /// </summary>
        public bool SendLoaderTuneFileSetupInfo(string SetupName, ref LoaderTuneFileInfo[] TuneFiles)
        {
            byte[] name = GetAscii(SetupName, MAX_DATA_PAYLOAD - 2);
            byte[] data = new byte[2 + name.Length];
            data[0] = 0xFF;
            data[1] = (byte)TuneFiles.Length;
            name.CopyTo(data, 2);
            if (SendCommand(Cmd.LoaderTuneSetup, data) == null)
            {
                return false;
            }
            for (int i = 0; i < TuneFiles.Length; i++)
            {
                data = new byte[20];
                data[0] = (byte)i;
                data[1] = (byte)TuneFiles[i].EcuId;
                data[2] = (byte)TuneFiles[i].SegmentNumber;
                data[3] = 0;
                GetBytes(TuneFiles[i].FileType).CopyTo(data, 4);
                GetBytes(TuneFiles[i].Address).CopyTo(data, 8);
                GetBytes(TuneFiles[i].FileSize).CopyTo(data, 12);
                GetBytes(TuneFiles[i].CheckSum).CopyTo(data, 16);
                if (SendCommand(Cmd.LoaderTuneSetup, data) == null)
                {
                    return false;
                }
            }
            return true;
        }

        public bool SetTuneCustomNameForLoader(byte TuneId, string Name)
        {
            return SetTuneName(TuneNameKinds.CustomName, TuneId, Name);
        }

        public bool SetTuneFileNameForLoader(UInt32 FileType, string Name)
        {
            return SetTuneName(TuneNameKinds.FileName, FileType, Name);
        }

        /// <summary>
        /// The file name stored for a tune file type, or "" when there is none.
        /// </summary>
        public string GetTuneFileNameFromLoader(UInt32 FileType)
        {
            return GetTuneName(TuneNameKinds.FileName, FileType);
        }

        public string GetTuneCustomNameFromLoader(int TuneId)
        {
            return GetTuneName(TuneNameKinds.CustomName, (UInt32)TuneId);
        }

        public bool SetPPStatus(ProgrammedStatus Status, string VIN)
        {
            byte[] vin = GetAscii(VIN, MAX_DATA_PAYLOAD - 1);
            byte[] data = new byte[1 + vin.Length];
            data[0] = (byte)Status;
            vin.CopyTo(data, 1);
            return SendCommand(Cmd.SetProgrammedStatus, data) != null;
        }
        #endregion

        #region GM seed and key
        public GmSdRt GetGmSd(ref UInt64 Seed, int EcuType)
        {
            byte[] reply = SendCommand(Cmd.GetGmSd, new byte[] { (byte)EcuType });
            if (reply == null || reply.Length < 9)
            {
                return GmSdRt.NotSet;
            }
            if (reply[0] == 0)
            {
                return GmSdRt.NotRequired;
            }
            Seed = GetULong(reply, 1);
            return GmSdRt.HasSd;
        }

        public GmKyRt GetGmKy(ref UInt64 Key, int EcuType)
        {
            byte[] reply = SendCommand(Cmd.GetGmKy, new byte[] { (byte)EcuType });
            if (reply == null || reply.Length < 9)
            {
                return GmKyRt.NotSet;
            }
            if (reply[0] == 0)
            {
                return GmKyRt.KyNotSet;
            }
            Key = GetULong(reply, 1);
            return GmKyRt.NotRequired;
        }

        public bool WriteGmKy(UInt64 Key, int EcuType)
        {
            byte[] data = new byte[9];
            data[0] = (byte)EcuType;
            for (int i = 0; i < 8; i++)
            {
                data[1 + i] = (byte)(Key >> (i * 8));
            }
            return SendCommand(Cmd.WriteGmKy, data) != null;
        }
        #endregion

        #region Link commands
        private bool PingDevice()
        {
            return SendCommand(Cmd.Ping, new byte[0]) != null;
        }

        /// <summary>
        /// LinkStart answers core version, application version and hardware id (big-endian 16-bit
        /// each) and the serial number; only a PP4 hardware id is accepted. The family's own
        /// commands carry their numbers little-endian.
        /// </summary>
        private bool StartLink()
        {
            byte[] reply = SendCommand(Cmd.LinkStart, new byte[0]);
            if (reply == null || reply.Length < 6)
            {
                return false;
            }
            return ((reply[4] << 8) | reply[5]) == PP4_HARDWARE_ID;
        }

        /// <summary>
        /// Starts a session, in the loader's update mode when StartBootloader is set; the tuner
        /// answers the session seed.
        /// </summary>
        private bool StartSession(bool StartBootloader)
        {
            byte[] reply = SendCommand(Cmd.SessionStart, new byte[] { (byte)(StartBootloader ? 1 : 0) });
            if (reply == null || reply.Length < 8)
            {
                return false;
            }
            mSeed = GetULong(reply, 0);
            return true;
        }

        private bool GetDeviceValue(DeviceValues ValueId, ref UInt32 Value)
        {
            byte[] reply = SendCommand(Cmd.GetValue, new byte[] { (byte)ValueId });
            if (reply == null || reply.Length < 4)
            {
                return false;
            }
            Value = GetUInt(reply, 0, 4);
            return true;
        }

        private byte[] GetEcmFlags(EcmTypes Ecm)
        {
            byte[] flags = new byte[2];
            byte[] reply = SendCommand(Cmd.GetEcmFlags, new byte[] { (byte)Ecm });
            if (reply != null && reply.Length >= 1)
            {
                flags[0] = 1;
                flags[1] = reply[0];
            }
            return flags;
        }

        private bool SetEcmFlags(EcmTypes Ecm, byte FlagValue, bool LowerRxTimeout)
        {
            return SendCommand(Cmd.SetEcmFlags, new byte[] { (byte)Ecm, FlagValue }, LowerRxTimeout ? SHORT_RX_TIMEOUT : RX_TIMEOUT) != null;
        }

        private bool SetTuneName(TuneNameKinds Kind, UInt32 Id, string Name)
        {
            byte[] name = GetAscii(Name, MAX_DATA_PAYLOAD - 5);
            byte[] data = new byte[5 + name.Length];
            data[0] = (byte)Kind;
            GetBytes(Id).CopyTo(data, 1);
            name.CopyTo(data, 5);
            return SendCommand(Cmd.SetTuneName, data) != null;
        }

        private string GetTuneName(TuneNameKinds Kind, UInt32 Id)
        {
            byte[] data = new byte[5];
            data[0] = (byte)Kind;
            GetBytes(Id).CopyTo(data, 1);
            byte[] reply = SendCommand(Cmd.GetTuneName, data);
            if (reply == null)
            {
                return "";
            }
            return Encoding.ASCII.GetString(reply);
        }
        #endregion

        #region Frames
        private byte[] SendCommand(Cmd Command, byte[] Data)
        {
            return SendCommand(Command, Data, RX_TIMEOUT);
        }

        /// <summary>
        /// Sends one frame and reads the tuner's answer within RxTimeout milliseconds. Returns the
        /// reply's data (empty for a plain acknowledgement), or null when the tuner refused, did not
        /// answer, or the reply was not for this command or had a bad checksum.
        /// </summary>
        private byte[] SendCommand(Cmd Command, byte[] Data, UInt32 RxTimeout)
        {
            byte[] frame = new byte[5 + Data.Length];
            byte[] header = new byte[4];
            byte[] rest;
            byte[] all;
            UInt32 count = 0;
            int dataStart = 4;

            mLastReply = new byte[0];
            if (mFtdiPort == null || !mDeviceIsOpen)
            {
                return null;
            }
            frame[0] = 0xA0;
            frame[1] = 0xC9;
            frame[2] = (byte)Data.Length;
            frame[3] = (byte)Command;
            Data.CopyTo(frame, 4);
            frame[frame.Length - 1] = CalculateFrameChecksum(frame, frame.Length - 1);

            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
            if (mFtdiPort.Write(ref frame) != frame.Length)
            {
                return null;
            }

            mFtdiPort.SetTimeOuts(RxTimeout, TX_TIMEOUT);
            try
            {
                count = mFtdiPort.Read(ref header, 4);
                if (count != 4 || header[0] != 0xA0 || header[1] != 0xC9)
                {
                    return null;
                }
                // The LinkStart reply carries a CA byte between the command and its data.
                dataStart = (Command == Cmd.LinkStart && header[3] == (byte)Cmd.LinkStart) ? 5 : 4;
                rest = new byte[dataStart - 4 + header[2] + 1];
                count = mFtdiPort.Read(ref rest, (UInt32)rest.Length);
                if (count != rest.Length)
                {
                    return null;
                }
            }
            finally
            {
                mFtdiPort.SetTimeOuts(RX_TIMEOUT, TX_TIMEOUT);
            }

            all = new byte[header.Length + rest.Length];
            header.CopyTo(all, 0);
            rest.CopyTo(all, header.Length);
            if (all[all.Length - 1] != CalculateFrameChecksum(all, all.Length - 1))
            {
                return null;
            }
            mLastReply = new byte[header[2]];
            Array.Copy(all, dataStart, mLastReply, 0, mLastReply.Length);
            if (header[3] == (byte)Cmd.Refused)
            {
                mLastReply = new byte[] { (byte)Cmd.Refused };
                return null;
            }
            // A Ping is answered with CA, every other command with its own number.
            if (Command == Cmd.Ping ? header[3] != 0xCA : header[3] != (byte)Command)
            {
                return null;
            }
            UpdateUi();
            return mLastReply;
        }

        /// <summary>
        /// Minus the sum of the first Length bytes, mod 256.
        /// </summary>
        private byte CalculateFrameChecksum(byte[] Frame, int Length)
        {
            int sum = 0;
            for (int i = 0; i < Length; i++)
            {
                sum += Frame[i];
            }
            return (byte)(-sum & 0xFF);
        }

        private static byte[] GetBytes(UInt32 Value)
        {
            return new byte[] { (byte)Value, (byte)(Value >> 8), (byte)(Value >> 16), (byte)(Value >> 24) };
        }

        private static UInt32 GetUInt(byte[] Data, int Index, int Length)
        {
            UInt32 value = 0;
            for (int i = 0; i < Length; i++)
            {
                value |= (UInt32)Data[Index + i] << (8 * i);
            }
            return value;
        }

        private static UInt64 GetULong(byte[] Data, int Index)
        {
            return ((UInt64)GetUInt(Data, Index + 4, 4) << 32) + GetUInt(Data, Index, 4);
        }

        /// <summary>
        /// The zero-terminated ASCII text from Index; Index moves past its zero byte.
        /// </summary>
        private static string GetString(byte[] Data, ref int Index)
        {
            int start = Index;
            while (Index < Data.Length && Data[Index] != 0)
            {
                Index++;
            }
            string text = Encoding.ASCII.GetString(Data, start, Index - start);
            Index++;
            return text;
        }

        /// <summary>
        /// The ASCII bytes of Text, at most MaxLength of them to fit one frame.
        /// </summary>
        private static byte[] GetAscii(string Text, UInt32 MaxLength)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(Text ?? "");
            if (bytes.Length > MaxLength)
            {
                Array.Resize<byte>(ref bytes, (int)MaxLength);
            }
            return bytes;
        }
        #endregion

        #region Main form
        /// <summary>
        /// Shows StatusText and a bar from 0 to 100 on the main form's status strip, keeping what
        /// was there for ShowProgressEnd.
        /// </summary>
        private void ShowProgressStart(string StatusText)
        {
            if (mMainForm == null)
            {
                return;
            }
            mSavedStatusText = mMainForm.tsStatusLabel.Text;
            mSavedProgressBarVisible = mMainForm.tsPbar.Visible;
            mMainForm.tsPbar.Minimum = 0;
            mMainForm.tsPbar.Maximum = 100;
            mMainForm.UpdateProgressBar(0);
            mMainForm.tsPbar.Visible = true;
            mMainForm.SetStatusText(StatusText);
        }

        private void ShowProgress(UInt32 Done, UInt32 Total)
        {
            if (mMainForm != null && Total > 0)
            {
                mMainForm.UpdateProgressBar((int)((UInt64)Done * 100 / Total));
            }
        }

        private void ShowProgressEnd()
        {
            if (mMainForm != null)
            {
                mMainForm.tsPbar.Visible = mSavedProgressBarVisible;
                mMainForm.SetStatusText(mSavedStatusText);
            }
        }

        private void UpdateUi()
        {
            if (mMainForm != null)
            {
                mMainForm.UpdateUiForLongProcess();
            }
        }

        /// <summary>
        /// Waits Milliseconds while keeping the form responsive.
        /// </summary>
        private void Wait(int Milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(Milliseconds);
            while (DateTime.Now < end)
            {
                UpdateUi();
                Thread.Sleep(10);
            }
        }
        #endregion
    }
}
