using System;
using System.Linq;
using System.IO.Ports;

// **************************************************
//  For .NET Framework 4.5.1 (and newer)
// **************************************************

namespace UsbSerialLib
{
    /// <summary>
    /// Wrapper to simplify the use of PcLink 2 with PowerStay.
    /// This class includes the events from PcLink2.0 and creates some (many) wrapper functions for PcLink 2.
    /// </summary>
    public class PowerStayComm
    {

        #region " Private / Internal Variables "

        // PcLink 2 Communication
        private PcLink_2_0 mPcl2;

        // The Product Type we are currently connected to
        private UsbSerialLib.ProductTypes mProductType = UsbSerialLib.ProductTypes.NotSet;
        // string name of the com port we are connected to
        private string mComPortName = "";

        #endregion " Private / Internal Variables "

        #region " Public Events "

        /// <summary>
        /// Event that requests for application to handle task into Message Que and return execution back to PcLink
        /// </summary>
        public event DoApplicationEventsHandler DoApplicationEvents;

        /// <summary>
        /// Event that returns information about the write process when ever a file is starting to be written
        /// </summary>
        public event WriteDataStartedEventHandler WriteDataStarted;

        /// <summary>
        /// Event that returns write information that may be reported while processing a write process. This provides additional information about how the write is proceeding.
        /// </summary>
        public event WriteDataStatusEventHandler WriteDataStatus;

        public event PacketWrittenEventHandler PacketWritten;

        /// <summary>
        /// Event that returns information about the write process when ever a file write process has completed.
        /// </summary>
        public event WriteDataFinsihedEventHandler WriteDataFinished;

        /// <summary>
        /// Event that returns information about the read process when ever a file is starting to be read
        /// </summary>
        public event ReadDataStartedEventHandler ReadDataStarted;

        /// <summary>
        /// Event that returns read information that may be reported while processing a read process. This provides additional information about how the read is proceeding.
        /// </summary>
        public event ReadDataStatusEventHandler ReadDataStatus;

        /// <summary>
        /// Event that signals when a new packet of data has been read from the device.
        /// </summary>
        public event PacketReadEventHandler PacketRead;

        /// <summary>
        /// Event that returns information about the read process when ever a file read process has completed.
        /// </summary>
        public event ReadDataFinsihedEventHandler ReadDataFinished;

        /// <summary>
        /// Signals when when connecting to or disconnecting from a device.
        /// </summary>
        public event DeviceConnectionStatusEventHandler DeviceConnectionStatus;

        /// <summary>
        /// Event that happens when we detect that this device disconnects from the computer.
        /// </summary>
        public event DeviceDisconnectedEventHandler PowerStayDisconnected;

        #endregion " Public Events "

        #region " Public Properties "

        /// <summary>
        /// Identifies if the ComPort name we are trying to connect to is in the device list
        /// </summary>
        public bool IsInComportList
        {
            // Forwards to the link object; valid only after the constructor has run.
            get
            {
                return mPcl2.IsInComportList;
            }
        }

        /// <summary>
        /// Returns the open status of the serial port we are connected to
        /// </summary>
        public bool PortIsOpen
        {
            get
            {
                return mPcl2.PortIsOPen;
            }
        }

        /// <summary>
        /// Identifies if we currently are connected to the serial port
        /// </summary>
        public bool ConnectedToDevice
        {
            get
            {
                return mPcl2.ConnectedToDevice;
            }
        }

        /// <summary>
        /// Returns any error codes we have generated from our attempt to communicate with the device.   Error codes can be many.
        /// </summary>
        public UsbSerialLib.PcLink_2_0.ErrorCodes LastErrorCode
        {
            get
            {
                return mPcl2.LastErrorCode;
            }
        }

        /// <summary>
        /// Returns the product type that we are expecting to be connected to
        /// </summary>
        public ProductTypes ConnectedProductType
        {
            get
            {
                return mPcl2.ConnectedProductType;
            }
        }

        /// <summary>
        /// Returns the PcLink2 DeviceInfo that is returned from the product after a successful connection
        /// </summary>
        public UsbSerialLib.PcLink_2_0.Pcl2DeviceInfo ConnectedDeviceInfo
        {
            get
            {
                return mPcl2.DeviceInfo;
            }
        }

        /// <summary>
        /// Returns the Device Type information of the device we are connected to.   This includes the device type and subtype.
        /// </summary>
        public UsbSerialLib.PcLink_2_0.Pcl2UsbDeviceTypeInfo UsbDeviceTypeInfo
        {
            get
            {
                return mPcl2.UsbDeviceTypeInfo;
            }
        }

        #endregion " Public Properties "

        #region " Constructors "

        /// <summary>
        /// The wrapper is built already bound to one port name and product type; the link object is
        /// created once here and reused for every call, so changing ports means a new instance.
        /// </summary>
        public PowerStayComm(string comPortName)
        {
            // Product type is set to TpmsRptr, not a PowerStay value; the device check in
            // ConnectToPowerStay compares UsbDeviceType against PowerStayV1 separately.
            mProductType = ProductTypes.TpmsRptr;
            mComPortName = comPortName;
            // Init must run after both fields are set because it passes them to the PcLink_2_0
            // constructor.
            Init();
        }

