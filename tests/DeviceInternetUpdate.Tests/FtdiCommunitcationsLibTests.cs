/*
 * Drives the device detector and the Interceptor, React, inline speedometer and PP4 link classes
 * against SimulatedDevice instances, each seeded with files that the link then reads back or
 * overwrites. The Start helpers write a device's params.bin, isc.txt, pp4.txt or program.bin
 * before any link connects, so the data a test asserts is fixed before the connection is made.
 * Each test connects, reads, writes and disconnects, then checks the device's files through
 * ReadFile and PathOf. Disposing each device ends it, so every test wraps its devices in using
 * blocks. The collection attribute makes these tests share the SimulatedDevice collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FtdiCommunitcationsLib;
using FtdiCommunitcationsLib.DataClasses;
using FtdiCommunitcationsLib.Enums;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// 003: device detection (DeviceDetectFtdiComm.GetConnectedDevices) and the Interceptor, React,
    /// inline speedometer and PP4 FTDI links, against simulated devices behind the FTDI stand-in and
    /// on serial ptys, as the main form and frmILSCMFirmwareUpdateTool use them.
    /// </summary>
    [Collection(SimulatedDevice.Collection)]
    public class FtdiCommunitcationsLibTests
    {
        /// <summary>
        /// USB product ids passed to SimulatedDevice.Start; the detector must map each one to the
        /// PrirovikDeviceTypes value the detection test expects.
        /// </summary>
        private const ushort Nxcad = 0x0100;
        private const ushort Pp4 = 0x0410;
        private const ushort TpmsRepeater = 0x0630;
        private const ushort Isc2 = 0x0742;
        private const ushort Interceptor = 0x0860;
        private const ushort React = 0x0870;
        /// <summary>
        /// Serial pty for the TPMS repeater, which is started without FTDI, so the detection test
        /// finds it by port name instead of FTDI serial number.
        /// </summary>
        private const string TpmsLink = "/dev/ttyUSB58";

        /// <summary>
        /// Repeatable test data: the generator is seeded with the length, so two calls with one
        /// length give identical bytes and calls with different lengths give different ones.
        /// </summary>
        private static byte[] Pattern(int Length)
        {
            byte[] Data = new byte[Length];
            new Random(Length).NextBytes(Data);
            return Data;
        }

        /// <summary>
        /// ModuleType goes in the first byte of params.bin. The tests use 2 where the link must
        /// report APP mode and 4 where detection must report InterceptorMap.
        /// </summary>
        private static SimulatedDevice StartInterceptor(byte ModuleType, string ChipType = "FT_DEVICE_232R", string ComPort = "COM5")
        {
            SimulatedDevice Device = SimulatedDevice.Start(Interceptor, "IC000777", ChipType: ChipType, ComPort: ComPort);
            // After the module type come NUL-terminated strings: serial, part number, then the
            // three versions that the production data test reads back as bootloader 1.0, firmware
            // 2.5 and tune id 12.3.
            File.WriteAllBytes(Device.PathOf("params.bin"),
                new byte[] { ModuleType }.Concat(Encoding.ASCII.GetBytes("IC000777\0IC-APP-1\0" + "1.0\0" + "2.5\0" + "12.3\0")).ToArray());
            return Device;
        }

        /// <summary>
        /// Defaults to an X-series chip. InterceptorTestRejectsAnotherFamily passes FT_DEVICE_232R
        /// so that only the family, not the chip, sets this device apart from an Interceptor.
        /// </summary>
        private static SimulatedDevice StartReact(string ChipType = "FT_DEVICE_X_SERIES", string ComPort = "COM5")
        {
            // The bytes and the two strings "RX-200" and "Street" are the info data that the React
            // test reads back through ConnectedDeviceinfo as part number, personality and
            // settings.
            byte[] Extra = new byte[] { 0x01, 0x04, 1, 0x23, 1, 1, 2 }.Concat(Encoding.ASCII.GetBytes("RX-200\0Street\0")).ToArray();
            return SimulatedDevice.Start(React, "RE004242", 0x0102, 0x0305, Extra, ChipType: ChipType, ComPort: ComPort);
        }

        private static SimulatedDevice StartIsc(bool ApplicationValid)
        {
            // The serial is numeric because PartInfo.SerialNumber is read as an unsigned integer
            // (31337). The extra strings are the part number "ISC-2" and the hardware version
            // "02.01".
            SimulatedDevice Device = SimulatedDevice.Start(Isc2, "31337", InfoExtra: Encoding.ASCII.GetBytes("ISC-2\0" + "02.01\0"));
            // The two versions are what SoftwareInfo later shows as "01.02.03" and "01.00.00".
            File.WriteAllLines(Device.PathOf("isc.txt"), new[] { "ApplicationVersion=0x010203", "CoreVersion=0x010000" });
            // A module counts as having a valid application only when program.bin exists. Without
            // it, ApplicationIsValid is false and the application version reads 0.
            if (ApplicationValid)
            {
                File.WriteAllBytes(Device.PathOf("program.bin"), new byte[] { 1 });
            }
            return Device;
        }

        private static SimulatedDevice StartPp4()
        {
            SimulatedDevice Device = SimulatedDevice.Start(Pp4, "PP4-0042");
            // The part number the detector and TestForConnectedPP4Device report for a PP4 tuner
            // comes only from this file.
            File.WriteAllLines(Device.PathOf("pp4.txt"), new[] { "PartNumber=CTS-4100" });
            return Device;
        }

        #region Detection

        /// <summary>
        /// One device of each family is on the bench at once, so the detector has to tell them
        /// apart by product id and report each device's own serial, part number and port.
        /// </summary>
        [Fact]
        public void GetConnectedDevicesReportsEachDeviceOfTheBench()
        {
            using (SimulatedDevice NxcadModule = SimulatedDevice.Start(Nxcad, "NX000123", ChipType: "FT_DEVICE_X_SERIES", ComPort: "COM11"))
            using (SimulatedDevice ReactModule = StartReact(ComPort: "COM12"))
            using (SimulatedDevice InterceptorModule = StartInterceptor(4, ComPort: "COM13"))
            using (SimulatedDevice InlineModule = StartIsc(true))
            using (SimulatedDevice Pp4Tuner = StartPp4())
            using (SimulatedDevice Repeater = SimulatedDevice.Start(TpmsRepeater, "123456", 0x0102, 0x0203,
                Encoding.ASCII.GetBytes("TR-100\0RPTR-B2\0"), Link: TpmsLink, Ftdi: false))
            {
                DeviceDetectFtdiComm Detect = new DeviceDetectFtdiComm();
                List<string> Messages = new List<string>();
                // Collects the detector's progress messages and returns false to each one; the
                // last assertion looks for the device count among them.
                Detect.DoEventsWithReturn += Message => { Messages.Add(Message); return false; };

                ConnectedDeviceInfo[] Found = Detect.GetConnectedDevices();

                // Six entries means the non-FTDI repeater is counted alongside the five FTDI
                // devices and nothing is reported twice.
                Assert.Equal(6, Found.Length);
                ConnectedDeviceInfo Nx = Found.Single(d => d.FtdiSerialNumber == NxcadModule.FtdiSerialNumber);
                Assert.Equal(PrirovikDeviceTypes.NXCAD, Nx.PrirovikDeviceType);
                Assert.Equal("NX000123", Nx.DeviceSerialNumber);
                Assert.Equal("COM11", Nx.ComportName);
                ConnectedDeviceInfo Re = Found.Single(d => d.FtdiSerialNumber == ReactModule.FtdiSerialNumber);
                Assert.Equal(PrirovikDeviceTypes.ReactTuner, Re.PrirovikDeviceType);
                Assert.Equal("RE004242", Re.DeviceSerialNumber);
                Assert.Equal("RX-200", Re.DevicePartNumber);
                Assert.Equal("COM12", Re.ComportName);
                ConnectedDeviceInfo Ic = Found.Single(d => d.FtdiSerialNumber == InterceptorModule.FtdiSerialNumber);
                Assert.Equal(PrirovikDeviceTypes.InterceptorMap, Ic.PrirovikDeviceType);
                // Both assertions pass only if InterceptorMap and IC3Common share one enum value.
                Assert.Equal(PrirovikDeviceTypes.IC3Common, Ic.PrirovikDeviceType);
                Assert.Equal("IC000777", Ic.DeviceSerialNumber);
                Assert.Equal("IC-APP-1", Ic.DevicePartNumber);
                Assert.Equal("COM13", Ic.ComportName);
                Assert.True(Ic.IsFtdi);
                // The repeater is matched on its pty path, and IsFtdi must be false for it.
                ConnectedDeviceInfo Tp = Found.Single(d => d.ComportName == TpmsLink);
                Assert.Equal(PrirovikDeviceTypes.TpmsRepeater, Tp.PrirovikDeviceType);
                Assert.Equal("123456", Tp.DeviceSerialNumber);
                Assert.False(Tp.IsFtdi);
                ConnectedDeviceInfo Isc = Found.Single(d => d.FtdiSerialNumber == InlineModule.FtdiSerialNumber);
                Assert.Equal(PrirovikDeviceTypes.InlineSpeedoCalV2, Isc.PrirovikDeviceType);
                ConnectedDeviceInfo Tuner = Found.Single(d => d.FtdiSerialNumber == Pp4Tuner.FtdiSerialNumber);
                Assert.Equal(PrirovikDeviceTypes.CtsTuner, Tuner.PrirovikDeviceType);
                Assert.Equal("PP4-0042", Tuner.DeviceSerialNumber);
                Assert.Equal("CTS-4100", Tuner.DevicePartNumber);
                // The count in this message has to match the number of devices returned.
                Assert.Contains(Messages, m => m.StartsWith("Found 6 Tuner Device(s)"));
            }
        }

        [Fact]
        public void GetConnectedDevicesOnAnEmptyBenchIsEmpty()
        {
            // With no device started, GetConnectedDevices returns an empty array rather than null
            // and does not throw.
            DeviceDetectFtdiComm Detect = new DeviceDetectFtdiComm();
            Detect.DoEventsWithReturn += Message => false;

            Assert.Empty(Detect.GetConnectedDevices());
        }

        /// <summary>
        /// The detector's names reach StartUpdateProcess's branches
        /// (frmDeviceUpdateApplicationMain.StartAndStatusLogs.cs).
        /// </summary>
        [Theory]
        [InlineData(PrirovikDeviceTypes.PP4, PrirovikDeviceTypes.CtsTuner)]
        [InlineData(PrirovikDeviceTypes.ReactApp, PrirovikDeviceTypes.ReactTuner)]
        [InlineData(PrirovikDeviceTypes.Spectrum, PrirovikDeviceTypes.ProSpectrum)]
        [InlineData(PrirovikDeviceTypes.A1, PrirovikDeviceTypes.PrMe20)]
        [InlineData(PrirovikDeviceTypes.InterceptorApp, PrirovikDeviceTypes.Interceptor)]
        [InlineData(PrirovikDeviceTypes.InlineSpeedoCalV1, PrirovikDeviceTypes.InlineHpTuner)]
        [InlineData(PrirovikDeviceTypes.InlineSpeedoCalV2, PrirovikDeviceTypes.StackedHpTuner)]
        [InlineData(PrirovikDeviceTypes.InlineSpeedoCalV4, PrirovikDeviceTypes.PcmHpTuner)]
        [InlineData(PrirovikDeviceTypes.AnalogSpeedoDevice1, PrirovikDeviceTypes.HascV2OrGreater)]
        public void DetectedNamesAreTheDispatchersNames(PrirovikDeviceTypes Detected, PrirovikDeviceTypes Dispatched)
        {
            // Passes only when the two enum names share one value, so a detector type and a
            // dispatcher type cannot drift apart. None of them may equal UnkownDevice.
            Assert.Equal(Dispatched, Detected);
            Assert.NotEqual(PrirovikDeviceTypes.UnkownDevice, Detected);
        }

        #endregion

        #region Interceptor

        /// <summary>
        /// Module type 2 makes the device connect as APP. Setting the reprogram flag moves it to
        /// APP_USB_2, and only then is an application write accepted.
        /// </summary>
        [Fact]
        public void InterceptorReadsProductionDataAndTakesAnApplicationAfterTheReprogramFlag()
        {
            using (SimulatedDevice Device = StartInterceptor(2))
            {
                InterceptorFtdiComm Comm = new InterceptorFtdiComm();
                List<FilePacketWrittenEventArgs> Packets = new List<FilePacketWrittenEventArgs>();
                // 1000 bytes past APPLICATION_FILE_BOOTLOADER_SIZE. Only those 1000 bytes reach
                // program.bin, and the packet totals count only them.
                byte[] File = Pattern(InterceptorFtdiComm.APPLICATION_FILE_BOOTLOADER_SIZE + 1000);

                // ConnectToDeviceBySerialNumber opens the device named here, so this must be set
                // before connecting.
                Comm.FtdiSerialNumber = Device.FtdiSerialNumber;
                Assert.Equal(ConnectToDeviceReturnCodes.Success, Comm.ConnectToDeviceBySerialNumber(true, true, false));
                Assert.Equal(ConnectedDeviceTypes.APP, Comm.ConnectedDeviceType);
                ProductionData Data = Comm.ReadProductionDataBySerialNumber(true);
                Assert.Equal(ReadProductionDataReturnCodes.UnitReadOk, Data.ReturnCode);
                Assert.Equal("IC000777", Data.SerialNumberForDisplay);
                Assert.Equal("IC-APP-1", Data.PartNumber);
                Assert.Equal("1.0", Data.BootloaderVersion);
                Assert.Equal("2.5", Data.FirmwareVersion);
                Assert.Equal("12.3", Data.TuneId);

                // Without this step the same write is refused (see the AppWithoutReprogramFlag
                // case below).
                Assert.True(Comm.SetReprogramFlag());
                Assert.Equal(ConnectedDeviceTypes.APP_USB_2, Comm.ConnectedDeviceType);
                // The handler is attached after the flag and returns false, so the write runs to
                // the end and Packets holds only the application's packets.
                Comm.FilePacketWritten += ea => { Packets.Add(ea); return false; };
                Assert.True(Comm.WriteApplicationFileToAppDevice(ref File));
                Comm.DisconnectFromDevice();

                // The bootloader prefix of the file is skipped, and the device stores exactly the
                // rest.
                Assert.Equal(File.Skip(InterceptorFtdiComm.APPLICATION_FILE_BOOTLOADER_SIZE).ToArray(), Device.ReadFile("program.bin"));
                Assert.Equal(9, Packets.Count);
                // The final packet reports the whole 1000-byte tail as written out of 1000 to
                // write.
                Assert.Equal(1000, Packets.Last().TotalBytesWritten);
                Assert.Equal(1000, Packets.Last().TotalBytesToWrite);
                // The new application runs: the module is back in application mode.
                Assert.Equal(2, Device.ReadFile("params.bin")[0]);
            }
        }

        /// <summary>
        /// The module keeps nothing it was not meant to take: an APP application while the APP
        /// module runs its application (no reprogram flag), a MAP file to the APP module, a write the
        /// user cancelled from the packet event.
        /// </summary>
        [Theory]
        [InlineData("AppWithoutReprogramFlag")]
        [InlineData("MapFileToAppModule")]
        [InlineData("Cancelled")]
        public void InterceptorFileWriteIsRefused(string Case)
        {
            // Each case uses the same APP module in application mode without the reprogram flag,
            // so only the chosen write differs.
            using (SimulatedDevice Device = StartInterceptor(2))
            {
                InterceptorFtdiComm Comm = new InterceptorFtdiComm();
                byte[] File = Pattern(InterceptorFtdiComm.APPLICATION_FILE_BOOTLOADER_SIZE + 500);
                bool Written;

                // ConnectToDevice searches on its own, without FtdiSerialNumber being set, and
                // must find the single device on the bench.
                Assert.Equal(ConnectToDeviceReturnCodes.Connected, Comm.ConnectToDevice(true, true, true));
                if (Case == "AppWithoutReprogramFlag")
                {
                    Written = Comm.WriteApplicationFileToAppDevice(ref File);
                }
                else if (Case == "MapFileToAppModule")
                {
                    Written = Comm.WriteTuneFileToMapDevice(ref File);
                }
                else
                {
                    // A handler returning true cancels the write. This is the opposite of the
                    // false returned in the successful write test.
                    Comm.FilePacketWritten += ea => true;
                    Written = Comm.WriteTuneFileToAppDevice(ref File);
                }
                Comm.DisconnectFromDevice();

                Assert.False(Written);
                // A refused write leaves neither the program nor the tune file behind on the
                // device.
                Assert.False(System.IO.File.Exists(Device.PathOf("program.bin")));
                Assert.False(System.IO.File.Exists(Device.PathOf("files/tune.bin")));
            }
        }

        [Fact]
        public void InterceptorTestRejectsAnotherFamily()
        {
            // A React family device on the Interceptor's chip type: the family check, not the
            // chip, is what rejects it.
            using (SimulatedDevice Device = StartReact("FT_DEVICE_232R"))
            {
                InterceptorFtdiComm Comm = new InterceptorFtdiComm();
                ProductionData Data = new ProductionData();

                // Unknown shows the device was not accepted as an Interceptor, yet
                // TestForDevicePresent still counts one device on the bench.
                Assert.Equal(ConnectedDeviceTypes.Unknown, Comm.TestForConnectedInterceptorDevice(Device.FtdiSerialNumber, ref Data));
                Assert.Equal(1, Comm.TestForDevicePresent());
            }
        }

        #endregion

        #region React

        /// <summary>
        /// The EEPROM and parameter files are written before connecting, so the full reads must
        /// return exactly these bytes. The application and curve writes then replace program.bin
        /// and files/curves.bin.
        /// </summary>
        [Fact]
        public void ReactConnectsReadsItsMemoriesAndTakesAnApplicationAndATune()
        {
            using (SimulatedDevice Device = StartReact())
            {
                ReactFtdiComm Comm = new ReactFtdiComm(false);
                List<ReactSharedObjects.ReactFilePacketWrittenEventArgs> Packets = new List<ReactSharedObjects.ReactFilePacketWrittenEventArgs>();
                // Different lengths give different patterns, so a read that returned the wrong
                // memory would fail its comparison.
                byte[] Eeprom = Pattern(1024);
                byte[] Parameters = Pattern(720);
                byte[] Application = Pattern(3000);
                byte[] TuneFile = Pattern(700);
                System.IO.File.WriteAllBytes(Device.PathOf("files/eeprom.bin"), Eeprom);
                System.IO.File.WriteAllBytes(Device.PathOf("params.bin"), Parameters);

                // Unlike ReactReadsNothingWhileLocked, the last argument is true here, and the
                // memory reads below depend on it.
                Assert.Equal(ConnectToDeviceReturnCodes.FTD2XX_Net_Wrapper_Successfully_Opened_Port,
                    Comm.SearchAndConnectToDevice(Device.FtdiSerialNumber, false, true, true));
                ReactDeviceInfo Info = Comm.ConnectedDeviceinfo;
                Assert.Equal("RE004242", Info.SerialNumber);
                Assert.Equal("RX-200", Info.PartNumber);
                Assert.Equal(0x0305u, Info.AppVersion);
                Assert.Equal(React, Info.HardwareId);
                Assert.Equal(0x0104u, Info.PclVersion);
                Assert.Equal(0x23, Info.RawPersonalityTypeValue);
                Assert.Equal(3, Info.Personality);
                Assert.Equal("Street", Info.PersonalityDescription);
                Assert.Equal(ReactSharedObjects.OnOff.On, Info.DataLogging);
                Assert.Equal(ReactSharedObjects.LedAutoOffSettings.AutoOffIsOn, Info.LedSetting);

                Assert.Equal(Eeprom, Comm.ReadFullEEPROMFromModule());
                Assert.Equal(Parameters, Comm.ReadFullParameterDatabaseFromModule());

                Comm.PackerWrittenToDevice += ea => Packets.Add(ea);
                Assert.True(Comm.WriteApplicationToProgramMemory(ref Application));
                // The tune bytes are parsed into an RtcDataSet and converted back to the curve
                // byte array that WriteCurveDataSetToModule sends. The device later holding
                // exactly TuneFile shows that this round trip keeps the bytes.
                ReactDataManager.RtcDataSet DataSet = (ReactDataManager.RtcDataSet)ReactDataManager.RtcTools.GetRtcObjectFromFile(ref TuneFile);
                byte[] Curves = ReactDataManager.ReactCommTools.ConvertRtcDataSetToByteArray(ref DataSet);
                Assert.True(Comm.WriteCurveDataSetToModule(ref Curves));
                Comm.DisconnectFromDevice();

                // DisconnectFromDevice clears the cached device info.
                Assert.Null(Comm.ConnectedDeviceinfo);
                // Only the first 3000 bytes are compared, because program.bin may extend past the
                // application that was written.
                Assert.Equal(Application, Device.ReadFile("program.bin").Take(3000).ToArray());
                Assert.Equal(TuneFile, Device.ReadFile("files/curves.bin"));
                // The 25th packet is the one that completes the 3000-byte application. The packets
                // after it belong to the curve write, whose last packet reports 700 bytes.
                Assert.Equal(3000u, Packets[24].ActualBytesWritten);
                Assert.Equal(700u, Packets.Last().ActualBytesWritten);
            }
        }

        /// <summary>
        /// Without the unlock (FullConnect false) the module refuses its memories.
        /// </summary>
        [Fact]
        public void ReactReadsNothingWhileLocked()
        {
            using (SimulatedDevice Device = StartReact())
            {
                ReactFtdiComm Comm = new ReactFtdiComm(false);

                // The last argument false leaves the module locked. The connect still returns
                // Connected, but the EEPROM read returns an empty array instead of failing.
                Assert.Equal(ConnectToDeviceReturnCodes.Connected, Comm.SearchAndConnectToDevice(Device.FtdiSerialNumber, true, true, false));
                Assert.Empty(Comm.ReadFullEEPROMFromModule());
                Comm.DisconnectFromDevice();
            }
        }

        #endregion

        #region Inline speedometer and PP4

        [Fact]
        public void InlineSpeedoConnectsReadsTheModuleAndTakesAnApplicationAndItsConfiguration()
        {
            using (SimulatedDevice Device = StartIsc(true))
            {
                InlineSpeedoFtdiComm Comm = new InlineSpeedoFtdiComm();
                SerializationInfo PartInfo = new SerializationInfo();
                VersionInfo Version = new VersionInfo();
                Device.MasterParm Parm = new Device.MasterParm();
                Device.MasterParm Written = new Device.MasterParm();
                List<InlineSpeedometerFilePacketWrittenEventArgs> Packets = new List<InlineSpeedometerFilePacketWrittenEventArgs>();
                byte[] Application = Pattern(2000);

                // The structure is initialised first, then a few fields are set, so the
                // checksummed bytes stored in params.bin are not the defaults. A read of the
                // defaults would therefore fail the comparison below.
                InlineSpeedometer.InitMasterParamStructure(ref Written);
                Encoding.ASCII.GetBytes("Truck 4.10").CopyTo(Written.Name, 0);
                Written.Pad[0] = 77;
                Written.AltCnt = 1;
                Written.AltTab[0].Id = 0x1234;
                Written.AltTab[0].Scaler = 1250;
                System.IO.File.WriteAllBytes(Device.PathOf("params.bin"), Written.ToByteArrayWithChecksum);

                // The inline speedometer search finds the device on its own and records its FTDI
                // serial in ConnectedFTDISerialNumber.
                Assert.Equal(ConnectToDeviceReturnCodes.INLINE_SPPED_CONNECT_RC_SUCCESS, Comm.SearchAndConnectToDevice(true, true, true, true));
                Assert.Equal(InlineSpeedoConnectedDeviceTypes.CONNECTED_DEVICE_TYPE_ISC2, Comm.ConnectedDeviceType);
                Assert.Equal(Device.FtdiSerialNumber, Comm.ConnectedFTDISerialNumber);
                Assert.Equal(ReadPartInfoReturnCodes.PART_READ_RC_SUCCESS, Comm.GetPartInfoFromDevice(ref PartInfo, false, false));
                Assert.Equal(31337u, PartInfo.SerialNumber);
                Assert.Equal("ISC-2", PartInfo.PartNumber);
                Assert.Equal(ReadVersionInfoReturnCodes.VERSION_READ_RC_SUCCESS, Comm.GetVersionInfoFromDevice(ref Version, false, false));
                // SoftwareInfo splits the packed version numbers. 0x010203 becomes "01.02.03", and
                // the core value 0x010000 gives HasCore and "01.00.00".
                SoftwareInfo Software = new SoftwareInfo(Version.SoftwareVersion);
                Assert.Equal("01.02.03", Software.ApplicationVersionString);
                Assert.True(Software.HasCore);
                Assert.Equal("01.00.00", Software.CoreVersionString);
                Assert.Equal("02.01", new string(Version.HardwareVersion).TrimEnd('\0'));
                Assert.Equal(ReadMasterParmReturnCodes.MASTER_PARM_RC_SUCCESS, Comm.GetMasterParmFromDevice(ref Parm, false, false));
                // The parameters come back byte for byte, checksum included.
                Assert.Equal(Written.ToByteArrayWithChecksum, Parm.ToByteArrayWithChecksum);

                Comm.DataPacketWritten += ea => Packets.Add(ea);
                // The application goes first, then the parameters. Both land on the device as the
                // program.bin and params.bin files checked after disconnecting.
                Assert.Equal(DataWriteReturnCodes.WRITE_RC_SUCCESS, Comm.WriteDataToModule(Application, InlineSpeedoDataWriteTypes.WRITE_APP_DEL_ADD_APP));
                Assert.Equal(DataWriteReturnCodes.WRITE_RC_SUCCESS, Comm.WriteDataToModule(Parm.ToByteArrayWithChecksum, InlineSpeedoDataWriteTypes.WRITE_MASTER_PARM));
                Comm.DisconnectFromDevice();

                Assert.Equal(Application, Device.ReadFile("program.bin"));
                Assert.Equal(Written.ToByteArrayWithChecksum, Device.ReadFile("params.bin"));
                // The 17th packet reports 100 percent; the packets before it carry the application
                // write's progress.
                Assert.Equal(100, Packets[16].PercentageWritten);
            }
        }

        /// <summary>
        /// A module without a valid application is still connected and read (the tool then offers
        /// the application), its application version reads 0, and a master parameter file whose
        /// checksum does not match is not taken as its configuration.
        /// </summary>
        [Fact]
        public void InlineSpeedoWithoutApplicationIsReadWithoutIt()
        {
            using (SimulatedDevice Device = StartIsc(false))
            {
                InlineSpeedoFtdiComm Comm = new InlineSpeedoFtdiComm();
                VersionInfo Version = new VersionInfo();
                Device.MasterParm Parm = new Device.MasterParm();
                // The default structure's checksummed bytes with the first byte inverted, so the
                // stored checksum no longer matches the content.
                byte[] Corrupt = new Device.MasterParm().ToByteArrayWithChecksum;
                Corrupt[0] ^= 0xFF;
                System.IO.File.WriteAllBytes(Device.PathOf("params.bin"), Corrupt);

                Assert.Equal(ConnectToDeviceReturnCodes.Connected, Comm.SearchAndConnectToDevice(true, true, true, true));
                Assert.False(Comm.ApplicationIsValid);
                Assert.Equal(ReadVersionInfoReturnCodes.Success, Comm.GetVersionInfoFromDevice(ref Version, false, false));
                Assert.Equal(0u, Version.SoftwareVersion[0]);
                // ErrorChecksum shows the corrupt file is reported instead of being returned as
                // the module's configuration.
                Assert.Equal(ReadMasterParmReturnCodes.ErrorChecksum, Comm.GetMasterParmFromDevice(ref Parm, false, true));
            }
        }

        /// <summary>
        /// TestForConnectedPP4Device identifies the tuner by serial and fills Id from its
        /// identification reply, without a separate connect call.
        /// </summary>
        [Fact]
        public void Pp4IsIdentifiedByItsIdentificationRequest()
        {
            using (SimulatedDevice Device = StartPp4())
            {
                Pp4FtdiComm Comm = new Pp4FtdiComm();
                DeviceIdentificationInfoData Id = new DeviceIdentificationInfoData();

                Assert.True(Comm.TestForConnectedPP4Device(Device.FtdiSerialNumber, ref Id));
                Assert.Equal("PP4-0042", Id.SerialNumber);
                Assert.Equal("CTS-4100", Id.PartNumber);
            }
        }

        #endregion
    }
}
