/*
 * Talks to an inline speedometer calibrator through a PcLink_2_0 link, and holds the pieces the
 * analog speedometer class reuses: the generic ModuleDetails connect-and-read logic, the 448-byte
 * master parameter layout with its TireAndGearInfo block, and static helpers that read and write
 * 32-bit words in either byte order and sum them into the file's checksum. ConnectToModule
 * replaces InlineDeviceDetails, connects, checks the product, copies the identity fields and reads
 * region 0; its success sets the flag that every later read and write checks. Master parameter
 * files move as images: Load parses one, ToImage rebuilds one with a fresh checksum, and
 * WriteMemory sends it back.
 */
using System;
using System.Text;

namespace UsbSerialLib
{
    /// <summary>
    /// Inline speedometer calibrator (ISC V4, or the ISC1 and ISC2 on their FTDI COM port) over its
    /// serial port. The module speaks PcLink 2.0; its master parameter file (448 bytes) is memory
    /// region 0, read and written in packets.
    /// </summary>
    public class IscComm
    {
        #region " Constants "

        /// <summary>
        /// Size of a master parameter file, the checksum word included.
        /// </summary>
        public const int MASTER_PARM_SIZE = 448;

        /// <summary>
        /// First word of a valid master parameter file.
        /// </summary>
        public const uint MASTER_PARM_MAGIC_NUMBER = 0x4D505246;

        /// <summary>
        /// TireAndGearInfo.Signature of programmed values.
        /// </summary>
        public const uint PROGRAMMED_VALUES_SIGNATURE = 44973;

        /// <summary>
        /// Memory regions of a speedometer module.
        /// </summary>
        internal const byte REGION_MASTER_PARM = 0;
        /// <summary>
        /// These region numbers are passed straight to the link's memory size, read and write
        /// calls; the analog class reads all four.
        /// </summary>
        internal const byte REGION_MAIN_FLASH = 1;
        internal const byte REGION_EEPROM = 2;
        internal const byte REGION_MANUFACTURING = 3;

        #endregion " Constants "

        #region " Public Enums "

        /// <summary>
        /// The numeric order matters, because the analog class casts these values into its own enum
        /// of the same shape. Connected, ConnectedToInline and ConnectToModuleOk are aliases of
        /// Success.
        /// </summary>
        public enum ConnectToModuleReturnCodes
        {
            NotSet = 0,
            CouldNotConnect,
            WrongModule,
            MasterParmReadError,
            Success,
            Connected = Success,
            ConnectedToInline = Success,
            ConnectToModuleOk = Success,
        }

        #endregion " Public Enums "

        #region " Nested Types "

        /// <summary>
        /// Only created by the program (its fields are kept for later use).
        /// </summary>
        public class SerializationInfo
        {
        }

        /// <summary>
        /// Only created by the program (its fields are kept for later use).
        /// </summary>
        public class VersionInfo
        {
        }

        /// <summary>
        /// What the details of a module take from its master parameter file, whatever its layout.
        /// </summary>
        public abstract class MasterParmImage
        {
            public abstract bool IsValid { get; }

            public abstract byte[] ToImage(bool IsLittleEndian);

            /// <summary>
            /// ModuleDetails creates an instance with new() and then calls Load, which is why every
            /// subclass needs a parameterless constructor.
            /// </summary>
            internal abstract void Load(byte[] Image, bool IsLittleEndian);

            internal abstract string ConfigurationName { get; }

            /// <summary>
            /// ModuleDetails copies ProgrammedScaler and ConfigurationName only when the file
            /// passes both IsValid and the checksum check.
            /// </summary>
            internal abstract float ProgrammedScaler { get; }
        }

        /// <summary>
        /// What a speedometer module reports on connection.
        /// </summary>
        public class ModuleDetails<TMasterParm> where TMasterParm : MasterParmImage, new()
        {
            public class HardwareDetails
            {
                public int HardwareId = 0;
                public string HardwareVersion = "";
            }

            public class SoftwareDetails
            {
                public string ApplicationVersionString = "";
                public uint ApplicationVersionUint = 0;
                public string FullVersionFromString = "";
                public string CoreVersionString = "";
                public uint CoreVersionUint = 0;
                public bool HasCore = false;
                public string BootloaderVersionString = "";
            }

            /// <summary>
            /// ApplicationPresent, the serial number and the version fields come from SetFromLink.
            /// HasValidMasterParmFile, ProgrammedScaler and ProgrammedConfigurationName come from
            /// ReadMasterParm and keep their defaults of false, 1.0 and "" until it runs.
            /// </summary>
            public bool ApplicationPresent = false;
            public bool HasValidMasterParmFile = false;
            public string SerialNumber = "";
            public long SerialNumberInt = 0;
            public string PartNumber = "";
            public float ProgrammedScaler = 1.0F;
            public string ProgrammedConfigurationName = "";
            public HardwareDetails Hardware = new HardwareDetails();
            public SoftwareDetails Software = new SoftwareDetails();
            /// <summary>
            /// ReadMasterParm replaces this object rather than filling it in place, which works
            /// because it is passed there by reference.
            /// </summary>
            public TMasterParm MasterParamFile = new TMasterParm();

