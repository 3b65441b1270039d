/*
 * Drives an analog speedometer module through a PcLink_2_0 link opened for the given port, and
 * reuses IscComm's shared pieces: ModuleDetails for connecting and reading the master parameter
 * file, and IscComm's word, checksum and region helpers for this module's own 448-byte master
 * parameter layout. ConnectToModule must succeed before any read or write, because each of them
 * first checks the connected flag it sets and otherwise returns false. Link events are relayed as
 * this class's own events, and packet progress is also recorded so that an application write can
 * report how many bytes went out. ReadFlash reads four memory regions in turn and raises status,
 * start, per-segment and finish events.
 */
using System;
using System.Text;

namespace UsbSerialLib
{
    /// <summary>
    /// Analog speedometer calibrator (HASC) over its serial port: the twin of IscComm with its own
    /// master parameter layout, plus flash reads of the module's memory regions.
    /// </summary>
    public class AnalogSpeedometerDeviceComm
    {
        #region " Public Enums "

        /// <summary>
        /// The values of IscComm.ConnectToModuleReturnCodes, under this module's names.
        /// </summary>
        public enum ConnectToModuleReturnCodes
        {
            /// <summary>
            /// These values must stay numerically equal, and in the same order, to
            /// IscComm.ConnectToModuleReturnCodes, because ConnectToModule casts the shared result
            /// straight into this type. Success is 4 in both enums, and the aliases below are that
            /// same value.
            /// </summary>
            NotSet = 0,
            CouldNotConnect,
            WrongModule,
            MasterParmReadError,
            Success,
            ValidAnalogSpeedoModuleConnected = Success,
            ConnectToModuleOk = Success,
        }

        /// <summary>
        /// Each member carries a PcLink_2_0.DeviceWriteTypes value, so WriteMainApplicationToModule
        /// can cast it back unchanged.
        /// </summary>
        public enum AnalogSpeedoDeviceApplicationTypes
        {
            Application = (int)PcLink_2_0.DeviceWriteTypes.Application,
        }

        #endregion " Public Enums "

        #region " Nested Types "

        /// <summary>
        /// Adds nothing to the shared type; it gives this class's MasterParm a TireAndGearInfo
        /// under its own name, with the same 17-word, 68-byte image.
        /// </summary>
        public class TireAndGearInfo : IscComm.TireAndGearInfo
        {
        }

        /// <summary>
        /// Master parameter file, 448 bytes in the module's byte order: 0 MagicNumber, 4 Name (32
        /// ASCII bytes), 36 ScaleFactor, 40 ProgrammedValues (68 bytes), 108 Pad[336], 444 Checksum.
        /// </summary>
        public class MasterParm : IscComm.MasterParmImage
        {
            /// <summary>
            /// The offsets chain together: the 17 programmed-value words fill bytes 40 to 107, and
            /// the pad runs from 108 up to the checksum at 444, which makes Pad 336 bytes. Changing
            /// one offset shifts everything after it.
            /// </summary>
            private const int NAME_SIZE = 32;
            private const int PROGRAMMED_VALUES_OFFSET = 40;
            private const int PAD_OFFSET = 108;

            public uint MagicNumber = IscComm.MASTER_PARM_MAGIC_NUMBER;
            public string Name = "";
            public uint ScaleFactor = 0;
            public TireAndGearInfo ProgrammedValues = new TireAndGearInfo();
            public byte[] Pad = new byte[IscComm.MASTER_PARM_CHECKSUM_OFFSET - PAD_OFFSET];
            public uint Checksum = 0;

            public MasterParm()
            {
            }

            /// <summary>
            /// Reads a file image; IsLittleEndian gives the byte order of its words.
            /// </summary>
            public MasterParm(byte[] Image, bool IsLittleEndian)
            {
                Load(Image, IsLittleEndian);
            }

            /// <summary>
            /// A null or wrong-length image only zeroes MagicNumber, so IsValid turns false and the
            /// other fields keep their old values. ModuleDetails.ReadMasterParm calls this on a
            /// fresh instance that it created through the parameterless constructor.
            /// </summary>
            internal override void Load(byte[] Image, bool IsLittleEndian)
            {
                byte[] lName = new byte[NAME_SIZE];

                if ((Image == null) || (Image.Length != IscComm.MASTER_PARM_SIZE))
                {
                    MagicNumber = 0;
                    return;
                }
                MagicNumber = IscComm.GetWord(Image, 0, IsLittleEndian);
                Array.Copy(Image, 4, lName, 0, NAME_SIZE);
                Name = IscComm.NameFromBytes(lName);
                ScaleFactor = IscComm.GetWord(Image, 36, IsLittleEndian);
                ProgrammedValues.FromImage(Image, PROGRAMMED_VALUES_OFFSET, IsLittleEndian);
                Array.Copy(Image, PAD_OFFSET, Pad, 0, Pad.Length);
                Checksum = IscComm.GetWord(Image, IscComm.MASTER_PARM_CHECKSUM_OFFSET, IsLittleEndian);
            }

