// Stands in for FTDI's D2XX driver and its managed wrapper FTD2XX_Net.SharpFTD2XX.
//
// The device list comes from the file that the environment variable FTD2XX_DEVICES names, one
// device a line, fields separated by commas:
//     serial number, description, chip type, COM port name, port path
// e.g. "NX000001, NXCAD Module, FT_DEVICE_232R, COM5, /dev/ttyUSB5". The chip type is a name of
// FT_Device (or its number). Blank lines and lines starting with '#' are skipped. No variable or
// no file means no devices, as on a PC with nothing plugged in.
//
// An open device is its port path (the pseudo-terminal of a simulated device, stubs/DeviceSim),
// opened raw; reads and writes wait at most the set time-outs, as FT_Read and FT_Write do, and
// purges flush the terminal's queues. Device location = line number (1 for the first device),
// device index = position in the loaded list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace FTD2XX_Net
{
    public class SharpFTD2XX
    {
        #region Delegates
        /// <summary>
        /// Signature of the DeviceCountChanged event.
        /// </summary>
        public delegate void DeviceCountChangedEventHandler(UInt32 PreviousCount, UInt32 NewCount);
        #endregion

        #region Enumerations
        /// <summary>
        /// Chip types, numbered as the driver numbers them. FT232R is the wrapper's second name for
        /// FT_DEVICE_232R; FT_DEVICE_LIST_ALL lists every chip type.
        /// </summary>
        public enum FT_Device : uint
        {
            FT_DEVICE_UNKNOWN = 3,
            FT_DEVICE_232R = 5,
            FT232R = 5,
            FT_DEVICE_X_SERIES = 9,
            FT_DEVICE_LIST_ALL = 0xFF
        }

        public enum ReturnCodes
        {
            FT_OK = 0,
            FT_DEVICE_NOT_FOUND = 2,
            FT_DEVICE_NOT_OPENED = 3,
            FT_IO_ERROR = 4,
            FTD2XXDLL_UNABLE_TO_LOAD_LIBRARY = 0x100
        }

        /// <summary>
        /// Buffers to purge. RX and TX are the second spelling of PURGE_RX and PURGE_TX.
        /// </summary>
        [Flags]
        public enum FtPurge
        {
            PURGE_RX = 1,
            PURGE_TX = 2,
            RX = 1,
            TX = 2
        }

        public enum FtWordLengths : byte
        {
            FT_BITS_8 = 8
        }

        public enum FtStopBits : byte
        {
            FT_STOP_BITS_1 = 0
        }

        public enum FtParity : byte
        {
            FT_PARITY_NONE = 0
        }

        public enum FtFlowControl : ushort
        {
            FT_FLOW_NONE = 0
        }
        #endregion

        #region Device List Entries
        /// <summary>
        /// One device of the list, as the driver describes it.
        /// </summary>
        public class FtdiDevice
        {
            public string SerialNumber = "";
            public string Description = "";
            public int DeviceId = 0;
            public UInt32 DeviceIndex = 0;
            public UInt32 DeviceLocation = 0;
            public string ComportName = "";
            public FT_Device DeviceType = FT_Device.FT_DEVICE_UNKNOWN;
            internal string PortPath = "";
        }

        /// <summary>
        /// One device of the list, by the serial number and location used to open it.
        /// </summary>
        public class ConnectedDevice
        {
            public string DeviceSerialNumber = "";
            public Int64 DeviceLocation = 0;
        }
        #endregion

        #region Native
        private const int O_RDWR = 0x0002;
        private const int O_NOCTTY = 0x0100;
        private const int O_NONBLOCK = 0x0800;
        private const short POLLIN = 0x0001;
        private const short POLLOUT = 0x0004;
        private const int TCSANOW = 0;
        private const int TCIFLUSH = 0;
        private const int TCOFLUSH = 1;
        private const int TCIOFLUSH = 2;
        private const int EINTR = 4;
        private const int EAGAIN = 11;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int open(string path, int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int close(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern int poll(ref PollFd fds, UInt32 nfds, int timeout);

        // struct termios is handled as an opaque block: read it, make it raw, write it back.
        [DllImport("libc", SetLastError = true)]
        private static extern int tcgetattr(int fd, byte[] termios);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcsetattr(int fd, int optionalActions, byte[] termios);

        [DllImport("libc")]
        private static extern void cfmakeraw(byte[] termios);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcflush(int fd, int queueSelector);
        #endregion

        #region Fields
        private int mFd = -1;
        private FT_Device mDeviceType = FT_Device.FT_DEVICE_LIST_ALL;
        private FtdiDevice[] mFtdiDevices = new FtdiDevice[0];
        private ConnectedDevice[] mConnectedDevices = new ConnectedDevice[0];
        private UInt32 mDeviceCount = 0;
        private UInt32 mRxTimeOut = 500;
        private UInt32 mTxTimeOut = 500;
        private bool mDebugMode = false;
        private string mDebugMsg = "";
        private ReturnCodes mLastReturnCode = ReturnCodes.FT_OK;
        private bool mPollForDeviceCount = false;
        private Timer mPollTimer = null;
        private UInt32 mPolledCount = 0;
        #endregion

        #region Events
        /// <summary>
        /// Raised while PollForDeviceCount is set, each time the number of listed devices changes.
        /// </summary>
        public event DeviceCountChangedEventHandler DeviceCountChanged;
        #endregion

        #region Constructors
        public SharpFTD2XX()
        {
        }

        /// <summary>
        /// With AutoOpen set, the first device of DeviceType is opened.
        /// </summary>
        public SharpFTD2XX(bool AutoOpen, FT_Device DeviceType)
        {
            mDeviceType = DeviceType;
            if (AutoOpen)
            {
                if (LoadDeviceList(DeviceType) && mFtdiDevices.Length != 0)
                {
                    OpenDevice(mFtdiDevices[0].DeviceLocation);
                }
            }
        }
        #endregion

        #region Properties
        public bool PollForDeviceCount
        {
            get { return mPollForDeviceCount; }
            set
            {
                mPollForDeviceCount = value;
                if (value && mPollTimer == null)
                {
                    mPolledCount = (UInt32)ReadDeviceFile().Count;
                    mPollTimer = new Timer(PollTimerTick, null, 250, 250);
                }
                else if (!value && mPollTimer != null)
                {
                    mPollTimer.Dispose();
                    mPollTimer = null;
                }
            }
        }

        public bool DebugMode
        {
            get { return mDebugMode; }
            set { mDebugMode = value; }
        }

        /// <summary>
        /// The last error message, kept while DebugMode is set.
        /// </summary>
        public string DebugMsg
        {
            get { return mDebugMsg; }
        }

        public bool DeviceIsOpen
        {
            get { return mFd >= 0; }
        }

        /// <summary>
        /// Number of devices in the last loaded list.
        /// </summary>
        public UInt32 DeviceCount
        {
            get { return mDeviceCount; }
        }

        public ReturnCodes LastReturnCode
        {
            get { return mLastReturnCode; }
        }

        public UInt32 RX_TimeOut
        {
            get { return mRxTimeOut; }
        }

        public UInt32 TX_TimeOut
        {
            get { return mTxTimeOut; }
        }

        public FtdiDevice[] FtdiDevices
        {
            get { return mFtdiDevices; }
        }

        public ConnectedDevice[] ConnectedDevices
        {
            get { return mConnectedDevices; }
        }
        #endregion

        #region Device List
        /// <summary>
        /// Lists the devices of the type given to the constructor (every type by default).
        /// </summary>
        public bool LoadDeviceList()
        {
            return LoadDeviceList(mDeviceType);
        }

        /// <summary>
        /// Lists every device and gives their number.
        /// </summary>
        public bool LoadDeviceList(ref UInt32 DeviceCount)
        {
            bool Result = LoadDeviceList(FT_Device.FT_DEVICE_LIST_ALL);
            DeviceCount = mDeviceCount;
            return Result;
        }

        /// <summary>
        /// Lists the devices of one chip type (FT_DEVICE_LIST_ALL: all of them).
        /// </summary>
        public bool LoadDeviceList(FT_Device DeviceType)
        {
            List<FtdiDevice> Found = new List<FtdiDevice>();

            try
            {
                foreach (FtdiDevice Device in ReadDeviceFile())
                {
                    if (DeviceType == FT_Device.FT_DEVICE_LIST_ALL || Device.DeviceType == DeviceType)
                    {
                        Device.DeviceIndex = (UInt32)Found.Count;
                        Found.Add(Device);
                    }
                }
            }
            catch (Exception Ex)
            {
                SetError(ReturnCodes.FT_IO_ERROR, Ex.Message);
                return false;
            }

            mFtdiDevices = Found.ToArray();
            mConnectedDevices = new ConnectedDevice[mFtdiDevices.Length];
            for (int i = 0; i < mFtdiDevices.Length; i++)
            {
                mConnectedDevices[i] = new ConnectedDevice();
                mConnectedDevices[i].DeviceSerialNumber = mFtdiDevices[i].SerialNumber;
                mConnectedDevices[i].DeviceLocation = mFtdiDevices[i].DeviceLocation;
            }
            mDeviceCount = (UInt32)mFtdiDevices.Length;
            mLastReturnCode = ReturnCodes.FT_OK;
            return true;
        }

        /// <summary>
        /// Serial number of a device of the loaded list.
        /// </summary>
        public bool GetSerialNumber(int Index, out string SerialNumber)
        {
            if (Index >= 0 && Index < mFtdiDevices.Length)
            {
                SerialNumber = mFtdiDevices[Index].SerialNumber;
                mLastReturnCode = ReturnCodes.FT_OK;
                return true;
            }
            SerialNumber = "";
            SetError(ReturnCodes.FT_DEVICE_NOT_FOUND, "No device at index " + Index);
            return false;
        }

        private static List<FtdiDevice> ReadDeviceFile()
        {
            List<FtdiDevice> Devices = new List<FtdiDevice>();
            string FileName = Environment.GetEnvironmentVariable("FTD2XX_DEVICES");

            if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName))
            {
                return Devices;
            }

            string[] Lines = File.ReadAllLines(FileName);
            for (int LineIndex = 0; LineIndex < Lines.Length; LineIndex++)
            {
                string Line = Lines[LineIndex].Trim();
                if (Line.Length == 0 || Line.StartsWith("#"))
                {
                    continue;
                }

                string[] Fields = Line.Split(',');
                if (Fields.Length < 5)
                {
                    continue;
                }

                FtdiDevice Device = new FtdiDevice();
                Device.SerialNumber = Fields[0].Trim();
                Device.Description = Fields[1].Trim();
                Device.DeviceType = ParseDeviceType(Fields[2].Trim());
                Device.ComportName = Fields[3].Trim();
                Device.PortPath = Fields[4].Trim();
                Device.DeviceLocation = (UInt32)(LineIndex + 1);
                // VID 0403 with the chip's PID, as the driver reports the id
                Device.DeviceId = (Device.DeviceType == FT_Device.FT_DEVICE_X_SERIES) ? 0x04036015 : 0x04036001;
                Devices.Add(Device);
            }
            return Devices;
        }

        private static FT_Device ParseDeviceType(string Text)
        {
            uint Number;
            if (uint.TryParse(Text, out Number))
            {
                return (FT_Device)Number;
            }
            try
            {
                return (FT_Device)Enum.Parse(typeof(FT_Device), Text, true);
            }
            catch (ArgumentException)
            {
                return FT_Device.FT_DEVICE_UNKNOWN;
            }
        }

        private void PollTimerTick(object State)
        {
            UInt32 NewCount;
            try
            {
                NewCount = (UInt32)ReadDeviceFile().Count;
            }
            catch (Exception)
            {
                return;
            }
            if (NewCount != mPolledCount)
            {
                UInt32 PreviousCount = mPolledCount;
                mPolledCount = NewCount;
                if (DeviceCountChanged != null)
                {
                    DeviceCountChanged(PreviousCount, NewCount);
                }
            }
        }
        #endregion

        #region Open and Close
        /// <summary>
        /// Opens the device at a location (its line in the device file).
        /// </summary>
        public bool OpenDevice(Int64 Location)
        {
            foreach (FtdiDevice Device in ReadDeviceFile())
            {
                if (Device.DeviceLocation == Location)
                {
                    return OpenPath(Device.PortPath);
                }
            }
            SetError(ReturnCodes.FT_DEVICE_NOT_FOUND, "No device at location " + Location);
            return false;
        }

        /// <summary>
        /// Opens the device with a serial number.
        /// </summary>
        public bool OpenDevice(string SerialNumber)
        {
            foreach (FtdiDevice Device in ReadDeviceFile())
            {
                if (Device.SerialNumber == SerialNumber)
                {
                    return OpenPath(Device.PortPath);
                }
            }
            SetError(ReturnCodes.FT_DEVICE_NOT_FOUND, "No device with serial number " + SerialNumber);
            return false;
        }

        private bool OpenPath(string PortPath)
        {
            if (mFd >= 0)
            {
                CloseDevice();
            }

            int Fd = open(PortPath, O_RDWR | O_NOCTTY | O_NONBLOCK);
            if (Fd < 0)
            {
                SetError(ReturnCodes.FT_DEVICE_NOT_FOUND, "Cannot open " + PortPath + ", errno " + Marshal.GetLastWin32Error());
                return false;
            }

            // struct termios is 60 bytes on Linux; the block is larger to be safe.
            byte[] Termios = new byte[256];
            if (tcgetattr(Fd, Termios) == 0)
            {
                cfmakeraw(Termios);
                tcsetattr(Fd, TCSANOW, Termios);
            }
            tcflush(Fd, TCIOFLUSH);

            mFd = Fd;
            mLastReturnCode = ReturnCodes.FT_OK;
            return true;
        }

        public bool CloseDevice()
        {
            if (mFd < 0)
            {
                SetError(ReturnCodes.FT_DEVICE_NOT_OPENED, "Device not open");
                return false;
            }
            close(mFd);
            mFd = -1;
            mLastReturnCode = ReturnCodes.FT_OK;
            return true;
        }

        /// <summary>
        /// Resets the open device: both buffers are emptied.
        /// </summary>
        public bool ResetDevice()
        {
            return PurgeBuffers(FtPurge.PURGE_RX | FtPurge.PURGE_TX);
        }
        #endregion

        #region Settings
        public bool SetDataCharacteristics(FtWordLengths WordLength, FtStopBits StopBits, FtParity Parity)
        {
            return CheckOpen();
        }

        public bool SetFlowControl(FtFlowControl FlowControl, byte Xon, byte Xoff)
        {
            return CheckOpen();
        }

        /// <summary>
        /// Read and write time-outs in milliseconds; 0 waits without end, as the driver does.
        /// </summary>
        public bool SetTimeOuts(UInt32 ReadTimeOut, UInt32 WriteTimeOut)
        {
            mRxTimeOut = ReadTimeOut;
            mTxTimeOut = WriteTimeOut;
            return CheckOpen();
        }

        /// <summary>
        /// A pseudo-terminal has no line speed: only the open device is checked.
        /// </summary>
        public bool SetBaudRate(int BaudRate)
        {
            return CheckOpen();
        }

        /// <summary>
        /// A pseudo-terminal has no modem lines: only the open device is checked.
        /// </summary>
        public bool SetRts()
        {
            return CheckOpen();
        }

        public bool ClearRts()
        {
            return CheckOpen();
        }

        public bool PurgeBuffers(FtPurge Mask)
        {
            if (!CheckOpen())
            {
                return false;
            }
            bool Rx = (Mask & FtPurge.PURGE_RX) != 0;
            bool Tx = (Mask & FtPurge.PURGE_TX) != 0;
            if (Rx && Tx)
            {
                tcflush(mFd, TCIOFLUSH);
            }
            else if (Rx)
            {
                tcflush(mFd, TCIFLUSH);
            }
            else if (Tx)
            {
                tcflush(mFd, TCOFLUSH);
            }
            return true;
        }
        #endregion

        #region Read and Write
        /// <summary>
        /// Reads up to Count bytes into Buffer, waiting at most RX_TimeOut for all of them.
        /// Returns the number of bytes read.
        /// </summary>
        public UInt32 Read(ref byte[] Buffer, UInt32 Count)
        {
            if (!CheckOpen())
            {
                return 0;
            }
            if (Count > Buffer.Length)
            {
                Count = (UInt32)Buffer.Length;
            }

            byte[] Chunk = new byte[Count];
            UInt32 Total = 0;
            int Start = Environment.TickCount;

            while (Total < Count)
            {
                if (!WaitFor(POLLIN, mRxTimeOut, Start))
                {
                    break;
                }
                long Got = (long)read(mFd, Chunk, (IntPtr)(Count - Total));
                if (Got > 0)
                {
                    Array.Copy(Chunk, 0, Buffer, Total, Got);
                    Total += (UInt32)Got;
                }
                else if (Got == 0)
                {
                    break;
                }
                else if (!IsRetry(Marshal.GetLastWin32Error()))
                {
                    SetError(ReturnCodes.FT_IO_ERROR, "Read failed, errno " + Marshal.GetLastWin32Error());
                    break;
                }
            }
            return Total;
        }

        /// <summary>
        /// Writes Buffer, waiting at most TX_TimeOut. Returns the number of bytes written.
        /// </summary>
        public UInt32 Write(ref byte[] Buffer)
        {
            if (!CheckOpen())
            {
                return 0;
            }

            UInt32 Total = 0;
            int Start = Environment.TickCount;

            while (Total < Buffer.Length)
            {
                if (!WaitFor(POLLOUT, mTxTimeOut, Start))
                {
                    break;
                }
                byte[] Rest = new byte[Buffer.Length - Total];
                Array.Copy(Buffer, Total, Rest, 0, Rest.Length);
                long Put = (long)write(mFd, Rest, (IntPtr)Rest.Length);
                if (Put > 0)
                {
                    Total += (UInt32)Put;
                }
                else if (Put < 0 && !IsRetry(Marshal.GetLastWin32Error()))
                {
                    SetError(ReturnCodes.FT_IO_ERROR, "Write failed, errno " + Marshal.GetLastWin32Error());
                    break;
                }
            }
            return Total;
        }

        /// <summary>
        /// Waits until the port is ready for Events or the time-out, counted from Start, is over.
        /// </summary>
        private bool WaitFor(short Events, UInt32 TimeOut, int Start)
        {
            while (true)
            {
                int Wait = -1;
                if (TimeOut != 0)
                {
                    Wait = (int)TimeOut - (Environment.TickCount - Start);
                    if (Wait < 0)
                    {
                        return false;
                    }
                }

                PollFd Fd = new PollFd();
                Fd.fd = mFd;
                Fd.events = Events;
                int Ready = poll(ref Fd, 1, Wait);
                if (Ready > 0)
                {
                    return true;
                }
                if (Ready == 0)
                {
                    return false;
                }
                if (!IsRetry(Marshal.GetLastWin32Error()))
                {
                    return false;
                }
            }
        }

        private static bool IsRetry(int Errno)
        {
            return Errno == EINTR || Errno == EAGAIN;
        }
        #endregion

        #region Errors
        private bool CheckOpen()
        {
            if (mFd < 0)
            {
                SetError(ReturnCodes.FT_DEVICE_NOT_OPENED, "Device not open");
                return false;
            }
            mLastReturnCode = ReturnCodes.FT_OK;
            return true;
        }

        private void SetError(ReturnCodes Code, string Message)
        {
            mLastReturnCode = Code;
            if (mDebugMode)
            {
                mDebugMsg = Message;
            }
        }
        #endregion
    }
}
