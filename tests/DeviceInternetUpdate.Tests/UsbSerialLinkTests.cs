/*
 * Runs the serial-port comm classes of UsbSerialLib against a SimulatedDevice linked at one fixed
 * port path. Each test checks both what the class reports and what the simulated module holds
 * afterwards in its files and log. StartModule picks the module family through its hardware ID and
 * passes the part number and board ID as extra data, and Pattern supplies repeatable images. The
 * family tests cover connecting, device info, flash reads and writes, and the master parameter
 * file. The refusal tests use Connect to try one class against another family, an absent port or a
 * silent one. MasterParameterFileTests checks the parameter image without any port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UsbSerialLib;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// The serial-port modules of 005 (TPMS repeater, PowerStay, inline and analog speedometer
    /// calibrators) driven through the real port to a simulated module. Mono lists only /dev/tty*
    /// ports, so the simulated modules are linked at /dev/ttyUSB5x.
    /// </summary>
    [Collection(SimulatedDevice.Collection)]
    public class UsbSerialLinkTests
    {
        /// <summary>
        /// Hardware IDs the simulated module reports; each comm class connects only to its own
        /// family.
        /// </summary>
        private const ushort TpmsRepeater = 0x0630;
        private const ushort PowerStay = 0x0631;
        private const ushort Isc = 0x0740;
        private const ushort Hasc = 0x0750;
        /// <summary>
        /// Every test uses this one link, so the tests share a collection and run one at a time.
        /// </summary>
        private const string Link = "/dev/ttyUSB57";

        private static SimulatedDevice StartModule(ushort HardwareId, string Serial, string PartNumber, string BoardId, bool Answers = true)
        {
            // The part number, then the board ID, each ended by a NUL byte, as the extra data the
            // module returns with its info.
            byte[] Extra = Encoding.ASCII.GetBytes(PartNumber + "\0" + BoardId + "\0");
            // The second version number appears as ApplicationVersion in the tests. With Answers
            // false the port exists but nothing answers on it.
            return SimulatedDevice.Start(HardwareId, Serial, 0x0102, 0x0203, Extra, Link: Link, Ftdi: false, Answers: Answers);
        }

        private static byte[] Pattern(int Length)
        {
            byte[] Data = new byte[Length];
            // Seeded with the length, so the same length always gives the same bytes, and images
            // of different lengths differ.
            new Random(Length).NextBytes(Data);
            return Data;
        }

        [Fact]
        public void TpmsRepeaterConnectsReadsItsInfoAndTakesAnApplication()
        {
            using (SimulatedDevice Device = StartModule(TpmsRepeater, "123456", "TR-100", "RPTR-B2"))
            {
                TpmsRptrComm Comm = new TpmsRptrComm(Link);
                List<PacketWrittenEventArgs> Packets = new List<PacketWrittenEventArgs>();
                byte[] Application = Pattern(1000);

                Assert.True(Comm.ConnectToTpmsRptr());
                Assert.Equal("123456", Comm.ConnectedDeviceInfo.SerialNumberStr);
                Assert.Equal("TR-100", Comm.ConnectedDeviceInfo.PartNumber);
                Assert.Equal(0x0203u, Comm.ConnectedDeviceInfo.ApplicationVersion);
                Assert.Equal(0x0630u, Comm.ConnectedDeviceInfo.HardwareVersion);
                Assert.Equal("RPTR-B2", Comm.UsbDeviceTypeInfo.BoardId);
                Assert.Equal(ProductTypes.TpmsRptr, Comm.ConnectedProductType);

                // Subscribed after connecting, so only the packets of the application write are
                // counted.
                Comm.PacketWritten += ea => Packets.Add(ea);
                Assert.True(Comm.WriteFileToDevice(PcLink_2_0.DeviceWriteTypes.ApplicationCodeWrite, ref Application));
                Comm.DisconnectFromDevice(true);

                Assert.Equal(Application, Device.ReadFile("program.bin"));
                // The 1000-byte application goes out in nine packets, and the last one reports 100
                // percent.
                Assert.Equal(9, Packets.Count);
                Assert.Equal(100, Packets.Last().PercentageWritten);
            }
        }

        [Fact]
        public void PowerStayTakesItsSerialAndPartNumberAndStartsItsApplication()
        {
            // The module starts with serial 0 and an empty part number, so the values read back
            // after reconnecting can only come from WriteSerialAndPartNumber.
            using (SimulatedDevice Device = StartModule(PowerStay, "0", "", "PS-A"))
            {
                // Gives the module an application image before StartApplication is called.
                File.WriteAllBytes(Device.PathOf("program.bin"), Pattern(200));
                PowerStayComm Comm = new PowerStayComm(Link);

                Assert.True(Comm.ConnectToPowerStay());
                Assert.True(Comm.WriteSerialAndPartNumber(4021, "PS-200"));
                Assert.True(Comm.StartApplication());
                Comm.DisconnectFromDevice(true);

                // A second comm object reconnects, so the serial and part number are read from the
                // module and not from the first object's state; the board ID stays the one the
                // module started with.
                PowerStayComm Again = new PowerStayComm(Link);
                Assert.True(Again.ConnectToPowerStay());
                Assert.Equal("4021", Again.ConnectedDeviceInfo.SerialNumberStr);
                Assert.Equal("PS-200", Again.ConnectedDeviceInfo.PartNumber);
                Assert.Equal("PS-A", Again.UsbDeviceTypeInfo.BoardId);
                Again.DisconnectFromDevice(true);
                Assert.Contains("application started", Device.Log);
            }
        }

        [Fact]
        public void InlineCalibratorReportsItsDetailsAndKeepsAMasterParameterFile()
        {
            using (SimulatedDevice Device = StartModule(Isc, "700123", "ISC-4", "02.01"))
            {
                IscComm Comm = new IscComm(Link);
                IscComm.MasterParm Written = new IscComm.MasterParm();
                IscComm.MasterParm ReadBack = new IscComm.MasterParm();

                Assert.Equal(IscComm.ConnectToModuleReturnCodes.Connected, Comm.ConnectToModule());
                Assert.True(Comm.ConnectedToInLine);
                Assert.Equal(ProductTypes.ScalerV1, Comm.ConnectedProductType);
                Assert.Equal(700123, Comm.InlineDeviceDetails.SerialNumberInt);
                Assert.Equal("ISC-4", Comm.InlineDeviceDetails.PartNumber);
                Assert.Equal(0x0740, Comm.InlineDeviceDetails.Hardware.HardwareId);
                Assert.Equal("02.01", Comm.InlineDeviceDetails.Hardware.HardwareVersion);
                // The application version passed as 0x0203 is shown as the string 2.03.
                Assert.Equal("2.03", Comm.InlineDeviceDetails.Software.ApplicationVersionString);
                Assert.True(Comm.InlineDeviceDetails.Software.HasCore);
                // A new module holds no master parameter file until one is written.
                Assert.False(Comm.InlineDeviceDetails.HasValidMasterParmFile);

                Encoding.ASCII.GetBytes("2015 Ford F-150").CopyTo(Written.Name, 0);
                Written.AltCnt = 1;
                Written.AltTab[0].Id = 0x3D1;
                Written.AltTab[0].Scaler = 1180;
                // The signature marks the programmed values as set; the name was copied into the
                // fixed Name array from index 0.
                Written.ProgrammedValues.Signature = IscComm.PROGRAMMED_VALUES_SIGNATURE;
                Written.ProgrammedValues.OverallRatio = 1250;
                Written.ProgrammedValues.NewGearRatioStr = "4.10";
                Written.ProgrammedValues.GearsAreNonStock = true;
                Assert.True(Comm.WriteMasterParameterToModule(Written));
                Assert.True(Comm.ReadMasterParm(ref ReadBack));
                Comm.DisconnectFromDevice();

                // The module's file must equal the little-endian image of what was written, byte
                // for byte.
                Assert.Equal(Written.ToImage(true), Device.ReadFile("params.bin"));
                Assert.Equal("2015 Ford F-150", ReadBack.GetName());
                Assert.Equal(1180u, ReadBack.AltTab[0].Scaler);
                // The gear ratio typed as 4.10 reads back as 4.1.
                Assert.Equal("4.1", ReadBack.ProgrammedValues.NewGearRatioStr);
                Assert.True(ReadBack.ProgrammedValues.GearsAreNonStock);
                Assert.True(Comm.InlineDeviceDetails.HasValidMasterParmFile);
                // After the write, the comm's own details are updated: an OverallRatio of 1250
                // shows as a scaler of 1.25.
                Assert.Equal(1.25F, Comm.InlineDeviceDetails.ProgrammedScaler);
                Assert.Equal("2015 Ford F-150", Comm.InlineDeviceDetails.ProgrammedConfigurationName);
            }
        }

        [Fact]
        public void AnalogCalibratorReadsItsFlashAndTakesAnApplication()
        {
            using (SimulatedDevice Device = StartModule(Hasc, "880001", "HASC-2", "01.00"))
            {
                byte[] Program = Pattern(300);
                byte[] Application = Pattern(500);
                // Preloads the program and a 64-byte EEPROM file so the flash read has known
                // contents to return.
                File.WriteAllBytes(Device.PathOf("program.bin"), Program);
                File.WriteAllBytes(Device.PathOf("files/eeprom.bin"), Pattern(64));
                AnalogSpeedometerDeviceComm Comm = new AnalogSpeedometerDeviceComm(Link);
                List<int> Started = new List<int>();
                List<int> Segments = new List<int>();
                int Finished = 0;
                bool WriteSucceeded = false;
                byte[] Main, Data, Eeprom, Manufacturing;

                Assert.Equal(AnalogSpeedometerDeviceComm.ConnectToModuleReturnCodes.ValidAnalogSpeedoModuleConnected, Comm.ConnectToModule(true));
                Assert.Equal("880001", Comm.DeviceDetails.SerialNumber);

                Comm.FlashReadStarted += ea => Started.Add(ea.SizeToRead);
                Comm.FlashSegmentRead += ea => Segments.Add(ea.TotalSizeRead);
                Comm.FlashReadFinished += ea => Finished++;
                // ReadFlash reads four areas in turn (main, data, EEPROM and manufacturing info),
                // raising one started event per area with its size, segment events as it goes, and
                // one finished event at the end.
                Assert.True(Comm.ReadFlash(out Main, out Data, out Eeprom, out Manufacturing));
                Assert.Equal(Program, Main);
                // No parameter file has been written, so the data area reads as MASTER_PARM_SIZE
                // bytes of 0xFF.
                Assert.Equal(Enumerable.Repeat((byte)0xFF, IscComm.MASTER_PARM_SIZE).ToArray(), Data);
                Assert.Equal(Device.ReadFile("files/eeprom.bin"), Eeprom);
                Assert.Equal(Device.ReadFile("info.bin"), Manufacturing);
                // Sizes per area: 300 for the program file, 448 for the data area, 64 for the
                // EEPROM, and whatever info.bin holds.
                Assert.Equal(new[] { 300, 448, 64, Manufacturing.Length }, Started);
                // Segment totals rise in 128-byte steps and the last step is the remainder: 128,
                // 256, then 300.
                Assert.Equal(new[] { 128, 256, 300 }, Segments.Take(3));
                Assert.Equal(1, Finished);

                // Set only when the write finishes successfully with all 500 bytes written.
                Comm.WriteDataFinished += ea => WriteSucceeded = ea.Success && ea.TotalBytesWritten == 500;
                Assert.True(Comm.WriteMainApplicationToModule(Application, AnalogSpeedometerDeviceComm.AnalogSpeedoDeviceApplicationTypes.Application));
                // The reset gets no reply data; the module writes it to its log.
                Comm.ResetViaCommandWithNoReturnData();
                Comm.DisconnectFromDevice();

                Assert.True(WriteSucceeded);
                Assert.Equal(Application, Device.ReadFile("program.bin"));
                Assert.Contains("reset", Device.Log);
            }
        }

        /// <summary>
        /// Each comm class accepts only its own family, so detection tells them apart.
        /// </summary>
        [Theory]
        [InlineData("tpms", PowerStay)]
        [InlineData("powerstay", TpmsRepeater)]
        [InlineData("isc", Hasc)]
        [InlineData("hasc", Isc)]
        public void AModuleOfAnotherFamilyIsRefused(string CommClass, ushort HardwareId)
        {
            // The class under test never matches the family that was started: TPMS against
            // PowerStay and the reverse, inline against analog and the reverse.
            using (SimulatedDevice Device = StartModule(HardwareId, "1", "P", "B"))
            {
                Assert.False(Connect(CommClass));
            }
        }

        /// <summary>
        /// A port that is not there, and a port where nothing answers: the connect fails and no
        /// exception escapes.
        /// </summary>
        [Theory]
        [InlineData("tpms", false)]
        [InlineData("isc", false)]
        [InlineData("tpms", true)]
        [InlineData("hasc", true)]
        public void WithNoModuleTheConnectFails(string CommClass, bool SilentPort)
        {
            // Silent: a module that never answers sits on the link. Otherwise nothing is started,
            // and the port path does not exist.
            if (SilentPort)
            {
                using (SimulatedDevice Device = StartModule(TpmsRepeater, "1", "P", "B", Answers: false))
                {
                    Assert.False(Connect(CommClass));
                }
            }
            else
            {
                Assert.False(Connect(CommClass));
            }
        }

        /// <summary>
        /// Builds the named comm class on the link, tries to connect and returns whether that
        /// worked, disconnecting in finally every time; any name other than the three listed
        /// selects the analog class.
        /// </summary>
        private static bool Connect(string CommClass)
        {
            switch (CommClass)
            {
                case "tpms":
                    TpmsRptrComm Tpms = new TpmsRptrComm(Link);
                    try { return Tpms.ConnectToTpmsRptr(); } finally { Tpms.DisconnectFromDevice(true); }
                case "powerstay":
                    PowerStayComm PowerStayModule = new PowerStayComm(Link);
                    try { return PowerStayModule.ConnectToPowerStay(); } finally { PowerStayModule.DisconnectFromDevice(true); }
                case "isc":
                    IscComm Inline = new IscComm(Link);
                    // For the two calibrator classes, the connect counts as made when the code is
                    // Success or the class reports ConnectedToInLine.
                    try { return Inline.ConnectToModule() == IscComm.ConnectToModuleReturnCodes.Success || Inline.ConnectedToInLine; } finally { Inline.DisconnectFromDevice(); }
                default:
                    AnalogSpeedometerDeviceComm Analog = new AnalogSpeedometerDeviceComm(Link);
                    try { return Analog.ConnectToModule(true) == AnalogSpeedometerDeviceComm.ConnectToModuleReturnCodes.Success || Analog.ConnectedToInLine; } finally { Analog.DisconnectFromDevice(); }
            }
        }
    }

    /// <summary>
    /// The master parameter file: its byte layout and the checksum that ValidateMasterParameterFile
    /// checks before the calibrator screens read a file from the database.
    /// </summary>
    public class MasterParameterFileTests
    {
        /// <summary>
        /// A parameter block with a name, a CAN speed, two alternates with only the second filled,
        /// a configuration ID and GPS scale mode; each of these fields sits at a different offset
        /// in the image.
        /// </summary>
        private static IscComm.MasterParm Sample()
        {
            IscComm.MasterParm Parm = new IscComm.MasterParm();
            Encoding.ASCII.GetBytes("2012 Jeep Wrangler").CopyTo(Parm.Name, 0);
            Parm.CANSpeed.Speed = 0xBADFADE;
            Parm.AltCnt = 2;
            Parm.AltTab[1].Id = 0x370;
            Parm.AltTab[1].Len = 2;
            Parm.ProgrammedValues.ConfigurationId = 77;
            Parm.ProgrammedValues.ScaleMode = IscComm.TireAndGearInfo.ScaleModes.GpsMode;
            return Parm;
        }

        [Fact]
        public void TheImageHoldsEachFieldAtItsPlaceAndEndsWithTheSumOfItsWords()
        {
            byte[] Image = Sample().ToImage(true);
            uint Sum = 0;
            // Adds the first 111 four-byte words (bytes 0 to 443) and lets the uint wrap; the word
            // at 444 must hold that sum.
            for (int i = 0; i < 444; i += 4)
            {
                Sum += BitConverter.ToUInt32(Image, i);
            }

            Assert.Equal(448, Image.Length);
            // BitConverter reads in the host's byte order, which matches ToImage(true) on a
            // little-endian host. Offsets: magic at 0, name at 4, CAN speed at 36, alternate count
            // at 60, and the alternate table at 64 with 24-byte entries, so the second ID is at 88
            // and its length byte at 97; configuration ID at 304.
            Assert.Equal(IscComm.MASTER_PARM_MAGIC_NUMBER, BitConverter.ToUInt32(Image, 0));
            Assert.Equal("2012 Jeep Wrangler", Encoding.ASCII.GetString(Image, 4, 18));
            Assert.Equal(0xBADFADEu, BitConverter.ToUInt32(Image, 36));
            Assert.Equal(2u, BitConverter.ToUInt32(Image, 60));
            Assert.Equal(0x370u, BitConverter.ToUInt32(Image, 64 + 24));
            Assert.Equal(2, Image[64 + 24 + 9]);
            Assert.Equal(77u, BitConverter.ToUInt32(Image, 304));
            Assert.Equal(Sum, BitConverter.ToUInt32(Image, 444));
        }

        [Theory]
        [InlineData("valid", true)]
        [InlineData("one byte changed", false)]
        [InlineData("read in the other byte order", false)]
        [InlineData("too short", false)]
        [InlineData("erased", false)]
        public void OnlyAWholeFileWithItsChecksumIsValid(string Case, bool Valid)
        {
            byte[] Image = Sample().ToImage(true);
            bool LittleEndian = true;
            switch (Case)
            {
                case "one byte changed":
                    // Flipping the low bit of a byte inside the summed words changes the sum, so
                    // the stored checksum no longer matches.
                    Image[100] ^= 0x01;
                    break;
                case "read in the other byte order":
                    // The same bytes read as big-endian decode to different words, and the check
                    // fails.
                    LittleEndian = false;
                    break;
                case "too short":
                    // One byte short of the 448 the layout needs.
                    Array.Resize(ref Image, 447);
                    break;
                case "erased":
                    // Every byte is 0xFF, as the analog calibrator's data area reads before
                    // anything is written.
                    Image = Enumerable.Repeat((byte)0xFF, 448).ToArray();
                    break;
            }
            Assert.Equal(Valid, IscComm.ValidateMasterParameterFile(Image, LittleEndian));
        }

        [Fact]
        public void AFileReadBackGivesTheSameValuesAndTheAnalogNameKeeps32Characters()
        {
            // Builds an inline block back from the Sample image.
            IscComm.MasterParm Inline = new IscComm.MasterParm(Sample().ToImage(true), true);
            AnalogSpeedometerDeviceComm.MasterParm Analog = new AnalogSpeedometerDeviceComm.MasterParm();
            Analog.Name = "2019 Chevrolet Silverado 1500 LT Crew Cab";
            Analog.ScaleFactor = 1091;
            Analog.ProgrammedValues.GpsMode = AnalogSpeedometerDeviceComm.TireAndGearInfo.GPSModes.FineTune;
            // The image round trip cuts the 41-character name to its first 32 characters.
            AnalogSpeedometerDeviceComm.MasterParm AnalogBack = new AnalogSpeedometerDeviceComm.MasterParm(Analog.ToImage(true), true);

            Assert.True(Inline.IsValid);
            Assert.Equal("2012 Jeep Wrangler", Inline.GetName());
            Assert.Equal(0x370u, Inline.AltTab[1].Id);
            // Sample's GPS scale mode reads back as GpsModeEnabled.
            Assert.True(Inline.ProgrammedValues.GpsModeEnabled);
            Assert.True(AnalogBack.IsValid);
            Assert.Equal("2019 Chevrolet Silverado 1500 LT", AnalogBack.Name);
            Assert.Equal(1091u, AnalogBack.ScaleFactor);
            Assert.True(AnalogBack.ProgrammedValues.GpsMode_FineTune);
            Assert.False(new IscComm.MasterParm(new byte[448], true).IsValid);
        }
    }
}
