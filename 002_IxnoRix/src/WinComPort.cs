/*
 * Adapts a System.IO.Ports.SerialPort to the CommBase interface, opening the port as 8 data bits,
 * no parity, one stop bit. Every public operation reports its outcome as a bool and records an
 * HTError code in lLastError, instead of letting SerialPort exceptions escape. OpenPort must
 * succeed before the other operations can act, since each of them first checks that lSerialPort is
 * non-null. OpenPort and lClosePort both reset the shared state through lInitVariables. Exceptions
 * that have no specific HTError mapping are turned into log text and passed to WriteExceptionLog.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.ComponentModel;





namespace IxnoRix
{

    public class WinComPort : CommBase
    {
        /// <summary>
        /// Null whenever no port is open: before OpenPort, after any failed open and after every
        /// close. Most methods test this first and set HTERR_DRVR when it is null.
        /// </summary>
        private SerialPort lSerialPort = null;

        /// <summary>
        /// The constructor sets this to true, so after construction exception text is always handed
        /// to LoggingClass.
        /// </summary>
        private bool mDebug = false;

        /// <summary>
        /// Writes nothing unless mDebug is set. A new LoggingClass is created for each entry, so no
        /// logger state is kept between calls.
        /// </summary>
        private void WriteExceptionLog(string logText)
        {
            if (mDebug)
            {
                LoggingClass lLog = new LoggingClass();
                lLog.WrieCommExceptionLog(LoggingClass.LogTypes.WinCommPort, logText);
            }
            return;
        }

        public WinComPort()
            : base()
        {
            // Sets the 9600 baud default and clears the port reference before mDebug is switched
            // on.
            this.lInitVariables();
            mDebug = true;
            return;
        }

        public override bool ClearBuffers()
        {
            if (this.lSerialPort == null)
            {
                this.lLastError = HTError.HTERR_DRVR;
                return false;
            }

            bool retval = true;

            try
            {
                this.lSerialPort.DiscardInBuffer();
                this.lSerialPort.DiscardOutBuffer();

                this.lLastError = HTError.HTERR_NONE;
            }
            catch (InvalidOperationException)
            {
                // SerialPort throws InvalidOperationException when the port is not open, so that
                // case is reported as a disconnected device.
                this.lLastError = HTError.HTERR_DRVR_DEV_DISCONNECT;
                retval = false;
            }
            catch (System.IO.IOException)
            {
                this.lLastError = HTError.HTERR_DRVR;
                retval = false;
            }

            return retval;
        }

        /// <summary>
        /// Reports success and HTERR_NONE even when SerialPort.Close throws, because lClosePort
        /// swallows that exception.
        /// </summary>
        public override bool ClosePort()
        {
            lClosePort();

            this.lLastError = HTError.HTERR_NONE;

            return true;
        }

        /// <summary>
        /// Returns null if the port names cannot be read (Win32Exception), and an empty array if
        /// there are no ports, so callers must handle both cases.
        /// </summary>
        public static string[] GetDeviceList()
        {
            string[] retval = null;

            try
            {
                retval = SerialPort.GetPortNames();
            }
            catch (Win32Exception)
            {
                retval = null;
            }

            return retval;
        }

        /// <summary>
        /// rxcnt and txcnt are written only on success. On the null-port and abort paths the
        /// caller's values are left unchanged.
        /// </summary>
        public override bool GetDeviceStatus(ref uint rxcnt, ref uint txcnt)
        {
            bool retcode = true;

            if (this.lSerialPort == null)
            {
                this.lLastError = HTError.HTERR_DRVR;
                retcode = false;
            }
            else if (this.lAbortFlag)
            {
                this.lLastError = HTError.HTERR_ABORT;
                retcode = false;
            }
            else
            {
                // These are the byte counts currently waiting in the driver's receive and transmit
                // buffers, cast from int.
                rxcnt = (uint)this.lSerialPort.BytesToRead;
                txcnt = (uint)this.lSerialPort.BytesToWrite;
                this.lLastError = HTError.HTERR_NONE;
            }


            return retcode;
        }

        /// <summary>
        /// Reopens whatever lDeviceName holds at the time of the call. The name is passed as an
        /// argument, so the reset inside the overload cannot change it.
        /// </summary>
        public override bool OpenPort()
        {
            return this.OpenPort(this.lDeviceName);
        }

        public override bool OpenPort(string devicename)
        {
            bool retval = false;

            // Any earlier SerialPort is closed here before the state is reset by
            // lInitVariables.
            this.lClosePort();

            // A null or empty name never reaches SerialPort and fails with HTERR_DRVR_DEV_UNK.
            if ((devicename != null) && (devicename.Length > 0))
            {
                try
                {
                    // lClosePort has just run lInitVariables, which sets lPortSpeed to 9600, so
                    // the new port always opens at 9600 baud. A different speed needs a later
                    // SetPortSpeed call.
                    this.lSerialPort = new SerialPort(devicename, (int)this.lPortSpeed, Parity.None, 8, StopBits.One);

                    // Reads block for up to 10 s (10 * 1000 ms) and writes for up to 500 ms before
                    // SerialPort throws TimeoutException.
                    lSerialPort.ReadTimeout = 10 * 1000;
                    lSerialPort.WriteTimeout = 500;

                    this.lSerialPort.Open();

                    // The device name and connected flag are stored only after Open succeeds. A
                    // failed open leaves lConnected false, as set by lClosePort.
                    this.lDeviceName = devicename;
                    this.lConnected = true;
                    // The list is replaced with nine fixed speeds from 9600 to 921600. It is only
                    // a list; SetPortSpeed does not check requests against it.
                    this.AvailablePortSpeeds.Clear();
                    this.AvailablePortSpeeds.Add(9600);
                    this.AvailablePortSpeeds.Add(14400);
                    this.AvailablePortSpeeds.Add(19200);
                    this.AvailablePortSpeeds.Add(38400);
                    this.AvailablePortSpeeds.Add(57600);
                    this.AvailablePortSpeeds.Add(115200);
                    this.AvailablePortSpeeds.Add(230400);
                    this.AvailablePortSpeeds.Add(460800);
                    this.AvailablePortSpeeds.Add(921600);
                    retval = true;
                }
                catch (InvalidOperationException)
                {
                    // SerialPort.Open throws InvalidOperationException when the object is already
                    // open. That case is mapped to HTERR_COMM_OPEN without logging.
                    this.lSerialPort = null;
                    this.lLastError = HTError.HTERR_COMM_OPEN;
                }
                catch (Exception ex )
                {
                    // Kept in lLastExceptionText so a caller can read the failure detail even when
                    // logging is off.
                    this.lLastExceptionText = "Ex Msg: " + ex.Message + " - Stack Trace: " + ex.StackTrace + " - Src: " + ex.Source + " - Inner Ex: " + ex.InnerException;
                    string logText = DateTime.Now.ToString() + "\tOpen Port\r\n";
                    try
                    {
                        // The SerialPort object may exist here because the constructor succeeded
                        // and only Open failed. In that case the log records the port name and its
                        // IsOpen state.
                        if(this.lSerialPort != null)
                        {
                            logText = logText + "Dev Name: " + this.lDeviceName + " - Port Status:" + this.lSerialPort.IsOpen.ToString() + " - Port#: " + this.lSerialPort.PortName;
                        }
                        else
                        {
                            logText = logText + "Dev Name unknown: ";
                        }
                        logText = logText + "\r\nException Info: Ex Msg: " + ex.Message + " - Stack Trace: " + ex.StackTrace + " - Src: " + ex.Source + " - Inner Ex: " + ex.InnerException + "\r\n\r\n";
                        this.WriteExceptionLog(logText);
                        retval = false;
                    }
                    catch { }
                    // The partly built SerialPort is dropped so that later calls see a closed port
                    // and fail with HTERR_DRVR.
                    this.lSerialPort = null;
                    this.lLastError = HTError.HTERR_COMM;
                }
            }
            else
            {
                this.lLastError = HTError.HTERR_DRVR_DEV_UNK;
                retval = false;
            }

            return retval;
        }

        /// <summary>
        /// Reads up to buffsize bytes into buffer, starting at offset. It returns true whenever
        /// Read returns at all, even if fewer bytes arrived, so callers must also check lLastError.
        /// </summary>
        public override bool RecvBuffer(ref byte[] buffer, uint offset, uint buffsize)
        {
            bool retval = false;

            if (this.lSerialPort == null)
            {
                this.lLastError = HTError.HTERR_DRVR;
            }
            else if ((buffer == null) || (buffer.Length < buffsize))
            {
                // Only buffer.Length is compared with buffsize; offset is not included in this
                // check.
                this.lLastError = HTError.HTERR_PARAM;
            }
            else
            {
                try
                {
                    // SerialPort.Read blocks until at least one byte arrives or ReadTimeout
                    // expires. For example, asking for 16 bytes when 5 are waiting returns 5, so
                    // lLastError is HTERR_COMM_RS232_RECV while the method still returns true.
                    if (this.lSerialPort.Read(buffer, (int)offset, (int)buffsize) < buffsize)
                        this.lLastError = HTError.HTERR_COMM_RS232_RECV;
                    else
                        this.lLastError = HTError.HTERR_NONE;

                    retval = true;
                }
                catch (InvalidOperationException)
                {
                    this.lLastError = HTError.HTERR_DRVR_DEV_DISCONNECT;
                    retval = false;
                }
                catch (TimeoutException)
                {
                    // A read that gets no bytes within 10 s sets the same HTERR_COMM_RS232_RECV
                    // code as a short read. Only the false return tells the two apart.
                    this.lLastError = HTError.HTERR_COMM_RS232_RECV;
                    retval = false;
                }
                catch (Exception ex)
                {
                    // If the port was closed underneath the caller, this is reported as
                    // HTERR_COMM_PORTNOTOPEN. Otherwise it is a general HTERR_COMM error.
                    if (this.lSerialPort != null && !this.lSerialPort.IsOpen)
                    {
                        this.lLastError = HTError.HTERR_COMM_PORTNOTOPEN;
                    }
                    else
                    {
                        this.lLastError = HTError.HTERR_COMM;
                    }

                    string logText = DateTime.Now.ToString() + "\tRec Buffer\r\n";
                    try
                    {
                        if (this.lSerialPort != null)
                        {
                            logText = logText + "Dev Name: " + this.lDeviceName + " - Port Status:" + this.lSerialPort.IsOpen.ToString() + " - Port#: " + this.lSerialPort.PortName;
                        }
                        else
                        {
                            logText = logText + "Dev Name unknown: ";
                        }
                        logText = logText + "\r\nException Info: Ex Msg: " + ex.Message + " - Stack Trace: " + ex.StackTrace + " - Src: " + ex.Source + " - Inner Ex: " + ex.InnerException + "\r\n\r\n";
                        this.WriteExceptionLog(logText);
                        retval = false;
                    }
                    catch { }
                    retval = false;
                }
            }

            return retval;
        }

        /// <summary>
        /// Writes buffsize bytes from buffer starting at offset, under the same buffer-length check
        /// as RecvBuffer.
        /// </summary>
        public override bool SendBuffer(ref byte[] buffer, uint offset, uint buffsize)
        {
            bool retval = false;

            if (this.lSerialPort == null)
            {
                this.lLastError = HTError.HTERR_DRVR;
            }
            else if ((buffer == null) || (buffer.Length < buffsize))
            {
                this.lLastError = HTError.HTERR_PARAM;
            }
            else
            {
                try
                {
                    // Write blocks until all bytes are queued. If that takes longer than 500 ms it
                    // throws TimeoutException, which the general catch below reports as HTERR_COMM
                    // or HTERR_COMM_PORTNOTOPEN.
                    this.lSerialPort.Write(buffer, (int)offset, (int)buffsize);
                    this.lLastError = HTError.HTERR_NONE;
                    retval = true;
                }
                catch (InvalidOperationException)
                {
                    this.lLastError = HTError.HTERR_DRVR_DEV_DISCONNECT;
                    retval = false;
                }
                catch (Exception ex)
                {
                    string logText = DateTime.Now.ToString() + "\tSend Buffer\r\n";
                    try
                    {
                        if (this.lSerialPort != null)
                        {
                            logText = logText + "Dev Name: " + this.lDeviceName + " - Port Status:" + this.lSerialPort.IsOpen.ToString() + " - Port#: " + this.lSerialPort.PortName;
                        }
                        else
                        {
                            logText = logText + "Dev Name unknown: ";
                        }
                        logText = logText + "\r\nException Info: Ex Msg: " + ex.Message + " - Stack Trace: " + ex.StackTrace + " - Src: " + ex.Source + " - Inner Ex: " + ex.InnerException + "\r\n\r\n";
                        this.WriteExceptionLog(logText);
                        retval = false;
                    }
                    catch { }

                    // The error code is chosen after logging, so a failure while building the log
                    // text cannot stop it from being set.
                    if (this.lSerialPort != null && !this.lSerialPort.IsOpen)
                    {
                        this.lLastError = HTError.HTERR_COMM_PORTNOTOPEN;
                    }
                    else
                    {
                        this.lLastError = HTError.HTERR_COMM;
                    }
                    retval = false;
                }
            }

            return retval;
        }

        /// <summary>
        /// Drives DTR and RTS together from one mask. A line missing from the mask is switched off
        /// rather than left as it was.
        /// </summary>
        public override bool SetHardwareLines(CommBase.RS232HardwareLines linemask)
        {
            bool retcode = false;

            if (this.lSerialPort == null)
            {
                this.lLastError = HTError.HTERR_DRVR;
            }
            else
            {
                this.lLastError = HTError.HTERR_NONE;

                bool newdtrval = false;
                bool newrtsval = false;

                // For example, a mask holding only DTR gives newdtrval true and newrtsval false,
                // so DTR is raised and RTS is dropped.
                if ((linemask & CommBase.RS232HardwareLines.DTR) == CommBase.RS232HardwareLines.DTR)
                    newdtrval = true;

                if ((linemask & CommBase.RS232HardwareLines.RTS) == CommBase.RS232HardwareLines.RTS)
                    newrtsval = true;
                try
                {
                    // If DtrEnable succeeds and RtsEnable throws, DTR keeps its new value while
                    // the method reports failure.
                    this.lSerialPort.DtrEnable = newdtrval;
                    this.lSerialPort.RtsEnable = newrtsval;

                    this.lLastError = HTError.HTERR_NONE;
                    retcode = true;
                }
                catch (InvalidOperationException)
                {
                    this.lLastError = HTError.HTERR_DRVR_DEV_DISCONNECT;
                    retcode = false;
                }
                catch (Exception ex)
                {
                    this.lLastExceptionText = "Ex Msg: " + ex.Message + " - Stack Trace: " + ex.StackTrace + " - Src: " + ex.Source + " - Inner Ex: " + ex.InnerException;
                    if (this.lSerialPort != null && !this.lSerialPort.IsOpen)
                    {
                        this.lLastError = HTError.HTERR_COMM_PORTNOTOPEN;
                    }
                    else
                    {
                        this.lLastError = HTError.HTERR_COMM;
                    }

                    string logText = DateTime.Now.ToString() + "\tSet Hardware Lines\r\n";
                    try
                    {
                        if (this.lSerialPort != null)
                        {
                            logText = logText + "Dev Name: " + this.lDeviceName + " - Port Status:" + this.lSerialPort.IsOpen.ToString() + " - Port#: " + this.lSerialPort.PortName;
                        }
                        else
                        {
                            logText = logText + "Dev Name unknown: ";
                        }
                        logText = logText + "\r\nException Info: Ex Msg: " + ex.Message + " - Stack Trace: " + ex.StackTrace + " - Src: " + ex.Source + " - Inner Ex: " + ex.InnerException + "\r\n\r\n";
                        this.WriteExceptionLog(logText);
                        retcode = false;
                    }
                    catch { }
                }
            }

            return retcode;
        }

        /// <summary>
        /// lPortSpeed changes only after the port accepts the new rate, so it still holds the last
        /// working speed when a request fails.
        /// </summary>
        public override bool SetPortSpeed(uint portspeed)
        {
            bool retval = false;

            if (this.lSerialPort == null)
            {
                this.lLastError = HTError.HTERR_DRVR;
            }
            else
            {
                try
                {
                    // SerialPort rejects rates that are not positive with
                    // ArgumentOutOfRangeException. Rates the driver refuses may instead throw
                    // other exceptions, which the bare catch maps to HTERR_COMM.
                    this.lSerialPort.BaudRate = (int)portspeed;
                    this.lLastError = HTError.HTERR_NONE;
                    this.lPortSpeed = portspeed;
                    retval = true;
                }
                catch (ArgumentOutOfRangeException)
                {
                    this.lLastError = HTError.HTERR_COMM_RS232_SPEED;
                    retval = false;
                }
                catch (InvalidOperationException)
                {
                    this.lLastError = HTError.HTERR_DRVR_DEV_DISCONNECT;
                    retval = false;
                }
                catch
                {
                    this.lLastError = HTError.HTERR_COMM;
                    retval = false;
                }

                // The rollback runs only for an out-of-range speed. For example, at 19200 a
                // request for 0 fails, lPortSpeed stays 19200, and 19200 is written back to the
                // port.
                if ((retval == false) && (this.lLastError == HTError.HTERR_COMM_RS232_SPEED))
                {
                    try
                    {
                        // If the rollback itself fails, its error code replaces
                        // HTERR_COMM_RS232_SPEED.
                        this.lSerialPort.BaudRate = (int)this.lPortSpeed;
                    }
                    catch (InvalidOperationException)
                    {
                        this.lLastError = HTError.HTERR_DRVR_DEV_DISCONNECT;
                        retval = false;
                    }
                    catch
                    {
                        this.lLastError = HTError.HTERR_COMM;
                        retval = false;
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// waittime is in milliseconds. The port is polled about every 100 ms until bytes are
        /// waiting, the time runs out, or lAbortFlag is set. It returns false with HTERR_TIMEOUT if
        /// no data came.
        /// </summary>
        public override bool WaitForData(uint waittime)
        {
            bool retval = false;

            if (this.lSerialPort == null)
            {
                this.lLastError = HTError.HTERR_DRVR;
            }
            else
            {
                // HTERR_TIMEOUT is preset so that it serves both as the loop condition and as the
                // result when time runs out. A waittime of 0 skips the loop and returns false with
                // HTERR_TIMEOUT, even if data is already waiting.
                this.lLastError = HTError.HTERR_TIMEOUT;

                try
                {
                    // Finding data sets lLastError to HTERR_NONE, which ends the loop without
                    // touching waittime.
                    while ((waittime > 0) && (this.lLastError == HTError.HTERR_TIMEOUT) && !this.lAbortFlag)
                    {
                        // The start time is taken on each pass, so only that pass's sleep and
                        // check are subtracted from waittime.
                        UInt32 start = (UInt32)Environment.TickCount;

                        if (this.lSerialPort.BytesToRead > 0)
                        {
                            this.lLastError = HTError.HTERR_NONE;
                            retval = true;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(100);

                            // Unsigned subtraction gives the correct elapsed time even when
                            // Environment.TickCount wraps between the two readings.
                            start = ((UInt32)Environment.TickCount) - start;

                            // This clamps the count at zero instead of letting the uint wrap. For
                            // example, 250 ms runs about 150, 50, then 0 over three sleeps.
                            if (waittime > start)
                                waittime -= start;
                            else
                                waittime = 0;
                        }
                    }

                    // When the flag is set at loop exit, the code becomes HTERR_ABORT, but retval
                    // keeps whatever value the loop gave it.
                    if (this.lAbortFlag)
                    {
                        this.lLastError = HTError.HTERR_ABORT;
                    }
                }
                catch (InvalidOperationException)
                {
                    this.lLastError = HTError.HTERR_DRVR_DEV_DISCONNECT;
                    retval = false;
                }
                catch (Exception ex)
                {
                    string logText = DateTime.Now.ToString() + "\tWait for data\r\n";
                    try
                    {
                        if (this.lSerialPort != null)
                        {
                            logText = logText + "Dev Name: " + this.lDeviceName + " - Port Status:" + this.lSerialPort.IsOpen.ToString() + " - Port#: " + this.lSerialPort.PortName;
                        }
                        else
                        {
                            logText = logText + "Dev Name unknown: ";
                        }
                        logText = logText + "\r\nException Info: Ex Msg: " + ex.Message + " - Stack Trace: " + ex.StackTrace + " - Src: " + ex.Source + " - Inner Ex: " + ex.InnerException + "\r\n\r\n";
                        this.WriteExceptionLog(logText);
                        retval = false;
                    }
                    catch { }
                    this.lLastError = HTError.HTERR_COMM;
                    retval = false;
                }
            }

            return retval;
        }

        #region private methods

        /// <summary>
        /// The base class resets its own state first, then this class applies its defaults. It only
        /// drops the SerialPort reference; lClosePort closes the port before calling this.
        /// </summary>
        protected override void lInitVariables()
        {
            base.lInitVariables();

            // Resets the speed to 9600, which is why every fresh OpenPort starts at 9600 baud.
            this.lPortSpeed = 9600;
            this.lPortSpeedMask = 0x1FFFFF;
            this.AvailablePortSpeeds.Add(9600);
            // Clearing the reference here makes the port null on every close path, even when Close
            // throws before the null assignment below runs.
            this.lSerialPort = null;
            return;
        }

        /// <summary>
        /// Used both by ClosePort and at the start of every open. It ends with no port, lConnected
        /// false and default settings, whether or not Close succeeded.
        /// </summary>
        private void lClosePort()
        {
            if (this.lSerialPort != null)
            {
                try
                {
                    // Any exception from Close is swallowed, so closing can never fail from the
                    // caller's view.
                    this.lSerialPort.Close();
                    this.lSerialPort = null;
                }
                catch
                {
                    //not sure what we would do here, just forget about it
                }
            }

            this.lConnected = false;

            // The reset comes after the close, so lInitVariables, which only drops the reference,
            // never discards a port that is still open.
            this.lInitVariables();

            return;
        }

        #endregion
    }
}
