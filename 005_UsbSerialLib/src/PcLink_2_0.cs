using System;
using System.Text;

namespace UsbSerialLib
{
    /// <summary>
    /// PcLink 2.0: the serial link of the TPMS repeater, PowerStay and the speedometer modules.
    /// Frames are those of the device link: request A0 C9 LEN CMD DATA CK, reply A0 C9 LEN CMD DATA
    /// CK or the plain acknowledgement A0 C9 00 CMD CK (CA for a ping, EE when refused); CK makes
    /// the bytes of a frame sum to zero. The port is a UsbSerialPort with the product's settings.
    /// </summary>
    public class PcLink_2_0
    {
        #region " Commands "

        internal enum Cmd : byte
        {
            Ping = 0x00,
            LinkStart = 0x01,
            Reset = 0x04,
            GetUsbDeviceType = 0x60,
            WriteUnitParameters = 0x61,
            WriteFileStart = 0x62,
            WriteFileSegment = 0x63,
            WriteFileEnd = 0x64,
            StartApplication = 0x65,
            ReadMemory = 0x70,
            WriteMemory = 0x71,
            MemorySize = 0x72,
        }

        private const byte PING_REPLY = 0xCA;
        private const byte REFUSED_REPLY = 0xEE;

        /// <summary>
        /// At most 128 data bytes a frame.
        /// </summary>
        internal const int MAX_DATA_PAYLOAD = 128;

        /// <summary>
        /// Data bytes of one file segment: the frame also carries the write type and the offset.
        /// </summary>
        internal const int FILE_SEGMENT_SIZE = 120;

        #endregion " Commands "

        #region " Public Enums and Types "

        public enum ErrorCodes
        {
            NotSet = 0,
            None,
            PortNameNotInList,
            CantOpenPort,
            PortNotOpen,
            WriteError,
            NoResponse,
            BadFrame,
            ChecksumError,
            CommandRefused,
            NotConnected,
        }

        public enum ConnectToDeviceReturnCodes
        {
            NotSet = 0,
            PortNameNotInList,
            CantOpenPort,
            NoPingResponse,
            LinkStartFailed,
            DeviceTypeReadFailed,
            Connected,
        }

        /// <summary>
        /// The device type a module reports, which is its hardware id.
        /// </summary>
        public enum UsbDeviceTypes
        {
            NotSet = 0,
            TPMSRptr = 0x0630,
            TpmsRepeater = TPMSRptr,
            PowerStayV1 = 0x0631,
            InlineSpeedometerCalibratorV4 = 0x0740,
            // The ISC1 (V1 or V3 hardware) and ISC2 on their FTDI COM port.
            InlineSpeedometerCalibratorV1 = 0x0741,
            InlineSpeedometerCalibratorV2 = 0x0742,
            AnalogSpeedometerDevice1 = 0x0750,
        }

        /// <summary>
        /// What a file write goes to.
        /// </summary>
        public enum DeviceWriteTypes : byte
        {
            NotSet = 0,
            Application = 1,
            ApplicationCodeWrite = Application,
            CoreUpdater = 2,
        }

        /// <summary>
        /// What the module reports at link start.
        /// </summary>
        public class Pcl2DeviceInfo
        {
            public uint CoreVersion = 0;
            public uint ApplicationVersion = 0;
            public uint HardwareVersion = 0;
            public string SerialNumberStr = "";
            public string PartNumber = "";
        }

        public class Pcl2UsbDeviceTypeInfo
        {
            public UsbDeviceTypes UsbDeviceType = UsbDeviceTypes.NotSet;
            public string BoardId = "";
        }

        #endregion " Public Enums and Types "

        #region " Private / Internal Variables "

        private UsbSerialPort mPort = null;
        private string mComPortName = "";
        private ProductTypes mProductType = ProductTypes.NotSet;
        private ProductTypes mConnectedProductType = ProductTypes.NotSet;
        private bool mConnectedToDevice = false;
        private ErrorCodes mLastErrorCode = ErrorCodes.NotSet;
        private Pcl2DeviceInfo mDeviceInfo = new Pcl2DeviceInfo();
        private Pcl2UsbDeviceTypeInfo mUsbDeviceTypeInfo = new Pcl2UsbDeviceTypeInfo();