            /// <summary>
            /// Fills the identity from the link: serial and part number, hardware id and version
            /// (the board id), application and core versions (high byte major, low byte minor).
            /// </summary>
            internal void SetFromLink(PcLink_2_0 Link)
            {
                long lSerial = 0;

                SerialNumber = Link.DeviceInfo.SerialNumberStr;
                // TryParse sets lSerial to 0 when the serial text is not a whole number, so
                // SerialNumberInt is 0 in that case while SerialNumber keeps the text.
                long.TryParse(SerialNumber, out lSerial);
                SerialNumberInt = lSerial;
                PartNumber = Link.DeviceInfo.PartNumber;
                Hardware.HardwareId = (int)Link.DeviceInfo.HardwareVersion;
                Hardware.HardwareVersion = Link.UsbDeviceTypeInfo.BoardId;
                Software.ApplicationVersionUint = Link.DeviceInfo.ApplicationVersion;
                Software.ApplicationVersionString = VersionString(Link.DeviceInfo.ApplicationVersion);
                Software.CoreVersionUint = Link.DeviceInfo.CoreVersion;
                Software.CoreVersionString = VersionString(Link.DeviceInfo.CoreVersion);
                // The bootloader version shown is the core version; nothing here gives a separate
                // value for it.
                Software.BootloaderVersionString = Software.CoreVersionString;
                Software.HasCore = Link.DeviceInfo.CoreVersion != 0;
                Software.FullVersionFromString = Software.ApplicationVersionString + " (core " + Software.CoreVersionString + ")";
                // An application version of either 0 or 0xFFFF counts as no application.
                ApplicationPresent = (Link.DeviceInfo.ApplicationVersion != 0) && (Link.DeviceInfo.ApplicationVersion != 0xFFFF);
            }

            /// <summary>
            /// Connects the link, checks the module type, fills the details and, if asked, reads the
            /// master parameter file.
            /// </summary>
            internal ConnectToModuleReturnCodes Connect(PcLink_2_0 Link, ProductTypes ModuleTypes, bool ReadMasterParmFile)
            {
                // Any connect result other than Connected returns here, before the details are
                // touched.
                if (Link.ConnectToDevice() != PcLink_2_0.ConnectToDeviceReturnCodes.Connected)
                {
                    return ConnectToModuleReturnCodes.CouldNotConnect;
                }
                // Unknown has every bit set, so it is no member of ModuleTypes.
                if ((Link.ConnectedProductType == ProductTypes.Unknown) || ((Link.ConnectedProductType & ModuleTypes) == 0))
                {
                    // The link is disconnected before returning, so a wrong module leaves no open
                    // link; the master parameter failure below does not disconnect.
                    Link.DisconnectFromDevice();
                    return ConnectToModuleReturnCodes.WrongModule;
                }
                // The identity fields are filled before the master parameter read, so they are set
                // even if that read fails.
                SetFromLink(Link);
                // With ReadMasterParmFile false this step is skipped and Success is returned with
                // the default MasterParamFile.
                if (ReadMasterParmFile && !ReadMasterParm(Link, ref MasterParamFile))
                {
                    return ConnectToModuleReturnCodes.MasterParmReadError;
                }
                return ConnectToModuleReturnCodes.Success;
            }

            /// <summary>
            /// Reads the master parameter file (memory region 0) into MasterParmOut and sets
            /// HasValidMasterParmFile, ProgrammedScaler and ProgrammedConfigurationName from it.
            /// </summary>
            internal bool ReadMasterParm(PcLink_2_0 Link, ref TMasterParm MasterParmOut)
            {
                byte[] lImage;

                // Always asks for exactly MASTER_PARM_SIZE bytes, with no progress callback. A
                // failed read leaves MasterParmOut and the validity fields as they were.
                if (!Link.ReadMemory(REGION_MASTER_PARM, MASTER_PARM_SIZE, out lImage, null))
                {
                    return false;
                }
                // A fresh instance is loaded, so any reference the caller held to the previous
                // object keeps the old values.
                MasterParmOut = new TMasterParm();
                MasterParmOut.Load(lImage, true);
                // Both the checksum and the subclass's own check must pass. A wrong-length image
                // fails both, since Load then zeroes MagicNumber.
                HasValidMasterParmFile = ValidateMasterParameterFile(lImage, true) && MasterParmOut.IsValid;
                // An invalid file still makes the method return true, but the scaler falls back to
                // 1.0 and the name to "".
                ProgrammedScaler = HasValidMasterParmFile ? MasterParmOut.ProgrammedScaler : 1.0F;
                ProgrammedConfigurationName = HasValidMasterParmFile ? MasterParmOut.ConfigurationName : "";
                return true;
            }

