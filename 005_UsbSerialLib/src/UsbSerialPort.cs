/*
 * Wraps one System.IO.Ports.SerialPort for a named COM port and configures it with line settings
 * for a product type. It offers open and close, polling reads, writes and RTS/DTR control, and
 * most methods report outcomes as return codes rather than throwing. The constructor checks the
 * name against the system's current port list, then builds the port through InitSerialPort, which
 * applies SetPortAttributes; OpenPort must succeed before reads or writes do anything. Almost
 * every operation first re-checks ComPortIsInList and IsOpen, so a device that has gone missing
 * shows up as PortNameNotInList or PortIsNoOpen. The read methods poll on the calling thread,
 * measure silence between bytes with Environment.TickCount and call the DoApplicationEvents hook
 * as they go; the string reads wrap the byte reads and retry once.
 */
using System;
using System.IO.Ports;

namespace UsbSerialLib
{
    /// <summary>
    /// Each instance stays bound to one port name and one product type. The SerialPort object
    /// inside it may be replaced by OpenPort(true) or set to null by CloseAndDisposePort.
    /// </summary>
    public class UsbSerialPort
    {
        #region Public Data Properties

        #endregion Public Data Properties


        #region Public Fields

        /// <summary>
        /// Returns the name passed to the constructor, which never changes afterwards. Methods
        /// compare it without regard to case against the system list whenever they check
        /// ComPortIsInList.
        /// </summary>
        public string ComPortName
        {
            get
            {
                return mComPortName;
            }
        }
  
        /// <summary>
        /// Calls SerialPort.GetPortNames on every read, so the value reflects the ports present at
        /// the moment of the call rather than a cached state.
        /// </summary>
        public bool ComPortIsInList
        {
            get
            {
                return ValidateCommPort();
            }
        }

        /// <summary>
        /// Sets the silence window for Read(out byte[], int) and Read(out byte[]): each gives up
        /// once no new byte has arrived for this many milliseconds. The value lives in this object,
        /// so it survives the port being rebuilt by OpenPort(true).
        /// </summary>
        public ReadByteTimeOuts WaitTimeBetweenReadBytes
        {
            get
            {
                return mWaitTimeBetweenReadBytes;
            }
            set
            {
                mWaitTimeBetweenReadBytes = value;
            }
        }

        /// <summary>
        /// Passes straight through to SerialPort.ReadTimeout, which limits how long each single
        /// ReadByte call blocks inside the byte-by-byte reads. The setting belongs to the current
        /// SerialPort object, so OpenPort(true) replaces it with the product default from
        /// SetPortAttributes.
        /// </summary>
        public int RxTimeOut
        {
            get
            {                
                return mSerialPort.ReadTimeout;
            }
            set
            {
                mSerialPort.ReadTimeout = value;
            }
        }

        /// <summary>
        /// Maps to SerialPort.WriteTimeout. A write that runs past it comes back from the Write
        /// methods as WriteReturnCodes.TimeOut, and OpenPort(true) resets it to the product
        /// default.
        /// </summary>
        public int TxTimeOut
        {
            get
            {
                return mSerialPort.WriteTimeout;
            }
            set
            {
                mSerialPort.WriteTimeout = value;
            }
        }

        /// <summary>
        /// Returns false when the port is closed and also after CloseAndDisposePort has set the
        /// port object to null.
        /// </summary>
        public bool SerialPortIsOpen
        {
            get
            {
                if (mSerialPort != null)
                {
                    return mSerialPort.IsOpen;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns 0 rather than throwing when the port object is missing or closed, so a zero here
        /// does not separate an empty buffer from a port that cannot be used.
        /// </summary>
        public int BytesWaitingInBuffer
        {
            /*
                BytesToRead  
                Gets the number of bytes of data in the receive buffer.    
                Namespace:   System.IO.Ports
                Assembly:  System (in System.dll)  
            */ 
            get
            {
                if (mSerialPort != null)
                {
                    if (mSerialPort.IsOpen == true)
                    {
                        return mSerialPort.BytesToRead;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }                
            }
        }

        /// <summary>
        /// The getter returns -1 when there is no port object. The setter only takes effect while
        /// the port is closed and silently does nothing when it is open, so set it before calling
        /// OpenPort.
        /// </summary>
        public int ReadBufferSize
        {
            /*
                ReadBufferSize  
                Gets or sets the size of the Serial Port input buffer.    
                Namespace:   System.IO.Ports
                Assembly:  System (in System.dll) 
             */ 
            get
            {
                if (mSerialPort != null)
                {
                    return mSerialPort.ReadBufferSize;
                }
                else
                {
                    return -1;
                }
            }
            set
            {
                if (mSerialPort != null)
                {
                    if (mSerialPort.IsOpen == false)
                    {
                        mSerialPort.ReadBufferSize = value;
                    }                    
                }
            }
        }

        #endregion Public Fields


        #region Private Fields

        /// <summary>
        /// The constructor's call to InitSerialPort replaces this object before any other member
        /// uses it, and OpenPort(true) replaces it again.
        /// </summary>
        SerialPort mSerialPort = new SerialPort();
        string mComPortName = "";
        /// <summary>
        /// Chooses the line settings that SetPortAttributes applies each time the port object is
        /// built.
        /// </summary>
        ProductTypes mProductType = ProductTypes.NotSet;
        /// <summary>
        /// 100 ms unless changed through WaitTimeBetweenReadBytes.
        /// </summary>
        ReadByteTimeOuts mWaitTimeBetweenReadBytes = ReadByteTimeOuts._Default_100ms;

        #endregion Private Fields


        #region Constructors and Destructor

        /// <summary>
        /// Throws a plain Exception if the name is not in the system's current port list, so code
        /// that probes ports must catch it. The port is configured but not opened; call OpenPort
        /// next.
        /// </summary>
        public UsbSerialPort(string comPortName, ProductTypes productType)
        {
            mComPortName = comPortName;
            mProductType = productType;

            if(ValidateCommPort() == false)
            {
                throw new Exception("ComPort " + mComPortName + " is not a valid comport or is no longer connected.");
            }
            else
            {
                InitSerialPort();
            }
        }

        /// <summary>
        /// Runs on the finalizer thread. If CloseAndDisposePort was never called,
        /// SerialPortClosedAndDisposed subscribers are invoked from that thread.
        /// </summary>
        ~UsbSerialPort()
        {
            CloseAndDisposePort();
        }

        #endregion Constructors and Destructor


        #region Public Methods

        /// <summary>
        /// Builds a new SerialPort for the stored name and applies the product's settings.
        /// Timeouts, baud rate, RTS or DTR set on the previous object are not carried over.
        /// </summary>
        private void InitSerialPort()
        {
            mSerialPort = new SerialPort(mComPortName);

            SetPortAttributes(ref mSerialPort, mProductType);
        }

        /// <summary>
        /// Discards unread bytes in the driver's receive buffer. Does nothing when the port is not
        /// listed or is closed.
        /// </summary>
        public void PurgeRxBuffers()
        {
            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    mSerialPort.DiscardInBuffer();
                }
            }
        }

        /// <summary>
        /// Discards bytes queued for sending that have not yet gone out; it uses the same guards as
        /// PurgeRxBuffers.
        /// </summary>
        public void PurgeTxBuffers()
        {
            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    mSerialPort.DiscardOutBuffer();
                }
            }         
        }