        #endregion " Private / Internal Variables "

        #region " Public Events "

        public event DoApplicationEventsHandler DoApplicationEvents;

        public event DeviceConnectionStatusEventHandler DeviceConnectionStatus;

        public event PacketWrittenEventHandler PacketWritten;

        #endregion " Public Events "

        #region " Public Properties "

        public bool IsInComportList
        {
            get
            {
                return new UsbSerialPorts(false).IsComportConnected(mComPortName);
            }
        }

        public bool PortIsOPen
        {
            get
            {
                return (mPort != null) && mPort.SerialPortIsOpen;
            }
        }

        public bool ConnectedToDevice
        {
            get
            {
                return mConnectedToDevice;
            }
        }

        public ErrorCodes LastErrorCode
        {
            get
            {
                return mLastErrorCode;
            }
        }

        public ProductTypes ConnectedProductType
        {
            get
            {
                return mConnectedProductType;
            }
        }

        public Pcl2DeviceInfo DeviceInfo
        {
            get
            {
                return mDeviceInfo;
            }
        }

        public Pcl2UsbDeviceTypeInfo UsbDeviceTypeInfo
        {
            get
            {
                return mUsbDeviceTypeInfo;
            }
        }

        #endregion " Public Properties "

        #region " Constructors "

        /// <summary>
        /// Nothing is opened here; the product type chooses the line settings when the port opens.
        /// </summary>
        public PcLink_2_0(string ComPortName, ProductTypes ProductType)
        {
            mComPortName = ComPortName;
            mProductType = ProductType;
        }

        #endregion " Constructors "

        #region " Public Functions "

        /// <summary>
        /// Opens the port; an open port is reopened when ClosePortIfOpen is set, else kept.
        /// </summary>
        public bool OpenComPort(bool ClosePortIfOpen)
        {
            UsbSerialPort.OpenPortReturnCodes lReturnCode = UsbSerialPort.OpenPortReturnCodes.NotSet;

            if (mPort == null)
            {
                // The port's constructor checks the port list and throws for a port not in it.
                try
                {
                    mPort = new UsbSerialPort(mComPortName, mProductType);
                }
                catch (Exception)
                {
                    mPort = null;
                    mLastErrorCode = ErrorCodes.PortNameNotInList;
                    return false;
                }
                mPort.DoApplicationEvents += HandleDoApplicationEvents;
                mPort.WaitTimeBetweenReadBytes = UsbSerialPort.ReadByteTimeOuts._1000ms;
            }

            lReturnCode = mPort.OpenPort(ClosePortIfOpen);
            if ((lReturnCode == UsbSerialPort.OpenPortReturnCodes.Success) || (lReturnCode == UsbSerialPort.OpenPortReturnCodes.PortAlreadyOpen))
            {
                mPort.PurgeRxBuffers();
                return true;
            }
            else
            {
                mLastErrorCode = (lReturnCode == UsbSerialPort.OpenPortReturnCodes.PortNameNotInList) ? ErrorCodes.PortNameNotInList : ErrorCodes.CantOpenPort;
                return false;
            }
        }

        /// <summary>
        /// Pings the module and reads its device type into UsbDeviceTypeInfo.
        /// </summary>
        public bool PingDevice()
        {
            if (SendPing())
            {
                return ReadUsbDeviceType();
            }
            return false;
        }

        /// <summary>
        /// True when the module on the port answers the link and is an inline speedometer calibrator V4.
        /// </summary>
        public bool PingInlineV4Device()
        {
            if (SendPing() && StartLink())
            {
                return mDeviceInfo.HardwareVersion == (uint)UsbDeviceTypes.InlineSpeedometerCalibratorV4;
            }
            return false;
        }