            /// <summary>
            /// Version &gt;&gt; 8 keeps everything above the low byte, and the low byte is padded
            /// to two digits: 0x0305 gives 3.05, 0x030A gives 3.10, and 0x10203 gives 258.03.
            /// </summary>
            private static string VersionString(uint Version)
            {
                return (Version >> 8).ToString() + "." + (Version & 0xFF).ToString("00");
            }
        }

        /// <summary>
        /// One CAN message alteration of the master parameter file (24 bytes).
        /// </summary>
        public class AltTabEntry
        {
            /// <summary>
            /// Byte offsets within the 24-byte entry are Id 0, Scaler 4, Start 8, Len 9,
            /// ChecksumType 10, util 11, Mask 12, Flags 16 and ChecksumMagicNumber 20. The four
            /// byte fields share one word.
            /// </summary>
            public uint Id = 0;
            public uint Scaler = 0;
            public byte Start = 0;
            public byte Len = 0;
            public byte ChecksumType = 0;
            public byte util = 0;
            public uint Mask = 0;
            public uint Flags = 0;
            public uint ChecksumMagicNumber = 0;
        }

        public class CanSpeedInfo
        {
            public uint Speed = 0;
            public uint Tseg1 = 0;
            public uint Tseg2 = 0;
            public uint Bpr = 0;
            public uint Sjw = 0;
        }

        /// <summary>
        /// Master parameter file, 448 bytes in the module's byte order:
        /// 0 MagicNumber, 4 Name[32], 36 CANSpeed (Speed, Tseg1, Tseg2, Bpr, Sjw), 56 Flags,
        /// 60 AltCnt, 64 AltTab[10] (Id, Scaler, Start, Len, ChecksumType, util, Mask, Flags,
        /// ChecksumMagicNumber), 304 ProgrammedValues (68 bytes), 372 Pad[72], 444 Checksum.
        /// </summary>
        public class MasterParm : MasterParmImage
        {
            /// <summary>
            /// The fixed offsets chain together: 64 + 10 entries × 24 bytes = 304 for
            /// ProgrammedValues, 304 + 68 = 372 for Pad, and 372 + 72 = 444 for the checksum.
            /// Changing any size or count moves every field after it.
            /// </summary>
            public const int NAME_SIZE = 32;
            public const int ALT_TAB_SIZE = 10;
            private const int ALT_TAB_OFFSET = 64;
            private const int ALT_TAB_ENTRY_SIZE = 24;
            private const int PROGRAMMED_VALUES_OFFSET = 304;
            private const int PAD_OFFSET = 372;

            public uint MagicNumber = MASTER_PARM_MAGIC_NUMBER;
            /// <summary>
            /// Name is kept as the raw 32 bytes; GetName converts them to text, and ToImage copies
            /// at most 32 of them.
            /// </summary>
            public byte[] Name = new byte[NAME_SIZE];
            public CanSpeedInfo CANSpeed = new CanSpeedInfo();
            public uint Flags = 0;
            public uint AltCnt = 0;
            /// <summary>
            /// NewAltTab fills all ten slots, so Load and ToImage can index them directly. Both
            /// loops need AltTab to keep at least ten non-null entries.
            /// </summary>
            public AltTabEntry[] AltTab = NewAltTab();
            public TireAndGearInfo ProgrammedValues = new TireAndGearInfo();
            public byte[] Pad = new byte[MASTER_PARM_CHECKSUM_OFFSET - PAD_OFFSET];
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
            /// A null or wrong-length image only zeroes MagicNumber, so IsValid becomes false and
            /// the other fields keep their old values.
            /// </summary>
            internal override void Load(byte[] Image, bool IsLittleEndian)
            {
                int lOffset = 0;

                if ((Image == null) || (Image.Length != MASTER_PARM_SIZE))
                {
                    MagicNumber = 0;
                    return;
                }
                MagicNumber = GetWord(Image, 0, IsLittleEndian);
                Array.Copy(Image, 4, Name, 0, NAME_SIZE);
                CANSpeed.Speed = GetWord(Image, 36, IsLittleEndian);
                CANSpeed.Tseg1 = GetWord(Image, 40, IsLittleEndian);
                CANSpeed.Tseg2 = GetWord(Image, 44, IsLittleEndian);
                CANSpeed.Bpr = GetWord(Image, 48, IsLittleEndian);
                CANSpeed.Sjw = GetWord(Image, 52, IsLittleEndian);
                Flags = GetWord(Image, 56, IsLittleEndian);
                AltCnt = GetWord(Image, 60, IsLittleEndian);
                // All ten entries are read whatever AltCnt holds; AltCnt does not limit this loop.
                for (int i = 0; i < ALT_TAB_SIZE; i++)
                {
                    // Entry i starts at 64 + 24·i, so entry 0 is at 64 and entry 9 at 280, ending
                    // at 304.
                    lOffset = ALT_TAB_OFFSET + (i * ALT_TAB_ENTRY_SIZE);
                    AltTab[i].Id = GetWord(Image, lOffset, IsLittleEndian);
                    AltTab[i].Scaler = GetWord(Image, lOffset + 4, IsLittleEndian);
                    AltTab[i].Start = Image[lOffset + 8];
                    AltTab[i].Len = Image[lOffset + 9];
                    AltTab[i].ChecksumType = Image[lOffset + 10];
                    AltTab[i].util = Image[lOffset + 11];
                    AltTab[i].Mask = GetWord(Image, lOffset + 12, IsLittleEndian);
                    AltTab[i].Flags = GetWord(Image, lOffset + 16, IsLittleEndian);
                    AltTab[i].ChecksumMagicNumber = GetWord(Image, lOffset + 20, IsLittleEndian);
                }
                ProgrammedValues.FromImage(Image, PROGRAMMED_VALUES_OFFSET, IsLittleEndian);
                Array.Copy(Image, PAD_OFFSET, Pad, 0, Pad.Length);
                Checksum = GetWord(Image, MASTER_PARM_CHECKSUM_OFFSET, IsLittleEndian);
            }