            /// <summary>
            /// Only the magic number is checked here; ModuleDetails.ReadMasterParm also requires a
            /// matching checksum before it sets HasValidMasterParmFile.
            /// </summary>
            public override bool IsValid
            {
                get
                {
                    return MagicNumber == IscComm.MASTER_PARM_MAGIC_NUMBER;
                }
            }

            internal override string ConfigurationName
            {
                get { return Name; }
            }

            internal override float ProgrammedScaler
            {
                // ScaleFactor is in thousandths, so a stored 1250 gives 1.25.
                get { return ScaleFactor / 1000.0F; }
            }

            /// <summary>
            /// The file image, with Checksum computed and stored; the name keeps its first 32
            /// characters.
            /// </summary>
            public override byte[] ToImage(bool IsLittleEndian)
            {
                byte[] lImage = new byte[IscComm.MASTER_PARM_SIZE];
                // Encoding.ASCII turns any non-ASCII character into '?' before the name is copied.
                byte[] lName = Encoding.ASCII.GetBytes(Name ?? "");

                IscComm.PutWord(lImage, 0, MagicNumber, IsLittleEndian);
                // Names longer than 32 bytes are cut; shorter ones leave the rest of the field
                // zero from the freshly allocated array.
                Array.Copy(lName, 0, lImage, 4, Math.Min(lName.Length, NAME_SIZE));
                IscComm.PutWord(lImage, 36, ScaleFactor, IsLittleEndian);
                ProgrammedValues.ToImage(lImage, PROGRAMMED_VALUES_OFFSET, IsLittleEndian);
                Array.Copy(Pad, 0, lImage, PAD_OFFSET, Math.Min(Pad.Length, IscComm.MASTER_PARM_CHECKSUM_OFFSET - PAD_OFFSET));
                // The checksum is computed over the finished bytes 0 to 443 and is also stored
                // back into the Checksum field, so calling ToImage changes this object.
                Checksum = IscComm.CalculateMasterParmChecksum(lImage, IsLittleEndian);
                IscComm.PutWord(lImage, IscComm.MASTER_PARM_CHECKSUM_OFFSET, Checksum, IsLittleEndian);
                return lImage;
            }
        }

        /// <summary>
        /// ReadFlashRegion raises this once per region, after the region's size is known;
        /// SizeToRead is that size in bytes.
        /// </summary>
        public class FlashReadDataStartedEventArgs : EventArgs
        {
            public string Message = "";
            public int SizeToRead = 0;
            public FlashReadDataStartedEventArgs(string message, int sizeToRead)
            {
                Message = message;
                SizeToRead = sizeToRead;
            }
        }

        /// <summary>
        /// TotalSizeRead is the count the link reports for the region being read, not a total
        /// across all regions.
        /// </summary>
        public class FlashSegmentReadEventArgs : EventArgs
        {
            public string Message = "";
            public int TotalSizeRead = 0;
            public FlashSegmentReadEventArgs(string message, int totalSizeRead)
            {
                Message = message;
                TotalSizeRead = totalSizeRead;
            }
        }

        /// <summary>
        /// ReadFlash raises this once per call, also when not connected or when a region fails;
        /// Success is false in those cases.
        /// </summary>
        public class FlashReadDataFinishedEventArgs : EventArgs
        {
            public bool Success = false;
            public FlashReadDataFinishedEventArgs(bool success)
            {
                Success = success;
            }
        }

        public delegate void FlashReadDataStartedEventHandler(FlashReadDataStartedEventArgs ea);
        public delegate void FlashSegmentReadEventHandler(FlashSegmentReadEventArgs ea);
        public delegate void FlashReadDataFinishedEventHandler(FlashReadDataFinishedEventArgs ea);

        #endregion " Nested Types "

        #region " Private / Internal Variables "

        private PcLink_2_0 mPcl2;
        private string mComPortName = "";
        /// <summary>
        /// Set only by a successful ConnectToModule and cleared by disconnect or reset; every read
        /// and write checks it first.
        /// </summary>
        private bool mConnectedToInLine = false;
        /// <summary>
        /// Holds the last TotalBytesWritten seen from the link's PacketWritten, and is reset at the
        /// start of each application write.
        /// </summary>
        private int mBytesWritten = 0;

        #endregion " Private / Internal Variables "

