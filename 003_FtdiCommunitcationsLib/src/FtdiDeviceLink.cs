using System;
using System.Threading;

using FTD2XX_Net;
using FtdiCommunitcationsLib.Enums;

namespace FtdiCommunitcationsLib
{
    /// <summary>
    /// The device link over one FTDI chip, as NxcadFtdiComm speaks it, shared by the Interceptor,
    /// React, inline speedometer and PP4 classes: request A0 C9 LEN CMD DATA CK; reply A0 C9 LEN CMD
    /// DATA CK (data or, with LEN 0, an acknowledgement), A0 C9 00 CA CK for Ping, A0 C9 LEN 01 CA
    /// INFO CK for LinkStart and A0 C9 00 EE CK when the device refuses. CK is minus the sum of the
    /// bytes before it; at most 128 data bytes a frame.
    /// </summary>
    internal class FtdiDeviceLink
    {
        #region Commands

        public const byte CMD_PING = 0x00;
        public const byte CMD_LINK_START = 0x01;
        public const byte CMD_SEED_REQUEST = 0x02;
        public const byte CMD_KEY_REQUEST = 0x03;
        private const byte REPLY_PING = 0xCA;
        private const byte REPLY_REFUSED = 0xEE;

        #endregion

        #region Fields

        public const int MAX_DATA_PAYLOAD = 128;

        private SharpFTD2XX mFtdiPort = null;
        private bool mPortIsOpen = false;
        private DoApplicationEventsHandler mDoEvents = null;

        #endregion

        #region Constructor

        public FtdiDeviceLink(DoApplicationEventsHandler DoEvents)
        {
            mDoEvents = DoEvents;
            mFtdiPort = new SharpFTD2XX(false, SharpFTD2XX.FT_Device.FT232R);  // Don't auto-open
            mFtdiPort.DebugMode = false;
            mFtdiPort.PollForDeviceCount = false;
        }

        #endregion

        #region Properties

        public bool PortIsOpen
        {
            get { return mPortIsOpen; }
        }

        #endregion

        #region Open and Close

        /// <summary>
        /// Opens the chip with this serial number, with up to 4 retries 200 ms apart, 8N1, no flow
        /// control, 500 ms time-outs, 57600 baud, buffers purged.
        /// </summary>
        public bool OpenPortBySerialNumber(string SerialNumber)
        {
            return OpenPort(SerialNumber, 0, true);
        }

        /// <summary>
        /// Opens the chip at this location, with up to 2 retries 100 ms apart.
        /// </summary>
        public bool OpenPortByLocation(Int64 Location)
        {
            return OpenPort("", Location, false);
        }

        private bool OpenPort(string SerialNumber, Int64 Location, bool BySerialNumber)
        {
            int lOpenTryCount = 0;
            int lMaxTries = BySerialNumber ? 4 : 2;
            bool lResult = false;
            OpenPortStatusStates lState = OpenPortStatusStates.Start;

            while (lState != OpenPortStatusStates.Exit)
            {
                HandleDoApplicationEvents();

                switch (lState)
                {
                    case OpenPortStatusStates.Start:
                        {
                            if (mPortIsOpen == true)
                            {
                                ClosePort();
                            }
                            lState = OpenPortStatusStates.OpenDevice;
                        }
                        break;

                    case OpenPortStatusStates.OpenDevice:
                        {
                            bool lOpened = BySerialNumber ? mFtdiPort.OpenDevice(SerialNumber) : mFtdiPort.OpenDevice(Location);

                            if (lOpened == true)
                            {
                                mFtdiPort.SetDataCharacteristics(SharpFTD2XX.FtWordLengths.FT_BITS_8, SharpFTD2XX.FtStopBits.FT_STOP_BITS_1, SharpFTD2XX.FtParity.FT_PARITY_NONE);
                                mFtdiPort.SetFlowControl(SharpFTD2XX.FtFlowControl.FT_FLOW_NONE, 0x00, 0x00);
                                mFtdiPort.SetTimeOuts(500, 500);
                                mFtdiPort.SetBaudRate(57600);
                                mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);
                                lState = OpenPortStatusStates.DeviceFound;
                            }
                            else if (lOpenTryCount < lMaxTries)
                            {
                                lOpenTryCount++;
                                Thread.Sleep(BySerialNumber ? 200 : 100);
                            }
                            else
                            {
                                lState = OpenPortStatusStates.DeviceNotFound;
                            }
                        }
                        break;

                    case OpenPortStatusStates.DeviceFound:
                        {
                            lResult = true;
                            lState = OpenPortStatusStates.PrepareForExit;
                        }
                        break;

                    case OpenPortStatusStates.DeviceNotFound:
                        {
                            lResult = false;
                            lState = OpenPortStatusStates.PrepareForExit;
                        }
                        break;

                    case OpenPortStatusStates.PrepareForExit:
                        {
                            if (lResult == false)
                            {
                                mFtdiPort.ResetDevice();
                                mFtdiPort.CloseDevice();
                            }
                            lState = OpenPortStatusStates.Exit;
                        }
                        break;

                    default:
                        lState = OpenPortStatusStates.Exit;
                        break;
                }
            }