            /// <summary>
            /// The magic number is right and the alteration count fits the table.
            /// </summary>
            public override bool IsValid
            {
                get
                {
                    // An AltCnt above ten fails this check even when the magic number is right.
                    return (MagicNumber == MASTER_PARM_MAGIC_NUMBER) && (AltCnt <= ALT_TAB_SIZE);
                }
            }

            public string GetName()
            {
                return NameFromBytes(Name);
            }

            internal override string ConfigurationName
            {
                get { return GetName(); }
            }

            /// <summary>
            /// The programmed overall ratio, or without programmed values the first alteration's
            /// scaler (thousandths).
            /// </summary>
            internal override float ProgrammedScaler
            {
                // The values are in thousandths. When the programmed-values signature is present,
                // an OverallRatio of 1085 gives 1.085; without it AltTab[0].Scaler is used, so
                // 1000 gives 1.0.
                get { return (ProgrammedValues.HasValidProgrammingData ? ProgrammedValues.OverallRatio : AltTab[0].Scaler) / 1000.0F; }
            }

            /// <summary>
            /// The file image, with Checksum computed and stored.
            /// </summary>
            public override byte[] ToImage(bool IsLittleEndian)
            {
                byte[] lImage = new byte[MASTER_PARM_SIZE];
                int lOffset = 0;

                PutWord(lImage, 0, MagicNumber, IsLittleEndian);
                // A shorter Name array leaves the rest of the 32-byte field zero.
                Array.Copy(Name, 0, lImage, 4, Math.Min(Name.Length, NAME_SIZE));
                PutWord(lImage, 36, CANSpeed.Speed, IsLittleEndian);
                PutWord(lImage, 40, CANSpeed.Tseg1, IsLittleEndian);
                PutWord(lImage, 44, CANSpeed.Tseg2, IsLittleEndian);
                PutWord(lImage, 48, CANSpeed.Bpr, IsLittleEndian);
                PutWord(lImage, 52, CANSpeed.Sjw, IsLittleEndian);
                PutWord(lImage, 56, Flags, IsLittleEndian);
                PutWord(lImage, 60, AltCnt, IsLittleEndian);
                // All ten entries are written whatever AltCnt holds, mirroring Load.
                for (int i = 0; i < ALT_TAB_SIZE; i++)
                {
                    lOffset = ALT_TAB_OFFSET + (i * ALT_TAB_ENTRY_SIZE);
                    PutWord(lImage, lOffset, AltTab[i].Id, IsLittleEndian);
                    PutWord(lImage, lOffset + 4, AltTab[i].Scaler, IsLittleEndian);
                    lImage[lOffset + 8] = AltTab[i].Start;
                    lImage[lOffset + 9] = AltTab[i].Len;
                    lImage[lOffset + 10] = AltTab[i].ChecksumType;
                    lImage[lOffset + 11] = AltTab[i].util;
                    PutWord(lImage, lOffset + 12, AltTab[i].Mask, IsLittleEndian);
                    PutWord(lImage, lOffset + 16, AltTab[i].Flags, IsLittleEndian);
                    PutWord(lImage, lOffset + 20, AltTab[i].ChecksumMagicNumber, IsLittleEndian);
                }
                ProgrammedValues.ToImage(lImage, PROGRAMMED_VALUES_OFFSET, IsLittleEndian);
                Array.Copy(Pad, 0, lImage, PAD_OFFSET, Math.Min(Pad.Length, MASTER_PARM_CHECKSUM_OFFSET - PAD_OFFSET));
                // The checksum covers bytes 0 to 443 of the finished image and is also stored back
                // into Checksum.
                Checksum = CalculateMasterParmChecksum(lImage, IsLittleEndian);
                PutWord(lImage, MASTER_PARM_CHECKSUM_OFFSET, Checksum, IsLittleEndian);
                return lImage;
            }

