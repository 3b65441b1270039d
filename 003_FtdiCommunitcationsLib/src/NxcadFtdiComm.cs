using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using System.Timers;
using System.Diagnostics;

using FTD2XX_Net;
using ReactCommonObjects;
using FtdiCommunitcationsLib.Enums;

namespace FtdiCommunitcationsLib
{
  public class NxcadFtdiComm
  {
    #region Event Argument Classes
    public class NxCadStatusEventArgs : EventArgs
    {
      public string StatusText = "";
      public int ProgressMinValue = 0;
      public int ProgressMaxValue = 0;
      public int ProgressValue = 0;

      public NxCadStatusEventArgs()
      {
      }

      public NxCadStatusEventArgs(string statusText)
      {
        StatusText = statusText;
      }

      public NxCadStatusEventArgs(string statusText, int progressValue)
      {
        this.StatusText = statusText;
        this.ProgressValue = progressValue;
      }

      public NxCadStatusEventArgs(int progressValue)
      {
        this.ProgressValue = progressValue;
      }
    }

    public class NxCadConnectionStatusChangedEventArgs : EventArgs
    {
      private string mConnectedDeviceDescription = "";
      private bool mIsConnected = false;
      private NxcadFtdiComm.ConnectionModes mConnectionMode = NxcadFtdiComm.ConnectionModes.NotSet;

      private NxcadFtdiComm.NxCadConnectedDeviceTypes mDeviceType = NxcadFtdiComm.NxCadConnectedDeviceTypes.NotSetNotConnected;

      /// <summary>
      /// The connection mode is taken from the IspConnect flag only while connected. A disconnect
      /// always reports NotSet.
      /// </summary>
      public NxCadConnectionStatusChangedEventArgs(bool IsConnected, NxcadFtdiComm.NxCadConnectedDeviceTypes DeviceType, bool IspConnect)
      {
        mIsConnected = IsConnected;
        mDeviceType = DeviceType;
        if (mIsConnected == true)
        {
          if (IspConnect == true)
          {
            mConnectionMode = NxcadFtdiComm.ConnectionModes.Isp;
          }
          else
          {
            mConnectionMode = NxcadFtdiComm.ConnectionModes.Core_PCL;
          }
          mConnectedDeviceDescription = "React Module Connected";
        }
        else
        {
          mConnectedDeviceDescription = "Unknown";
          mConnectionMode = NxcadFtdiComm.ConnectionModes.NotSet;
        }
      }

      #region Properties
      public string ConnectedDeviceDescription
      {
        get { return mConnectedDeviceDescription; }
      }

      public bool IsConnected
      {
        get { return mIsConnected; }
      }

      public NxcadFtdiComm.NxCadConnectedDeviceTypes DeviceType
      {
        get { return mDeviceType; }
      }
      #endregion
    }

    public class NxCadReadStartedEventArgs : EventArgs
    {
      private string mStatusText = "";
      private UInt32 mTotalBytesToRead = 0;

      public NxCadReadStartedEventArgs(UInt32 TotalBytesToRead, string StatusText)
      {
        mTotalBytesToRead = TotalBytesToRead;
        mStatusText = StatusText;
      }

      public UInt32 TotalBytesToRead
      {
        get { return mTotalBytesToRead; }
      }

      public UInt32 TotalKilobytesToRead
      {
        // Integer division, so anything under 1024 bytes, such as the 720-byte database, reports 0
        // KB.
        get { return (mTotalBytesToRead / 1024); }
      }

      public string StatusText
      {
        get { return mStatusText; }
      }
    }

    public class NxCadFilePacketReadEventArgs : EventArgs
    {
      private int mTotalBytesRead = 0;
      private int mTotalBytesToRead = 0;
      private int mBytesReadInPacket = 0;

      public NxCadFilePacketReadEventArgs(int totalBytesRead, int totalBytesToRead, int bytesReadInPacket)
      {
        mTotalBytesToRead = totalBytesToRead;
        mTotalBytesRead = totalBytesRead;
        mBytesReadInPacket = bytesReadInPacket;
      }

      public int TotalBytesRead
      {
        get { return mTotalBytesRead; }
      }

      public int TotalBytesToRead
      {
        get { return mTotalBytesToRead; }
      }

      public int BytesReadInPacket
      {
        get { return mBytesReadInPacket; }
      }

      public int TotalKilobytesRead
      {
        get { return (mTotalBytesRead / 1024); }
      }

      public int TotalKilobytesToRead
      {
        get { return (mTotalBytesToRead / 1024); }
      }

      public int KiloBytesReadInPacket
      {
        get { return (mBytesReadInPacket / 1024); }
      }

      /// <summary>
      /// Whole-number percentage, clamped to 0-100. For example, 300 of 720 bytes gives 41. A total
      /// of zero with bytes read gives an out-of-range float, which the clamp then limits.
      /// </summary>
      public int PercentageWritten
      {
        get
        {
          if (mTotalBytesRead == 0)
          {
            return 0;
          }
          else
          {
            int value = (int)(((float)mTotalBytesRead / (float)mTotalBytesToRead) * 100);
            if (value < 0)
            {
              value = 0;
            }
            else if (value > 100)
            {
              value = 100;
            }
            return value;
          }
        }
      }

      public int PercentageRemaining
      {
        get { return 100 - PercentageWritten; }
      }
    }

    public class NxCadReadEndedEventArgs : EventArgs
    {
      private UInt32 mTotalBytesRead;
      private UInt32 mTotalBytesToBeRead;
      private string mStatusText = "";
      private bool mReadResult = false;

      public NxCadReadEndedEventArgs(UInt32 TotalBytesRead, UInt32 TotalBytesToBeRead, string StatusText, bool Result)
      {
        mTotalBytesRead = TotalBytesRead;
        mTotalBytesToBeRead = TotalBytesToBeRead;
        mStatusText = StatusText;
        mReadResult = Result;
      }

      #region Properties
      public bool Result
      {
        get { return mReadResult; }
      }

      public UInt32 TotalByteRead
      {
        get { return mTotalBytesRead; }
      }

      public UInt32 TotalBytesToBeRead
      {
        get { return mTotalBytesToBeRead; }
      }

      public UInt32 TotalKilobytesRead
      {
        get { return (mTotalBytesRead/1024); }
      }

      public UInt32 TotalKilobytesToBeRead
      {
        get { return (mTotalBytesToBeRead/1024); }
      }

      public string StatusText
      {
        get { return mStatusText; }
      }
      #endregion
    }

    public class NxCadWriteStartedEventArgs : EventArgs
    {
      private string mStatusText = "";
      private UInt32 mTotalBytesToWrite = 0;

      public NxCadWriteStartedEventArgs(UInt32 TotalBytesToWrite,string StatusText)
      {
        mTotalBytesToWrite = TotalBytesToWrite;
        mStatusText = StatusText;
      }

      public UInt32 TotalKilobytesToWrite
      {
        get { return (mTotalBytesToWrite / 1024); }
      }

      public UInt32 TotalBytesToWrite
      {
        get { return mTotalBytesToWrite; }
      }

      public string StatusText
      {
        get { return mStatusText; }
      }
    }

    public class NxCadFilePacketWrittenEventArgs : EventArgs
    {
      private UInt32 mActualBytesWritten = 0;
      private UInt32 mTotalBytesToWrite = 0;
      private UInt32 mBytesWrittenInPacket = 0;

      public NxCadFilePacketWrittenEventArgs(UInt32 actualBytesWritten, UInt32 totalBytesToWrite, UInt32 bytesWrittenInPacket)
      {
        mTotalBytesToWrite = totalBytesToWrite;
        mActualBytesWritten = actualBytesWritten;
        mBytesWrittenInPacket = bytesWrittenInPacket;
      }

      public UInt32 ActualBytesWritten
      {
        get { return mActualBytesWritten; }
      }

      public UInt32 TotalBytesToBeWritten
      {
        get { return mTotalBytesToWrite; }
      }

      public UInt32 ActualKilobytesWritten
      {
          get { return (mActualBytesWritten / 1024); }
      }

      public UInt32 TotalKilobytesToWrite
      {
          get { return (mTotalBytesToWrite / 1024); }
      }

      public UInt32 KiloBytesWrittenInPacket
      {
          get { return (mBytesWrittenInPacket / 1024); }
      }

      public UInt32 BytesWrittenInPacket
      {
          get { return (mBytesWrittenInPacket); }
      }

      public int PercentageWritten
      {
        get
        {
          if (ActualBytesWritten == 0)
          {
            return 0;
          }
          else
          {
            int value = (int)(((float)ActualBytesWritten  / (float)mTotalBytesToWrite) * 100);
            if (value < 0)
            {
              value = 0;
            }
            else if (value > 100)
            {
              value = 100;
            }
            return value;
          }
        }
      }

      public int PercentageRemaining
      {
        get { return 100 - PercentageWritten; }
      }
    }

    public class NxCadWriteEndedEventArgs : EventArgs
    {
      private UInt32 mActualTotalBytesWritten = 0;
      private UInt32 mTotalBytesToBeWritten = 0;
      private string mStatusText = "";
      private bool mResult = false;

      public NxCadWriteEndedEventArgs(UInt32 ActualBytesWriten, UInt32 TotalBytesToBeWritten, string StatusText, bool Result)
      {
        mActualTotalBytesWritten = ActualBytesWriten;
        mTotalBytesToBeWritten = TotalBytesToBeWritten;
        mStatusText = StatusText;
        mResult = Result;
      }

      #region Properties
      public bool Result
      {
          get { return  mResult; }
      }

      public UInt32 ActualKilobytesWriten
      {
        get { return (mActualTotalBytesWritten / 1024); }
      }

      public UInt32 ActualBytesWritten
      {
        get { return (mActualTotalBytesWritten); }
      }

      public UInt32 TotalBytesToBeWritten
      {
        get { return (mTotalBytesToBeWritten); }
      }

      public UInt32 TotalKilobytesToBeWritten
      {
        get { return (mTotalBytesToBeWritten / 1024); }
      }

      public string StatusText
      {
        get { return mStatusText; }
      }
      #endregion
    }
    #endregion

    #region Delegates
    /// <summary>
    ///  Defines the signature for the method to be used in the DeviceCountChanged event.
    /// </summary>
    /// <param name="PreviousCount">Device count prior to the most recent change</param>
    /// <param name="NewCount">Device count after the most recent change</param>
    public delegate void NxCadDeviceCountChangedEventHandler(UInt32 PreviousCount, UInt32 NewCount);

    public delegate void NxCadDoApplicationEventsHandler();
    public delegate void NxCadConnectionStartingEventHandler();

    public delegate void NxCadConnectionStatusEventHandler(NxCadStatusEventArgs ea);
    public delegate void NxCadConnectionStatusChangedEventHandler(NxCadConnectionStatusChangedEventArgs EventArgs);

    public delegate void NxCadFileReadStartedEventHandler(NxCadReadStartedEventArgs ea);
    public delegate void NxCadFilePacketReadHandler(NxCadFilePacketReadEventArgs ea);
    public delegate void NxCadFileReadEndedEventHandler(NxCadReadEndedEventArgs ea);

    public delegate void NxCadFileWriteStartedEventHandler(NxCadWriteStartedEventArgs ea);
    public delegate void NxCadFilePacketWrittenHandler(NxCadFilePacketWrittenEventArgs ea);
    public delegate void NxCadFileWriteEndedEventHandler(NxCadWriteEndedEventArgs ea);
    #endregion