        /// <summary>
        /// Opens the port if needed, pings, starts the link and reads the device type.
        /// </summary>
        public ConnectToDeviceReturnCodes ConnectToDevice()
        {
            ConnectToDeviceReturnCodes lReturnCode = ConnectToDeviceReturnCodes.NotSet;

            mConnectedToDevice = false;
            mConnectedProductType = ProductTypes.NotSet;

            HandleDeviceConnectionStatus("Opening port " + mComPortName);
            if (!OpenComPort(false))
            {
                lReturnCode = (mLastErrorCode == ErrorCodes.PortNameNotInList) ? ConnectToDeviceReturnCodes.PortNameNotInList : ConnectToDeviceReturnCodes.CantOpenPort;
            }
            else
            {
                HandleDeviceConnectionStatus("Connecting to device");
                if (!SendPing())
                {
                    lReturnCode = ConnectToDeviceReturnCodes.NoPingResponse;
                }
                else if (!StartLink())
                {
                    lReturnCode = ConnectToDeviceReturnCodes.LinkStartFailed;
                }
                else if (!ReadUsbDeviceType())
                {
                    lReturnCode = ConnectToDeviceReturnCodes.DeviceTypeReadFailed;
                }
                else
                {
                    mConnectedProductType = ProductTypeOf(mUsbDeviceTypeInfo.UsbDeviceType);
                    mConnectedToDevice = true;
                    mLastErrorCode = ErrorCodes.None;
                    lReturnCode = ConnectToDeviceReturnCodes.Connected;
                }
            }

            HandleDeviceConnectionStatus(mConnectedToDevice ? "Connected to device" : "Could not connect to device (" + lReturnCode.ToString() + ")");
            return lReturnCode;
        }

        public bool DisconnectFromDevice()
        {
            mConnectedToDevice = false;
            return true;
        }

        public bool DisconnectFromDeviceAndCLoseUsb()
        {
            bool lResult = DisconnectFromDevice();
            CloseUsbConnection();
            return lResult;
        }

        public void CloseUsbConnection()
        {
            if (mPort != null)
            {
                mPort.DoApplicationEvents -= HandleDoApplicationEvents;
                mPort.CloseAndDisposePort();
                mPort = null;
            }
        }

        /// <summary>
        /// Sends the reset command. The module restarts, so no reply is waited for.
        /// </summary>
        public void ResetDevice()
        {
            if (PortIsOPen)
            {
                SendMessage(Cmd.Reset, new byte[0]);
                mConnectedToDevice = false;
            }
        }

        public bool StartMainApplication()
        {
            byte[] lReply;
            return Exchange(Cmd.StartApplication, new byte[0], out lReply);
        }

