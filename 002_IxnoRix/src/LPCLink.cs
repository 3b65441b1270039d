using System;
using System.Threading;

namespace IxnoRix
{
    /// <summary>
    /// The link to an LPC processor's bootloader (the core updater of the inline modules), over the
    /// PCCommBase framing: sync with the processor and check its part id, erase and write flash
    /// in pages, then start the new code.
    /// </summary>
    public class LPCLink : PCCommBase
    {
        public enum LPCProcessorType
        {
            CORE1768
        }

        // Part id the bootloader of each processor type reports (LpcSync reply).
        private static readonly uint[] PROCESSOR_PART_IDS = { 0x26013F37 };

        // OpenLink tries this many times, OPEN_LINK_RETRY_DELAY ms apart: the bootloader may
        // still be starting.
        private const int OPEN_LINK_ATTEMPTS = 10;
        private const int OPEN_LINK_RETRY_DELAY = 500;

        // LpcWrite carries a 4-byte flash address before the data.
        private const int LPC_WRITE_PAYLOAD = MAX_DATA_PAYLOAD - 4;

        public event DeviceLinkProgressCallback DeviceLinkWriteProgressEvent;
        public event DeviceOpeningLinkProgressCallback DeviceOpeningLinkProgressEvent;

        private bool mLinkOpen = false;

        public LPCLink(CommBase Port)
            : base(Port)
        {
        }

        /// <summary>
        /// Syncs with the bootloader, a DeviceOpeningLinkProgressEvent before each attempt, and
        /// accepts it only when it reports the part id of Processor.
        /// </summary>
        public bool OpenLink(LPCProcessorType Processor)
        {
            this.mLinkOpen = false;

            for (int i = 0; i < OPEN_LINK_ATTEMPTS && !this.mLinkOpen; i++)
            {
                if (i > 0)
                    Thread.Sleep(OPEN_LINK_RETRY_DELAY);

                if (this.DeviceOpeningLinkProgressEvent != null)
                    this.DeviceOpeningLinkProgressEvent(this);

                if (this.mCommPort != null)
                    this.mCommPort.ClearBuffers();

                byte[] lReply = this.lTransact(Cmd.LpcSync, new byte[] { (byte)Processor });

                if (lReply != null && lReply.Length >= 4)
                {
                    // Another processor: no point in trying again.
                    if (lGetUInt32(lReply, 0) != PROCESSOR_PART_IDS[(int)Processor])
                    {
                        this.mLastError = PCCommNevReturnCodes.ErrorLinkRx;
                        break;
                    }

                    this.mLinkOpen = true;
                }
            }

            return this.mLinkOpen;
        }

        /// <summary>
        /// Erases flash from FlashAddress for Length bytes, then writes Data from DataOffset there
        /// in pages of up to 124 bytes, a DeviceLinkWriteProgressEvent after each.
        /// </summary>
        public bool Write(ref byte[] Data, int Length, int DataOffset, int FlashAddress)
        {
            if (this.lTransact(Cmd.LpcErase, lJoin(lPutUInt32((uint)FlashAddress), lPutUInt32((uint)Length))) == null)
                return false;

            int lWritten = 0;

            while (lWritten < Length)
            {
                int lCount = Math.Min(LPC_WRITE_PAYLOAD, Length - lWritten);
                byte[] lPage = new byte[lCount];

                Array.Copy(Data, DataOffset + lWritten, lPage, 0, lCount);

                if (this.lTransact(Cmd.LpcWrite, lJoin(lPutUInt32((uint)(FlashAddress + lWritten)), lPage)) == null)
                    return false;

                lWritten += lCount;

                if (this.DeviceLinkWriteProgressEvent != null)
                    this.DeviceLinkWriteProgressEvent(this, new DeviceLinkProgressArgs(lWritten, Length));
            }

            return true;
        }

        /// <summary>
        /// Tells the bootloader to start the code it holds, then drops the link.
        /// </summary>
        public void CloseLink()
        {
            if (this.mLinkOpen)
                this.lTransact(Cmd.LpcGo, new byte[0]);

            this.mLinkOpen = false;
        }
    }
}