            private static AltTabEntry[] NewAltTab()
            {
                AltTabEntry[] lTable = new AltTabEntry[ALT_TAB_SIZE];

                for (int i = 0; i < lTable.Length; i++)
                {
                    lTable[i] = new AltTabEntry();
                }
                return lTable;
            }
        }

        /// <summary>
        /// The tire, gear and GPS values programmed with a configuration (68 bytes in a master
        /// parameter file): ConfigurationId, Signature, GpsSpeed, SpeedometerSpeed, OverallRatio,
        /// the old then the new tire size inches, height or width, aspect ratio, diameter and gear
        /// ratio, Settings, Unused. Speeds, sizes and ratios are thousandths.
        /// </summary>
        public class TireAndGearInfo
        {
            /// <summary>
            /// Stored as the SCALE_MODE_GPS bit of Settings. Alias names share their values, so
            /// either spelling reads back the same.
            /// </summary>
            public enum ScaleModes
            {
                TireAndOrGearRatioEntryMode = 0,
                Vehicle = TireAndOrGearRatioEntryMode,
                GpsMode = 1,
                Gps = GpsMode,
            }

            public enum GPSModes
            {
                FirstTimeModeEnabled = 0,
                FirstTimeSetup = FirstTimeModeEnabled,
                FineTunedMode = 1,
                FineTune = FineTunedMode,
            }

            // Settings bits
            private const uint TIRES_NON_STOCK = 0x01;
            private const uint GEARS_NON_STOCK = 0x02;
            private const uint SCALE_MODE_GPS = 0x04;
            private const uint GPS_MODE_FINE_TUNE = 0x08;

            public uint ConfigurationId = 0;
            public uint Signature = 0;
            public uint GpsSpeed = 0;
            public uint SpeedometerSpeed = 0;
            public uint OverallRatio = 0;
            public uint OldTireSizeInches = 0;
            public uint OldTireSizeHeightorWidth = 0;
            public uint OldTireSizeAspectRatio = 0;
            public uint OldTireSizeDiameter = 0;
            public uint OldGearRatio = 0;
            public uint NewTireSizeInches = 0;
            public uint NewTireSizeHeightorWidth = 0;
            public uint NewTireSizeAspectRatio = 0;
            public uint NewTireSizeDiameter = 0;
            public uint NewGearRatio = 0;
            public uint Settings = 0;
            public uint Unused = 0;

            public TireAndGearInfo()
            {
            }

            #region " Settings "

            public bool TiresAreNonStock
            {
                get { return (Settings & TIRES_NON_STOCK) != 0; }
                // Setting or clearing one flag leaves the other bits of Settings untouched; for
                // example, Settings 0x05 with GearsAreNonStock set to true becomes 0x07.
                set { Settings = value ? (Settings | TIRES_NON_STOCK) : (Settings & ~TIRES_NON_STOCK); }
            }

            public bool GearsAreNonStock
            {
                get { return (Settings & GEARS_NON_STOCK) != 0; }
                set { Settings = value ? (Settings | GEARS_NON_STOCK) : (Settings & ~GEARS_NON_STOCK); }
            }

            public ScaleModes ScaleMode
            {
                // A clear bit means tire and gear entry mode, so a Settings of zero reads as that
                // mode and also as first-time GPS setup.
                get { return ((Settings & SCALE_MODE_GPS) != 0) ? ScaleModes.GpsMode : ScaleModes.TireAndOrGearRatioEntryMode; }
                set { Settings = (value == ScaleModes.GpsMode) ? (Settings | SCALE_MODE_GPS) : (Settings & ~SCALE_MODE_GPS); }
            }

            public GPSModes GpsMode
            {
                get { return ((Settings & GPS_MODE_FINE_TUNE) != 0) ? GPSModes.FineTunedMode : GPSModes.FirstTimeModeEnabled; }
                set { Settings = (value == GPSModes.FineTunedMode) ? (Settings | GPS_MODE_FINE_TUNE) : (Settings & ~GPS_MODE_FINE_TUNE); }
            }

            public bool TireGearModeEnabled
            {
                get { return ScaleMode == ScaleModes.TireAndOrGearRatioEntryMode; }
            }