            mPortIsOpen = lResult;

            return lResult;
        }

        /// <summary>
        /// Purges both buffers and closes the chip.
        /// </summary>
        public void ClosePort()
        {
            if (mPortIsOpen == true)
            {
                mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);
                mFtdiPort.CloseDevice();
            }
            mPortIsOpen = false;
        }

        /// <summary>
        /// Pulses RTS to reset the module, as NxcadFtdiComm.ResetModule does.
        /// </summary>
        public bool ResetModule()
        {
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
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region Link Commands

        /// <summary>
        /// Opens the chip (by serial number, or by location when SerialNumber is null), resets the
        /// module, pings it and starts the link. The module must report one of HardwareIds; Info is
        /// then its LinkStart info block. On failure the chip is closed again.
        /// </summary>
        public ConnectToDeviceReturnCodes ConnectToModule(string SerialNumber, Int64 Location, UInt16[] HardwareIds, out byte[] Info)
        {
            ReactConnectToDeviceStates lState = ReactConnectToDeviceStates.Start;
            ConnectToDeviceReturnCodes lReturnCode = ConnectToDeviceReturnCodes.NotSet;

            Info = null;
            while (lState != ReactConnectToDeviceStates.Exit)
            {
                HandleDoApplicationEvents();

                switch (lState)
                {
                    case ReactConnectToDeviceStates.Start:
                        {
                            lState = ReactConnectToDeviceStates.OpenPort;
                        }
                        break;

                    case ReactConnectToDeviceStates.OpenPort:
                        {
                            bool lOpened = (SerialNumber != null) ? OpenPortBySerialNumber(SerialNumber) : OpenPortByLocation(Location);

                            lState = (lOpened == true) ? ReactConnectToDeviceStates.SendPingCmd : ReactConnectToDeviceStates.OpenPortFailure;
                        }
                        break;

                    case ReactConnectToDeviceStates.OpenPortFailure:
                        {
                            lReturnCode = ConnectToDeviceReturnCodes.CantOpenPort;
                            lState = ReactConnectToDeviceStates.NotConnected;
                        }
                        break;

                    case ReactConnectToDeviceStates.SendPingCmd:
                        {
                            ResetModule();
                            Thread.Sleep(50);
                            lState = (PingDevice() == true) ? ReactConnectToDeviceStates.StartLink : ReactConnectToDeviceStates.SendPingCmdFailure;
                        }
                        break;

                    case ReactConnectToDeviceStates.StartLink:
                        {
                            Info = StartLink();
                            if (Info != null && Array.IndexOf(HardwareIds, HardwareIdOf(Info)) >= 0)
                            {
                                lState = ReactConnectToDeviceStates.Connected;
                            }
                            else
                            {
                                Info = null;
                                lState = ReactConnectToDeviceStates.StartLinkFailure;
                            }
                        }
                        break;

                    case ReactConnectToDeviceStates.SendPingCmdFailure:
                    case ReactConnectToDeviceStates.StartLinkFailure:
                        {
                            lReturnCode = ConnectToDeviceReturnCodes.CantConnectToDevice;
                            lState = ReactConnectToDeviceStates.NotConnected;
                        }
                        break;

                    case ReactConnectToDeviceStates.NotConnected:
                        {
                            ClosePort();
                            lState = ReactConnectToDeviceStates.Exit;
                        }
                        break;

                    case ReactConnectToDeviceStates.Connected:
                        {
                            lReturnCode = ConnectToDeviceReturnCodes.Connected;
                            lState = ReactConnectToDeviceStates.Exit;
                        }
                        break;

                    default:
                        lState = ReactConnectToDeviceStates.Exit;
                        break;
                }
            }

            return lReturnCode;
        }

        public bool PingDevice()
        {
            return SendDeviceMessage(CMD_PING, new byte[0]) && ReadReply(CMD_PING) != null;
        }

        /// <summary>
        /// LinkStart: the device's info block (core version, app version, hardware id, each 16-bit
        /// big-endian, the ASCII serial number and a zero byte, then what the family adds), or null.
        /// </summary>
        public byte[] StartLink()
        {
            byte[] lInfo = null;

            if (SendDeviceMessage(CMD_LINK_START, new byte[0]) == true)
            {
                lInfo = ReadReply(CMD_LINK_START);
                if (lInfo != null && lInfo.Length < 7)
                {
                    lInfo = null;
                }
            }
            return lInfo;
        }

        /// <summary>
        /// Seed and key unlock: a 3-byte seed is answered with the key NxcadFtdiComm derives.
        /// </summary>
        public bool UnlockDevice()
        {
            byte[] lSeed = Transact(CMD_SEED_REQUEST, new byte[0]);

            if (lSeed != null && lSeed.Length == 3)
            {
                byte[] lKey = NxcadFtdiComm.GenerateKeyFromSeed(ref lSeed);

                return Transact(CMD_KEY_REQUEST, lKey) != null;
            }
            return false;
        }

        /// <summary>
        /// Sends one command and reads its reply: the reply's data (empty for an acknowledgement), or
        /// null when the device refused, did not answer in time or the reply was corrupt.
        /// </summary>
        public byte[] Transact(byte Cmd, byte[] Data)
        {
            if (SendDeviceMessage(Cmd, Data) == true)
            {
                return ReadReply(Cmd);
            }
            return null;
        }

        /// <summary>
        /// Sends the command with a longer read time-out (erasing, verifying), restoring it after.
        /// </summary>
        public byte[] Transact(byte Cmd, byte[] Data, UInt32 ReadTimeOut)
        {
            UInt32 lRxTimeout = mFtdiPort.RX_TimeOut;
            UInt32 lTxTimeout = mFtdiPort.TX_TimeOut;

            try
            {
                mFtdiPort.SetTimeOuts(ReadTimeOut, lTxTimeout);
                return Transact(Cmd, Data);
            }
            finally
            {
                mFtdiPort.SetTimeOuts(lRxTimeout, lTxTimeout);
            }
        }

        #endregion

        #region Framing

        private bool SendDeviceMessage(byte Cmd, byte[] DataIn)
        {
            byte[] lPacket = new byte[5 + DataIn.Length];

            if (DataIn.Length > MAX_DATA_PAYLOAD || mPortIsOpen == false)
            {
                return false;
            }

            lPacket[0] = 0xA0;
            lPacket[1] = 0xC9;
            lPacket[2] = (byte)DataIn.Length;
            lPacket[3] = Cmd;
            DataIn.CopyTo(lPacket, 4);
            lPacket[lPacket.Length - 1] = NxcadFtdiComm.CalculateRxChecksum(ref lPacket);

            // A write of zero bytes gets one purge, a 25 ms pause and a second attempt.
            int lWritten = (int)mFtdiPort.Write(ref lPacket);
            if (lWritten == 0)
            {
                mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX | SharpFTD2XX.FtPurge.PURGE_TX);
                Thread.Sleep(25);
                lWritten = (int)mFtdiPort.Write(ref lPacket);
            }
            return lWritten == lPacket.Length;
        }

        /// <summary>
        /// Reads one reply frame to Cmd. The start byte is looked for in the first 10 bytes.
        /// </summary>
        private byte[] ReadReply(byte Cmd)
        {
            byte[] lByte = new byte[1];
            byte[] lHeader = new byte[4];
            int lLoop = 0;

            while (true)
            {
                lByte = new byte[1];
                if (mFtdiPort.Read(ref lByte, 1) != 1 || lLoop >= 10)
                {
                    return null;
                }
                if (lByte[0] == 0xA0)
                {
                    break;
                }
                lLoop++;
            }
            lHeader[0] = 0xA0;

            byte[] lRest = new byte[3];
            if (mFtdiPort.Read(ref lRest, 3) != 3 || lRest[0] != 0xC9)
            {
                mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
                return null;
            }
            Array.Copy(lRest, 0, lHeader, 1, 3);

            // LinkStart carries the CA marker between the command and the info; LEN does not count it.
            int lMarker = (Cmd == CMD_LINK_START && lHeader[3] == CMD_LINK_START) ? 1 : 0;
            UInt32 lCount = (UInt32)(lHeader[2] + lMarker + 1);
            byte[] lBody = new byte[lCount];

            if (lHeader[2] > MAX_DATA_PAYLOAD || mFtdiPort.Read(ref lBody, lCount) != lCount)
            {
                mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
                return null;
            }

            byte[] lFrame = new byte[lHeader.Length + lBody.Length];
            lHeader.CopyTo(lFrame, 0);
            lBody.CopyTo(lFrame, lHeader.Length);
            if (lFrame[lFrame.Length - 1] != NxcadFtdiComm.CalculateRxChecksum(ref lFrame))
            {
                mFtdiPort.PurgeBuffers(SharpFTD2XX.FtPurge.PURGE_RX);
                return null;
            }

            byte lExpected = (Cmd == CMD_PING) ? REPLY_PING : Cmd;
            if (lHeader[3] != lExpected || (lMarker == 1 && lBody[0] != REPLY_PING))
            {
                // Refused (EE) or the reply to another command
                return null;
            }

            byte[] lData = new byte[lHeader[2]];
            Array.Copy(lBody, lMarker, lData, 0, lData.Length);
            return lData;
        }

        private void HandleDoApplicationEvents()
        {
            if (mDoEvents != null)
            {
                mDoEvents();
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The number of FT232R chips that can be opened, without talking to any.
        /// </summary>
        public static int CountOpenableDevices()
        {
            SharpFTD2XX lFtdi = new SharpFTD2XX();
            int lCount = 0;

            if (lFtdi.LoadDeviceList(SharpFTD2XX.FT_Device.FT_DEVICE_232R) == true)
            {
                for (int i = 0; i < lFtdi.FtdiDevices.Length; i++)
                {
                    if (lFtdi.OpenDevice((Int64)lFtdi.FtdiDevices[i].DeviceLocation) == true)
                    {
                        lFtdi.CloseDevice();
                        lCount++;
                    }
                }
            }
            return lCount;
        }

        /// <summary>
        /// The zero-terminated ASCII text at Offset; Offset is moved past the zero byte.
        /// </summary>
        public static string ReadString(byte[] Data, ref int Offset)
        {
            string lText = "";
            while (Offset < Data.Length && Data[Offset] != 0)
            {
                lText += ((char)Data[Offset]).ToString();
                Offset++;
            }
            Offset++;
            return lText;
        }

        /// <summary>
        /// The hardware id of an info block (bytes 4-5, big-endian).
        /// </summary>
        public static UInt16 HardwareIdOf(byte[] Info)
        {
            return (UInt16)((Info[4] << 8) + Info[5]);
        }

        #endregion
    }
}