        #endregion " Constructors "

        #region " Initialization "

        private void Init()
        {
            // Every public member dereferences mPcl2, and it is assigned only here, so the
            // constructor must always reach this line.
            mPcl2 = new PcLink_2_0(mComPortName, mProductType);

            // Only these two events are forwarded from the link; the write, read and disconnect
            // events of this class are not wired to it here, so subscribers see them only where
            // this class raises them itself.
            mPcl2.DoApplicationEvents += MPcl2_DoApplicationEvents;
            mPcl2.DeviceConnectionStatus += MPcl2_DeviceConnectionStatus;
        }
        // reports device connection status updates as we are attempting to connect to the device.
        private void MPcl2_DeviceConnectionStatus(DeviceConnectionStatusEventArgs ea)
        {
            HandleDeviceConnectionStatus(ea);
        }

        // some components of PcLink 2.0 require breakouts, we support them with this event.
        private void MPcl2_DoApplicationEvents()
        {
            HandleDoApplicationEvents();
        }
        #endregion " Initialization "

        #region " Public Functions "

        /// <summary>
        /// Pings the device with the PcLink2.0 DeviceCommands.Ping function
        /// </summary>
        /// <returns>Returns true if we can successfully communicate with device, otherwise it returns false.</returns>
        public bool PingDevice()
        {
            // Opening first means a ping on a closed port does not fail just because the port was
            // never opened.
            if (!PortIsOpen)
            {
                // required to do this to ensure that if we call something that may spawn a packet sending command we have the port open before hand.
                mPcl2.OpenComPort(true);
            }
            // The state is read again because OpenComPort may have failed to open the port; in
            // that case no packet is sent.
            if (PortIsOpen)
            {
                return mPcl2.PingDevice();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Disconnects from a device.
        /// </summary>
        /// <param name="closeUsbPort">Specifies if we should close the Usb Port or not.</param>
        /// <returns></returns>
        public bool DisconnectFromDevice(bool closeUsbPort)
        {
            if (closeUsbPort)
            {
                // Closing the USB port too lets the device reset or re-enumerate without the host
                // holding the port.
                return mPcl2.DisconnectFromDeviceAndCLoseUsb();
            }
            else
            {
                return mPcl2.DisconnectFromDevice();
            }
        }

        /// <summary>
        /// Closes the USB COM Port if it is open. 
        /// This function can be used to close the USB communications if we are communicating with a PowerStay to prepare for a device reset, 
        /// so that .NET does not hold the serial port open while the device attempts to reset itself.
        /// </summary>
        public void ClosePort()
        {
            // No null check here, unlike ResetDevice and StartApplication.
            mPcl2.CloseUsbConnection();
        }

        /// <summary>
        /// Resets the device to main application or boot loader.
        /// </summary>
        public void ResetDevice()
        {
            // The null checks here and in StartApplication cannot fail after construction, since
            // Init always assigns mPcl2.
            if (mPcl2 != null)
            {
                mPcl2.ResetDevice();
            }
        }

        /// <summary>
        /// Starts PowerSTAY main Application.
        /// </summary>
        /// <returns>Returns True if startmainapplication command succeeds otherwise it returns false.</returns>
        public bool StartApplication()
        {
            if (mPcl2 != null)
            {
                return mPcl2.StartMainApplication();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Connects to PowerSTAY serial port and then validates the device type is PowerSTAY.  If validation connects to the PowerSTAY it returns true, otherwise it returns false.
        /// </summary>
        /// <returns>Connects to PowerSTAY and returns true if connection is successful.  </returns>
        public bool ConnectToPowerStay()
        {
            // Three checks in order: the link reports Connected, the ping answers, and the device
            // reports the expected type. Any failure returns false without disconnecting.
            PcLink_2_0.ConnectToDeviceReturnCodes retVal = PcLink_2_0.ConnectToDeviceReturnCodes.NotSet;
            retVal = mPcl2.ConnectToDevice();
            if (retVal == PcLink_2_0.ConnectToDeviceReturnCodes.Connected)
            {
                if (PingDevice())
                {
                    // A port may belong to a different device that still speaks the protocol, so a
                    // successful ping alone does not prove the right product.
                    if (mPcl2.UsbDeviceTypeInfo.UsbDeviceType == UsbSerialLib.PcLink_2_0.UsbDeviceTypes.PowerStayV1)
                    {
                        return true;
                    }
                    else
                    {
                        // connected to the wrong device
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // The code string is built but never returned or raised; callers see only false
                // and can read LastErrorCode.
                string errorType = retVal.ToString();
                return false;
            }
        }
        /// <summary>
        /// Writes a file to a device that implements the PcLink2.0 protocol
        /// </summary>
        /// <param name="writeType">Identifies what kind of data we are trying to write to the device</param>
        /// <param name="FileIn">an array of unsigned bytes tha represents the file contents.</param>
        public bool WriteFileToDevice(PcLink_2_0.DeviceWriteTypes writeType, ref byte[] FileIn)
        {
            // Writes are refused unless connected, so ConnectToPowerStay must succeed first.
            if (mPcl2.ConnectedToDevice)
            {
                // Removing before adding keeps exactly one subscription, so repeated writes do not
                // raise each PacketWritten event more than once.
                mPcl2.PacketWritten -= MPcl2_PacketWritten;
                mPcl2.PacketWritten += MPcl2_PacketWritten;

                // FileIn is passed by ref, so the link may replace the caller's array reference.
                return mPcl2.WriteToFileSegment(ref FileIn, writeType);
            }
            else
            {
                return false;
            }
        }
        // used during a write to file to reports number of packet bytes written.
        private void MPcl2_PacketWritten(PacketWrittenEventArgs ea)
        {
            // Forwards the link's progress unchanged to this class's PacketWritten subscribers.
            HandleFilePacketWrittenEvents(ea);

        }
        /// <summary>
        /// Writes serial number and part number to device.  This must be done once for all new devices that connect to PC if 
        /// they have never been initialized to make the PC connect to them to allow file writing.
        /// </summary>
        /// <param name="SerialNumber">Serial Number of the product.</param>
        /// <param name="PartNumber">Part number of the product.</param>
        public bool WriteSerialAndPartNumber(uint SerialNumber, string PartNumber)
        {
            // Same connected precondition as file writes; returns false without contacting the
            // device otherwise.
            if (mPcl2.ConnectedToDevice)
            {
                return mPcl2.WriteUnitParameters(SerialNumber, PartNumber);
            }
            else
            {
                return false;
            }
        }

        #endregion " Public Functions "

        #region " Private / Internal Functions "

        // PowerStay may call breakout to allow program to access the device
        private void HandleDoApplicationEvents()
        {
            // The null-conditional call makes this a no-op when the application has no handler
            // attached.
            DoApplicationEvents?.Invoke();
        }


        // reads
        private void HandleDeviceDataReadStarted(int bytesToRead)
        {
            // Overloads like this one only wrap raw values in event args; each event is raised in
            // a single place.
            HandleDeviceDataReadStarted(new ReadDataStartedEventArgs(bytesToRead));
        }
        private void HandleDeviceDataReadStarted(ReadDataStartedEventArgs  ea)
        {
            ReadDataStarted?.Invoke(ea);
        }

        private void HandleDeviceDataReadStatus(ReadDataStatusEventArgs ea)
        {
            ReadDataStatus?.Invoke(ea);
        }
        private void HandleDeviceDataReadStatus(string message)
        {
            HandleDeviceDataReadStatus(new ReadDataStatusEventArgs(message));
        }

        private void HandleDeviceDataPacketRead(int totalBytesRead, int totalBytesToRead, int bytesReadInPacket)
        {
            HandleDeviceDataPacketRead(new PacketReadEventArgs(totalBytesRead, totalBytesToRead, bytesReadInPacket));
        }
        private void HandleDeviceDataPacketRead(PacketReadEventArgs ea)
        {
            PacketRead?.Invoke(ea);
        }

        private void HandleDeviceDataReadFinished(int totalBytesRead, int bytesToRead, bool success, bool canceled)
        {
            HandleDeviceDataReadFinished(new ReadDataFinishedEventArgs(totalBytesRead, bytesToRead, success, canceled));
        }
        private void HandleDeviceDataReadFinished(ReadDataFinishedEventArgs ea)
        {
            ReadDataFinished?.Invoke(ea);
        }

        // writes

        private void HandleDeviceDataWriteStatus(string message)
        {
            HandleDeviceDataWriteStatus(new WriteDataStatusEventArgs(message));
        }
        private void HandleDeviceDataWriteStatus(WriteDataStatusEventArgs ea)
        {
            WriteDataStatus?.Invoke(ea);
        }

        private void HandleFilePacketWrittenEvents(PacketWrittenEventArgs ea)
        {
            PacketWritten?.Invoke(ea);
        }
        private void HandleFilePacketWrittenEvents(int totalBytesWritten, int totalBytesToWrite, int bytesWrittenInPacket)
        {
            HandleFilePacketWrittenEvents(new PacketWrittenEventArgs(totalBytesWritten, totalBytesToWrite, bytesWrittenInPacket));
        }

        // status during connect and disconnect with the device.
        private void HandleDeviceConnectionStatus(string message)
        {
            HandleDeviceConnectionStatus(new DeviceConnectionStatusEventArgs(message));
        }
        private void HandleDeviceConnectionStatus(DeviceConnectionStatusEventArgs ea)
        {
            DeviceConnectionStatus?.Invoke(ea);
        }

        #endregion " Private / Internal Functions "

    }
}