            public bool GpsModeEnabled
            {
                get { return ScaleMode == ScaleModes.GpsMode; }
            }

            public bool GpsMode_FineTune
            {
                get { return GpsMode == GPSModes.FineTunedMode; }
            }

            public bool GpsMode_FirstTimeSetupEnabled
            {
                get { return GpsMode == GPSModes.FirstTimeModeEnabled; }
            }

            public bool HasValidProgrammingData
            {
                // Only the signature is compared; the other words are not checked.
                get { return Signature == PROGRAMMED_VALUES_SIGNATURE; }
            }

            #endregion " Settings "

            #region " Values as text (thousandths shown as decimals, empty for zero) "

            /// <summary>
            /// Each Str property shows a thousandths field as a decimal and parses text back into
            /// it. For example, OldGearRatio 3730 reads as 3.73, and setting "3.73" stores 3730.
            /// </summary>
            public string OldTireSizeInchesStr { get { return ToText(OldTireSizeInches); } set { OldTireSizeInches = FromText(value); } }
            public string OldTireSizeHeightorWidthStr { get { return ToText(OldTireSizeHeightorWidth); } set { OldTireSizeHeightorWidth = FromText(value); } }
            public string OldTireSizeAspectRatioStr { get { return ToText(OldTireSizeAspectRatio); } set { OldTireSizeAspectRatio = FromText(value); } }
            public string OldTireSizeDiameterStr { get { return ToText(OldTireSizeDiameter); } set { OldTireSizeDiameter = FromText(value); } }
            public string OldGearRatioStr { get { return ToText(OldGearRatio); } set { OldGearRatio = FromText(value); } }
            public string NewTireSizeInchesStr { get { return ToText(NewTireSizeInches); } set { NewTireSizeInches = FromText(value); } }
            public string NewTireSizeHeightorWidthStr { get { return ToText(NewTireSizeHeightorWidth); } set { NewTireSizeHeightorWidth = FromText(value); } }
            public string NewTireSizeAspectRatioStr { get { return ToText(NewTireSizeAspectRatio); } set { NewTireSizeAspectRatio = FromText(value); } }
            public string NewTireSizeDiameterStr { get { return ToText(NewTireSizeDiameter); } set { NewTireSizeDiameter = FromText(value); } }
            public string NewGearRatioStr { get { return ToText(NewGearRatio); } set { NewGearRatio = FromText(value); } }
            public string GpsSpeedStr { get { return ToText(GpsSpeed); } set { GpsSpeed = FromText(value); } }
            public string SpeedometerSpeedStr { get { return ToText(SpeedometerSpeed); } set { SpeedometerSpeed = FromText(value); } }

            public string OverallRatioStr
            {
                // Unlike the other Str properties, this one has no setter and always shows three
                // decimals, so 1085 gives 1.085.
                get { return (OverallRatio == 0) ? "" : ((float)OverallRatio / 1000.0F).ToString("0.000"); }
            }

            private static string ToText(uint Thousandths)
            {
                // The "0.###" format drops trailing zeros, so 1500 gives 1.5 and 2000 gives 2. It
                // uses the current culture's decimal separator, as double.TryParse in FromText
                // does.
                return (Thousandths == 0) ? "" : ((double)Thousandths / 1000.0).ToString("0.###");
            }

            private static uint FromText(string Text)
            {
                double lValue = 0;

                // Null, unparsable, zero and negative text all give 0, which ToText shows as
                // empty.
                if ((Text == null) || !double.TryParse(Text, out lValue) || (lValue <= 0))
                {
                    return 0;
                }
                // Rounds to the nearest thousandth, so "2.0004" gives 2000 and "2.0006" gives
                // 2001.
                return (uint)Math.Round(lValue * 1000.0);
            }

            #endregion " Values as text (thousandths shown as decimals, empty for zero) "

            #region " Image "

            /// <summary>
            /// This order is the order in the image and must match FromImage's indices; 17 words of
            /// 4 bytes make the 68-byte block.
            /// </summary>
            private uint[] Words()
            {
                return new uint[] { ConfigurationId, Signature, GpsSpeed, SpeedometerSpeed, OverallRatio,
                    OldTireSizeInches, OldTireSizeHeightorWidth, OldTireSizeAspectRatio, OldTireSizeDiameter, OldGearRatio,
                    NewTireSizeInches, NewTireSizeHeightorWidth, NewTireSizeAspectRatio, NewTireSizeDiameter, NewGearRatio,
                    Settings, Unused };
            }

            /// <summary>
            /// Word i is written at Offset + 4·i, so from offset 304 Settings (index 15) lands at
            /// 364.
            /// </summary>
            internal void ToImage(byte[] Image, int Offset, bool IsLittleEndian)
            {
                uint[] lWords = Words();

                for (int i = 0; i < lWords.Length; i++)
                {
                    PutWord(Image, Offset + (i * 4), lWords[i], IsLittleEndian);
                }
            }