    #region EnumerationTypws
    public enum ConnectionModes
    {
      NotSet = 0,
      Isp = 1,
      Core_PCL =2,
    }

    public enum NxCadConnectedDeviceTypes
    {
      NotSetNotConnected = 0,
      Connected = 1,
      AppBeingTested = 2,
      Unknown = 3
    }
    #endregion

    #region Events
    /// <summary>
    /// This event will be raised anytime the device count of connected devices is changed.
    /// Note: this will be called even when a connection is changing to futher indicate on going
    /// device communitcation activity. (Cheap, but good enough for government work)
    ///
    /// When processing DeviceCountChanged event check if DeviceCountChanged event handler
    /// is NULL before calling to prevent InvalidFT_HandleException
    /// </summary>
    public event NxCadDoApplicationEventsHandler DoApplicationEvents;
    public event NxCadConnectionStatusEventHandler DeviceConnectionStatus;
    public event NxCadConnectionStatusChangedEventHandler ConnectionChanged;
    public event DeviceCountChangedEventHandler DeviceCountChanged;
    public event NxCadConnectionStartingEventHandler ConnectionStarting;
    public event NxCadFileReadStartedEventHandler DeviceReadStarted;
    public event NxCadFilePacketReadHandler PacketReadFromDevice;
    public event NxCadFileReadEndedEventHandler DeviceReadEnded;

    public event NxCadFileWriteStartedEventHandler DeviceWriteStarted;
    public event NxCadFilePacketWrittenHandler PackerWrittenToDevice;
    public event NxCadFileWriteEndedEventHandler DeviceWriteEnded;
    #endregion

    #region Commands
    public enum Cmd : byte
    {
      Ping = 0,
      LinkStart = 1,
      SeedRequest = 2,
      KeyRequest = 3,
      Reset = 4,
      ReadParameters = 0x11,
      WriteParameters = 0x12,
      WriteSerialNumber = 0x14,
      EraseParameters = 0x17,
      WriteProgramMemory = 0x22,
      EraseProgramMemory = 0x23,
      EraseAll = 0x24
    }
    #endregion

    #region FTDI Com Variables
    private SharpFTD2XX mFtdiPort = null;
    #endregion

    #region Fields, Properties, and Timer
    /// <summary>
    /// Matches the 129-byte receive limit: 128 data bytes plus a checksum.
    /// </summary>
    public const UInt32 MAX_DATA_PAYLOAD = 128;            // Max amount of data to be transfered in each packet
    /// <summary>
    /// Every parameter read and write is bounded by this size. Address + Len may not exceed it.
    /// </summary>
    public const UInt32 PARAMETER_DATABASE_SIZE_DbVer1 = 720;
    private bool mFtdiPortIsOpen = false;
    private bool mConnectedToDevice = false;

    private System.Timers.Timer tmrMilliSec = new System.Timers.Timer();
    private bool mTimerElapsed = false;
    private int mTimerTicks = 0;

    // Serial Number to connect to.
    private string mSerialNumber = "";

    // Current count of connected devices
    private UInt32 mCurrentDeviceCount = 0;

    // Debug Messages
    string mDebug = "";

    // Connected Ftdi Serial Number
    private string mConnectedFtdiSerialNumber = "";

    // Connected Ftdi Serial Location
    private Int64 mConnectedFtdiDeviceLocation = -1;

    private bool mApplicationIsValid = false;
    private NxCadDeviceInfo mDeviceInfo = new NxCadDeviceInfo();

    private NxCadConnectedDeviceTypes mConnectedDeviceType = NxCadConnectedDeviceTypes.NotSetNotConnected;

    private bool mDisableDeviceReadAndWriteEventNotifications = false;
    public NxcadFtdiComm()
    {
      InitTimer();
      InitFtdiComm(false);
    }

    public NxcadFtdiComm(bool AutoPollForDevices)
    {
      InitTimer();
      InitFtdiComm(AutoPollForDevices);
    }

    ~NxcadFtdiComm()
    {
      mFtdiPort.CloseDevice();
      mFtdiPort = null;
    }

    /// <summary>
    /// Gets or sets the flag that determines if ReadStarted, PacketRead, and ReadEnded/WriteStarted, PacketsWritten and WriteEnded events
    /// should be sent via their respective calls.
    /// 
    /// With this flag set to false the caller won't receiving any device read and weite notifications.
    /// This is useful when testing for devices before connecting and the app doesn't need
    /// to show the the read or write process of the configuration database
    /// </summary>
    public bool DisableDeviceReadAndWriteEventNotifications
    {
      set { mDisableDeviceReadAndWriteEventNotifications = value; }
      get { return mDisableDeviceReadAndWriteEventNotifications; }
    }

    /// <summary>
    /// Returns the device type of connected device
    /// </summary>
    public NxCadConnectedDeviceTypes ConnectedDeviceType
    {
      get { return mConnectedDeviceType; }
    }

    /// <summary>
    /// Gets the current FTDI serial number
    /// </summary>
    public string FtdiSerialNumber
    {
      get { return mSerialNumber; }
    }

    /// <summary>
    /// Returns with the internal Ftid port is open or not
    /// </summary>
    public bool FtdiPortIsOpen
    {
      get { return mFtdiPortIsOpen; }
    }

    /// <summary>
    /// This flag is updated during connection process
    /// </summary>
    public bool ApplicationIsValid
    {
      get { return mApplicationIsValid; }
    }

    public bool ConnectedToDevice
    {
      get { return mConnectedToDevice; }
    }

    /// <summary>
    /// When connected to device returns the FTDI serial number of the connected device
    /// </summary>
    public string ConnectedFTDISerialNumber
    {
      get { return mConnectedFtdiSerialNumber; }
    }

    /// <summary>
    /// When connected to device returns the FTDI location of the connected device
    /// </summary>
    public Int64 ConnectedFTDIDeviceLocation
    {
      get { return mConnectedFtdiDeviceLocation; }
    }

    /// <summary>
    /// Holds the parameters database, only valid when connected
    /// </summary>
    public NxCadDeviceInfo NxCadDevice
    {
      get { return mDeviceInfo; }
      set { mDeviceInfo = value; }
    }

    /// <summary>
    /// Gets or sets the internal SharpFTD2XX
    /// </summary>
    public SharpFTD2XX FtdiDirect
    {
      set { mFtdiPort = value; }
      get { return mFtdiPort; }
    }
    #endregion

    #region Constructors
    private void InitFtdiComm(bool AutoPollForDeviceChanges)
    {
      mFtdiPort = new SharpFTD2XX(false, SharpFTD2XX.FT_Device.FT232R);  // Don't auto-open
      mFtdiPort.DebugMode = false;  // Turns on Debug Messages in control
      mFtdiPort.PollForDeviceCount = AutoPollForDeviceChanges;

      mFtdiPort.DeviceCountChanged += new SharpFTD2XX.DeviceCountChangedEventHandler(mFtdiPort_DeviceCountChanged);
    }

    private void InitTimer()
    {
      tmrMilliSec.Elapsed += new ElapsedEventHandler(tmrMilliSec_Elapsed);
      tmrMilliSec.Interval = 100;
      tmrMilliSec.Stop();
      mTimerTicks = 0;
      mTimerElapsed = false;
    }
    #endregion