        /// <summary>
        /// Leaves an already open port alone, and that case returns PortAlreadyOpen.
        /// </summary>
        public OpenPortReturnCodes OpenPort()
        {
            return OpenPort(false);
        }

        /// <summary>
        /// Checks run in this order: the port is listed, the port object exists, the port is
        /// already open. With ClosePortIfOpen true, an open port is closed, disposed and rebuilt
        /// from the product settings before reopening. This raises SerialPortClosedAndDisposed and
        /// discards any RxTimeOut, TxTimeOut or SetBaudRate changes made earlier.
        /// </summary>
        public OpenPortReturnCodes OpenPort(bool ClosePortIfOpen)
        {
            OpenPortReturnCodes RetVal = OpenPortReturnCodes.NotSet;

            // A device that is no longer listed yields PortNameNotInList before the port object is
            // touched.
            if (ComPortIsInList == true)
            {
                // After CloseAndDisposePort the field is null and this method returns Exception
                // without rebuilding it, so this instance cannot be opened again; create a new
                // UsbSerialPort instead.
                if (mSerialPort != null)
                {
                    if (mSerialPort.IsOpen == true)
                    {
                        if (ClosePortIfOpen == false)
                        {
                            RetVal = OpenPortReturnCodes.PortAlreadyOpen;
                        }
                        else
                        {
                            CloseAndDisposePort();

                            // Needed because CloseAndDisposePort leaves the field null; this gives
                            // Open a configured object again.
                            InitSerialPort();

                            try
                            {
                                mSerialPort.Open();

                                // Success is reported only when IsOpen confirms that the open took
                                // effect.
                                if (mSerialPort.IsOpen == true)
                                {
                                    RetVal = OpenPortReturnCodes.Success;
                                }
                                else
                                {
                                    RetVal = OpenPortReturnCodes.CouldNotOpenPort;
                                }
                            }
                            catch (System.InvalidOperationException) //this port is already open and I don't have explicit permission to close it
                            {
                                RetVal = OpenPortReturnCodes.InvalidOperation;
                            }
                            catch (System.UnauthorizedAccessException) //some other process has the port open,
                            {
                                RetVal = OpenPortReturnCodes.AccessDenied;
                            }
                            catch (Exception)
                            {
                                RetVal = OpenPortReturnCodes.Exception;
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // Each kind of failure maps to its own code, so callers can tell
                            // AccessDenied (port held elsewhere) apart from InvalidOperation and
                            // from other exceptions.
                            mSerialPort.Open();

                            if (mSerialPort.IsOpen == true)
                            {
                                RetVal = OpenPortReturnCodes.Success;
                            }
                            else
                            {
                                RetVal = OpenPortReturnCodes.CouldNotOpenPort;
                            }
                        }
                        catch (System.InvalidOperationException) //this port is already open and I don't have explicit permission to close it
                        {
                            RetVal = OpenPortReturnCodes.InvalidOperation;
                        }
                        catch (System.UnauthorizedAccessException) //some other process has the port open, timing may eb that it just closed....
                        {
                            RetVal = OpenPortReturnCodes.AccessDenied;
                        }
                        catch (Exception)
                        {
                            RetVal = OpenPortReturnCodes.Exception;
                        }
                    }
                }
                else
                {
                    RetVal = OpenPortReturnCodes.Exception;
                }
            }
            else
            {
                RetVal = OpenPortReturnCodes.PortNameNotInList;
            }

            return RetVal;
        }

        /// <summary>
        /// Acts only when the port is open. The port object is kept, so OpenPort can reopen it with
        /// the settings it already has.
        /// </summary>
        public void ClosePort()
        {
            if (mSerialPort != null)
            {
                if (mSerialPort.IsOpen == true)
                {
                    if (SerialPortClosed != null)
                    {
                        SerialPortClosed(new SerialPortClosedEventArgs(mComPortName));
                    }

                    // Handlers have already run at this point, while the port was still open, so
                    // they could still write to it.
                    mSerialPort.Close();
                }
            }            
        }

        /// <summary>
        /// Raises SerialPortClosedAndDisposed whenever a port object exists, open or not, then
        /// closes it, disposes it, sets the field to null and forces a collection. Any exception,
        /// including one thrown by an event handler, is swallowed. If the exception comes before
        /// the null assignment, the field keeps the old object. A second call finds null and does
        /// nothing.
        /// </summary>
        public void CloseAndDisposePort()
        {
            try
            {
                if (mSerialPort != null)
                {
                    if (SerialPortClosedAndDisposed != null)
                    {
                        SerialPortClosedAndDisposed(new SerialPortClosedAndDisposedEventArgs(mComPortName));
                    }

                    if (mSerialPort != null)
                    {
                        if (mSerialPort.IsOpen == true)
                        {
                            if (mSerialPort != null)
                            {
                                mSerialPort.Close();
                            }
                        }
                    }

                    if (mSerialPort != null)
                    {
                        mSerialPort.Dispose();
                    }

                    //disposing of the port doesn't completely destroy it, even after a forced garbage collection (GC.Collect)
                    //the port is still in the port list (same port reference is still valid and could be re-opened which
                    //is sort of what I expected not to happen after disposing it.

                    mSerialPort = null;
                    
                    GC.Collect();
                }
            }
            catch (Exception)
            {
                //what the f do I do if there is an exception here, just trash it and forget disposing it? I think I will
            }
        }
        
        /// <summary>
        /// Does the same as PurgeRxBuffers: discards received bytes only when the port is listed
        /// and open.
        /// </summary>
        public void ClearRxBuffer()
        {
            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    mSerialPort.DiscardInBuffer();
                }
            } 
        }

