using System;
using System.Collections.Generic;
using System.Threading;
using FTD2XX_Net;

namespace IxnoRix
{
    /// <summary>
    /// FTDI implementation of CommBase over the D2XX wrapper SharpFTD2XX: a device is named and
    /// opened by its FTDI serial number. Like WinComPort, every operation records its outcome in
    /// lLastError and reports failure through its bool result instead of throwing. A receive
    /// succeeds only when all the bytes asked for came within the receive time-out.
    /// </summary>
    public class FTDISerial : CommBase
    {
        private const int OPEN_RETRY_DELAY = 200;
        private const uint DEFAULT_PORT_SPEED = 57600;
        private const uint TX_TIMEOUT = 500;

        private SharpFTD2XX lFtdi = null;

        public FTDISerial()
            : base()
        {
            this.lInitVariables();
            return;
        }

        /// <summary>
        /// The serial numbers of the FTDI devices attached, or null when the list cannot be read.
        /// </summary>
        public static string[] GetDeviceList()
        {
            SharpFTD2XX lList = new SharpFTD2XX();

            if (!lList.LoadDeviceList(SharpFTD2XX.FT_Device.FT_DEVICE_LIST_ALL))
                return null;

            List<string> lNames = new List<string>();

            foreach (SharpFTD2XX.FtdiDevice lDevice in lList.FtdiDevices)
                lNames.Add(lDevice.SerialNumber);

            return lNames.ToArray();
        }

        public override bool OpenPort()
        {
            return this.OpenPort(this.lDeviceName);
        }

        /// <summary>
        /// One attempt to open the device with this FTDI serial number.
        /// </summary>
        public override bool OpenPort(string devicename)
        {
            return this.OpenPort(devicename, 0);
        }

        /// <summary>
        /// Opens the device with this FTDI serial number at 57600 8N1, no flow control, both
        /// buffers purged. A device that is not there yet (it may be re-enumerating after a
        /// reset) is tried again every 200 ms until timeoutMs is over.
        /// </summary>
        public bool OpenPort(string devicename, int timeoutMs)
        {
            this.lClosePort();

            if (devicename == null || devicename.Length == 0)
            {
                this.lLastError = HTError.HTERR_DRVR_DEV_UNK;
                return false;
            }

            SharpFTD2XX lDevice = new SharpFTD2XX();
            int lStart = Environment.TickCount;

            while (!lDevice.OpenDevice(devicename))
            {
                if (Environment.TickCount - lStart >= timeoutMs)
                {
                    this.lLastError = (lDevice.LastReturnCode == SharpFTD2XX.ReturnCodes.FT_DEVICE_NOT_FOUND) ? HTError.HTERR_DRVR_DEV_DISCONNECT : HTError.HTERR_COMM_OPEN;
                    return false;
                }

                Thread.Sleep(OPEN_RETRY_DELAY);
            }

            lDevice.SetDataCharacteristics(SharpFTD2XX.FtWordLengths.FT_BITS_8, SharpFTD2XX.FtStopBits.FT_STOP_BITS_1, SharpFTD2XX.FtParity.FT_PARITY_NONE);
            lDevice.SetFlowControl(SharpFTD2XX.FtFlowControl.FT_FLOW_NONE, 0x00, 0x00);
            lDevice.SetTimeOuts(this.lRxTimeOut, TX_TIMEOUT);
            lDevice.SetBaudRate((int)this.lPortSpeed);
            lDevice.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);

            this.lFtdi = lDevice;
            this.lDeviceName = devicename;
            this.lConnected = true;
            this.lLastError = HTError.HTERR_NONE;

            return true;
        }

        /// <summary>
        /// Always returns true; the object is reinitialised either way.
        /// </summary>
        public override bool ClosePort()
        {
            this.lClosePort();

            this.lLastError = HTError.HTERR_NONE;

            return true;
        }

        public override bool ClearBuffers()
        {
            if (this.lFtdi == null)
            {
                this.lLastError = HTError.HTERR_DRVR;
                return false;
            }

            return this.lResult(this.lFtdi.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX), HTError.HTERR_DRVR_DEV_DISCONNECT);
        }

        /// <summary>
        /// Reads buffsize bytes into buffer at offset. Fewer within the receive time-out is a
        /// failure (HTERR_COMM_TIMEOUT); the bytes that came are still in the buffer.
        /// </summary>
        public override bool RecvBuffer(ref byte[] buffer, uint offset, uint buffsize)
        {
            if (this.lFtdi == null)
            {
                this.lLastError = HTError.HTERR_DRVR;
                return false;
            }

            if (buffer == null || buffer.Length < offset + buffsize)
            {
                this.lLastError = HTError.HTERR_PARAM;
                return false;
            }

            byte[] lData = new byte[buffsize];
            uint lCount = this.lFtdi.Read(ref lData, buffsize);

            Array.Copy(lData, 0, buffer, offset, lCount);

            return this.lResult(lCount == buffsize, HTError.HTERR_COMM_TIMEOUT);
        }

        public override bool SendBuffer(ref byte[] buffer, uint offset, uint buffsize)
        {
            if (this.lFtdi == null)
            {
                this.lLastError = HTError.HTERR_DRVR;
                return false;
            }

            if (buffer == null || buffer.Length < offset + buffsize)
            {
                this.lLastError = HTError.HTERR_PARAM;
                return false;
            }

            byte[] lData = new byte[buffsize];
            Array.Copy(buffer, offset, lData, 0, buffsize);

            return this.lResult(this.lFtdi.Write(ref lData) == buffsize, HTError.HTERR_COMM_SEND);
        }

        /// <summary>
        /// Drives RTS from the mask, the one modem line the wrapper controls (the programmers' reset
        /// line).
        /// </summary>
        public override bool SetHardwareLines(CommBase.RS232HardwareLines linemask)
        {
            if (this.lFtdi == null)
            {
                this.lLastError = HTError.HTERR_DRVR;
                return false;
            }

            bool lOk;

            if ((linemask & CommBase.RS232HardwareLines.RTS) == CommBase.RS232HardwareLines.RTS)
                lOk = this.lFtdi.SetRts();
            else
                lOk = this.lFtdi.ClearRts();

            return this.lResult(lOk, HTError.HTERR_DRVR_DEV_DISCONNECT);
        }

        public override bool SetPortSpeed(uint portspeed)
        {
            if (this.lFtdi == null)
            {
                this.lLastError = HTError.HTERR_DRVR;
                return false;
            }

            if (!this.lResult(this.lFtdi.SetBaudRate((int)portspeed), HTError.HTERR_COMM_RS232_SPEED))
                return false;

            this.lPortSpeed = portspeed;

            return true;
        }

        /// <summary>
        /// Receive time-out in milliseconds, applied to the open device at once.
        /// </summary>
        public override void SetRxTimeOut(uint TimeOut)
        {
            base.SetRxTimeOut(TimeOut);

            if (this.lFtdi != null)
                this.lFtdi.SetTimeOuts(TimeOut, TX_TIMEOUT);
        }

        #region private methods

        protected override void lInitVariables()
        {
            base.lInitVariables();

            this.lPortSpeed = DEFAULT_PORT_SPEED;
            this.lFtdi = null;
            return;
        }

        private void lClosePort()
        {
            if (this.lFtdi != null)
                this.lFtdi.CloseDevice();

            this.lInitVariables();
        }

        private bool lResult(bool Ok, HTError Error)
        {
            this.lLastError = Ok ? HTError.HTERR_NONE : Error;
            return Ok;
        }

        #endregion
    }
}
