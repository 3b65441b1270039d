using System;

namespace IxnoRix
{
    /// <summary>
    /// The framing of the PC comm links, over a CommBase port. A request is
    /// A0 C9 LEN CMD DATA[LEN] CK and the reply is A0 C9 LEN CMD DATA[LEN] CK (LinkStart:
    /// A0 C9 LEN 01 CA DATA[LEN] CK), a plain acknowledgement A0 C9 00 CMD CK (CA in place of CMD
    /// for Ping) or the refusal A0 C9 00 EE CK.
    /// CK is minus the sum of every earlier byte of the frame. A frame carries at most 128 data
    /// bytes, so longer transfers are paged by the links.
    /// </summary>
    public abstract class PCCommBase
    {
        public enum PCCommNevReturnCodes
        {
            Success,
            ErrorLinkRx
        }

        /// <summary>
        /// Link commands. 00-04 are the common set; 50-5F are the file and bootloader commands of
        /// the ME20, Spectrum and A1 programmers.
        /// </summary>
        protected enum Cmd : byte
        {
            Ping = 0x00,
            LinkStart = 0x01,
            Reset = 0x04,
            FileOpen = 0x50,
            FileRead = 0x51,
            FileWrite = 0x52,
            FileClose = 0x53,
            FileSize = 0x54,
            FileDelete = 0x55,
            FileRename = 0x56,
            MakeDirectory = 0x57,
            DirectoryList = 0x58,
            LpcSync = 0x59,
            LpcErase = 0x5A,
            LpcWrite = 0x5B,
            LpcGo = 0x5C,
            LinkEnd = 0x5F
        }

        protected const int MAX_DATA_PAYLOAD = 128;
        private const byte FRAME_START_1 = 0xA0;
        private const byte FRAME_START_2 = 0xC9;
        private const byte PING_REPLY = 0xCA;

        // Bytes skipped while looking for the start of a reply.
        private const int FRAME_SYNC_BYTES = 10;

        #region protected state

        protected CommBase mCommPort = null;
        protected PCCommNevReturnCodes mLastError = PCCommNevReturnCodes.Success;

        #endregion

        protected PCCommBase(CommBase Port)
        {
            this.mCommPort = Port;
        }

        // Open attempts are this far apart (ms): the device may still be starting.
        protected const int OPEN_LINK_RETRY_DELAY = 500;

        /// <summary>
        /// Before attempt Attempt (from 0) of opening a link: waits after a failed one, raises
        /// Opening and drops whatever the port holds.
        /// </summary>
        protected void lBeginOpenAttempt(int Attempt, DeviceOpeningLinkProgressCallback Opening)
        {
            if (Attempt > 0)
                System.Threading.Thread.Sleep(OPEN_LINK_RETRY_DELAY);

            if (Opening != null)
                Opening(this);

            if (this.mCommPort != null)
                this.mCommPort.ClearBuffers();
        }

        #region frame methods

        /// <summary>
        /// Sends the request and reads its reply. Returns the reply's data (empty for a plain
        /// acknowledgement), or null when the port fails, no valid reply comes in time or the
        /// device refuses the command; LastError tells which.
        /// </summary>
        protected byte[] lTransact(Cmd Command, byte[] Data)
        {
            if (!this.lSendMessage(Command, Data))
            {
                this.mLastError = PCCommNevReturnCodes.ErrorLinkRx;
                return null;
            }

            return this.lReadReply(Command);
        }

        private bool lSendMessage(Cmd Command, byte[] Data)
        {
            if (this.mCommPort == null || Data.Length > MAX_DATA_PAYLOAD)
                return false;

            byte[] lFrame = new byte[5 + Data.Length];

            lFrame[0] = FRAME_START_1;
            lFrame[1] = FRAME_START_2;
            lFrame[2] = (byte)Data.Length;
            lFrame[3] = (byte)Command;
            Data.CopyTo(lFrame, 4);
            lFrame[lFrame.Length - 1] = lChecksum(lFrame, lFrame.Length - 1);

            return this.mCommPort.SendBuffer(ref lFrame, 0, (uint)lFrame.Length);
        }