        /// <summary>
        /// Sets the baud rate directly, whether the port is open or closed, without the listing
        /// checks. A rate of zero or less makes SerialPort throw to the caller. The value lasts
        /// only until OpenPort(true) rebuilds the port object.
        /// </summary>
        public void SetBaudRate(int NewBaudRate)
        {
            mSerialPort.BaudRate = NewBaudRate;
        }

        #region Read Methods
       
        /// <summary>
        /// Waits for exactly BytesToRead bytes and takes them only if all have arrived. With the
        /// 100 ms default, asking for 10 bytes when 4 arrive and nothing follows returns
        /// RequestedBytesNotRead about 100 ms after the fourth byte. Those 4 bytes stay in the
        /// driver buffer for the next read.
        /// </summary>
        public ReadReturnCodes Read(out byte[] bufferOut, int BytesToRead)
        {
            ReadReturnCodes RetVal = ReadReturnCodes.NotSet;

            // Allocated before any check, so on failure the caller still gets an array of
            // BytesToRead zero bytes. A negative count throws here, outside the try block, to the
            // caller.
            bufferOut = new byte[BytesToRead];

            // The listing is checked before IsOpen, so a vanished device reports PortNameNotInList
            // even if the port object still claims to be open.
            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    try
                    {
                        //start the interbyte timeout
                        int mReadTicks = Environment.TickCount;

                        int BytesInBuff = 0;
                        int LastBytesCount = 0;
                  
                        // Counts only what the driver holds; nothing is consumed until the final
                        // SerialPort.Read, so a failed attempt leaves the bytes in place for a
                        // retry.
                        BytesInBuff = mSerialPort.BytesToRead;

                        //wait for the number of bytes to become available or for BytesTimeOut time to expire
                        while (
                                    (BytesInBuff < BytesToRead)
                                    && //not a or b, a and b
                                    (
                                        mReadTicks > (Environment.TickCount - (int)mWaitTimeBetweenReadBytes)
                                    )
                               )
                        {
                            // Lets the subscriber run other work on each pass, because this loop
                            // polls the calling thread without sleeping.
                            HandleDoEvents();

                            BytesInBuff = mSerialPort.BytesToRead;

                            //restart interbyte timeout if a byte has come in since the last time thru this while loop
                            if (BytesInBuff > LastBytesCount)
                            {
                                LastBytesCount = BytesInBuff;
                                mReadTicks = Environment.TickCount;
                            }

                            // Leaves the loop as soon as enough bytes are buffered, without
                            // waiting for the timing check.
                            if (BytesInBuff >= BytesToRead)
                            {
                                break;
                            }
                        }

                        HandleDoEvents();

                        if (BytesInBuff >= BytesToRead)
                        {
                            // Takes only the requested count; extra bytes that arrived during the
                            // wait stay buffered for the next read.
                            mSerialPort.Read(bufferOut, 0, BytesToRead);

                            if (bufferOut.Length == BytesToRead)
                            {
                                RetVal = ReadReturnCodes.Success;
                            }
                            else
                            {
                                RetVal = ReadReturnCodes.RequestedBytesNotRead;
                            }
                        }
                        else
                        {
                            RetVal = ReadReturnCodes.RequestedBytesNotRead;
                        }
                    }
                    catch (TimeoutException)
                    {
                        RetVal = ReadReturnCodes.TimeOut;
                    }
                    catch (InvalidOperationException) //USB device unplugged
                    {
                        RetVal = ReadReturnCodes.PortIsNoOpen;
                    }
                    catch (Exception)
                    {
                        RetVal = ReadReturnCodes.Exception;
                    }                    
                }
                else
                {
                    RetVal = ReadReturnCodes.PortIsNoOpen;
                }
            }
            else
            {
                RetVal = ReadReturnCodes.PortNameNotInList;
            }

            return RetVal;
        }

        /// <summary>
        /// Collects bytes one at a time until a full silence window passes with nothing read, and
        /// returns Success even when no byte arrived. Each ReadByte blocks for up to ReadTimeout
        /// and the window is checked only between calls, so the actual wait after the last byte is
        /// roughly the larger of the two. With a 500 ms ReadTimeout and the 100 ms default, it
        /// returns about 500 ms after the last byte.
        /// </summary>
        public ReadReturnCodes Read(out byte[] byteOut)
        {
            ReadReturnCodes RetVal = ReadReturnCodes.NotSet;
            // Every failure path resets this to empty and the final copy returns it, so byteOut is
            // never null.
            byte[] byteBufferDefault = new byte[0];

            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    try
                    {
                        //reset the interbyte timeout
                        int mReadTicks = Environment.TickCount;

                        bool byteRead = false;
                        byte newByte = 0; 

                        byteBufferDefault = new byte[0];

                        //wait for no data to come in during the interbyte timeout
                        while (
                                mReadTicks > (Environment.TickCount - (int)mWaitTimeBetweenReadBytes)
                              )
                        {
                            HandleDoEvents();

                            byteRead = false; //this flag is so that we don't reset the ticks on a timeout and reset the timeout

                            try
                            {
                                // Timeouts do not reset the silence timer, so repeated timeouts
                                // are what end the loop once the line goes quiet.
                                newByte = (byte)mSerialPort.ReadByte();
                                byteRead = true;
                            }
                                //timeout at this level means that there was no data in the buffer for a byte read
                            catch (TimeoutException)
                            {
                                byteRead = false;
                            }
                            catch (InvalidOperationException) //USB device unplugged
                            {
                                // A disconnect in the middle of a read discards bytes already
                                // collected and ends the loop with PortIsNoOpen.
                                byteBufferDefault = new byte[0];
                                byteRead = false;
                                RetVal = ReadReturnCodes.PortIsNoOpen;
                                break;
                            }
                            catch (Exception)
                            {
                                // Any other error also discards collected bytes and ends the loop
                                // with Exception.
                                byteBufferDefault = new byte[0];
                                byteRead = false;
                                RetVal = ReadReturnCodes.Exception;
                                break;
                            }

                            if (byteRead == true)
                            {
                                // Each byte allocates a new array one longer and copies the old
                                // contents into it.
                                byteBufferDefault = ResizeAndAppendToByteArray(byteBufferDefault, newByte);

                                //we got a byte so reset the interbyte timeout
                                mReadTicks = Environment.TickCount;
                            }
                        }                        

                        HandleDoEvents();
                    }
                    catch (InvalidOperationException) //USB device unplugged
                    {
                        byteBufferDefault = new byte[0];
                        RetVal = ReadReturnCodes.PortIsNoOpen;
                    }
                    catch (Exception)
                    {
                        byteBufferDefault = new byte[0];
                        RetVal = ReadReturnCodes.Exception;
                    } 
                }
                else
                {
                    byteBufferDefault = new byte[0];
                    RetVal = ReadReturnCodes.PortIsNoOpen;
                }
            }
            else
            {
                byteBufferDefault = new byte[0];
                RetVal = ReadReturnCodes.PortNameNotInList;
            }

            // Only a loop that ended through silence leaves NotSet, and that is reported as
            // Success whatever the byte count.
            if (RetVal == ReadReturnCodes.NotSet)
            {
                RetVal = ReadReturnCodes.Success;
            }

            // Hands back a separate copy of the collected bytes.
            byteOut = new byte[byteBufferDefault.Length];
            Array.Copy(byteBufferDefault, 0, byteOut, 0, byteOut.Length);

            HandleDoEvents();

            return RetVal;
        }

        /// <summary>
        /// Works like Read(out byte[]) but uses a fixed 3000 ms silence window and ignores
        /// WaitTimeBetweenReadBytes. It treats the port disappearing as the end of the data rather
        /// than as an error.
        /// </summary>
        public ReadReturnCodes Read_ExpectingPortToDisconnect(out byte[] byteOut)
        {
            //a USB port never closes so this is a special case for reading the results of a command that
            // resets the device and never returns a response
            ReadReturnCodes RetVal = ReadReturnCodes.NotSet;
            // Stays non-null on every path, so byteOut is never null.
            byte[] byteBufferDefault = new byte[0];


            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    try
                    {
                        //reset the interbyte timeout
                        int mReadTicks = Environment.TickCount;

                        bool byteRead = false;
                        byte newByte = 0;

                        byteBufferDefault = new byte[0];

                        //wait for no data to come in during the interbyte timeout
                        while (
                                    mReadTicks > Environment.TickCount - 3000
                              )
                        {
                            HandleDoEvents();

                            byteRead = false;//this flag is so that we don't reset the ticks on a timeout and reset the timeout

                            try
                            {
                                // Re-checked on each pass because the device may drop off during
                                // the read. If the port closes without an exception, nothing is
                                // read and the loop runs until its 3000 ms window ends.
                                if (mSerialPort != null)
                                {
                                    if (mSerialPort.IsOpen == true)
                                    {
                                        newByte = (byte)mSerialPort.ReadByte();
                                        byteRead = true;
                                    }
                                }
                            }
                                //timeout at this level means that there was no data in the buffer for a byte read
                            catch (TimeoutException)
                            {
                                byteRead = false;
                            }
                            catch (InvalidOperationException) //USB device unplugged
                            {
                                byteRead = false;
                                // Unlike Read(out byte[]), a disconnect keeps the bytes already
                                // collected and leaves the result code unset.
                                break;
                            }
                            catch (Exception)
                            {
                                byteRead = false;
                                break;
                            }

                            if (byteRead == true)
                            {
                                byteBufferDefault = ResizeAndAppendToByteArray(byteBufferDefault, newByte);

                                //we got a byte so reset the interbyte timeout
                                mReadTicks = Environment.TickCount;
                                byteRead = false; 
                            }
                        }

                        HandleDoEvents();
                    }
                    catch (InvalidOperationException) //USB device unplugged
                    {
                    }
                    catch (Exception)
                    {
                    } 
                }
                else
                {
                    byteBufferDefault = new byte[0];
                    RetVal = ReadReturnCodes.PortIsNoOpen;
                }
            }
            else
            {
                byteBufferDefault = new byte[0];
                RetVal = ReadReturnCodes.PortNameNotInList;
            }

            // NotSet becomes Success, so a disconnect or swallowed exception after partial data
            // still reports Success with whatever arrived. The early PortIsNoOpen and
            // PortNameNotInList keep their codes because their buffer is empty.
            if((RetVal == ReadReturnCodes.NotSet) || (byteBufferDefault.Length != 0))
            {
                RetVal = ReadReturnCodes.Success;
            }

            byteOut = new byte[byteBufferDefault.Length];
            Array.Copy(byteBufferDefault, 0, byteOut, 0, byteOut.Length);

            HandleDoEvents();

            return RetVal;
        }

        /// <summary>
        /// Turns the result of Read_ExpectingPortToDisconnect into a string by mapping each byte to
        /// the char with the same code (0 to 255); no text decoding is applied. Every exception is
        /// swallowed, and the method returns whatever code had been reached.
        /// </summary>
        public ReadReturnCodes Read_Special(out string stringOut)
        {
            ReadReturnCodes RetVal = ReadReturnCodes.NotSet;


            stringOut = "";

            try
            {
                if (ComPortIsInList == true)
                {
                    if (mSerialPort.IsOpen == true)
                    {
                        byte[] byteBuffer = new byte[0];

                        HandleDoEvents();

                        // Because of the fixed window, this call takes at least about three
                        // seconds after the last byte unless the port disappears first.
                        RetVal = Read_ExpectingPortToDisconnect(out byteBuffer);
                        
                        if (RetVal == ReadReturnCodes.Success)
                        {
                            for (int cnt1 = 0; cnt1 < byteBuffer.Length; cnt1++)
                            {
                                stringOut += ((char)byteBuffer[cnt1]).ToString();
                            }
                        }
                        else
                        {
                            stringOut = "";
                        }
                    }
                    else
                    {
                        stringOut = "";
                        RetVal = ReadReturnCodes.PortIsNoOpen;
                    }
                }
                else
                {
                    stringOut = "";
                    RetVal = ReadReturnCodes.PortNameNotInList;
                }
            }
            catch
            {
            }
            
            return RetVal;
        }

        /// <summary>
        /// Reads until silence with Read(out byte[]) and converts bytes to chars one for one. That
        /// read reports Success even for zero bytes, so the single 200 ms retry runs only after an
        /// error such as a disconnect. An empty string can still come back with Success.
        /// </summary>
        public ReadReturnCodes Read(out string stringOut)
        {
            ReadReturnCodes RetVal = ReadReturnCodes.NotSet;


            stringOut = "";
            byte[] byteBuffer = new byte[0];

            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    HandleDoEvents();

                    RetVal = Read(out byteBuffer);

                    if (RetVal == ReadReturnCodes.Success)
                    {
                        for (int cnt1 = 0; cnt1 < byteBuffer.Length; cnt1++)
                        {
                            // Each byte becomes the char with the same numeric value, so 0x41
                            // becomes 'A'.
                            stringOut += ((char)byteBuffer[cnt1]).ToString();
                        }
                    }
                    else
                    {
                        //this is a HACK, depending on what rates the OS schedules processes there is a chance that after some
                        //greater number of repeated requests for a piece of information that you might get a response through
                        //when it previously was not.  So the delay should work only if it is needed, so kind of like a continued
                        //waiting for a read when you haven't gotten a byte yet, it will come in at some point... trying this
                        //literally one time and see if it works, it might randomly work, or it might just help...
                        System.Threading.Thread.Sleep(200);
                        HandleDoEvents();

                        RetVal = Read(out byteBuffer);

                        if (RetVal == ReadReturnCodes.Success)
                        {
                            for (int cnt1 = 0; cnt1 < byteBuffer.Length; cnt1++)
                            {
                                stringOut += ((char)byteBuffer[cnt1]).ToString();
                            }
                        }
                        else
                        {
                            stringOut = "";
                        }
                    }
                }
                else
                {
                    stringOut = "";
                    RetVal = ReadReturnCodes.PortIsNoOpen;
                }
            }
            else
            {
                stringOut = "";
                RetVal = ReadReturnCodes.PortNameNotInList;
            }

            return RetVal;
        }

        /// <summary>
        /// Reads exactly NumCharsToRead bytes with Read(out byte[], int) and retries once after 100
        /// ms. A failed first attempt consumes nothing, so the retry sees the bytes already
        /// buffered plus any that arrived during the pause. Asking for 5 with 3 buffered, and 2
        /// more arriving within the 100 ms, gives Success on the retry.
        /// </summary>
        public ReadReturnCodes Read(out string stringOut, int NumCharsToRead)
        {
            ReadReturnCodes RetVal = ReadReturnCodes.NotSet;

            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                     try
                    {
                            stringOut = "";
                            byte[] byteBuffer = new byte[0];

                            HandleDoEvents();

                            RetVal = Read(out byteBuffer, NumCharsToRead);

                            if (RetVal == ReadReturnCodes.Success)
                            {
                                for (int cnt1 = 0; cnt1 < byteBuffer.Length; cnt1++)
                                {
                                    stringOut += ((char)byteBuffer[cnt1]).ToString();
                                }
                            }
                            else
                            {
                                //this is a HACK, depending on what rates the OS schedules processes there is a chance that after some
                                //greater number of repeated requests for a piece of information that you might get a response through
                                //when it previously was not.  So the delay should work only if it is needed, so kind of like a continued
                                //waiting for a read when you haven't gotten a byte yet, it will come in at some point... trying this
                                //literally one time and see if it works, it might randomly work, or it might just help...
                                System.Threading.Thread.Sleep(100);
                                HandleDoEvents();

                                RetVal = Read(out byteBuffer, NumCharsToRead);
                                if (RetVal == ReadReturnCodes.Success)
                                {
                                    for (int cnt1 = 0; cnt1 < byteBuffer.Length; cnt1++)
                                    {
                                        stringOut += ((char)byteBuffer[cnt1]).ToString();
                                    }
                                }
                                else
                                {
                                    stringOut = "";
                                }
                            }

                            // The final code depends only on the string length and replaces
                            // whatever the reads returned, so a TimeOut from the second read
                            // becomes RequestedBytesNotRead. With NumCharsToRead 0, the result is
                            // an empty string and Success.
                            if (stringOut.Length == NumCharsToRead)
                            {
                                RetVal = ReadReturnCodes.Success;
                            }
                            else
                            {
                                RetVal = ReadReturnCodes.RequestedBytesNotRead;
                            }
                    }
                     catch (InvalidOperationException) //USB device unplugged
                     {
                         stringOut = "";
                         RetVal = ReadReturnCodes.PortIsNoOpen;
                     }
                     catch (Exception)
                     {
                         stringOut = "";
                         RetVal = ReadReturnCodes.Exception;
                     } 
                }
                else
                {
                    stringOut = "";
                    RetVal = ReadReturnCodes.PortIsNoOpen;
                }
            }
            else
            {
                stringOut = "";
                RetVal = ReadReturnCodes.PortNameNotInList;
            }

            return RetVal;
        }

        #endregion //Read Methods

        #region Write Methods

        /// <summary>
        /// Sends the bytes unchanged. A null buffer fails inside the try block and comes back as
        /// WriteReturnCodes.Exception rather than throwing.
        /// </summary>
        public WriteReturnCodes Write(byte[] buffer)
        {
            WriteReturnCodes RetVal = WriteReturnCodes.NotSet;

            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    try
                    {
                        // Blocks until the data is handed to the driver or TxTimeOut runs out.
                        mSerialPort.Write(buffer, 0, buffer.Length);

                        RetVal = WriteReturnCodes.Success;
                    }
                    catch (TimeoutException)
                    {
                        RetVal = WriteReturnCodes.TimeOut;
                    }
                    catch (InvalidOperationException)
                    {
                        RetVal = WriteReturnCodes.PortIsNoOpen;
                    }
                    catch (Exception)
                    {
                        RetVal = WriteReturnCodes.Exception;
                    }
                }
                else
                {
                    RetVal = WriteReturnCodes.PortIsNoOpen;
                }
            }
            else
            {
                RetVal = WriteReturnCodes.PortNameNotInList;
            }           
            
            return RetVal;
        }

        /// <summary>
        /// Reads in this class turn bytes into chars directly, but this overload and Write(string)
        /// pass text through the port's Encoding, which is ASCII unless changed. A char above 127
        /// therefore does not go out as its own value.
        /// </summary>
        public WriteReturnCodes Write(char[] buffer)
        {
            WriteReturnCodes RetVal = WriteReturnCodes.NotSet;

            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    try
                    {
                        mSerialPort.Write(buffer, 0, buffer.Length);

                        RetVal = WriteReturnCodes.Success;
                    }
                    catch (TimeoutException)
                    {
                        RetVal = WriteReturnCodes.TimeOut;
                    }
                    catch (InvalidOperationException)
                    {
                        RetVal = WriteReturnCodes.PortIsNoOpen;
                    }
                    catch (Exception)
                    {
                        RetVal = WriteReturnCodes.Exception;
                    }
                }
                else
                {
                    RetVal = WriteReturnCodes.PortIsNoOpen;
                }
            }
            else
            {
                RetVal = WriteReturnCodes.PortNameNotInList;
            }

            return RetVal;
        }

        /// <summary>
        /// Wraps a single char in an array so it gets the same encoding and error mapping as
        /// Write(char[]).
        /// </summary>
        public WriteReturnCodes Write(char character)
        {
            char[] charBuffer = new char[1];

            charBuffer[0] = character;

            return Write(charBuffer);
        }

        /// <summary>
        /// Uses the same checks and error mapping as the array overloads; the port's Encoding
        /// converts the string before sending.
        /// </summary>
        public WriteReturnCodes Write(string buffer)
        {
            WriteReturnCodes RetVal = WriteReturnCodes.NotSet;

            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    try
                    {
                        mSerialPort.Write(buffer);

                        RetVal = WriteReturnCodes.Success;
                    }
                    catch (TimeoutException)
                    {
                        RetVal = WriteReturnCodes.TimeOut;
                    }
                    catch (InvalidOperationException)
                    {
                        RetVal = WriteReturnCodes.PortIsNoOpen;
                    }
                    catch (Exception)
                    {
                        RetVal = WriteReturnCodes.Exception;
                    }
                }
                else
                {
                    RetVal = WriteReturnCodes.PortIsNoOpen;
                }
            }
            else
            {
                RetVal = WriteReturnCodes.PortNameNotInList;
            }

            return RetVal;
        }

        #endregion //Write Methods

        /// <summary>
        /// RTS and DTR change only while the port is listed and open; otherwise these methods do
        /// nothing and report nothing. The settings belong to the current port object and are lost
        /// when OpenPort(true) rebuilds it.
        /// </summary>
        public void SetRts()
        {
            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    mSerialPort.RtsEnable = true;
                }
            }
        }

        public void CleartRts()
        {
            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    mSerialPort.RtsEnable = false;
                }
            }
        }

        public void SetDtr()
        {
            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    mSerialPort.DtrEnable = true;
                }
            }
        }

        public void ClearDtr()
        {
            if (ComPortIsInList == true)
            {
                if (mSerialPort.IsOpen == true)
                {
                    mSerialPort.DtrEnable = false;
                }
            }
        }

        #endregion //Public Methods


        #region Private Methods                    

        /// <summary>
        /// Lists the system's ports on every call and compares names without regard to case, so
        /// "com3" matches "COM3". Null entries are skipped, and the first match ends the search.
        /// </summary>
        private bool ValidateCommPort()
        {
            bool RetVal = false;

            string[] AllPortNames = SerialPort.GetPortNames();

            for (int i = 0; i < AllPortNames.Length; i++)
            {
                if (AllPortNames[i] != null)
                {
                    if (AllPortNames[i].ToLower() == mComPortName.ToLower())
                    {
                        RetVal = true;
                        break;
                    }
                }
            }

            return RetVal;
        }

       /// <summary>
       /// Returns a new array one element longer with dataIn at the end and leaves the source
       /// unchanged; for example, {1, 2} and 3 give {1, 2, 3}.
       /// </summary>
       private static byte[] ResizeAndAppendToByteArray(byte[] sourceArray, byte dataIn)
        {
            byte[] returnArray = new byte[sourceArray.Length + 1];

            Array.Copy(sourceArray, 0, returnArray, 0, sourceArray.Length);
            returnArray[returnArray.Length - 1] = dataIn;

            return returnArray;
        }

        /// <summary>
        /// Joins two arrays into a new one, source first; for example, {1} and {2, 3} give {1, 2,
        /// 3}.
        /// </summary>
        private static byte[] ResizeAndAppendToByteArray(byte[] sourceArray, byte[] dataIn)
        {
            byte[] returnArray = new byte[sourceArray.Length + dataIn.Length];

            Array.Copy(sourceArray, 0, returnArray, 0, sourceArray.Length);
            Array.Copy(dataIn, 0, returnArray, sourceArray.Length, dataIn.Length);

            return returnArray;
        }

        /// <summary>
        /// Every product with a case here gets 8 data bits, no parity, one stop bit and no
        /// handshake; only the baud rate and timeouts differ. V1 falls through to V2. An alias
        /// shares the case of the value it equals, so ScalerV1 and Isc2Sd use the V4 case. Product
        /// types without a case, such as V3, V5, PP4 and ALL, and NotSet keep SerialPort's
        /// defaults, including infinite timeouts. ReadByte then blocks until data arrives unless
        /// RxTimeOut is set.
        /// </summary>
        internal static void SetPortAttributes(ref SerialPort serialPort, ProductTypes productType)
        {
            switch (productType)
            {
                case ProductTypes.InlineSpeedometerCalibratorV1:
                    //same as V2
                case ProductTypes.InlineSpeedometerCalibratorV2:
                    serialPort.Parity = Parity.None;
                    serialPort.StopBits = StopBits.One;
                    serialPort.DataBits = 8; //the default is 8
                    serialPort.BaudRate = 115200;
                    serialPort.Handshake = Handshake.None;
                    // In Read(out byte[]) this 500 ms ReadTimeout lengthens the effective silence
                    // wait beyond the 100 ms default window.
                    serialPort.ReadTimeout = 500;
                    serialPort.WriteTimeout = 200;
                    break;
                case ProductTypes.InlineSpeedometerCalibratorV4:
                    serialPort.Parity = Parity.None;
                    serialPort.StopBits = StopBits.One;
                    serialPort.DataBits = 8; //the default is 8
                    serialPort.BaudRate = 115200;
                    serialPort.Handshake = Handshake.None;
                    serialPort.ReadTimeout = 500;
                    serialPort.WriteTimeout = 200;
                    break;
                // Matches only the exact combined value 8207; a single version such as V3 (4) does
                // not reach this case.
                case ProductTypes.InlineSpeedometerCalibratorAll:
                    serialPort.Parity = Parity.None;
                    serialPort.StopBits = StopBits.One;
                    serialPort.DataBits = 8; //the default is 8
                    serialPort.BaudRate = 115200;
                    serialPort.Handshake = Handshake.None;
                    serialPort.ReadTimeout = 500;
                    serialPort.WriteTimeout = 200;
                    break;
                case ProductTypes.TpmsRptr:
                    serialPort.Parity = Parity.None;
                    serialPort.StopBits = StopBits.One;
                    serialPort.DataBits = 8; //the default is 8
                    serialPort.BaudRate = 115200;
                    serialPort.Handshake = Handshake.None;
                    serialPort.ReadTimeout = 100;
                    serialPort.WriteTimeout = 100;
                    break;
                case ProductTypes.PowerStay:
                    serialPort.Parity = Parity.None;
                    serialPort.StopBits = StopBits.One;
                    serialPort.DataBits = 8; //the default is 8
                    serialPort.BaudRate = 115200;
                    serialPort.Handshake = Handshake.None;
                    serialPort.ReadTimeout = 100;
                    serialPort.WriteTimeout = 100;
                    break;
                // HyperPAC is the only product here at 9600 baud, with the longest timeouts: 5000
                // ms for reads and 3000 ms for writes.
                case ProductTypes.HyperPAC:
                    serialPort.Parity = Parity.None;
                    serialPort.StopBits = StopBits.One;
                    serialPort.DataBits = 8; //the default is 8
                    serialPort.BaudRate = 9600;
                    serialPort.Handshake = Handshake.None;
                    serialPort.ReadTimeout = 5000;
                    serialPort.WriteTimeout = 3000;
                    break;
                case ProductTypes.AnalogSpeedometerDevice1:
                    serialPort.Parity = Parity.None;
                    serialPort.StopBits = StopBits.One;
                    serialPort.DataBits = 8; //the default is 8
                    serialPort.BaudRate = 115200;
                    serialPort.Handshake = Handshake.None;
                    serialPort.ReadTimeout = 200;
                    serialPort.WriteTimeout = 300;
                    break;
                // Also the case taken for Generic, which has the same value as Unknown.
                case ProductTypes.Unknown:
                    serialPort.Parity = Parity.None;
                    serialPort.StopBits = StopBits.One;
                    serialPort.DataBits = 8; //the default is 8
                    serialPort.BaudRate = 115200;
                    serialPort.Handshake = Handshake.None;
                    serialPort.ReadTimeout = 100;
                    serialPort.WriteTimeout = 100;
                    break;
                case ProductTypes.NotSet:
                    break;
            }
        }

        /// <summary>
        /// Calls the subscriber, if there is one, synchronously on the thread doing the read. With
        /// no subscriber, the polling loops simply spin.
        /// </summary>
        private void HandleDoEvents()
        {
            if (DoApplicationEvents != null)
            {
                DoApplicationEvents();
            }
        }

        #endregion //Private Methods


        #region Public Enums

        /// <summary>
        /// Values are milliseconds; the read loops cast them to int and compare them against
        /// differences in Environment.TickCount.
        /// </summary>
        public enum ReadByteTimeOuts
        {
            _0025ms = 25,
            _0050ms = 50,
            _Default_100ms = 100,
            _0300ms = 300,
            _0500ms = 500,
            _0800ms = 800,
            _1000ms = 1000,
            _2000ms = 2000,
            _3000ms = 3000,
            _4000ms = 4000,
            _5000ms = 5000,
            _6000ms = 6000,
            _7000ms = 7000,            
        }

        /// <summary>
        /// Every path through OpenPort replaces NotSet, so callers never receive it.
        /// </summary>
        public enum OpenPortReturnCodes
        {
            NotSet = 0,//dev set this here, so any variable of this type should be set to not set at first
            PortNameNotInList,
            PortAlreadyOpen,
            AccessDenied,
            InvalidOperation,
            CouldNotOpenPort,
            Exception,
            Success,
        }

        /// <summary>
        /// Read(out byte[]) and Read_ExpectingPortToDisconnect turn a NotSet that is still unset at
        /// the end into Success.
        /// </summary>
        public enum ReadReturnCodes
        {
            NotSet = 0,//dev set this here, so any variable of this type should be set to not set at first
            PortNameNotInList,
            PortIsNoOpen,
            Exception,
            Error,
            RequestedBytesNotRead,
            TimeOut,
            Success,
        }

        /// <summary>
        /// TimeOut comes from a write that runs past TxTimeOut. PortIsNoOpen comes from a closed
        /// port or from an InvalidOperationException during the write.
        /// </summary>
        public enum WriteReturnCodes
        {
            NotSet = 0,//dev set this here, so any variable of this type should be set to not set at first
            PortNameNotInList,
            PortIsNoOpen,
            Exception,
            Error,
            TimeOut,
            Success,
        }

        #endregion //Public Enums


        #region Event Declarations and Handlers

        /// <summary>
        /// Optional hook called on each pass of the polling loops and before and after the reads,
        /// on the reading thread.
        /// </summary>
        public event DoApplicationEventsHandler DoApplicationEvents;

        public delegate void SerialPortClosedAndDisposedEventsHandler();
        public delegate void SerialPortClosedAndDisposedEventHandler(SerialPortClosedAndDisposedEventArgs ea);
        /// <summary>
        /// CloseAndDisposePort raises this before the port is closed, whether or not the port was
        /// open.
        /// </summary>
        public event SerialPortClosedAndDisposedEventHandler SerialPortClosedAndDisposed;

        public delegate void SerialPortClosedEventHandler(SerialPortClosedEventArgs ea);
        /// <summary>
        /// ClosePort raises this only when the port was open, just before closing it.
        /// </summary>
        public event SerialPortClosedEventHandler SerialPortClosed;

        #endregion //Event Declarations and Handlers


        #region Event Argument Classes

        /// <summary>
        /// Carries the port name given to the UsbSerialPort constructor. The constructor is
        /// internal, so only this library creates these objects.
        /// </summary>
        public class SerialPortClosedAndDisposedEventArgs : EventArgs
        {
            public string ComPortName
            {
                get
                {
                    return mComPortName;
                } 
            }

            string mComPortName = "";

            internal SerialPortClosedAndDisposedEventArgs(string comPortName)
            {
                mComPortName = comPortName;
            }
        }

        /// <summary>
        /// Carries the name of the port that ClosePort is about to close.
        /// </summary>
        public class SerialPortClosedEventArgs : EventArgs
        {
            public string ComPortName
            {
                get
                {
                    return mComPortName;
                }
            }

            string mComPortName = "";

            internal SerialPortClosedEventArgs(string comPortName)
            {
                mComPortName = comPortName;
            }
        }

        #endregion //Event Argument Classes
    }
}