            /// <summary>
            /// Offset + 68 must lie within Image; both MasterParm layouts ensure this because Load
            /// checks for 448 bytes before calling here.
            /// </summary>
            internal void FromImage(byte[] Image, int Offset, bool IsLittleEndian)
            {
                uint[] lWords = new uint[17];

                for (int i = 0; i < lWords.Length; i++)
                {
                    lWords[i] = GetWord(Image, Offset + (i * 4), IsLittleEndian);
                }
                ConfigurationId = lWords[0];
                Signature = lWords[1];
                GpsSpeed = lWords[2];
                SpeedometerSpeed = lWords[3];
                OverallRatio = lWords[4];
                OldTireSizeInches = lWords[5];
                OldTireSizeHeightorWidth = lWords[6];
                OldTireSizeAspectRatio = lWords[7];
                OldTireSizeDiameter = lWords[8];
                OldGearRatio = lWords[9];
                NewTireSizeInches = lWords[10];
                NewTireSizeHeightorWidth = lWords[11];
                NewTireSizeAspectRatio = lWords[12];
                NewTireSizeDiameter = lWords[13];
                NewGearRatio = lWords[14];
                Settings = lWords[15];
                Unused = lWords[16];
            }

            #endregion " Image "
        }

        #endregion " Nested Types "

        #region " Private / Internal Variables "

        /// <summary>
        /// The checksum sits at 444, in the last word, and CalculateMasterParmChecksum sums only
        /// the 111 words before it.
        /// </summary>
        internal const int MASTER_PARM_CHECKSUM_OFFSET = MASTER_PARM_SIZE - 4;

        private PcLink_2_0 mPcl2;
        private string mComPortName = "";
        /// <summary>
        /// Set only by a successful ConnectToModule and cleared by DisconnectFromDevice; every
        /// public read and write checks it first.
        /// </summary>
        private bool mConnectedToInLine = false;

        #endregion " Private / Internal Variables "

        #region " Public Events "

        public event DoApplicationEventsHandler DoApplicationEvents;

        public event DeviceConnectionStatusEventHandler DeviceConnectionStatus;

        public event PacketWrittenEventHandler PacketWritten;

        #endregion " Public Events "

        #region " Public Properties "

        /// <summary>
        /// A field, so that ReadMasterParm can be handed its MasterParamFile by reference.
        /// </summary>
        public ModuleDetails<MasterParm> InlineDeviceDetails = new ModuleDetails<MasterParm>();

        public bool ConnectedToInLine
        {
            get
            {
                return mConnectedToInLine;
            }
        }

        public ProductTypes ConnectedProductType
        {
            get
            {
                return mPcl2.ConnectedProductType;
            }
        }

        #endregion " Public Properties "

        #region " Constructors "

        public IscComm(string ComPortName)
        {
            mComPortName = ComPortName;
            // The link is created for the V4 product, while ConnectToModule accepts any member of
            // InlineSpeedometerCalibratorAll.
            mPcl2 = new PcLink_2_0(mComPortName, ProductTypes.InlineSpeedometerCalibratorV4);
            mPcl2.DoApplicationEvents += HandleDoApplicationEvents;
            mPcl2.DeviceConnectionStatus += HandleDeviceConnectionStatus;
            mPcl2.PacketWritten += HandlePacketWritten;
        }

        #endregion " Constructors "

        #region " Public Functions "

        /// <summary>
        /// Connects, checks that the module is an inline speedometer calibrator, and reads its
        /// details and master parameter file.
        /// </summary>
        public ConnectToModuleReturnCodes ConnectToModule()
        {
            ConnectToModuleReturnCodes lReturnCode = ConnectToModuleReturnCodes.NotSet;

            // Fresh details are made for each attempt, so a failed or different connection keeps
            // nothing from the previous module.
            InlineDeviceDetails = new ModuleDetails<MasterParm>();
            // This is always a full connect, so a failed master parameter read makes the whole
            // connect fail with MasterParmReadError.
            lReturnCode = InlineDeviceDetails.Connect(mPcl2, ProductTypes.InlineSpeedometerCalibratorAll, true);
            mConnectedToInLine = lReturnCode == ConnectToModuleReturnCodes.Success;
            return lReturnCode;
        }

        public void DisconnectFromDevice()
        {
            mConnectedToInLine = false;
            mPcl2.DisconnectFromDeviceAndCLoseUsb();
        }

        public bool ReadMasterParm(ref MasterParm MasterParmOut)
        {
            // When not connected this returns false without touching the link; on success
            // MasterParmOut is replaced by a new object.
            return mConnectedToInLine && InlineDeviceDetails.ReadMasterParm(mPcl2, ref MasterParmOut);
        }