        /// <summary>
        /// Reads one reply frame for Command and checks its start, command byte and checksum.
        /// </summary>
        private byte[] lReadReply(Cmd Command)
        {
            byte[] lHeader = new byte[4];
            byte[] lByte = new byte[1];
            int lSkipped = 0;

            this.mLastError = PCCommNevReturnCodes.ErrorLinkRx;

            // Find A0 C9 within the first bytes that come in.
            while (true)
            {
                if (!this.lRecv(ref lByte, 1))
                    return null;

                if (lByte[0] == FRAME_START_1)
                {
                    if (!this.lRecv(ref lByte, 1))
                        return null;

                    if (lByte[0] == FRAME_START_2)
                        break;
                }

                if (++lSkipped >= FRAME_SYNC_BYTES)
                    return null;
            }

            lHeader[0] = FRAME_START_1;
            lHeader[1] = FRAME_START_2;

            byte[] lLenCmd = new byte[2];

            if (!this.lRecv(ref lLenCmd, 2))
                return null;

            lHeader[2] = lLenCmd[0];
            lHeader[3] = lLenCmd[1];

            // The LinkStart reply has a CA byte after the command, which LEN does not count.
            int lSkip = (Command == Cmd.LinkStart && lHeader[3] == (byte)Cmd.LinkStart) ? 1 : 0;

            // The data bytes and the checksum.
            byte[] lRest = new byte[lSkip + lHeader[2] + 1];

            if (!this.lRecv(ref lRest, (uint)lRest.Length))
                return null;

            byte[] lFrame = new byte[lHeader.Length + lRest.Length];
            lHeader.CopyTo(lFrame, 0);
            lRest.CopyTo(lFrame, lHeader.Length);

            if (lFrame[lFrame.Length - 1] != lChecksum(lFrame, lFrame.Length - 1))
            {
                this.mCommPort.ClearBuffers();
                return null;
            }

            byte lExpected = (Command == Cmd.Ping) ? PING_REPLY : (byte)Command;

            // A refusal, or a reply to some other command.
            if (lHeader[3] != lExpected || (lSkip == 1 && lRest[0] != PING_REPLY))
                return null;

            byte[] lData = new byte[lHeader[2]];
            Array.Copy(lRest, lSkip, lData, 0, lData.Length);

            this.mLastError = PCCommNevReturnCodes.Success;

            return lData;
        }

        /// <summary>
        /// True when all Count bytes came in within the port's receive time-out.
        /// </summary>
        protected bool lRecv(ref byte[] Buffer, uint Count)
        {
            return this.mCommPort.RecvBuffer(ref Buffer, 0, Count) && this.mCommPort.LastError == HTError.HTERR_NONE;
        }

        protected static byte lChecksum(byte[] Frame, int Count)
        {
            int lSum = 0;

            for (int i = 0; i < Count; i++)
                lSum += Frame[i];

            return (byte)((-lSum) & 0xFF);
        }

        #endregion

        #region payload helpers

        // Addresses, sizes and counts inside DATA are little-endian, as BitConverter gives them on
        // a PC.
        protected static byte[] lPutUInt32(uint Value)
        {
            return new byte[] { (byte)Value, (byte)(Value >> 8), (byte)(Value >> 16), (byte)(Value >> 24) };
        }

        protected static uint lGetUInt32(byte[] Buffer, int Offset)
        {
            return Buffer[Offset] | ((uint)Buffer[Offset + 1] << 8) | ((uint)Buffer[Offset + 2] << 16) | ((uint)Buffer[Offset + 3] << 24);
        }

        protected static byte[] lJoin(params byte[][] Parts)
        {
            int lLength = 0;

            foreach (byte[] lPart in Parts)
                lLength += lPart.Length;

            byte[] lResult = new byte[lLength];
            int lOffset = 0;

            foreach (byte[] lPart in Parts)
            {
                lPart.CopyTo(lResult, lOffset);
                lOffset += lPart.Length;
            }

            return lResult;
        }

        #endregion
    }
}