        #region " Public Events "

        public event DoApplicationEventsHandler DoApplicationEvents;
        public event DeviceConnectionStatusEventHandler DeviceConnectionStatus;
        public event PacketWrittenEventHandler PacketWritten;
        public event GenericStatusEventHandler ApplicationUpdateStatus;
        public event WriteDataFinsihedEventHandler WriteDataFinished;
        public event GenericStatusEventHandler FlashReadStatus;
        public event FlashReadDataStartedEventHandler FlashReadStarted;
        public event FlashSegmentReadEventHandler FlashSegmentRead;
        public event FlashReadDataFinishedEventHandler FlashReadFinished;

        #endregion " Public Events "

        #region " Public Properties "

        /// <summary>
        /// A field, so that ReadMasterParm can be handed its MasterParamFile by reference.
        /// </summary>
        public IscComm.ModuleDetails<MasterParm> DeviceDetails = new IscComm.ModuleDetails<MasterParm>();

        public bool ConnectedToInLine
        {
            get
            {
                return mConnectedToInLine;
            }
        }

        /// <summary>
        /// Read straight from the link, so it follows the link's state rather than this class's
        /// connected flag.
        /// </summary>
        public ProductTypes ConnectedProductType
        {
            get
            {
                return mPcl2.ConnectedProductType;
            }
        }

        #endregion " Public Properties "

        #region " Constructors "

        public AnalogSpeedometerDeviceComm(string ComPortName)
        {
            mComPortName = ComPortName;
            // The link is opened for this product type, and ConnectToModule checks the connected
            // module against the same type.
            mPcl2 = new PcLink_2_0(mComPortName, ProductTypes.AnalogSpeedometerDevice1);
            mPcl2.DoApplicationEvents += HandleDoApplicationEvents;
            mPcl2.DeviceConnectionStatus += HandleDeviceConnectionStatus;
            mPcl2.PacketWritten += HandlePacketWritten;
        }

        #endregion " Constructors "

        #region " Public Functions "

        /// <summary>
        /// Connects and checks that the module is an analog speedometer calibrator; a full connect
        /// also reads the master parameter file.
        /// </summary>
        public ConnectToModuleReturnCodes ConnectToModule(bool FullConnect)
        {
            ConnectToModuleReturnCodes lReturnCode = ConnectToModuleReturnCodes.NotSet;

            // A fresh details object is made for each attempt, so nothing from an earlier module
            // survives a failed or different connection.
            DeviceDetails = new IscComm.ModuleDetails<MasterParm>();
            // With FullConnect false the master parameter read is skipped, which leaves
            // DeviceDetails.MasterParamFile a default instance and HasValidMasterParmFile false.
            lReturnCode = (ConnectToModuleReturnCodes)DeviceDetails.Connect(mPcl2, ProductTypes.AnalogSpeedometerDevice1, FullConnect);
            // Only Success counts as connected. On MasterParmReadError the link itself did
            // connect, yet this flag stays false.
            mConnectedToInLine = lReturnCode == ConnectToModuleReturnCodes.Success;
            return lReturnCode;
        }

        public void DisconnectFromDevice()
        {
            mConnectedToInLine = false;
            mPcl2.DisconnectFromDeviceAndCLoseUsb();
        }

        /// <summary>
        /// Sends the reset command; the module restarts and answers nothing.
        /// </summary>
        public void ResetViaCommandWithNoReturnData()
        {
            mPcl2.ResetDevice();
            // The flag is cleared after the reset, so later calls refuse to run until
            // ConnectToModule is called again.
            mConnectedToInLine = false;
        }

        public bool ReadMasterParm(ref MasterParm MasterParmOut)
        {
            // When not connected this returns false without touching the link. On success
            // MasterParmOut is replaced by a fresh instance loaded from the module, and the
            // validity, scaler and name in DeviceDetails are refreshed.
            return mConnectedToInLine && DeviceDetails.ReadMasterParm(mPcl2, ref MasterParmOut);
        }

        public bool WriteMasterParameterToModule(MasterParm MasterParmIn)
        {
            if (!mConnectedToInLine)
            {
                return false;
            }
            // The file is always serialized little-endian, the same byte order ReadMasterParm
            // loads with, and ToImage recomputes the checksum first.
            return mPcl2.WriteMemory(IscComm.REGION_MASTER_PARM, MasterParmIn.ToImage(true));
        }