        /// <summary>
        /// Writes the master parameter file, its checksum computed, to the module.
        /// </summary>
        public bool WriteMasterParameterToModule(MasterParm MasterParmIn)
        {
            if (!mConnectedToInLine)
            {
                return false;
            }
            // The file is sent little-endian, matching the byte order ReadMasterParm loads with;
            // ToImage also updates MasterParmIn.Checksum.
            return mPcl2.WriteMemory(REGION_MASTER_PARM, MasterParmIn.ToImage(true));
        }

        /// <summary>
        /// A master parameter file is 448 bytes and its last word is the sum of the words before it.
        /// </summary>
        public static bool ValidateMasterParameterFile(byte[] Image, bool IsLittleEndian)
        {
            if ((Image == null) || (Image.Length != MASTER_PARM_SIZE))
            {
                return false;
            }
            // Both sides are read in the same byte order, so a file written little-endian must be
            // checked with IsLittleEndian set to true.
            return GetWord(Image, MASTER_PARM_CHECKSUM_OFFSET, IsLittleEndian) == CalculateMasterParmChecksum(Image, IsLittleEndian);
        }

        public bool WriteCoreUpdaterToModule(byte[] FileIn)
        {
            // Returns false without raising any event when not connected; FileIn is passed to the
            // link by reference.
            return mConnectedToInLine && mPcl2.WriteToFileSegment(ref FileIn, PcLink_2_0.DeviceWriteTypes.CoreUpdater);
        }

        public bool WriteMainApplicationToModule(byte[] FileIn)
        {
            return mConnectedToInLine && mPcl2.WriteToFileSegment(ref FileIn, PcLink_2_0.DeviceWriteTypes.Application);
        }

        #endregion " Public Functions "

        #region " Private / Internal Functions "

        /// <summary>
        /// Adds the 111 words at offsets 0, 4, …, 440 as uint, so the sum wraps modulo 2^32 in the
        /// default unchecked context; the checksum word itself is left out.
        /// </summary>
        internal static uint CalculateMasterParmChecksum(byte[] Image, bool IsLittleEndian)
        {
            uint lSum = 0;

            for (int i = 0; i < MASTER_PARM_CHECKSUM_OFFSET; i += 4)
            {
                lSum += GetWord(Image, i, IsLittleEndian);
            }
            return lSum;
        }

        /// <summary>
        /// Assembles the four bytes at Offset: bytes 01 02 03 04 give 0x04030201 little-endian and
        /// 0x01020304 big-endian. Offset + 3 must lie inside Image, or the indexing throws.
        /// </summary>
        internal static uint GetWord(byte[] Image, int Offset, bool IsLittleEndian)
        {
            if (IsLittleEndian)
            {
                return Image[Offset] | ((uint)Image[Offset + 1] << 8) | ((uint)Image[Offset + 2] << 16) | ((uint)Image[Offset + 3] << 24);
            }
            return ((uint)Image[Offset] << 24) | ((uint)Image[Offset + 1] << 16) | ((uint)Image[Offset + 2] << 8) | Image[Offset + 3];
        }

        /// <summary>
        /// The inverse of GetWord: each cast keeps the low 8 bits of its shift, so 0x01020304
        /// written little-endian gives the bytes 04 03 02 01.
        /// </summary>
        internal static void PutWord(byte[] Image, int Offset, uint Value, bool IsLittleEndian)
        {
            if (IsLittleEndian)
            {
                Image[Offset] = (byte)Value;
                Image[Offset + 1] = (byte)(Value >> 8);
                Image[Offset + 2] = (byte)(Value >> 16);
                Image[Offset + 3] = (byte)(Value >> 24);
            }
            else
            {
                Image[Offset] = (byte)(Value >> 24);
                Image[Offset + 1] = (byte)(Value >> 16);
                Image[Offset + 2] = (byte)(Value >> 8);
                Image[Offset + 3] = (byte)Value;
            }
        }

        /// <summary>
        /// Reading starts at the first byte; lIndex is passed by reference because the link helper
        /// takes it that way, and its final value is dropped.
        /// </summary>
        internal static string NameFromBytes(byte[] Name)
        {
            int lIndex = 0;

            return PcLink_2_0.ReadZeroEndedString(Name, ref lIndex);
        }

        private void HandleDoApplicationEvents()
        {
            DoApplicationEvents?.Invoke();
        }

        private void HandleDeviceConnectionStatus(DeviceConnectionStatusEventArgs ea)
        {
            DeviceConnectionStatus?.Invoke(ea);
        }

        /// <summary>
        /// Unlike the analog class, no byte count is kept here; the event is only relayed.
        /// </summary>
        private void HandlePacketWritten(PacketWrittenEventArgs ea)
        {
            PacketWritten?.Invoke(ea);
        }

        #endregion " Private / Internal Functions "
    }
}
