using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace IxnoRix
{
    /// <summary>
    /// The PC comm link of the ME20, Spectrum and A1 programmers: link start with the device's
    /// identity and versions, reset, ping, and the files on the device's card ("0:\..." paths).
    /// Every operation reports failure through its result and LastError; none throws for a
    /// refused command or a silent device.
    /// </summary>
    public class PCCommLink : PCCommBase
    {
        #region device paths

        public const string SystemFileUpdateAppBinary = "0:\\01\\updates\\me2app.bin";
        public const string SystemFileUpdateSpectrumAppBinary = "0:\\01\\updates\\m2capp.bin";
        public const string SystemFileManifest = "0:\\01\\updates\\fm001.bin";
        public const string SystemOpFileVINStructure = "0:\\01\\op\\vins.bin";
        // Holds the full path of the session record in use, as a zero-terminated string.
        public const string SystemOpFileCurrentSession = "0:\\01\\op\\cursess.bin";
        public const string SystemDirSessionFiles = "0:\\01\\sessions";
        public const string SessionRecordDir = SystemDirSessionFiles;

        #endregion

        // Hardware ids of the family (LinkStart bytes 4-5).
        private const ushort HARDWARE_ID_SPECTRUM = 0x0520;
        private const ushort HARDWARE_ID_ME20 = 0x0521;
        private const ushort HARDWARE_ID_A1 = 0x0522;

        // OpenLink(true) tries this many times.
        private const int OPEN_LINK_ATTEMPTS = 10;

        // FileWrite carries a 4-byte offset before the data.
        private const int FILE_WRITE_PAYLOAD = MAX_DATA_PAYLOAD - 4;

        private const byte FILE_OPEN_READ = 0;
        private const byte FILE_OPEN_WRITE = 1;
        private const byte DIRENT_DIRECTORY = 0x01;

        public event DeviceLinkProgressCallback DeviceLinkReadProgressEvent;
        public event DeviceLinkProgressCallback DeviceLinkWriteProgressEvent;
        public event DeviceOpeningLinkProgressCallback DeviceOpeningLinkProgressEvent;

        #region private state

        private bool mLinkOpen = false;
        private ushort mHardwareId = 0;
        private string mSerialNumber = "";
        private string mPartID = "";
        private string mSDImageVersion = "";
        private string mBootloaderVersion = "";
        private int mApplicationType = 0;
        private int mDatabaseVersion = 0;
        private int mApplicationVersion = 0;
        private int mHardwareVersion = 0;
        private bool mBootloaderLink = false;

        #endregion

        /// <summary>
        /// A link over an open port. With AutoOpen the link is opened here with a single attempt;
        /// otherwise the caller opens it with OpenLink.
        /// </summary>
        public PCCommLink(CommBase Port, bool AutoOpen)
            : base(Port)
        {
            if (AutoOpen)
                this.OpenLink(false);
        }

        #region properties

        public CommBase CommPort
        {
            get { return this.mCommPort; }
            set { this.mCommPort = value; }
        }

        public PCCommNevReturnCodes LastError
        {
            get { return this.mLastError; }
        }

        public string SerialNumber
        {
            get { return this.mSerialNumber; }
        }

        public string PartID
        {
            get { return this.mPartID; }
        }

        public int ApplicationType
        {
            get { return this.mApplicationType; }
        }

        public int DatabaseVersion
        {
            get { return this.mDatabaseVersion; }
        }

        public int ApplicationVersion
        {
            get { return this.mApplicationVersion; }
        }

        public int HardwareVersion
        {
            get { return this.mHardwareVersion; }
        }

        public string SDImageVersion
        {
            get { return this.mSDImageVersion; }
        }

        /// <summary>
        /// The core (bootloader) version, in decimal.
        /// </summary>
        public string BootloaderVersion
        {
            get { return this.mBootloaderVersion; }
        }

        public bool IsSpectrumDevice
        {
            get { return this.mHardwareId == HARDWARE_ID_SPECTRUM; }
        }

        /// <summary>
        /// True when the device answered the link from its bootloader, with no application
        /// running; it then serves no files.
        /// </summary>
        public bool BootloaderLink
        {
            get { return this.mBootloaderLink; }
        }

        #endregion

        #region link

        /// <summary>
        /// Pings the device and starts the link, taking its identity from the LinkStart reply:
        /// core version, application version and hardware id (big-endian 16-bit each), the serial
        /// number, then application type, database version, hardware version, the bootloader flag
        /// (one byte each), the part id and the SD image version (zero-terminated). Only the ME20,
        /// Spectrum and A1 hardware ids are accepted. With Retry the device is given
        /// OPEN_LINK_ATTEMPTS tries (it may still be starting), with a DeviceOpeningLinkProgressEvent
        /// before each; otherwise one.
        /// </summary>
        public bool OpenLink(bool Retry)
        {
            int lAttempts = Retry ? OPEN_LINK_ATTEMPTS : 1;

            this.mLinkOpen = false;

            for (int i = 0; i < lAttempts && !this.mLinkOpen; i++)
            {
                this.lBeginOpenAttempt(i, this.DeviceOpeningLinkProgressEvent);

                if (this.SendPing())
                {
                    byte[] lInfo = this.lTransact(Cmd.LinkStart, new byte[0]);

                    if (lInfo != null)
                    {
                        // A device of another family: no point in trying again.
                        if (!this.lParseLinkInfo(lInfo))
                        {
                            this.mLastError = PCCommNevReturnCodes.ErrorLinkRx;
                            break;
                        }

                        this.mLinkOpen = true;
                    }
                }
            }

            return this.mLinkOpen;
        }

        /// <summary>
        /// Tells the device the PC is done with the link, then drops it.
        /// </summary>
        public void CloseLink()
        {
            if (this.mLinkOpen)
                this.lTransact(Cmd.LinkEnd, new byte[0]);

            this.mLinkOpen = false;
        }

        /// <summary>
        /// Drops the link without a word to the device (after a failed open, or before the device
        /// is reset into another program).
        /// </summary>
        public void CloseLinkQuiet()
        {
            this.mLinkOpen = false;
        }

        public bool SendPing()
        {
            return this.lTransact(Cmd.Ping, new byte[0]) != null;
        }

        /// <summary>
        /// Restarts the device with the Reset command; the link is gone afterwards.
        /// </summary>
        public bool ResetDevice()
        {
            return this.ResetDevice(false);
        }

        /// <summary>
        /// With UseHardwareLines the device is restarted by its reset line (RTS pulsed with the
        /// buffers cleared, as the 54608 needs), which works whatever state it is in and needs no
        /// link; otherwise by the Reset command.
        /// </summary>
        public bool ResetDevice(bool UseHardwareLines)
        {
            bool lResult = false;

            this.mLinkOpen = false;

            if (UseHardwareLines)
            {
                lResult = this.mCommPort != null
                    && this.mCommPort.SetHardwareLines(CommBase.RS232HardwareLines.Na_Na_Na_Na_Na_Na_Na_Na)
                    && this.mCommPort.SetHardwareLines(CommBase.RS232HardwareLines.Na_Na_Na_Na_Na_Na_Z_Na);

                if (lResult)
                {
                    Thread.Sleep(5);
                    this.mCommPort.ClearBuffers();
                    lResult = this.mCommPort.SetHardwareLines(CommBase.RS232HardwareLines.Na_Na_Na_Na_Na_Na_Na_Na);
                }

                this.mLastError = lResult ? PCCommNevReturnCodes.Success : PCCommNevReturnCodes.ErrorLinkRx;
            }
            else
            {
                lResult = this.lTransact(Cmd.Reset, new byte[0]) != null;
            }

            return lResult;
        }

        /// <summary>
        /// Reads Data.Length raw bytes straight from the port, outside the framing (the Spectrum
        /// core updater reports its end that way). True when all of them came within the port's
        /// receive time-out.
        /// </summary>
        public bool lReadDataDirect(ref byte[] Data)
        {
            return this.mCommPort != null && this.lRecv(ref Data, (uint)Data.Length);
        }

        #endregion

        #region files

        /// <summary>
        /// The entries of a folder on the device (an empty array for an empty folder), or null
        /// when the folder is missing or the link fails. The device sends the entries in pages of
        /// whole entries from a start index; an empty page ends the list. An entry is a flags byte
        /// (bit 0 = folder), the size (32-bit) and the zero-terminated name.
        /// </summary>
        public PCCommLinkDirent[] GetDirectoryListing(string DirectoryName)
        {
            List<PCCommLinkDirent> lEntries = new List<PCCommLinkDirent>();
            byte[] lPath = lPathBytes(DirectoryName);

            while (true)
            {
                ushort lIndex = (ushort)lEntries.Count;
                byte[] lPage = this.lTransact(Cmd.DirectoryList, lJoin(new byte[] { (byte)lIndex, (byte)(lIndex >> 8) }, lPath));

                if (lPage == null)
                    return null;

                if (lPage.Length == 0)
                    break;

                int lOffset = 0;
                int lCount = lEntries.Count;

                while (lOffset + 6 <= lPage.Length)
                {
                    PCCommLinkDirent lEntry = new PCCommLinkDirent();

                    lEntry.IsDirectory = (lPage[lOffset] & DIRENT_DIRECTORY) != 0;
                    lEntry.Size = lGetUInt32(lPage, lOffset + 1);
                    lEntry.Name = MemoryHandler.GetStringFromBuffer(ref lPage, lOffset + 5);
                    lOffset += 5 + lEntry.Name.Length + 1;

                    lEntries.Add(lEntry);
                }

                // A page without a whole entry would be asked for again and again.
                if (lEntries.Count == lCount)
                {
                    this.mLastError = PCCommNevReturnCodes.ErrorLinkRx;
                    return null;
                }
            }

            return lEntries.ToArray();
        }

        /// <summary>
        /// The file's size in bytes, or -1 when it is not on the device (or the link fails).
        /// </summary>
        public int GetFileSize(string FileName)
        {
            byte[] lReply = this.lTransact(Cmd.FileSize, lPathBytes(FileName));

            if (lReply == null || lReply.Length < 4)
                return -1;

            return (int)lGetUInt32(lReply, 0);
        }

        /// <summary>
        /// Reads a whole file, in pages of up to 128 bytes from the offset read so far. With
        /// ReportProgress a DeviceLinkReadProgressEvent follows each page. With VerifySize the
        /// read counts only if it brought as many bytes as the device gave as the file's size when
        /// it was opened; otherwise a file that ends early comes back as far as it was read.
        /// Null when the file cannot be opened or a page fails.
        /// </summary>
        public byte[] ReadFile(string FileName, bool ReportProgress, bool VerifySize)
        {
            byte[] lReply = this.lTransact(Cmd.FileOpen, lJoin(new byte[] { FILE_OPEN_READ }, lPathBytes(FileName)));

            if (lReply == null || lReply.Length < 4)
                return null;

            int lSize = (int)lGetUInt32(lReply, 0);
            byte[] lData = new byte[lSize];
            int lRead = 0;
            bool lFailed = false;

            while (lRead < lSize)
            {
                int lCount = Math.Min(MAX_DATA_PAYLOAD, lSize - lRead);
                byte[] lPage = this.lTransact(Cmd.FileRead, lJoin(lPutUInt32((uint)lRead), new byte[] { (byte)lCount }));

                if (lPage == null)
                {
                    lFailed = true;
                    break;
                }

                // The file ended before the size it had when it was opened.
                if (lPage.Length == 0)
                    break;

                Array.Copy(lPage, 0, lData, lRead, Math.Min(lPage.Length, lCount));
                lRead += Math.Min(lPage.Length, lCount);

                if (ReportProgress && this.DeviceLinkReadProgressEvent != null)
                    this.DeviceLinkReadProgressEvent(this, new DeviceLinkProgressArgs(lRead, lSize));
            }

            this.lCloseFile(lFailed);

            if (lFailed || (VerifySize && lRead != lSize))
            {
                this.mLastError = PCCommNevReturnCodes.ErrorLinkRx;
                return null;
            }

            if (lRead != lSize)
                Array.Resize(ref lData, lRead);

            return lData;
        }

        /// <summary>
        /// Creates or replaces the file with Data, sent in pages of up to 124 bytes, each after its
        /// offset. With ReportProgress a DeviceLinkWriteProgressEvent follows each page. The
        /// folder must exist.
        /// </summary>
        public bool WriteFile(string FileName, ref byte[] Data, bool ReportProgress)
        {
            if (this.lTransact(Cmd.FileOpen, lJoin(new byte[] { FILE_OPEN_WRITE }, lPathBytes(FileName))) == null)
                return false;

            int lWritten = 0;
            bool lFailed = false;

            while (lWritten < Data.Length)
            {
                int lCount = Math.Min(FILE_WRITE_PAYLOAD, Data.Length - lWritten);
                byte[] lPage = new byte[lCount];

                Array.Copy(Data, lWritten, lPage, 0, lCount);

                if (this.lTransact(Cmd.FileWrite, lJoin(lPutUInt32((uint)lWritten), lPage)) == null)
                {
                    lFailed = true;
                    break;
                }

                lWritten += lCount;

                if (ReportProgress && this.DeviceLinkWriteProgressEvent != null)
                    this.DeviceLinkWriteProgressEvent(this, new DeviceLinkProgressArgs(lWritten, Data.Length));
            }

            return this.lCloseFile(lFailed) && !lFailed;
        }

        public bool DeleteFile(string FileName)
        {
            return this.lTransact(Cmd.FileDelete, lPathBytes(FileName)) != null;
        }

        /// <summary>
        /// Renames (or moves) a file; the device refuses when the new name is taken.
        /// </summary>
        public bool Rename(string OldName, string NewName)
        {
            return this.lTransact(Cmd.FileRename, lJoin(lPathBytes(OldName), new byte[] { 0 }, lPathBytes(NewName))) != null;
        }

        /// <summary>
        /// Makes one folder; its parent must exist, and the device refuses a name that is taken.
        /// </summary>
        public bool MakeDirectory(string DirectoryName)
        {
            return this.lTransact(Cmd.MakeDirectory, lPathBytes(DirectoryName)) != null;
        }

        #endregion

        #region private methods

        private bool lParseLinkInfo(byte[] Info)
        {
            if (Info.Length < 7)
                return false;

            ushort lHardwareId = (ushort)((Info[4] << 8) | Info[5]);

            if (lHardwareId != HARDWARE_ID_SPECTRUM && lHardwareId != HARDWARE_ID_ME20 && lHardwareId != HARDWARE_ID_A1)
                return false;

            this.mHardwareId = lHardwareId;
            this.mBootloaderVersion = ((Info[0] << 8) | Info[1]).ToString();
            this.mApplicationVersion = (Info[2] << 8) | Info[3];
            this.mSerialNumber = MemoryHandler.GetStringFromBuffer(ref Info, 6);

            int lOffset = 6 + this.mSerialNumber.Length + 1;

            this.mApplicationType = lOffset < Info.Length ? Info[lOffset] : 0;
            this.mDatabaseVersion = lOffset + 1 < Info.Length ? Info[lOffset + 1] : 0;
            this.mHardwareVersion = lOffset + 2 < Info.Length ? Info[lOffset + 2] : 0;
            this.mBootloaderLink = lOffset + 3 < Info.Length && Info[lOffset + 3] != 0;
            lOffset += 4;

            this.mPartID = lOffset < Info.Length ? MemoryHandler.GetStringFromBuffer(ref Info, lOffset) : "";
            lOffset += this.mPartID.Length + 1;

            this.mSDImageVersion = lOffset < Info.Length ? MemoryHandler.GetStringFromBuffer(ref Info, lOffset) : "";

            return true;
        }

        /// <summary>
        /// Closes the device's open file. After a failed transfer the close is still sent, but
        /// LastError keeps the failure.
        /// </summary>
        private bool lCloseFile(bool AfterFailure)
        {
            PCCommNevReturnCodes lError = this.mLastError;
            bool lResult = this.lTransact(Cmd.FileClose, new byte[0]) != null;

            if (AfterFailure)
                this.mLastError = lError;

            return lResult;
        }

        private static byte[] lPathBytes(string Path)
        {
            return Encoding.ASCII.GetBytes(Path);
        }

        #endregion
    }
}