        /// <summary>
        /// Writes the serial number and the part number to the module.
        /// </summary>
        public bool WriteUnitParameters(uint SerialNumber, string PartNumber)
        {
            byte[] lPart = Encoding.ASCII.GetBytes(PartNumber);
            byte[] lData = new byte[4 + lPart.Length];
            byte[] lReply;

            PutUInt32(lData, 0, SerialNumber);
            lPart.CopyTo(lData, 4);
            if (Exchange(Cmd.WriteUnitParameters, lData, out lReply))
            {
                mDeviceInfo.SerialNumberStr = SerialNumber.ToString();
                mDeviceInfo.PartNumber = PartNumber;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes a file: start (type, length), segments (type, offset, data) each acknowledged and
        /// reported by PacketWritten, then end (type, length, sum of the bytes), which the module
        /// checks before it keeps the file.
        /// </summary>
        public bool WriteToFileSegment(ref byte[] FileIn, DeviceWriteTypes WriteType)
        {
            byte[] lData;
            byte[] lReply;
            uint lSum = 0;

            lData = new byte[5];
            lData[0] = (byte)WriteType;
            PutUInt32(lData, 1, (uint)FileIn.Length);
            if (!Exchange(Cmd.WriteFileStart, lData, out lReply))
            {
                return false;
            }

            if (!WriteSegments(Cmd.WriteFileSegment, (byte)WriteType, FileIn, true))
            {
                return false;
            }

            for (int i = 0; i < FileIn.Length; i++)
            {
                lSum += FileIn[i];
            }
            lData = new byte[9];
            lData[0] = (byte)WriteType;
            PutUInt32(lData, 1, (uint)FileIn.Length);
            PutUInt32(lData, 5, lSum);
            return Exchange(Cmd.WriteFileEnd, lData, out lReply);
        }

        #endregion " Public Functions "

        #region " Internal Functions (module memory) "

        /// <summary>
        /// Size of a memory region of a speedometer module.
        /// </summary>
        internal bool ReadMemorySize(byte Region, out int Size)
        {
            byte[] lReply;

            Size = 0;
            if (Exchange(Cmd.MemorySize, new byte[] { Region }, out lReply) && (lReply.Length == 4))
            {
                Size = (int)GetUInt32(lReply, 0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads Size bytes of a memory region, MAX_DATA_PAYLOAD at a time; Progress gets the total
        /// read after each packet.
        /// </summary>
        internal bool ReadMemory(byte Region, int Size, out byte[] DataOut, Action<int> Progress)
        {
            byte[] lData;
            byte[] lReply;
            int lOffset = 0;
            int lLength = 0;

            DataOut = new byte[Size];
            while (lOffset < Size)
            {
                lLength = Math.Min(MAX_DATA_PAYLOAD, Size - lOffset);
                lData = new byte[6];
                lData[0] = Region;
                PutUInt32(lData, 1, (uint)lOffset);
                lData[5] = (byte)lLength;
                if (!Exchange(Cmd.ReadMemory, lData, out lReply) || (lReply.Length != lLength))
                {
                    return false;
                }
                Array.Copy(lReply, 0, DataOut, lOffset, lLength);
                lOffset += lLength;
                if (Progress != null)
                {
                    Progress(lOffset);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes a memory region from offset 0, FILE_SEGMENT_SIZE bytes a packet.
        /// </summary>
        internal bool WriteMemory(byte Region, byte[] DataIn)
        {
            return WriteSegments(Cmd.WriteMemory, Region, DataIn, false);
        }

        /// <summary>
        /// Sends Data from offset 0, FILE_SEGMENT_SIZE bytes a packet, each packet led by Lead and its
        /// offset; stops at the first packet that fails.
        /// </summary>
        private bool WriteSegments(Cmd Command, byte Lead, byte[] Data, bool ReportPackets)
        {
            byte[] lData;
            byte[] lReply;
            int lOffset = 0;
            int lLength = 0;

            while (lOffset < Data.Length)
            {
                lLength = Math.Min(FILE_SEGMENT_SIZE, Data.Length - lOffset);
                lData = new byte[5 + lLength];
                lData[0] = Lead;
                PutUInt32(lData, 1, (uint)lOffset);
                Array.Copy(Data, lOffset, lData, 5, lLength);
                if (!Exchange(Command, lData, out lReply))
                {
                    return false;
                }
                lOffset += lLength;
                if (ReportPackets)
                {
                    HandlePacketWritten(new PacketWrittenEventArgs(lOffset, Data.Length, lLength));
                }
            }
            return true;
        }

        #endregion " Internal Functions (module memory) "

        #region " Private Functions "

        private bool SendPing()
        {
            byte[] lReply;
            return Exchange(Cmd.Ping, new byte[0], out lReply);
        }

        /// <summary>
        /// Link start reply: core, application and hardware id as big-endian 16-bit values, then
        /// the ASCII serial number and the ASCII part number, each ended by a zero byte.
        /// </summary>
        private bool StartLink()
        {
            byte[] lReply;
            int lIndex = 6;

            if (!Exchange(Cmd.LinkStart, new byte[0], out lReply) || (lReply.Length < 7))
            {
                if (mLastErrorCode == ErrorCodes.None)
                {
                    mLastErrorCode = ErrorCodes.BadFrame;
                }
                return false;
            }

            mDeviceInfo = new Pcl2DeviceInfo();
            mDeviceInfo.CoreVersion = (uint)((lReply[0] << 8) + lReply[1]);
            mDeviceInfo.ApplicationVersion = (uint)((lReply[2] << 8) + lReply[3]);
            mDeviceInfo.HardwareVersion = (uint)((lReply[4] << 8) + lReply[5]);
            mDeviceInfo.SerialNumberStr = ReadZeroEndedString(lReply, ref lIndex);
            mDeviceInfo.PartNumber = ReadZeroEndedString(lReply, ref lIndex);
            return true;
        }

        /// <summary>
        /// Device type reply: the type (16-bit), then the ASCII board id.
        /// </summary>
        private bool ReadUsbDeviceType()
        {
            byte[] lReply;
            int lIndex = 2;

            if (!Exchange(Cmd.GetUsbDeviceType, new byte[0], out lReply) || (lReply.Length < 2))
            {
                return false;
            }
            mUsbDeviceTypeInfo = new Pcl2UsbDeviceTypeInfo();
            mUsbDeviceTypeInfo.UsbDeviceType = (UsbDeviceTypes)BitConverter.ToUInt16(lReply, 0);
            mUsbDeviceTypeInfo.BoardId = ReadZeroEndedString(lReply, ref lIndex);
            return true;
        }

        private static ProductTypes ProductTypeOf(UsbDeviceTypes UsbDeviceType)
        {
            switch (UsbDeviceType)
            {
                case UsbDeviceTypes.TPMSRptr:
                    return ProductTypes.TpmsRptr;
                case UsbDeviceTypes.PowerStayV1:
                    return ProductTypes.PowerStay;
                case UsbDeviceTypes.InlineSpeedometerCalibratorV4:
                    return ProductTypes.InlineSpeedometerCalibratorV4;
                case UsbDeviceTypes.InlineSpeedometerCalibratorV1:
                    return ProductTypes.InlineSpeedometerCalibratorV1;
                case UsbDeviceTypes.InlineSpeedometerCalibratorV2:
                    return ProductTypes.InlineSpeedometerCalibratorV2;
                case UsbDeviceTypes.AnalogSpeedometerDevice1:
                    return ProductTypes.AnalogSpeedometerDevice1;
                default:
                    return ProductTypes.Unknown;
            }
        }

        /// <summary>
        /// Sends one command and reads its reply; DataOut is the reply's data (empty for a plain
        /// acknowledgement). Sets LastErrorCode.
        /// </summary>
        private bool Exchange(Cmd Command, byte[] DataIn, out byte[] DataOut)
        {
            DataOut = new byte[0];

            if (!PortIsOPen)
            {
                mLastErrorCode = ErrorCodes.PortNotOpen;
                return false;
            }

            mPort.PurgeRxBuffers();
            if (!SendMessage(Command, DataIn))
            {
                mLastErrorCode = ErrorCodes.WriteError;
                return false;
            }

            mLastErrorCode = ReadReplyMessage(Command, out DataOut);
            return mLastErrorCode == ErrorCodes.None;
        }

        private bool SendMessage(Cmd Command, byte[] DataIn)
        {
            byte[] lPacket = new byte[5 + DataIn.Length];

            lPacket[0] = 0xA0;
            lPacket[1] = 0xC9;
            lPacket[2] = (byte)DataIn.Length;
            lPacket[3] = (byte)Command;
            DataIn.CopyTo(lPacket, 4);
            lPacket[lPacket.Length - 1] = CalculateChecksum(lPacket, lPacket.Length - 1);

            return mPort.Write(lPacket) == UsbSerialPort.WriteReturnCodes.Success;
        }

        /// <summary>
        /// Reads A0 C9 LEN CMD DATA[LEN] CK (A0 C9 LEN 01 CA DATA[LEN] CK for link start), skipping up to 10 bytes before the A0.
        /// </summary>
        private ErrorCodes ReadReplyMessage(Cmd Command, out byte[] DataOut)
        {
            byte[] lByte;
            byte[] lHeader = new byte[4];
            byte[] lRest;
            byte[] lFrame;
            byte lExpected = (Command == Cmd.Ping) ? PING_REPLY : (byte)Command;
            int lLoop = 0;
            int lSkip = 0;

            DataOut = new byte[0];

            while (true)
            {
                if (mPort.Read(out lByte, 1) != UsbSerialPort.ReadReturnCodes.Success)
                {
                    return ErrorCodes.NoResponse;
                }
                if (lByte[0] == 0xA0)
                {
                    break;
                }
                if (++lLoop >= 10)
                {
                    return ErrorCodes.BadFrame;
                }
            }

            if (mPort.Read(out lByte, 3) != UsbSerialPort.ReadReturnCodes.Success)
            {
                return ErrorCodes.NoResponse;
            }
            lHeader[0] = 0xA0;
            Array.Copy(lByte, 0, lHeader, 1, 3);
            if (lHeader[1] != 0xC9)
            {
                mPort.PurgeRxBuffers();
                return ErrorCodes.BadFrame;
            }

            // The link start reply carries a CA byte after the command, which LEN does not count.
            lSkip = ((Command == Cmd.LinkStart) && (lHeader[3] == (byte)Cmd.LinkStart)) ? 1 : 0;
            if (mPort.Read(out lRest, lHeader[2] + 1 + lSkip) != UsbSerialPort.ReadReturnCodes.Success)
            {
                return ErrorCodes.NoResponse;
            }
            if ((lSkip == 1) && (lRest[0] != PING_REPLY))
            {
                mPort.PurgeRxBuffers();
                return ErrorCodes.BadFrame;
            }
            lFrame = new byte[lHeader.Length + lRest.Length];
            lHeader.CopyTo(lFrame, 0);
            lRest.CopyTo(lFrame, lHeader.Length);
            if (lFrame[lFrame.Length - 1] != CalculateChecksum(lFrame, lFrame.Length - 1))
            {
                mPort.PurgeRxBuffers();
                return ErrorCodes.ChecksumError;
            }

            if (lHeader[3] == REFUSED_REPLY)
            {
                return ErrorCodes.CommandRefused;
            }
            if (lHeader[3] != lExpected)
            {
                return ErrorCodes.BadFrame;
            }

            DataOut = new byte[lHeader[2]];
            Array.Copy(lRest, lSkip, DataOut, 0, DataOut.Length);
            return ErrorCodes.None;
        }

        /// <summary>
        /// Minus the sum of the first Count bytes, mod 256.
        /// </summary>
        internal static byte CalculateChecksum(byte[] Data, int Count)
        {
            int lSum = 0;

            for (int i = 0; i < Count; i++)
            {
                lSum += Data[i];
            }
            return (byte)(-lSum & 0xFF);
        }

        /// <summary>
        /// Numbers inside the data of a frame are little-endian, as BitConverter gives them on a PC.
        /// </summary>
        internal static void PutUInt32(byte[] Data, int Offset, uint Value)
        {
            BitConverter.GetBytes(Value).CopyTo(Data, Offset);
        }

        internal static uint GetUInt32(byte[] Data, int Offset)
        {
            return BitConverter.ToUInt32(Data, Offset);
        }

        internal static string ReadZeroEndedString(byte[] Data, ref int Index)
        {
            StringBuilder lText = new StringBuilder();

            while ((Index < Data.Length) && (Data[Index] != 0))
            {
                lText.Append((char)Data[Index]);
                Index++;
            }
            Index++;
            return lText.ToString();
        }

        private void HandleDoApplicationEvents()
        {
            DoApplicationEvents?.Invoke();
        }

        private void HandleDeviceConnectionStatus(string Message)
        {
            DeviceConnectionStatus?.Invoke(new DeviceConnectionStatusEventArgs(Message));
        }

        private void HandlePacketWritten(PacketWrittenEventArgs ea)
        {
            PacketWritten?.Invoke(ea);
        }

        #endregion " Private Functions "
    }
}