    #region Connection Processing
    /// <summary>
    /// Handles a change in the number of attached devices. If the count drops to zero, the module
    /// disconnects. If it falls while connected, the device is pinged, and if the ping fails the
    /// module disconnects and searches again. While disconnected, any nonzero count starts a
    /// search. Subscribers to DeviceCountChanged are told first.
    /// </summary>
    public void CheckForConnectedReactModule(UInt32 PreviousCount, UInt32 NewCount)
    {
      mCurrentDeviceCount = NewCount;
      mDebug = mFtdiPort.DebugMsg;
      try
      {
        if (DeviceCountChanged != null)
        {
          DeviceCountChanged(PreviousCount, NewCount);
        }

        if (mConnectedToDevice == true)
        {
          if (NewCount == 0)
          {
            DisconnectFromDevice();
            mDeviceInfo = new NxCadDeviceInfo();
          }
          else if (NewCount < PreviousCount)
          {
            if (PingDevice() == false)
            {
              DisconnectFromDevice();

              mDeviceInfo = new NxCadDeviceInfo();

              SearchAndConnectToDevice(true, false, true);
            }
          }
        }
        else
        {
          if (NewCount != 0)
          {
            SearchAndConnectToDevice(true, false, true);
          }
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    ///  Search for new Nxcad Device
    /// </summary>
    /// <param name="ClosePortIfOpen">Used to decide if port should be closed if its open</param>
    /// <param name="SilentConnectionChangedEvent">Used to decide if ConnectionChanged event should NOT be called upon connecting\disconnecting</param>
    /// <param name="FullConnect">Used to specify is a full connect is required.  Since this is used in multiple scenarios a full connect isn't always required.  For example: testing a device with the PC tool, a full connect is required to get the device version information, on app updates the app being updated already knows the version information and its faster to just connect to the boot loader.</param>
    /// <returns></returns>
    public ConnectToDeviceReturnCodes SearchAndConnectToDevice(bool ClosePortIfOpen, bool SilentConnectionChangedEvent, bool FullConnect)
    {
      ReactConnectToDeviceStates State = ReactConnectToDeviceStates.Start;
      ConnectToDeviceReturnCodes ReturnCode = ConnectToDeviceReturnCodes.NotSet;
      NxCadStatusEventArgs ea = new NxCadStatusEventArgs("Starting connection process");

      try
      {
        if (ConnectionStarting != null)
        {
          ConnectionStarting();
        }

        mConnectedFtdiDeviceLocation = 0;
        mConnectedFtdiSerialNumber = "";
        mApplicationIsValid = false;
        mFtdiPort.LoadDeviceList(SharpFTD2XX.FT_Device.FT232R);

        for (int i = 0; i < mFtdiPort.ConnectedDevices.Length; i++)
        {
          // We are not connected, so do them for real
          while (State != ReactConnectToDeviceStates.Exit)
          {
            // The status raised here is the text set by the previous state, because the text is
            // cleared before the switch runs.
            HandleDeviceConnectionStatus(ea);

            HandleDoApplicationEvents();
            ea.StatusText = "";

            switch (State)
            {
              case ReactConnectToDeviceStates.Start:
                {
                  ea.StatusText = "Testing for connected device";
                  State = ReactConnectToDeviceStates.TestForPortOpen;
                }
                break;

              case ReactConnectToDeviceStates.TestForPortOpen:
                {
                  if (mFtdiPort.DeviceIsOpen == true)
                  {
                    if (ClosePortIfOpen == true)
                    {
                      ea.StatusText = "Port already open, closing port";
                      State = ReactConnectToDeviceStates.CloseOpenPort;
                    }
                    else
                    {
                      State = ReactConnectToDeviceStates.SendPingCmd;
                    }
                  }
                  else
                  {
                    State = ReactConnectToDeviceStates.OpenPort;
                  }
                }
                break;

              case ReactConnectToDeviceStates.CloseOpenPort:
                {
                  ea.StatusText = "Closing port";
                  mFtdiPort.CloseDevice();
                  State = ReactConnectToDeviceStates.OpenPort;
                }
                break;

              case ReactConnectToDeviceStates.OpenPort:
                {
                  ea.StatusText = "Opening port";

                  if (OpenPortBySerialNumber(mFtdiPort.ConnectedDevices[i].DeviceSerialNumber) == true)
                  {
                    State = ReactConnectToDeviceStates.SendPingCmd;
                  }
                  else
                  {
                    State = ReactConnectToDeviceStates.OpenPortFailure;
                  }
                }
                break;

              case ReactConnectToDeviceStates.OpenPortFailure:
                {
                  ea.StatusText = "Unable to open port!";
                  ReturnCode = ConnectToDeviceReturnCodes.CantOpenPort;
                  State = ReactConnectToDeviceStates.NotConnected;
                }
                break;

              case ReactConnectToDeviceStates.SendPingCmd:
                {
                  if (FullConnect == false)
                  {
                    State = ReactConnectToDeviceStates.WaitForBootloaderToExit;
                  }
                  else
                  {
                    // The module is reset and given 50 ms to restart before the Ping, so the Ping
                    // meets a freshly started device.
                    ResetModule();
                    Thread.Sleep(50);

                    ea.StatusText = "Port Open, Connecting to device";
                    if (PingDevice() == true)
                    {
                      ea.StatusText = "Sending connect command";
                      State = ReactConnectToDeviceStates.StartLink;
                    }
                    else
                    {
                      State = ReactConnectToDeviceStates.SendPingCmdFailure;
                    }
                  }
                }
                break;

              case ReactConnectToDeviceStates.SendPingCmdFailure:
                {
                  ea.StatusText = "Could not connect\\ping to device, error - " + State.ToString();
                  ReturnCode = ConnectToDeviceReturnCodes.CantConnectToDevice;
                  State = ReactConnectToDeviceStates.NotConnected;
                }
                break;

              case ReactConnectToDeviceStates.StartLink:
                {
                  // A second reset comes before LinkStart, so the link command also reaches a
                  // freshly reset module.
                  ResetModule();
                  Thread.Sleep(50);
                  if (StartLink() == true)
                  {
                    ea.StatusText = "Unlocking device";
                    State = ReactConnectToDeviceStates.UnlockDevice;
                  }
                  else
                  {
                    State = ReactConnectToDeviceStates.StartLinkFailure;
                  }
                }
                break;

              case ReactConnectToDeviceStates.NotTesterBox:
                {
                  ea.StatusText = "Tester Box Not Connected";
                  ReturnCode = ConnectToDeviceReturnCodes.NotATesterBox;
                  State = ReactConnectToDeviceStates.NotConnected;
                }
                break;

              case ReactConnectToDeviceStates.NotAppUnderTest:
                {
                  ea.StatusText = "APP FOr Testing Not Connected";
                  ReturnCode = ConnectToDeviceReturnCodes.NotAppTestFirmware;
                  State = ReactConnectToDeviceStates.NotConnected;
                }
                break;

              case ReactConnectToDeviceStates.StartLinkFailure:
                {
                  ea.StatusText = "Could not start link to device, error - " + State.ToString();
                  ReturnCode = ConnectToDeviceReturnCodes.CantConnectToDevice;
                  State = ReactConnectToDeviceStates.NotConnected;
                }
                break;

              case ReactConnectToDeviceStates.UnlockDevice:
                {
                  if (UnlockDevice() == true)
                  {
                    // get additional info about connected device before entering connected state
                    GetAdditionalDeviceInfo();
                    State = ReactConnectToDeviceStates.Connected;
                  }
                  else
                  {
                    State = ReactConnectToDeviceStates.UnlockDeviceFailure;
                  }
                }
                break;

              case ReactConnectToDeviceStates.UnlockDeviceFailure:
                {
                  ea.StatusText = "Could not connect to device, error - " + State.ToString();
                  ReturnCode =
                    ConnectToDeviceReturnCodes.CantConnectToDevice;
                  State = ReactConnectToDeviceStates.NotConnected;
                }
                break;

              case ReactConnectToDeviceStates.WaitForBootloaderToExit:
                {
                  //
                  // Give Bootloader time to exit and startup
                  //
                  mTimerTicks = 0;
                  // The timer ticks every 100 ms, so 35 ticks give the bootloader about 3.5 s to
                  // exit. Application events keep being pumped during the wait.
                  tmrMilliSec.Enabled = true;
                  tmrMilliSec.Start();

                  while (mTimerTicks < 35)
                  {
                    Thread.Sleep(100);
                    HandleDoApplicationEvents();
                  }

                  tmrMilliSec.Enabled = false;
                  tmrMilliSec.Stop();

                  mTimerTicks = 0;

                  State = ReactConnectToDeviceStates.Connected;
                }
                break;

              case ReactConnectToDeviceStates.Error:
                {
                }
                break;

              case ReactConnectToDeviceStates.NotConnected:
                {
                  DisconnectFromDevice();
                  mConnectedToDevice = false;
                  mConnectedDeviceType = NxCadConnectedDeviceTypes.NotSetNotConnected;
                  State = ReactConnectToDeviceStates.Exit;
                }
                break;

              case ReactConnectToDeviceStates.Connected:
                {
                  ReturnCode = ConnectToDeviceReturnCodes.Connected;
                  mConnectedDeviceType = NxCadConnectedDeviceTypes.Connected;
                  if (mConnectedToDevice == false)
                  {
                    mConnectedToDevice = true;
                  }
                  State = ReactConnectToDeviceStates.Exit;
                }
                break;

              case ReactConnectToDeviceStates.Exit:
                break;
            }
          }

          if (mConnectedToDevice == true)
          {
            mConnectedFtdiDeviceLocation = mFtdiPort.ConnectedDevices[i].DeviceLocation;
            mConnectedFtdiSerialNumber = mFtdiPort.ConnectedDevices[i].DeviceSerialNumber;
            if (SilentConnectionChangedEvent == false)
            {
              if (ConnectionChanged != null)
              {
                ConnectionChanged(new NxCadConnectionStatusChangedEventArgs(mConnectedToDevice, mConnectedDeviceType, FullConnect));
              }
            }
            break;
          }
          else
          {
            State = ReactConnectToDeviceStates.Start;
          }
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }

      return ReturnCode;
    }

    /// <summary>
    /// Use this method to manually search for and connect to a specific Nxcad\React-Module Device
    /// </summary>
    /// <param name="FtdiSerialNumber">The SERIAL NUMBER of the device to connecnt to.</param>
    /// <param name="ClosePortIfOpen">Used to decide if port should be closed if its open.</param>
    /// <param name="SilentConnectionChangedEvent">Used to decide if ConnectionChanged event should NOT be called upon connecting\disconnecting</param>
    /// <param name="FullConnect">Used to specify is a full connect is required.  Since this is used in multiple scenarios a full connect isn't always required.  For example: testing a device with the PC tool, a full connect is required to get the device version information, on app updates the app being updated already knows the version information and its faster to just connect to the boot loader.</param>
    /// <returns></returns>
    public ConnectToDeviceReturnCodes SearchAndConnectToDevice(string FtdiSerialNumber, bool ClosePortIfOpen, bool SilentConnectionChangedEvent, bool FullConnect)
    {
      ReactConnectToDeviceStates State = ReactConnectToDeviceStates.Start;
      ConnectToDeviceReturnCodes ReturnCode = ConnectToDeviceReturnCodes.NotSet;
      NxCadStatusEventArgs ea = new NxCadStatusEventArgs("Starting connection process");

      try
      {
        if (ConnectionStarting != null)
        {
          ConnectionStarting();
        }

        mConnectedFtdiDeviceLocation = 0;
        mConnectedFtdiSerialNumber = "";
        mApplicationIsValid = false;

        mFtdiPort = new SharpFTD2XX(false, SharpFTD2XX.FT_Device.FT232R);  // Don't auto-open

        // We are not connected, so do them for real
        while (State != ReactConnectToDeviceStates.Exit)
        {
          HandleDeviceConnectionStatus(ea);

          HandleDoApplicationEvents();
          ea.StatusText = "";

          switch (State)
          {
            case ReactConnectToDeviceStates.Start:
              {
                ea.StatusText = "Testing for connected device";
                State = ReactConnectToDeviceStates.TestForPortOpen;
              }
              break;

            case ReactConnectToDeviceStates.TestForPortOpen:
              {
                if (mFtdiPort.DeviceIsOpen == true)
                {
                  if (ClosePortIfOpen == true)
                  {
                    ea.StatusText = "Port already open, closing port";
                    State = ReactConnectToDeviceStates.CloseOpenPort;
                  }
                  else
                  {
                    State = ReactConnectToDeviceStates.SendPingCmd;
                  }
                }
                else
                {
                  State = ReactConnectToDeviceStates.OpenPort;
                }
              }
              break;

            case ReactConnectToDeviceStates.CloseOpenPort:
              {
                ea.StatusText = "Closing port";
                mFtdiPort.CloseDevice();
                State = ReactConnectToDeviceStates.OpenPort;
              }
              break;

            case ReactConnectToDeviceStates.OpenPort:
              {
                ea.StatusText = "Opening port";

                if (OpenPortBySerialNumber(FtdiSerialNumber) == true)
                {
                  State = ReactConnectToDeviceStates.SendPingCmd;
                }
                else
                {
                  State = ReactConnectToDeviceStates.OpenPortFailure;
                }
              }
              break;

            case ReactConnectToDeviceStates.OpenPortFailure:
              {
                ea.StatusText = "Unable to open port!";
                ReturnCode = ConnectToDeviceReturnCodes.CantOpenPort;
                State = ReactConnectToDeviceStates.NotConnected;
              }
              break;

            case ReactConnectToDeviceStates.SendPingCmd:
              {
                if (FullConnect == false)
                {
                  State = ReactConnectToDeviceStates.WaitForBootloaderToExit;
                }
                else
                {
                  ResetModule();
                  Thread.Sleep(100);
                  ea.StatusText = "Port Open, Connecting to device";
                  if (PingDevice() == true)
                  {
                    ea.StatusText = "Sending connect command";
                    State = ReactConnectToDeviceStates.StartLink;
                  }
                  else
                  {
                    State = ReactConnectToDeviceStates.SendPingCmdFailure;
                  }
                }
              }
              break;

            case ReactConnectToDeviceStates.SendPingCmdFailure:
              {
                ea.StatusText = "Could not connect\\ping to device, error - " + State.ToString();
                ReturnCode = ConnectToDeviceReturnCodes.CantConnectToDevice;
                State = ReactConnectToDeviceStates.NotConnected;
              }
              break;

            case ReactConnectToDeviceStates.StartLink:
              {
                if (StartLink() == true)
                {
                  ea.StatusText = "Unlocking device";
                  State = ReactConnectToDeviceStates.UnlockDevice;
                }
                else
                {
                  State = ReactConnectToDeviceStates.StartLinkFailure;
                }
              }
              break;

            case ReactConnectToDeviceStates.NotTesterBox:
              {
                ea.StatusText = "Tester Box Not Connected";
                ReturnCode = ConnectToDeviceReturnCodes.NotATesterBox;
                State = ReactConnectToDeviceStates.NotConnected;
              }
              break;

            case ReactConnectToDeviceStates.NotAppUnderTest:
              {
                ea.StatusText = "APP FOr Testing Not Connected";
                ReturnCode = ConnectToDeviceReturnCodes.NotAppTestFirmware;
                State = ReactConnectToDeviceStates.NotConnected;
              }
              break;

            case ReactConnectToDeviceStates.StartLinkFailure:
              {
                ea.StatusText = "Could not start link to device, error - " + State.ToString();
                ReturnCode = ConnectToDeviceReturnCodes.CantConnectToDevice;
                State = ReactConnectToDeviceStates.NotConnected;
              }
              break;

            case ReactConnectToDeviceStates.UnlockDevice:
              {
                if (UnlockDevice() == true)
                {
                  // get additional info about connected device before entering connected state
                  GetAdditionalDeviceInfo();
                  State = ReactConnectToDeviceStates.Connected;
                }
                else
                {
                  State = ReactConnectToDeviceStates.UnlockDeviceFailure;
                }
              }
              break;

            case ReactConnectToDeviceStates.UnlockDeviceFailure:
              {
                ea.StatusText = "Could not connect to device, error - " + State.ToString();
                ReturnCode = ConnectToDeviceReturnCodes.CantConnectToDevice;
                State = ReactConnectToDeviceStates.NotConnected;
              }
              break;

            // This overload does not wait for the bootloader and reports the connection straight
            // away.
            case ReactConnectToDeviceStates.WaitForBootloaderToExit:
              {
                State = ReactConnectToDeviceStates.Connected;
              }
              break;

            case ReactConnectToDeviceStates.Error:
              {
              }
              break;

            case ReactConnectToDeviceStates.NotConnected:
              {
                DisconnectFromDevice();
                mConnectedToDevice = false;
                mConnectedDeviceType = NxCadConnectedDeviceTypes.NotSetNotConnected;
                State = ReactConnectToDeviceStates.Exit;
              }
              break;

            case ReactConnectToDeviceStates.Connected:
              {
                ReturnCode = ConnectToDeviceReturnCodes.Connected;
                mConnectedDeviceType = NxCadConnectedDeviceTypes.Connected;
                if (mConnectedToDevice == false)
                {
                  mConnectedToDevice = true;
                }
                State = ReactConnectToDeviceStates.Exit;
              }
              break;

            case ReactConnectToDeviceStates.Exit:
              break;
          }
        }
        if (mConnectedToDevice == true)
        {
          mConnectedFtdiDeviceLocation = -1;
          mConnectedFtdiSerialNumber = FtdiSerialNumber;
          if (SilentConnectionChangedEvent == false)
          {
            if (ConnectionChanged != null)
            {
              ConnectionChanged(new NxCadConnectionStatusChangedEventArgs(mConnectedToDevice, mConnectedDeviceType, FullConnect));
            }
          }
        }
        else
        {
          State = ReactConnectToDeviceStates.Start;
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }

      return ReturnCode;
    }

    /// <summary>
    /// Test for connected Nxcad device, connect, gather additional device infor and disconnect
    /// </summary>
    /// <param name="FtdiSerialNumber"></param>
    /// <return>True/False if device found</return>
    public bool TestForNxcadDevice(string FtdiSerialNumber, ref NxCadDeviceInfo DeviceInfo)
    {
      ReactConnectToDeviceStates State = ReactConnectToDeviceStates.Start;
      bool bReturn = false;

      try
      {
        // We are not connected, so do them for real
        while (State != ReactConnectToDeviceStates.Exit)
        {
          HandleDoApplicationEvents();

          switch (State)
          {
            case ReactConnectToDeviceStates.Start:
              {
                State = ReactConnectToDeviceStates.OpenPort;
              }
              break;

            case ReactConnectToDeviceStates.OpenPort:
              {
                if (OpenPortBySerialNumber(FtdiSerialNumber) == true)
                {
                  State = ReactConnectToDeviceStates.SendPingCmd;
                }
                else
                {
                  State = ReactConnectToDeviceStates.OpenPortFailure;
                }
              }
              break;

            case ReactConnectToDeviceStates.OpenPortFailure:
              {
                State = ReactConnectToDeviceStates.NotConnected;
              }
              break;

            case ReactConnectToDeviceStates.SendPingCmd:
              {
                ResetModule();
                Thread.Sleep(50);

                if (PingDevice() == true)
                {
                  State = ReactConnectToDeviceStates.StartLink;
                }
                else
                {
                  State = ReactConnectToDeviceStates.NotConnected;
                }
              }
              break;

            case ReactConnectToDeviceStates.StartLink:
              {
                Thread.Sleep(50);
                if (StartLink() == true)
                {
                  State = ReactConnectToDeviceStates.UnlockDevice;
                }
                else
                {
                  DeviceInfo = new NxCadDeviceInfo();
                  State = ReactConnectToDeviceStates.StartLinkFailure;
                }
              }
              break;

            case ReactConnectToDeviceStates.StartLinkFailure:
              {
                State = ReactConnectToDeviceStates.NotConnected;
              }
              break;

            case ReactConnectToDeviceStates.UnlockDevice:
              {
                if (UnlockDevice() == true)
                {
                  // get additional info about connected device before entering connected state
                  GetAdditionalDeviceInfo();

                  DeviceInfo = mDeviceInfo;
                  State = ReactConnectToDeviceStates.Connected;
                }
                else
                {
                  State = ReactConnectToDeviceStates.UnlockDeviceFailure;
                }
              }
              break;

            case ReactConnectToDeviceStates.UnlockDeviceFailure:
              {
                State = ReactConnectToDeviceStates.NotConnected;
              }
              break;

            case ReactConnectToDeviceStates.NotConnected:
              {
                DisconnectFromDevice(false);
                bReturn = false;
                State = ReactConnectToDeviceStates.Exit;
              }
              break;

            case ReactConnectToDeviceStates.Connected:
              {
                DisconnectFromDevice(false);
                bReturn = true;
                State = ReactConnectToDeviceStates.Exit;
              }
              break;

            case ReactConnectToDeviceStates.Exit:
              break;
          }
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }

      return bReturn;
    }

    /// <summary>
    /// Clears the connection state, raises ConnectionChanged only if a connection was active, then
    /// purges and resets the module. The finally block closes the port and clears the flags even if
    /// any step throws.
    /// </summary>
    public void DisconnectFromDevice()
    {
      try
      {
        mConnectedFtdiDeviceLocation = -1;
        mConnectedFtdiSerialNumber = "";
        if (mConnectedToDevice == true)
        {
          mConnectedToDevice = false;

          if (ConnectionChanged != null)
          {
            ConnectionChanged(new NxCadConnectionStatusChangedEventArgs(mConnectedToDevice, mConnectedDeviceType, false));
          }
        }
        Thread.Sleep(100);
        mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);

        ResetModule();
      }
      catch (Exception ex)
      {
        throw ex;
      }
      finally
      {
        mConnectedToDevice = false;
        mFtdiPort.CloseDevice();
        mFtdiPortIsOpen = false;
        mConnectedDeviceType = NxCadConnectedDeviceTypes.NotSetNotConnected;
      }
    }

    /// <summary>
    /// Same as DisconnectFromDevice(), but the RTS module reset is optional.
    /// </summary>
    public void DisconnectFromDevice(bool resetModule)
    {
      try
      {
        mConnectedFtdiDeviceLocation = -1;
        mConnectedFtdiSerialNumber = "";
        if (mConnectedToDevice == true)
        {
          mConnectedToDevice = false;

          if (ConnectionChanged != null)
          {
            ConnectionChanged(new NxCadConnectionStatusChangedEventArgs(mConnectedToDevice, mConnectedDeviceType, false));
          }
        }
        Thread.Sleep(100);
        mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);

        if (resetModule)
        {
          ResetModule();
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
      finally
      {
        mConnectedToDevice = false;
        mFtdiPort.CloseDevice();
        mFtdiPortIsOpen = false;
        mConnectedDeviceType = NxCadConnectedDeviceTypes.NotSetNotConnected;
      }
    }
    #endregion //Conectio Processing

    /// <summary>
    /// Replaces the port object with a new one that has device polling turned on. The count-change
    /// handler must be attached again because it belongs to the old object.
    /// </summary>
    public bool ResetFtdiLib()
    {
      DisconnectFromDevice();

      mFtdiPort = new SharpFTD2XX(false, SharpFTD2XX.FT_Device.FT232R);  // Don't auto-open
      mFtdiPort.DebugMode = false;  // Turns on Debug Messages in control
      mFtdiPort.PollForDeviceCount = true;

      mFtdiPort.DeviceCountChanged += new SharpFTD2XX.DeviceCountChangedEventHandler(mFtdiPort_DeviceCountChanged);

      return true;
    }

    /// <summary>
    /// Called to test for number of connected Nxcad modules
    /// Function attempts to open each discovered Nxcad device, it will
    /// program nor connect to any that are found
    /// </summary>
    /// <returns>The number connect Nxcad modules</returns>
    public int TestForConnectedNxcadModule()
    {
      try
      {
        SharpFTD2XX ftdiPort = new SharpFTD2XX();
        int loadCount = 0;
        int openedDeviceCount = 0;

        while (loadCount < 4 && openedDeviceCount == 0)
        {
          if (ftdiPort.LoadDeviceList(SharpFTD2XX.FT_Device.FT232R) == false)
          {
            if (loadCount < 4)
            {
              loadCount++;
              Thread.Sleep(10);
            }
          }
          else
          {
            for (int i = 0; i < ftdiPort.FtdiDevices.Length; i++)
            {
              if (OpenPortByLocation(ftdiPort.FtdiDevices[i].DeviceLocation) == true)
              {
                // found a REACT module
                openedDeviceCount++;
              }
            }
            loadCount++;
          }
        }

        return openedDeviceCount;
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    #region private fns
    /// <summary>
    /// Opens the first listed device with the port settings shared by all open paths: 8N1, no flow
    /// control, 500 ms timeouts, 57600 baud, buffers purged. A failed list load is retried up to 4
    /// times, 1 s apart. A failed open is retried up to 4 times, 100 ms apart. On any failure the
    /// port is reset and closed.
    /// </summary>
    private bool OpenPort(bool ClosePortIfOpen)
    {
      int deviceCount = 0;
      int deviceIndex = 0;
      int deviceOpenTryCount = 0;
      bool bReturn = false, bResult = false;
      OpenPortStatusStates state = OpenPortStatusStates.Start;
      int loadLoopCnt = 0;

      try
      {
        while (state != OpenPortStatusStates.Exit)
        {
          HandleDoApplicationEvents();

          switch (state)
          {
            case OpenPortStatusStates.Start:
              {
                if (ClosePortIfOpen == true)
                {
                  if (mFtdiPortIsOpen == true)
                  {
                    DisconnectFromDevice();
                  }
                }
                state = OpenPortStatusStates.LoadDeviceList;
              }
              break;

            case OpenPortStatusStates.LoadDeviceList:
              {
                if (mFtdiPort.LoadDeviceList() == false)
                {
                  if (loadLoopCnt < 4)
                  {
                    loadLoopCnt++;
                    System.Threading.Thread.Sleep(1000);
                    state = OpenPortStatusStates.Start;
                  }
                  else
                  {
                    state = OpenPortStatusStates.DeviceNotFound;
                  }
                }
                else
                {
                  deviceCount = (int)mFtdiPort.DeviceCount;
                  if (deviceCount == 0)
                  {
                    state = OpenPortStatusStates.Error;
                  }
                  else
                  {
                    deviceIndex = 0;
                    state = OpenPortStatusStates.OpenDevice;
                  }
                }
              }
              break;

            case OpenPortStatusStates.OpenDevice:
              {
                mSerialNumber = "";
                // The serial number is fetched for list index 0, whichever device is then opened.
                mFtdiPort.GetSerialNumber(0, out mSerialNumber);
                if (mFtdiPort.OpenDevice(mFtdiPort.ConnectedDevices[deviceIndex].DeviceLocation) == true)
                {
                  mFtdiPort.SetDataCharacteristics(SharpFTD2XX.FtWordLengths.FT_BITS_8, SharpFTD2XX.FtStopBits.FT_STOP_BITS_1, SharpFTD2XX.FtParity.FT_PARITY_NONE);
                  mFtdiPort.SetFlowControl(SharpFTD2XX.FtFlowControl.FT_FLOW_NONE, 0x00, 0x00);
                  mFtdiPort.SetTimeOuts(500, 500);
                  mFtdiPort.SetBaudRate(57600);
                  mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);
                  state = OpenPortStatusStates.DeviceFound;
                }
                else
                {
                  mSerialNumber = "";

                  if (deviceOpenTryCount < 4)
                  {
                    deviceOpenTryCount++;
                    System.Threading.Thread.Sleep(100);
                    state = OpenPortStatusStates.Start;
                  }
                  else
                  {
                    state = OpenPortStatusStates.DeviceNotFound;
                  }
                }
              }
              break;

            case OpenPortStatusStates.DeviceFound:
              {
                bResult = true;
                state = OpenPortStatusStates.PrepareForExit;
              }
              break;

            case OpenPortStatusStates.DeviceNotFound:
              {
                bResult = false;
                mSerialNumber = "";
                state = OpenPortStatusStates.PrepareForExit;
              }
              break;

            case OpenPortStatusStates.Error:
              {
                DisconnectFromDevice();
                bResult = false;
                state = OpenPortStatusStates.PrepareForExit;
              }
              break;

            case OpenPortStatusStates.PrepareForExit:
              {
                if (bResult == false)
                {
                  mFtdiPort.ResetDevice();
                  mFtdiPort.CloseDevice();
                }
                bReturn = bResult;
                state = OpenPortStatusStates.Exit;
              }
              break;

            case OpenPortStatusStates.Exit:
              break;
          }
        }
      }
      catch (Exception ex)
      {
        // Only a device-not-found error is rethrown. Other exceptions fall through and report the
        // open state from bResult.
        if (mFtdiPort.LastReturnCode == SharpFTD2XX.ReturnCodes.FT_DEVICE_NOT_FOUND)
        {
          bReturn = false;
          throw ex;
        }
      }

      mFtdiPortIsOpen = bResult;

      return bResult;
    }

    /// <summary>
    /// Opens the device at one location, closing any port already open without a module reset. The
    /// open is retried 2 times, 100 ms apart.
    /// </summary>
    private bool OpenPortByLocation(Int64 Location)
    {
      int deviceOpenTryCount = 0;
      bool bReturn = false, bResult = false;
      OpenPortStatusStates state = OpenPortStatusStates.Start;

      try
      {
        while (state != OpenPortStatusStates.Exit)
        {
          HandleDoApplicationEvents();

          switch (state)
          {
            case OpenPortStatusStates.Start:
              {
                if (mFtdiPortIsOpen == true)
                {
                  DisconnectFromDevice(false);
                }
                state = OpenPortStatusStates.OpenDevice;
              }
              break;

            case OpenPortStatusStates.OpenDevice:
              {
                mSerialNumber = "";
                mFtdiPort.GetSerialNumber(0, out mSerialNumber);
                if (mFtdiPort.OpenDevice(Location) == true)
                {
                  mFtdiPort.SetDataCharacteristics(SharpFTD2XX.FtWordLengths.FT_BITS_8, SharpFTD2XX.FtStopBits.FT_STOP_BITS_1, SharpFTD2XX.FtParity.FT_PARITY_NONE);
                  mFtdiPort.SetFlowControl(SharpFTD2XX.FtFlowControl.FT_FLOW_NONE, 0x00, 0x00);
                  mFtdiPort.SetTimeOuts(500, 500);
                  mFtdiPort.SetBaudRate(57600);
                  mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);
                  state = OpenPortStatusStates.DeviceFound;
                }
                else
                {
                  if (deviceOpenTryCount < 2)
                  {
                    deviceOpenTryCount++;
                    Thread.Sleep(100);
                    state = OpenPortStatusStates.Start;
                  }
                  else
                  {
                    state = OpenPortStatusStates.DeviceNotFound;
                  }
                }
              }
              break;

            case OpenPortStatusStates.DeviceFound:
              {
                bResult = true;
                state = OpenPortStatusStates.PrepareForExit;
              }
              break;

            case OpenPortStatusStates.DeviceNotFound:
              {
                bResult = false;
                mSerialNumber = "";
                state = OpenPortStatusStates.PrepareForExit;
              }
              break;

            case OpenPortStatusStates.Error:
              {
                DisconnectFromDevice(false);
                bResult = false;
                state = OpenPortStatusStates.PrepareForExit;
              }
              break;

            case OpenPortStatusStates.PrepareForExit:
              {
                if (bResult == false)
                {
                  mFtdiPort.ResetDevice();
                  mFtdiPort.CloseDevice();
                }
                bReturn = bResult;
                state = OpenPortStatusStates.Exit;
              }
              break;

            case OpenPortStatusStates.Exit:
              break;
          }
        }
      }
      catch (Exception ex)
      {
        if (mFtdiPort.LastReturnCode == SharpFTD2XX.ReturnCodes.FT_DEVICE_NOT_FOUND)
        {
          bReturn = false;
          throw ex;
        }
      }

      mFtdiPortIsOpen = bResult;

      return bResult;
    }

    /// <summary>
    /// Opens one device by serial number, with up to 4 retries 200 ms apart. On final failure the
    /// port is reset and closed.
    /// </summary>
    private bool OpenPortBySerialNumber(string SerialNumber)
    {
      int deviceOpenTryCount = 0;
      bool bReturn = false, bResult = false;
      OpenPortStatusStates state = OpenPortStatusStates.Start;

      try
      {
        while (state != OpenPortStatusStates.Exit)
        {
          HandleDoApplicationEvents();

          switch (state)
          {
            case OpenPortStatusStates.Start:
              {
                state = OpenPortStatusStates.OpenDevice;
              }
              break;

            case OpenPortStatusStates.OpenDevice:
              {
                if (mFtdiPort.OpenDevice(SerialNumber) == true)
                {
                  mFtdiPort.SetDataCharacteristics(SharpFTD2XX.FtWordLengths.FT_BITS_8, SharpFTD2XX.FtStopBits.FT_STOP_BITS_1, SharpFTD2XX.FtParity.FT_PARITY_NONE);
                  mFtdiPort.SetFlowControl(SharpFTD2XX.FtFlowControl.FT_FLOW_NONE, 0x00, 0x00);
                  mFtdiPort.SetTimeOuts(500, 500);
                  mFtdiPort.SetBaudRate(57600);
                  mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);
                  state = OpenPortStatusStates.DeviceFound;
                }
                else
                {
                  if (deviceOpenTryCount < 4)
                  {
                    deviceOpenTryCount++;
                    Thread.Sleep(200);
                    state = OpenPortStatusStates.Start;
                  }
                  else
                  {
                    state = OpenPortStatusStates.DeviceNotFound;
                  }
                }
              }
              break;

            case OpenPortStatusStates.DeviceFound:
              {
                bResult = true;
                state = OpenPortStatusStates.PrepareForExit;
              }
              break;

            case OpenPortStatusStates.DeviceNotFound:
              {
                bResult = false;
                mFtdiPort.ResetDevice();
                mFtdiPort.CloseDevice();
                mSerialNumber = "";
                state = OpenPortStatusStates.PrepareForExit;
              }
              break;

            case OpenPortStatusStates.Error:
              {
                DisconnectFromDevice();
                bResult = false;
                state = OpenPortStatusStates.PrepareForExit;
              }
              break;

            case OpenPortStatusStates.PrepareForExit:
              {
                bReturn = bResult;
                state = OpenPortStatusStates.Exit;
              }
              break;

            case OpenPortStatusStates.Exit:
              break;
          }
        }
      }
      catch (Exception ex)
      {
        if (mFtdiPort.LastReturnCode == SharpFTD2XX.ReturnCodes.FT_DEVICE_NOT_FOUND)
        {
          bReturn = false;
          throw ex;
        }
      }

      mFtdiPortIsOpen = bResult;

      return bResult;
    }
    #endregion

    /// <summary>
    /// Called to check for PID result
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool ReadTestResult(ref byte[] data)
    {
      return ReadTestCompletedMessage(ref data);
    }

    public bool ReadTestStarted()
    {
      return ReadTestStartedMessage();
    }

    public bool EraseDevice()
    {
      return EraseAll();
    }

    public bool EraseEEPROM()
    {
      return EraseEeprom();
    }

    public void PoolForDataLogData()
    {
      byte[] readdata = new byte[0];
    }

    public string ReadSerialNumberFromEeprom()
    {
      string serialNumber = "";
      return serialNumber;
    }

    /// <summary>
    /// The serial number is sent as a fixed 32-byte field, zero-padded. Each character is cut to
    /// its low byte. A string longer than 32 characters indexes past the array.
    /// </summary>
    public bool WriteSerialNumberToEeprom(string SerialNumber)
    {
      bool bReturn = false;
      byte[] data = new byte[32];

      for (int l = 0; l < data.Length; l++)
      {
        data[l] = 0;
      }
      for (int j = 0; j < SerialNumber.Length; j++)
      {
        data[j] = (byte)SerialNumber[j];
      }

      if (SendDeviceMessage(Cmd.WriteSerialNumber, ref data) == true)
      {
        bReturn = ReadResponseMessage(Cmd.WriteSerialNumber);
      }
      else
      {
        bReturn = false;
      }

      return bReturn;
    }

    #region Device Header & Main App
    public bool WriteApplicationToProgramMemory(string FilePath)
    {
      bool bReturn = false;
      byte[] fileBuffer = new byte[0];

      if (System.IO.File.Exists(FilePath) == false)
      {
        bReturn = false;
      }
      else
      {
        fileBuffer = System.IO.File.ReadAllBytes(FilePath);
        bReturn = WriteApplicationToProgramMemory(ref fileBuffer);
      }
      return bReturn;
    }

    /// <summary>
    /// Program memory is always erased before writing, and the write is skipped if the erase fails.
    /// The data is written from device address 0.
    /// </summary>
    public bool WriteApplicationToProgramMemory(ref byte[] dataIn)
    {
      bool bReturn = false;

      try
      {
        bReturn = EraseProgramMemory();
        if (bReturn == true)
        {
          bReturn = WriteProgramMemory(ref dataIn, 0x00000000);
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }

      return bReturn;
    }
    #endregion

    #region Low level Nxcad processing
    /// <summary>
    /// No reply is read for EraseAll. Success means only that the command was sent, followed by a
    /// fixed 2.5 s wait.
    /// </summary>
    private bool EraseAll()
    {
      bool Return = false;

      // Send packet
      if (SendDeviceMessage(Cmd.EraseAll) == true)
      {
        Return = true;

        // On early engineering samples this takes about 1950 ms
        System.Threading.Thread.Sleep(2500);
      }
      else
      {
        Return = false;
      }

      return Return;
    }

    /// <summary>
    /// The read timeout is raised to 2 s while waiting for the erase acknowledgement, then set back
    /// to 500 ms rather than to whatever it was before.
    /// </summary>
    private bool EraseEeprom()
    {
      bool bReturn = false;

      mFtdiPort.SetTimeOuts(2000, 500);

      // Send packet
      if (SendDeviceMessage(Cmd.EraseParameters) == true)
      {
        if (ReadResponseMessage(Cmd.EraseParameters) == true)
        {
          bReturn = true;
        }
        else
        {
          bReturn = false;
        }
      }
      else
      {
        bReturn = false;
      }

      mFtdiPort.SetTimeOuts(500, 500);

      return bReturn;
    }

    /// <summary>
    /// Erasing program memory can take seconds, so the read timeout is raised to 3 s and the
    /// previous value is restored in finally.
    /// </summary>
    private bool EraseProgramMemory()
    {
      bool Return = false;
      UInt32 rxTimeout = mFtdiPort.RX_TimeOut;

      try
      {
        mFtdiPort.SetTimeOuts(3000, mFtdiPort.TX_TimeOut);
        // Send packet
        if (SendDeviceMessage(Cmd.EraseProgramMemory) == true)
        {
          if (ReadResponseMessage(Cmd.EraseProgramMemory) == true)
          {
            Return = true;
          }
          else
          {
            Return = false;
          }
        }
        else
        {
          Return = false;
        }
      }
      catch (Exception ex)
      {
        Return = false;
        throw ex;
      }
      finally
      {
        mFtdiPort.SetTimeOuts(rxTimeout, mFtdiPort.TX_TimeOut);
      }

      return Return;
    }

    private void GetAdditionalDeviceInfo()
    {
        try
        {
          // The part number is fixed here and is not read from the device.
          mDeviceInfo.PartNumber = "16020";
        }
        catch
        {
          // Discard device info exceptions
        }
    }

    private bool PingDevice()
    {
      bool bReturn = false;

      try
      {
        if (SendDeviceMessage(Cmd.Ping) == true)
        {
          bReturn = ReadResponseMessage(Cmd.Ping);
        }
        else
        {
          bReturn = false;
        }
      }
      catch (Exception ex)
      {
        bReturn = false;
        throw ex;
      }

      return bReturn;
    }

    /// <summary>
    /// The LinkStart reply needs at least 7 bytes. Bytes 0-1 hold the core version, high byte
    /// first, so 0x01 0x02 gives 258. Bytes 2-3 hold the app version and bytes 4-5 the hardware id,
    /// in the same order. The serial number is the ASCII text from byte 6 up to the first zero byte
    /// or the end of the reply.
    /// </summary>
    private bool StartLink()
    {
      bool bReturn = false;

      try
      {
        if (SendDeviceMessage(Cmd.LinkStart) == true)
        {
          byte[] Payload = ReadDataMessage(Cmd.LinkStart);

          if (Payload != null)
          {
            if (Payload.Length >= 7)
            {
              // A fresh info object is created, so the serial characters appended below do not add
              // to text from an earlier link.
              mDeviceInfo = new NxCadDeviceInfo();
              mDeviceInfo.CoreVersion = (((UInt32)Payload[0]) << 8) + Payload[1];
              mDeviceInfo.CoreVersionString = mDeviceInfo.CoreVersion.ToString();

              mDeviceInfo.AppVersion = (((UInt32)Payload[2]) << 8) + Payload[3];
              mDeviceInfo.AppVersionString = mDeviceInfo.AppVersion.ToString();

              mDeviceInfo.HardwareId = (UInt16)(((UInt16)Payload[4] << 8) + Payload[5]);

              for (int i = 6; i < Payload.Length; i++)
              {
                if (Payload[i] != 0x00)
                {
                  mDeviceInfo.SerialNumber += ((char)Payload[i]).ToString();
                }
                else
                {
                  break;
                }
              }

              bReturn = true;
            }
          }
        }
      }
      catch (Exception ex)
      {
        bReturn = false;
        throw ex;
      }

      return bReturn;
    }

    /// <summary>
    /// Reads the database only if the device is locked.
    ///
    /// ** This is NOT the user readable database. **
    /// </summary>
    /// <param name="fileBufferOut"></param>
    /// <returns></returns>
    private bool ReadFullParamaterMemory(ref byte[] fileBufferOut)
    {
      try
      {
        return ReadParamaterMemory(ref fileBufferOut, 0x00000000, PARAMETER_DATABASE_SIZE_DbVer1);
      }
      catch (Exception ex)
      {
        fileBufferOut = null;
        throw ex;
      }
    }

    /// <summary>
    /// Reads the database only if the device is locked.
    ///
    /// ** This is NOT the user readable database. **
    /// </summary>
    /// <param name="fileBufferOut"></param>
    /// <returns></returns>
    private bool ReadParamaterMemory(ref byte[] fileBufferOut, UInt32 Address, UInt32 Len)
    {
      byte[] data;
      byte[] address = new byte[4];

      UInt32 totalLen = Len;
      fileBufferOut = new byte[Len];

      UInt32 deviceAddress = Address;
      UInt32 bufferAddress = 0x00000000;
      UInt16 currentLen = 0;
      bool abort = false;

      try
      {
        if ((Address + Len) > PARAMETER_DATABASE_SIZE_DbVer1)
        {
          abort = true;
        }
        else
        {
          HandleDeviceReadStarted(new NxCadReadStartedEventArgs(totalLen, "Read Started"));

          while (deviceAddress < PARAMETER_DATABASE_SIZE_DbVer1 && bufferAddress < Len && abort == false)
          {
            if ((Len - bufferAddress) < MAX_DATA_PAYLOAD)
            {
              // Last packet
              currentLen = (UInt16)(Len - bufferAddress);
            }
            else
            {
              // Normal packet
              currentLen = (UInt16)MAX_DATA_PAYLOAD;
            }

            // Setup command packet
            data = new byte[6];
            // The command payload is a 4-byte device address followed by a 2-byte length, both in
            // BitConverter's byte order. On a little-endian PC, address 0x80 with length 128 is
            // sent as 80 00 00 00 80 00.
            address = new byte[4];
            address = BitConverter.GetBytes(deviceAddress);
            address.CopyTo(data, 0);

            address = new byte[2];
            address = BitConverter.GetBytes(currentLen);
            address.CopyTo(data, 4);
            if (SendDeviceMessage(Cmd.ReadParameters, ref data) == true)
            {
              address = ReadDataMessage(Cmd.ReadParameters);
              // A reply shorter or longer than requested aborts the whole read. This also covers
              // the empty array returned on any framing error.
              if (address.Length == currentLen)
              {
                // Good packet save off, update counters
                address.CopyTo(fileBufferOut, bufferAddress);
                deviceAddress += currentLen;  // Device advances by call max payload sixe, it makes fwr simpler
                bufferAddress += currentLen;
                abort = false;

                HandlePackerReadFromDevice(new NxCadFilePacketReadEventArgs((int)bufferAddress, (int)totalLen, currentLen));
              }
              else
              {
                abort = true;
                break;
              }
            }
          }
        }

        return (!abort);
      }
      catch (Exception ex)
      {
        fileBufferOut = null;
        abort = true;
        throw ex;
      }
      finally
      {
        HandleDeviceReadEnded(new NxCadReadEndedEventArgs(bufferAddress, totalLen, "Read Ended", !abort));
      }
    }

    /// <summary>
    /// Write parameter Memory to device.
    /// When called this routine will verify
    /// 1) Buffer Length is long enough to satisfy request
    /// 2) Address falls within parmaeter memory bound
    /// </summary>
    /// <param name="fileBufferIn">Pointer to buffer to write</param>
    /// <param name="Address">Start Address in device</param>
    /// <param name="BufferOffset">Offset into pointer buffer to copy to device from</param>
    /// <param name="Len">Hom much to copy from pointer buffer into Nexcad device</param>
    /// <returns>True/False pass of fall</returns>
    private bool WriteParamaterMemory(ref byte[] fileBufferIn, UInt32 Address, UInt32 BufferOffset, UInt32 Len)
    {
      byte[] data;
      byte[] addrData;

      UInt32 deviceAddress = Address;
      UInt32 bufferAddress = BufferOffset;
      UInt32 totalLen = Len;
      UInt16 currentLen = 0;

      bool abort = false;

      try
      {
        // Verify memory writing and memory device
        // within limits;
        if (((UInt32)Len > (fileBufferIn.Length - (int)BufferOffset)) ||
            ((Address + Len) > PARAMETER_DATABASE_SIZE_DbVer1))
        {
          abort = true;
        }
        else
        {
          HandleDeviceWriteStarted(new NxCadWriteStartedEventArgs(totalLen, "Device Write Started"));
          while (deviceAddress < PARAMETER_DATABASE_SIZE_DbVer1 && bufferAddress < totalLen && abort == false)
          {
            if ((totalLen - bufferAddress) < MAX_DATA_PAYLOAD)
            {
              currentLen = (UInt16)(totalLen - bufferAddress);
            }
            else
            {
              currentLen = (UInt16)MAX_DATA_PAYLOAD;
            }

            data = new byte[currentLen + 4];
            addrData = BitConverter.GetBytes(deviceAddress);
            addrData.CopyTo(data, 0);
            Array.Copy(fileBufferIn, bufferAddress, data, 4, currentLen);
            if (SendDeviceMessage(Cmd.WriteParameters, ref data) == true)
            {
              if (ReadResponseMessage(Cmd.WriteParameters) == true)
              {
                deviceAddress += currentLen;
                bufferAddress += currentLen;
                abort = false;

                HandlePackerWrittenToDevice(new NxCadFilePacketWrittenEventArgs(bufferAddress, totalLen, currentLen));
              }
              else
              {
                abort = true;
                break;
              }
            }
          }
        }

        return (!abort);
      }
      catch (Exception ex)
      {
        abort = true;
        throw ex;
      }
      finally
      {
        HandleDeviceWriteEnded(new NxCadWriteEndedEventArgs(bufferAddress, totalLen, "Write Ended", !abort));
      }
    }

    /// <summary>
    /// Writes the whole buffer starting at Address, 128 bytes per packet, with an acknowledgement
    /// required for each packet. Buffers over 0x74000 bytes (475136) are rejected before anything
    /// is sent. A buffer of that size is 3712 packets. The caller's timeouts are restored in
    /// finally, whatever the outcome.
    /// </summary>
    private bool WriteProgramMemory(ref byte[] fileBufferIn, UInt32 Address)
    {
      byte[] data;
      byte[] address;

      UInt32 deviceAddress = Address;
      UInt32 bufferAddress = 0x00000000;
      UInt32 rxTimeout = mFtdiPort.RX_TimeOut;
      UInt32 txTimeout = mFtdiPort.TX_TimeOut;
      UInt32 totalLen = (UInt32)fileBufferIn.Length;

      UInt16 currentLen = 0;
      bool abort = false;

      try
      {
        if (totalLen > 0x74000)
        {
          abort = true;
        }
        else
        {
          // Timeouts are raised to 2 s while writing, and the caller's values are restored in
          // finally.
          mFtdiPort.SetTimeOuts(2000, 2000);
          HandleDeviceWriteStarted(new NxCadWriteStartedEventArgs(totalLen, "Writing main application to module"));
          while (bufferAddress < totalLen && abort == false)
          {
            // The last packet carries the remainder. For example, a 300-byte file goes out as 128,
            // 128 and 44 bytes.
            if ((totalLen - bufferAddress) < MAX_DATA_PAYLOAD)
            {
              currentLen = (UInt16)(totalLen - bufferAddress);
            }
            else
            {
              currentLen = (UInt16)MAX_DATA_PAYLOAD;
            }

            data = new byte[currentLen + 4];
            address = BitConverter.GetBytes(deviceAddress);
            address.CopyTo(data, 0);
            Array.Copy(fileBufferIn, bufferAddress, data, 4, currentLen);
            if (SendDeviceMessage(Cmd.WriteProgramMemory, ref data) == true)
            {
              if (ReadResponseMessage(Cmd.WriteProgramMemory) == true)
              {
                deviceAddress += currentLen;
                bufferAddress += currentLen;
                abort = false;

                HandlePackerWrittenToDevice(new NxCadFilePacketWrittenEventArgs(bufferAddress, totalLen, currentLen));
              }
              else
              {
                abort = true;
                break;
              }
            }
            else
            {
              abort = true;
              break;
            }
          }
        }

        return (!abort);
      }
      catch (Exception ex)
      {
        abort = true;
        throw ex;
      }
      finally
      {
        mFtdiPort.SetTimeOuts(rxTimeout, txTimeout);
        HandleDeviceWriteEnded(new NxCadWriteEndedEventArgs(bufferAddress, totalLen, "Write Ended", !abort));
      }
    }

    /// <summary>
    /// Unlock sequence: request a seed, which must be exactly 3 bytes, send back the derived key,
    /// and accept the device's acknowledgement. A seed of any other length leaves the result false
    /// without sending a key.
    /// </summary>
    private bool UnlockDevice()
    {
      bool bReturn = false;

      try
      {
        if (SendDeviceMessage(Cmd.SeedRequest) == true)
        {
          byte[] Seed;

          Seed = ReadDataMessage(Cmd.SeedRequest);
          if (Seed != null)
          {
            if (Seed.Length == 3)
            {
              //Authenticate
              byte[] Key = GenerateKeyFromSeed(ref Seed);
              if (SendDeviceMessage(Cmd.KeyRequest, ref Key) == true)
              {
                bReturn = ReadResponseMessage(Cmd.KeyRequest);
              }
              else
              {
                bReturn = false;
              }
            }
          }
        }
        else
        {
          bReturn = false;
        }
      }
      catch (Exception ex)
      {
        bReturn = false;
        throw ex;
      }

      return bReturn;
    }
    #endregion

    #region Com Function
    /// <summary>
    /// Frames a command as: header A0 C9, one length byte, the command byte, the payload, then the
    /// checksum. The packet is always 5 + payload bytes long. The length byte keeps only the low 8
    /// bits, so every payload built here stays at 132 bytes or fewer.
    /// </summary>
    private bool SendDeviceMessage(Cmd cmd, ref byte[] dataIn)
    {
      int nWriteBytes = 0;

      byte[] dataPacket = new byte[5 + dataIn.Length];

      try
      {
        Array.Clear(dataPacket, 0, dataPacket.Length);

        // Setup command packet
        dataPacket[0] = 0xA0;
        dataPacket[1] = 0xC9;
        dataPacket[2] = (byte)(dataIn.Length & 0xFF);
        dataPacket[3] = (byte)cmd;

        // The checksum slot is still zero from Array.Clear, which CalculateChecksum requires.
        dataIn.CopyTo(dataPacket, 4);
        byte checksum = CalculateChecksum(ref dataPacket);
        dataPacket[dataPacket.Length - 1] = checksum;
        nWriteBytes = Write(ref dataPacket);

        // A partial write counts as a failure and is not retried. Only a write of zero bytes gets
        // one purge, a 25 ms pause and a second attempt.
        if (nWriteBytes == dataPacket.Length)
        {
          return true;
        }
        else if (nWriteBytes == 0)
        {
          mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);
          Thread.Sleep(25);

          nWriteBytes = Write(ref dataPacket);
          if (nWriteBytes == dataPacket.Length)
          {
            return true;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Frames a command that has no payload: A0 C9 00 &lt;cmd&gt; &lt;checksum&gt;. The checksum
    /// byte starts at 0x00, as CalculateChecksum requires.
    /// </summary>
    private bool SendDeviceMessage(Cmd cmd)
    {
      int nWriteBytes = 0;

      byte[] dataPacket = { 0xA0, 0xC9, 0x00, 0x00, 0x00 };
      try
      {
        // Setup command packet
        dataPacket[3] = (byte)cmd;
        byte checksum = CalculateChecksum(ref dataPacket);
        dataPacket[4] = checksum;
        nWriteBytes = Write(ref dataPacket);

        if (nWriteBytes == dataPacket.Length)
        {
          return true;
        }
        else if (nWriteBytes == 0)
        {
          Thread.Sleep(25);

          nWriteBytes = Write(ref dataPacket);
          if (nWriteBytes == dataPacket.Length)
          {
            return true;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Returns -1 when there is no port object, which the callers' length checks treat as a
    /// failure. Every successful write is followed by a 10 ms pause, so a 720-byte parameter
    /// transfer, sent in 6 packets, spends at least 60 ms just pausing.
    /// </summary>
    private int Write(ref byte[] data)
    {
      try
      {
        int wCnt;
        if (mFtdiPort != null)
        {
          wCnt = (int)mFtdiPort.Write(ref data);
          Thread.Sleep(10);
          return wCnt;
        }
        else
        {
          return -1;
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Function parse response message when it contains no data payload
    /// </summary>
    /// <param name="cmd">Command the response belongs to</param>
    /// <returns></returns>
    private bool ReadResponseMessage(Cmd cmd)
    {
      UInt32 cnt = 0;
      int checksum;
      byte[] dataByte = new byte[1];
      byte[] packet = new byte[5];
      int nLoop = 0;

      dataByte = new byte[1];

      try
      {
        while (nLoop < 4)
        {
          // A timed-out read does not end the loop early here. It only counts as one of the 4
          // attempts.
          cnt = mFtdiPort.Read(ref dataByte, 1);
          if (cnt != 1)
          {
            if (nLoop > 3)
            {
              return false;
            }
          }
          if (dataByte[0] == (byte)0xA0)
          {
            packet[0] = dataByte[0];
            break;
          }
          nLoop++;
        }

        dataByte = new byte[1];
        cnt = mFtdiPort.Read(ref dataByte, 1);
        if (cnt == 1)
        {
          if (dataByte[0] == (byte)0xc9)
          {
            packet[1] = dataByte[0];
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }

        dataByte = new byte[3];
        cnt = mFtdiPort.Read(ref dataByte, 3);
        if (cnt == 3)
        {
          Array.Copy(dataByte, 0, packet, 2, dataByte.Length);

          // Command value 0x00 is Ping, and its reply carries 0xCA instead of echoing the command.
          if (((byte)cmd == (byte)0x00 && packet[3] != 0xca) || ((byte)cmd != (byte)0x00 && packet[3] != (byte)cmd))
          {
            // Response does not match the command sent
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
            return false;
          }

          checksum = packet[4] & (0xFF);
          if (checksum != CalculateRxChecksum(ref packet))
          {
            // Checksum error, but if we are still on the buss, there may be more
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
            return false;
          }

          //Handled all the byte, return true
          return true;
        }
        else
        {
          mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
          return false;
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Used for Ping and LinkStart replies. The frame has a 5-byte header, A0 C9 &lt;len&gt;
    /// &lt;cmd&gt; CA, followed by len payload bytes and a checksum. Any error returns an empty
    /// array rather than null.
    /// </summary>
    private byte[] ReadDataMessageWith0xCA(Cmd cmd)
    {
      byte[] dataByte = new byte[1];
      byte[] start = new byte[5];
      byte[] all;
      byte[] final = new byte[0];
      UInt32 cnt = 0;
      int checksum;
      UInt32 payloadCnt;
      int nLoop = 0;

      try
      {
        // Only the first 10 bytes are searched for the A0 start byte. A read timeout ends the
        // search at once.
        while (nLoop < 10)
        {
          dataByte = new byte[1];
          cnt = mFtdiPort.Read(ref dataByte, 1);
          if (cnt != 1)
          {
            return new byte[0];
          }
          if (dataByte[0] == (byte)0xA0)
          {
            start[0] = dataByte[0];
            break;
          }
          nLoop++;
        }

        dataByte = new byte[1];
        cnt = mFtdiPort.Read(ref dataByte, 1);
        if(cnt == 1)
        {
          if (dataByte[0] == (byte)0xc9)
          {
            start[1] = dataByte[0];
          }
          else
          {
            return new byte[0];
          }
        }
        else
        {
          return new byte[0];
        }

        dataByte = new byte[3];
        cnt = mFtdiPort.Read(ref dataByte, 3);
        if (cnt == 3)
        {
          Array.Copy(dataByte, 0, start, 2, 3);

          if (start[3] != (byte)cmd)
          {
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
            return new byte[0];
          }

          if (start[4] != (byte)0xCA)
          {
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
            return new byte[0];
          }

          // The count includes the trailing checksum byte. A length byte of 7 means 8 bytes are
          // read, and 7 are returned.
          payloadCnt = (UInt32)(start[2] & 0xFF) + 1;

          // 129 is the MAX_DATA_PAYLOAD of 128 plus the checksum. Larger counts are treated as a
          // corrupt frame.
          if (payloadCnt > 129)
          {
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
            return new byte[0];
          }

          dataByte = new byte[payloadCnt];
          cnt = mFtdiPort.Read(ref dataByte, payloadCnt);
          if (cnt != payloadCnt)
          {
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
            return new byte[0];
          }

          all = new byte[dataByte.Length + start.Length];
          start.CopyTo(all, 0);
          dataByte.CopyTo(all, start.Length);
          checksum = all[all.Length - 1] & (0xFF);
          // The checksum covers the header and the payload together, so it is checked on the
          // joined array.
          if (checksum != CalculateRxChecksum(ref all))
          {
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
            return new byte[0];
          }

          final = new byte[payloadCnt - 1];
          Array.Copy(all, start.Length, final, 0, final.Length);

          return final;
        }
        else
        {
          mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
          return new byte[0];
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Expects one fixed 7-byte frame beginning A0 C9 01 05 and ending in a checksum. When it
    /// matches, the whole frame, header included, is returned in dataOut. Any other frame gives an
    /// empty dataOut. A short read leaves dataOut unchanged.
    /// </summary>
    private bool ReadTestCompletedMessage(ref byte[] dataOut)
    {
      byte[] dataByte = new byte[1];
      UInt32 cnt = 0;
      int checksum;
      bool bResult = false;

      try
      {
        dataByte = new byte[7];
        cnt = mFtdiPort.Read(ref dataByte, (uint)dataByte.Length);
        if (cnt != dataByte.Length)
        {
          bResult = false;
        }
        else
        {
          if (dataByte[0] == (byte)0xA0 && dataByte[1] == (byte)0xc9 && dataByte[2] == 0x01 && dataByte[3] == (byte)0x05)
          {
            checksum = dataByte[dataByte.Length - 1] & (0xFF);
            if (checksum != CalculateRxChecksum(ref dataByte))
            {
              mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
              bResult = false;
            }
            else
            {
              dataOut = new byte[dataByte.Length];
              Array.Copy(dataByte, 0, dataOut, 0, dataOut.Length);
              bResult = true;
            }
          }
          else
          {
            dataOut = new byte[0];
            bResult = false;
          }
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }

      return bResult;
    }

    /// <summary>
    /// Expects one fixed 5-byte frame beginning A0 C9 05 06 and ending in a checksum. Nothing else
    /// is read.
    /// </summary>
    private bool ReadTestStartedMessage()
    {
      byte[] dataByte = new byte[1];
      UInt32 cnt = 0;
      int checksum;
      bool bResult = false;

      try
      {
        dataByte = new byte[5];
        cnt = mFtdiPort.Read(ref dataByte, (uint)dataByte.Length);
        if (cnt != dataByte.Length)
        {
          bResult = false;
        }
        else
        {
          if (dataByte[0] == (byte)0xA0 && dataByte[1] == (byte)0xc9 && dataByte[2] == 0x05 && dataByte[3] == (byte)0x06)
          {
            checksum = dataByte[dataByte.Length - 1] & (0xFF);
            if (checksum != CalculateRxChecksum(ref dataByte))
            {
              mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
              bResult = false;
            }
            else
            {
              bResult = true;
            }
          }
          else
          {
            bResult = false;
          }
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }

      return bResult;
    }

    /// <summary>
    /// Function parse response message when it contains data payload
    /// </summary>
    /// <param name="cmd">Command the response belongs to</param>
    /// <returns></returns>
    private byte[] ReadDataMessage(Cmd cmd)
    {
      byte[] dataByte = new byte[1];
      byte[] start = new byte[4];
      byte[] all;
      byte[] final = new byte[0];
      UInt32 cnt = 0;
      int checksum;
      UInt32 payloadCnt;
      int nLoop = 0;

      try
      {
        if ((byte)cmd == 0x00 || cmd == Cmd.LinkStart)
        {
          return ReadDataMessageWith0xCA(cmd);
        }

        while (nLoop < 10)
        {
          dataByte = new byte[1];
          cnt = mFtdiPort.Read(ref dataByte, 1);
          if (cnt != 1)
          {
            return new byte[0];
          }
          if (dataByte[0] == (byte)0xA0)
          {
            start[0] = dataByte[0];
            break;
          }
          nLoop++;
        }

        dataByte = new byte[1];
        cnt = mFtdiPort.Read(ref dataByte, 1);
        if (cnt == 1)
        {
          if (dataByte[0] == (byte)0xc9)
          {
            start[1] = dataByte[0];
          }
          else
          {
            return new byte[0];
          }
        }
        else
        {
          return new byte[0];
        }

        dataByte = new byte[2];
        cnt = mFtdiPort.Read(ref dataByte, 2);
        if (cnt == 2)
        {
          Array.Copy(dataByte, 0, start, 2, 2);
          if (start[3] != (byte)cmd)
          {
            start[3] = (byte)cmd;
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
            return new byte[0];
          }

          // The count includes the checksum byte, so a full 128-byte packet reads 129 bytes.
          payloadCnt = (UInt32)(start[2] & 0xFF) + 1;

          if (payloadCnt > 129)
          {
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
            return new byte[0];
          }

          dataByte = new byte[payloadCnt];
          cnt = mFtdiPort.Read(ref dataByte, payloadCnt);

          if (cnt != payloadCnt)
          {
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);

            return new byte[0];
          }

          all = new byte[dataByte.Length + start.Length];
          start.CopyTo(all, 0);
          dataByte.CopyTo(all, start.Length);

          checksum = all[all.Length - 1] & (0xFF);
          if (checksum != CalculateRxChecksum(ref all))
          {
            mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
            return new byte[0];
          }

          final = new byte[payloadCnt - 1];
          Array.Copy(all, start.Length, final, 0, final.Length);

          return final;
        }
        else
        {
          mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
          return new byte[0];
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Pulses RTS to reset the module: set it twice with short pauses, purge both buffers so stale
    /// bytes are not read as a reply, then clear it. Returns false as soon as any RTS call fails.
    /// </summary>
    public bool ResetModule()
    {
      bool bResult = false;

      if (mFtdiPort.SetRts() == true)
      {
        Thread.Sleep(5);

        if (mFtdiPort.SetRts() == true)
        {
          Thread.Sleep(10);

          mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);

          if (mFtdiPort.ClearRts() == true)
          {
            Thread.Sleep(10);

            bResult = true;
          }
          else
          {
            bResult = false;
          }
        }
        else
        {
          bResult = false;
        }
      }
      else
      {
        bResult = false;
      }

      return bResult;
    }

    /// <summary>
    /// The key is derived from the 3-byte seed, and the device accepts it only if it computes the
    /// same result. For a seed of 0x02, 0x03, 0x04, the key is 0x0B (2*4+3), 0xC0 ((2&gt;&gt;2) |
    /// (3&lt;&lt;6), cut to a byte) and 0xA1 (0xA5 XOR 0x04). Each byte is truncated to 8 bits, so
    /// overflow simply wraps.
    /// </summary>
    internal static byte[] GenerateKeyFromSeed(ref byte[] Seed)
    {
      byte[] Key = new byte[3];

      // The multiply is done in int and then cut to a byte. For example, 0x10*0x10+0x01 = 257
      // becomes 0x01.
      Key[0] = (byte)(Seed[0] * Seed[2] + Seed[1]);
      Key[1] = (byte)(Seed[0] >> 2 | Seed[1] << 6);
      Key[2] = (byte)(0xA5 ^ Seed[2]);

      return Key;
    }

    /// <summary>
    /// Computes the two's-complement checksum over the whole array, so that all bytes of a sent
    /// packet sum to zero mod 256. Callers must leave the last slot at zero when this is called,
    /// because that slot is included in the sum. For a Ping packet A0 C9 00 00 00, the sum is
    /// 0x169, and the negated low byte 0x97 is placed in the last slot.
    /// </summary>
    private byte CalculateChecksum(ref byte[] byteData)
    {
      int sum = 0;

      byte retVal = 0x00;
      for (int i = 0; i < byteData.Length; i++)
      {
        sum = sum + byteData[i];
      }
      sum = sum * -1;

      retVal = (byte)((byte)sum & 0xFF);
      return retVal;
    }

    /// <summary>
    /// Same sum as CalculateChecksum, but it skips the last byte, because in a received packet that
    /// byte already holds the checksum being verified.
    /// </summary>
    internal static byte CalculateRxChecksum(ref byte[] byteData)
    {
      int sum = 0;

      byte retVal = 0x00;
      for (int i = 0; i < byteData.Length - 1; i++)
      {
        sum = sum + byteData[i];
      }
      sum = sum * -1;

      retVal = (byte)((byte)sum & 0xFF);
      return retVal;
    }

    /// <summary>
    /// Raises the event DeviceReadStarted so Subscribers can process th event
    /// </summary>
    /// <param name="ea">Event Arguments to be sent with the event</param>
    private void HandleDeviceReadStarted(NxCadReadStartedEventArgs ea)
    {
      // Notify everyone that read has started
      if ((DeviceReadStarted != null) && (mDisableDeviceReadAndWriteEventNotifications == false))
      {
        DeviceReadStarted(ea);
      }
    }

    /// <summary>
    /// Raises the event PacketReadFromDevice so Subscribers can process th event
    /// </summary>
    /// <param name="ea">Event Arguments to be sent with the event</param>
    private void HandlePackerReadFromDevice(NxCadFilePacketReadEventArgs ea)
    {
      if ((PacketReadFromDevice != null) && (mDisableDeviceReadAndWriteEventNotifications == false))
      {
        PacketReadFromDevice(ea);
      }
    }

    /// <summary>
    /// Raises the event DeviceReadEnded so Subscribers can process th event
    /// </summary>
    /// <param name="ea">Event Arguments to be sent with the event</param>
    private void HandleDeviceReadEnded(NxCadReadEndedEventArgs ea)
    {
      // Notify everyone that read has ended
      if ((DeviceReadEnded != null) && (mDisableDeviceReadAndWriteEventNotifications == false))
      {
        DeviceReadEnded(ea);
      }
    }

    /// <summary>
    /// Raises the event DeviceWriteStarted so Subscribers can process th event
    /// </summary>
    /// <param name="ea">Event Arguments to be sent with the event</param>
    private void HandleDeviceWriteStarted(NxCadWriteStartedEventArgs ea)
    {
      // Notify everyone that write has started
      if ((DeviceWriteStarted != null) && (mDisableDeviceReadAndWriteEventNotifications == false))
      {
        DeviceWriteStarted(ea);
      }
    }

    /// <summary>
    /// Raises the event PackerWrittenToDevice so Subscribers can process th event
    /// </summary>
    /// <param name="ea">Event Arguments to be sent with the event</param>
    private void HandlePackerWrittenToDevice(NxCadFilePacketWrittenEventArgs ea)
    {
      if ((PackerWrittenToDevice != null) && (mDisableDeviceReadAndWriteEventNotifications == false))
      {
        PackerWrittenToDevice(ea);
      }
    }

    /// <summary>
    /// Raises the event DeviceWriteEnded so Subscribers can process th event
    /// </summary>
    /// <param name="ea">Event Arguments to be sent with the event</param>
    private void HandleDeviceWriteEnded(NxCadWriteEndedEventArgs ea)
    {
      // Notify everyone that write has ended
      if ((DeviceWriteEnded != null) && (mDisableDeviceReadAndWriteEventNotifications == false))
      {
        DeviceWriteEnded(ea);
      }
    }

    /// <summary>
    /// Raises the event DoApplicationEvents so Subscribers can process th event
    /// </summary>
    private void HandleDoApplicationEvents()
    {
      if (DoApplicationEvents != null)
      {
        DoApplicationEvents();
      }
    }

    /// <summary>
    /// Raises the event DeviceConnectionStatus so Subscribers can process th event
    /// </summary>
    /// <param name="ea">Event Arguments to be sent with the event</param>
    private void HandleDeviceConnectionStatus(NxCadStatusEventArgs ea)
    {
      if (DeviceConnectionStatus != null)
      {
        DeviceConnectionStatus(ea);
      }
    }
    #endregion

    #region FTDI Comm Event Handlers
    /// <summary>
    /// Passes device count changes on to CheckForConnectedReactModule
    /// </summary>
    /// <param name="PerviousCount"></param>
    /// <param name="NewCount"></param>
    private void mFtdiPort_DeviceCountChanged(UInt32 PerviousCount, UInt32 NewCount)
    {
      try
      {
        CheckForConnectedReactModule(PerviousCount, NewCount);
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }
    #endregion

    #region TIMER ROUTINES
    /// <summary>
    /// Interval is in milliseconds. Ticks and the elapsed flag are cleared before start, so waits
    /// count from zero.
    /// </summary>
    private void StartMilliSecTimer(int TimeInMilliSeconds)
    {
      tmrMilliSec.Interval = TimeInMilliSeconds;

      mTimerTicks = 0;
      mTimerElapsed = false;
      tmrMilliSec.Start();
      tmrMilliSec.Enabled = true;
    }

    private void StopMilliSecTimer()
    {
      tmrMilliSec.Stop();
      tmrMilliSec.Enabled = false;
    }

    /// <summary>
    /// Flags the timer as elapsed and counts its ticks
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tmrMilliSec_Elapsed(object sender, ElapsedEventArgs e)
    {
      mTimerElapsed = true;
      mTimerTicks++;
    }
    #endregion
  }
}