        /// <summary>
        /// Reads the main flash, the data flash (master parameters), the EEPROM and the
        /// manufacturing data, reporting each region's start, packets and status.
        /// </summary>
        public bool ReadFlash(out byte[] MainFlash, out byte[] DataFlash, out byte[] Eeprom, out byte[] Manufacturing)
        {
            bool lResult = false;

            // The outputs start empty, so every out parameter is assigned even when not connected
            // or when a read stops early.
            MainFlash = new byte[0];
            DataFlash = new byte[0];
            Eeprom = new byte[0];
            Manufacturing = new byte[0];

            if (mConnectedToInLine)
            {
                // The && chain stops at the first region that fails. Regions before it keep the
                // data they read; regions after it keep their empty arrays.
                lResult = ReadFlashRegion(IscComm.REGION_MAIN_FLASH, "main flash", out MainFlash)
                    && ReadFlashRegion(IscComm.REGION_MASTER_PARM, "data flash", out DataFlash)
                    && ReadFlashRegion(IscComm.REGION_EEPROM, "EEPROM", out Eeprom)
                    && ReadFlashRegion(IscComm.REGION_MANUFACTURING, "manufacturing data", out Manufacturing);
            }
            FlashReadFinished?.Invoke(new FlashReadDataFinishedEventArgs(lResult));
            return lResult;
        }

        /// <summary>
        /// Writes the application; ApplicationUpdateStatus tells the steps, PacketWritten the
        /// progress and WriteDataFinished the result.
        /// </summary>
        public bool WriteMainApplicationToModule(byte[] FileIn, AnalogSpeedoDeviceApplicationTypes ApplicationType)
        {
            bool lResult = false;

            // The count is reset before the write, so the total reported at the end comes only
            // from this write's packets, through HandlePacketWritten.
            mBytesWritten = 0;
            if (mConnectedToInLine)
            {
                HandleApplicationUpdateStatus("Writing application (" + FileIn.Length.ToString() + " bytes)");
                // FileIn is passed by reference, so the Length read afterwards is that of whatever
                // array the link leaves in it.
                lResult = mPcl2.WriteToFileSegment(ref FileIn, (PcLink_2_0.DeviceWriteTypes)ApplicationType);
                HandleApplicationUpdateStatus(lResult ? "Application written" : "Application write failed (" + mPcl2.LastErrorCode.ToString() + ")");
            }
            // This is raised even when not connected, and then reports zero bytes written and a
            // false result.
            WriteDataFinished?.Invoke(new WriteDataFinishedEventArgs(mBytesWritten, FileIn.Length, lResult, false));
            return lResult;
        }

        #endregion " Public Functions "

        #region " Private Functions "

        /// <summary>
        /// Asks the link for the region's size, announces it, then reads that many bytes and relays
        /// each progress callback as FlashSegmentRead. Either failure raises a FlashReadStatus
        /// message and returns false. DataOut starts empty so that it is assigned on the
        /// size-failure path.
        /// </summary>
        private bool ReadFlashRegion(byte Region, string Name, out byte[] DataOut)
        {
            int lSize = 0;
            string lMessage = "Reading " + Name;

            DataOut = new byte[0];
            FlashReadStatus?.Invoke(new GenericStatusEventArgs(lMessage, true));
            if (!mPcl2.ReadMemorySize(Region, out lSize))
            {
                FlashReadStatus?.Invoke(new GenericStatusEventArgs("Could not read the size of the " + Name, true));
                return false;
            }
            FlashReadStarted?.Invoke(new FlashReadDataStartedEventArgs(lMessage, lSize));
            // The anonymous callback captures lMessage and lSize, so each progress text reads like
            // "Reading EEPROM: 512 of 2048 bytes".
            if (!mPcl2.ReadMemory(Region, lSize, out DataOut, delegate (int TotalRead) { FlashSegmentRead?.Invoke(new FlashSegmentReadEventArgs(lMessage + ": " + TotalRead.ToString() + " of " + lSize.ToString() + " bytes", TotalRead)); }))
            {
                FlashReadStatus?.Invoke(new GenericStatusEventArgs("Could not read the " + Name, true));
                return false;
            }
            return true;
        }

        private void HandleApplicationUpdateStatus(string Message)
        {
            ApplicationUpdateStatus?.Invoke(new GenericStatusEventArgs(Message, true));
        }

        private void HandleDoApplicationEvents()
        {
            DoApplicationEvents?.Invoke();
        }

        private void HandleDeviceConnectionStatus(DeviceConnectionStatusEventArgs ea)
        {
            DeviceConnectionStatus?.Invoke(ea);
        }

        private void HandlePacketWritten(PacketWrittenEventArgs ea)
        {
            // The total is recorded before relaying, so WriteMainApplicationToModule can report
            // the last value when the write ends.
            mBytesWritten = ea.TotalBytesWritten;
            PacketWritten?.Invoke(ea);
        }

        #endregion " Private Functions "
    }
}
