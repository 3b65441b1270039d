using System;
using System.Collections.Generic;

namespace IxnoRix
{
    /// <summary>
    /// Base of the byte-stream ports (serial port, FTDI device). Each operation records its outcome
    /// in lLastError and reports failure through its bool result. The base methods fail with
    /// HTERR_DRVR: a port type overrides the ones it supports.
    /// </summary>
    public abstract class CommBase
    {
        /// <summary>
        /// Modem-control lines, one bit each. The long names give the eight positions, Z the
        /// asserted line.
        /// </summary>
        [Flags]
        public enum RS232HardwareLines : uint
        {
            Na_Na_Na_Na_Na_Na_Na_Na = 0x00,
            DTR = 0x01,
            RTS = 0x02,
            Na_Na_Na_Na_Na_Na_Z_Na = RTS
        }

        #region protected state

        protected HTError lLastError = HTError.HTERR_NONE;
        protected bool lAbortFlag = false;
        protected string lDeviceName = "";
        protected bool lConnected = false;
        protected uint lPortSpeed = 9600;
        protected uint lPortSpeedMask = 0;
        protected string lLastExceptionText = "";
        protected uint lRxTimeOut = 1000;

        #endregion

        public List<uint> AvailablePortSpeeds = new List<uint>();

        public CommBase()
        {
            return;
        }

        public HTError LastError
        {
            get { return this.lLastError; }
        }

        /// <summary>
        /// Receive time-out in milliseconds.
        /// </summary>
        public uint RxTimeOut
        {
            get { return this.lRxTimeOut; }
        }

        public virtual void SetRxTimeOut(uint TimeOut)
        {
            this.lRxTimeOut = TimeOut;
        }

        #region port methods

        public virtual bool ClearBuffers()
        {
            return this.lNotSupported();
        }

        public virtual bool ClosePort()
        {
            return this.lNotSupported();
        }

        public virtual bool GetDeviceStatus(ref uint rxcnt, ref uint txcnt)
        {
            return this.lNotSupported();
        }

        public virtual bool OpenPort()
        {
            return this.lNotSupported();
        }

        public virtual bool OpenPort(string devicename)
        {
            return this.lNotSupported();
        }

        public virtual bool RecvBuffer(ref byte[] buffer, uint offset, uint buffsize)
        {
            return this.lNotSupported();
        }

        public virtual bool SendBuffer(ref byte[] buffer, uint offset, uint buffsize)
        {
            return this.lNotSupported();
        }

        public virtual bool SetHardwareLines(RS232HardwareLines linemask)
        {
            return this.lNotSupported();
        }

        public virtual bool SetPortSpeed(uint portspeed)
        {
            return this.lNotSupported();
        }

        public virtual bool WaitForData(uint waittime)
        {
            return this.lNotSupported();
        }

        #endregion

        #region private methods

        protected virtual void lInitVariables()
        {
            this.lLastError = HTError.HTERR_NONE;
            this.lAbortFlag = false;
            this.lConnected = false;
            this.lLastExceptionText = "";
            return;
        }

        private bool lNotSupported()
        {
            this.lLastError = HTError.HTERR_DRVR;
            return false;
        }

        #endregion
    }
}
