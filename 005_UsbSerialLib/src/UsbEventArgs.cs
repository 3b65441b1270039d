/*
 * Defines the argument objects carried by the library's connection, status, read and write events,
 * plus a small record pairing a product type with a COM port name. Packet progress arguments keep
 * raw byte counts and work out kilobyte and percentage figures each time a property is read, while
 * the finished arguments keep final counts with success and canceled flags. Most classes take
 * their values once in the constructor and expose them through read-only properties. The
 * message-style classes instead expose public fields that any handler receiving the object can
 * change.
 */
using System;

// **************************************************
//  For .NET Framework 4.5.1 (and newer)
// **************************************************

namespace UsbSerialLib
{
    #region " Event Arguments "

    // **************** Event Arguments *********************
    // **************** Event Arguments *********************
    // **************** Event Arguments *********************

    public class DeviceConnectionStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Public field rather than a property, so a handler can overwrite the message before later
        /// handlers see the same object.
        /// </summary>
        public string Message = "";
        public DeviceConnectionStatusEventArgs(string message)
        {
            Message = message;
        }
    }

    /// <summary>
    /// Event handler class for WriteDataStarted event
    /// </summary>
    public class WriteDataStartedEventArgs : EventArgs
    {
        private int mTotalBytesToWrite = 0;

        /// <summary>
        /// The count is fixed here; the class has no setter.
        /// </summary>
        public WriteDataStartedEventArgs(int totalBytesToWrite)
        {
            mTotalBytesToWrite = totalBytesToWrite;
        }
        public int TotalBytesToWrite
        {
            get
            {
                return mTotalBytesToWrite;
            }
        }


    }

    public class WriteDataStatusEventArgs : EventArgs
    {
        public string Message = "";
        public WriteDataStatusEventArgs(string message)
        {
            Message = message;
        }
    }

    /// <summary>
    /// Event handler for PacketWritten event
    /// </summary>
    public class PacketWrittenEventArgs : EventArgs
    {
        /// <summary>
        /// Public mutable fields; the kilobyte and percentage properties below are recomputed from
        /// their current values on every read, so changing a field changes them too.
        /// </summary>
        public int TotalBytesWritten = 0;
        public int TotalBytesToWrite = 0;
        public int BytesWrittenInPacket = 0;
        /// <summary>
        /// Arguments come in the order total written so far, total to write, then bytes sent in the
        /// latest packet.
        /// </summary>
        public PacketWrittenEventArgs(int totalBytesWritten, int totalBytesToWrite, int bytesWrittenInPacket)
        {
            TotalBytesToWrite = totalBytesToWrite;
            TotalBytesWritten = totalBytesWritten;
            BytesWrittenInPacket = bytesWrittenInPacket;
        }


        /// <summary>
        /// Integer division truncates toward zero, so 1500 bytes reports 1 and 1023 bytes reports
        /// 0.
        /// </summary>
        public int TotalKilobytesWritten
        {
            get
            {
                return TotalBytesWritten / 1024;
            }
        }

        public int TotalKilobytesToWrite
        {
            get
            {
                return TotalBytesToWrite / 1024;
            }
        }

        public int KiloBytesWrittenInPacket
        {
            get
            {
                return BytesWrittenInPacket / 1024;
            }
        }

        /// <summary>
        /// Returns 0 straight away when nothing is written, without dividing. Otherwise the ratio
        /// is taken in float and truncated to int, so 512 of 2048 gives 25 and 2047 of 2048 gives
        /// 99.95, reported as 99. Results outside 0 to 100 are clamped.
        /// </summary>
        public int PercentageWritten
        {
            get
            {
                if (TotalBytesWritten == 0)
                {
                    return 0;
                }
                else { 
                    int retVal = ((int)(((float)((float)TotalBytesWritten / (float)TotalBytesToWrite)) * 100f));

                    if (retVal < 0)
                    {
                        retVal = 0;
                    }
                    else if (retVal > 100)
                    {
                        retVal = 100;
                    }

                    return retVal;
                }
            }
        }
        /// <summary>
        /// Built on the clamped PercentageWritten, so it also stays within 0 to 100; 25 percent
        /// written reports 75.
        /// </summary>
        public int PercentageRemaining
        {
            get
            {
                return 100 - PercentageWritten;
            }
        }
    }

    public class WriteDataFinishedEventArgs : EventArgs
    {
        private int mTotalBytesWritten = 0;
        public int TotalBytesWritten
        {
            get
            {
                return mTotalBytesWritten;
            }
        }

        private int mTotalBytesToWrite = 0;
        public int TotalBytesToWrite
        {
            get
            {
                return mTotalBytesToWrite;
            }
        }

        private bool mSuccess = false;
        public bool Success
        {
            get
            {
                return mSuccess;
            }
        }

        private bool mCanceled = false;
        public bool Canceled
        {
            get
            {
                return mCanceled;
            }
        }

        /// <summary>
        /// The first argument is stored as TotalBytesWritten; all four values are read-only after
        /// construction.
        /// </summary>
        public WriteDataFinishedEventArgs(int totalBytesToWritten, int totalBytesToWrite, bool success, bool canceled)
        {
            mTotalBytesWritten = totalBytesToWritten;
            mTotalBytesToWrite = totalBytesToWrite;
            mSuccess = success;
            mCanceled = canceled;
        }
    }

    /// <summary>
    /// Event handler class for ReadDataStarted event
    /// </summary>
    public class ReadDataStartedEventArgs : EventArgs
    {
        private int mBytesToRead = 0;

        public ReadDataStartedEventArgs(int bytesToRead)
        {
            mBytesToRead = bytesToRead;
        }
        public int BytesToRead
        {
            get
            {
                return mBytesToRead;
            }
        }
    }

    public class ReadDataStatusEventArgs : EventArgs
    {
        public string Message = "";
        public ReadDataStatusEventArgs(string message)
        {
            Message = message;
        }
    }

    /// <summary>
    /// Event handler for PacketRead event
    /// </summary>
    public class PacketReadEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike PacketWrittenEventArgs, the raw counts here are private fields, so handlers only
        /// see the kilobyte and percentage views derived from them.
        /// </summary>
        private int TotalBytesRead = 0;
        private int TotalBytesToRead = 0;
        private int BytesReadInPacket = 0;
        public PacketReadEventArgs(int totalBytesRead, int totalBytesToRead, int bytesReadInPacket)
        {
            TotalBytesToRead = totalBytesToRead;
            TotalBytesRead = totalBytesRead;
            BytesReadInPacket = bytesReadInPacket;
        }


        /// <summary>
        /// Same truncating division as on the write side: 3000 bytes reports 2.
        /// </summary>
        public int TotalKilobytesRead
        {
            get
            {
                return TotalBytesRead / 1024;
            }
        }

        public int TotalKilobytesToRead
        {
            get
            {
                return TotalBytesToRead / 1024;
            }
        }

        public int KiloBytesReadInPacket
        {
            get
            {
                return BytesReadInPacket / 1024;
            }
        }

        /// <summary>
        /// Same steps as PercentageWritten: 0 when nothing is read, else float ratio times 100
        /// truncated and clamped to 0 to 100; 300 of 1200 gives 25.
        /// </summary>
        public int PercentageRead
        {
            get
            {
                if (TotalBytesRead == 0)
                {
                    return 0;
                }
                else
                {
                    int retVal = ((int)(((float)((float)TotalBytesRead / (float)TotalBytesToRead)) * 100f));

                    if (retVal < 0)
                    {
                        retVal = 0;
                    }
                    else if (retVal > 100)
                    {
                        retVal = 100;
                    }

                    return retVal;
                }
            }
        }

        /// <summary>
        /// 100 minus the clamped percentage read, so 25 read reports 75.
        /// </summary>
        public int PercentageRemaining
        {
            get
            {
                return 100 - PercentageRead;
            }
        }
    }

    public class ReadDataFinishedEventArgs : EventArgs
    {
        private int mTotalBytesRead = 0;
        public int TotalBytesToRead
        {
            get
            {
                return mTotalBytesRead;
            }
        }

        private int mBytesToRead = 0;
        public int BytesToRead
        {
            get
            {
                return mBytesToRead;
            }
        }

        private bool mSuccess = false;
        public bool Success
        {
            get
            {
                return mSuccess;
            }
        }

        private bool mCanceled = false;
        public bool Canceled
        {
            get
            {
                return mCanceled;
            }
        }

        /// <summary>
        /// All four values are set only here; the properties have no setters.
        /// </summary>
        public ReadDataFinishedEventArgs(int totalBytesRead, int bytesToRead, bool success, bool canceled)
        {
            mTotalBytesRead = totalBytesRead;
            mBytesToRead = bytesToRead;
            mSuccess = success;
            mCanceled = canceled;
        }
    }


    /// <summary>
    /// Carries a list of ConnectedUsbDevice records; the empty default array is replaced by
    /// whatever array the constructor receives, and that array reference is returned unchanged.
    /// </summary>
    public class UsbDeviceConnectedEventArgs : EventArgs
    {
        private ConnectedUsbDevice[] mConnectedDevices = new ConnectedUsbDevice[0];
        public UsbDeviceConnectedEventArgs(ConnectedUsbDevice[] connectedUsbDevices)
        {
            mConnectedDevices = connectedUsbDevices;
        }
        public ConnectedUsbDevice[] ConnectedUsbDevices
        {
            get
            {
                return mConnectedDevices;
            }
        }

        /// <summary>
        /// Taken from the Length of the stored array each time it is read.
        /// </summary>
        public int ConnectedUsbDeviceCount
        {
            get
            {
                return mConnectedDevices.Length;
            }
        }
    }

    public class DeviceDisconnectedEventArgs : EventArgs
    {
        private string mComPortName = "";
        /// <summary>
        /// The constructor is internal, so only code inside this library can create these
        /// arguments.
        /// </summary>
        internal DeviceDisconnectedEventArgs(string comPortName)
        {
            mComPortName = comPortName;
        }
        public string ComPortName
        {
            get
            {
                return mComPortName;
            }
        }
    }

    public class InternalTestStatusEventArgs : EventArgs
    {
        public string Message = "";
        public InternalTestStatusEventArgs(string message)
        {
            Message = message;
        }
    }

    public class GenericStatusEventArgs : EventArgs
    {
        public string Message = "";
        /// <summary>
        /// Only carried alongside the message; nothing in this class acts on the flag.
        /// </summary>
        public bool AppendCrLf = false;
        public GenericStatusEventArgs(string message, bool appendCrLf)
        {
            Message = message;
            AppendCrLf = appendCrLf;
        }
    }

    #endregion " Event Arguments "

    #region " Classes "

    /// <summary>
    /// Immutable pair of a product type and the COM port name it was found on, both fixed in the
    /// constructor.
    /// </summary>
    public class ConnectedUsbDevice
    {
        private ProductTypes mProductType = ProductTypes.NotSet;
        private string mComportName = "";

        public ConnectedUsbDevice(ProductTypes productType, string comportName)
        {
            mProductType = productType;
            mComportName = comportName;
        }

        public ProductTypes ProductType
        {
            get
            {
                return mProductType;
            }
        }

        public string ComPortName
        {
            get
            {
                return mComportName;
            }
        }
    }
    #endregion " Classes "
}
