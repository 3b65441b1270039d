/*
 * Drives FTD2DeviceComm, the PP4 tuner link, in the order the main form's update steps call it,
 * against a simulated tuner. StartTuner starts the device and WriteImage lays out its folder:
 * pp4.txt with the info and status values, memmap.txt with the memory segments, and segmap.txt
 * with the tune slots. It also writes cals.txt, a loader configuration in segments/5.bin with the
 * part number at 0x480, and patterned flash in segments/2.bin. Connect scans for the tuner by its
 * fixed FTDI serial. Tests then check values parsed from these files or read the segment files
 * back after writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DeviceInternetUpdate_Net2;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// The PP4 tuner link (FTD2DeviceComm) as the main form's update steps call it, against a
    /// simulated tuner (stubs/DeviceSim, FamilyPp4) behind a pty that the FTDI stand-in opens.
    /// </summary>
    [Collection(SimulatedDevice.Collection)]
    public class Pp4TunerLinkTests
    {
        /// <summary>
        /// Every tuner here is started with this FTDI serial, so Connect and the scan test can
        /// select it.
        /// </summary>
        private const string FtdiSerial = "PP4T0001";

        /// <summary>
        /// Starts a simulated tuner and gives it a PP4 image: flash in segment 2 (type 2), the loader
        /// configuration in segment 5 (type 12, part number at 0x480), the KAM database in segment 7
        /// (type 13), tune slots in flash.
        /// </summary>
        private static SimulatedDevice StartTuner(ushort HardwareId = 0x0410, string Extra = "")
        {
            // Serial number, core version 0x022A and firmware version 0x0155 are passed
            // positionally. The FTDI serial is fixed so that a scan by serial number finds this
            // tuner.
            SimulatedDevice tuner = SimulatedDevice.Start(HardwareId, "123456789", 0x022A, 0x0155, FtdiSerialNumber: FtdiSerial);
            // Extra lines are appended to the info, so a test can change the tuner's behaviour, as
            // in StopAnsweringAfterWritePackets.
            WriteImage(tuner, "InfoVersion=1\nInitializationFlag=1\nHardwareVersion=P52\nSoftwareVersion=2.42.1\nCommSpeedMask=0x18\n" +
                "MaxPacketSize=128\nFirmwareVersion=0x155\nProductType=3\nPlatform=491\nCoreVersion=0x022A0000\n" +
                "DataFileVersion=7\nDeviceType=1\nUseCount=5\nStatusVersion=1\nStatusMask=0x0004\nVin=1GCHK23U12F123456\n" +
                "PcmFlags=1\nTcmFlags=0\nGmSeed.0=0x1122334455667788\n" + Extra, "PP4-1234");
            return tuner;
        }

        /// <summary>
        /// Writes a PP4 image into the tuner's folder: Info as pp4.txt, the memory map, the tune
        /// slots and calibrations, the loader configuration with PartNumber at 0x480, and flash.
        /// </summary>
        internal static void WriteImage(SimulatedDevice Tuner, string Info, string PartNumber)
        {
            Directory.CreateDirectory(Tuner.PathOf("segments"));
            File.WriteAllText(Tuner.PathOf("pp4.txt"), Info);
            File.WriteAllText(Tuner.PathOf("memmap.txt"),
                "0 8 0x0 0x4000\n1 9 0x4000 0x1000\n2 2 0x100000 0x8000\n3 10 0x200000 0x2000\n4 14 0x300000 0x1400\n" +
                "5 12 0x400000 0x2000\n6 0 0x500000 0x100\n7 13 0x600000 0x1000\n");
            // Three tune slots, all in segment 2 and each 0x800 bytes long; the write test picks
            // its slot by the first number, the file type.
            File.WriteAllText(Tuner.PathOf("segmap.txt"), "256 2 0x100000 0x800\n512 2 0x101000 0x800\n514 2 0x102000 0x800\n");
            // Two calibrations; the status test reads their names, 12345678 and 87654321, and the
            // second one's address, 0x104200.
            File.WriteAllText(Tuner.PathOf("cals.txt"), "1 1 2 0x104000 0x200 12345678\n0 1 2 0x104200 0x100 87654321\n");
            byte[] config = Enumerable.Repeat((byte)0xFF, 0x2000).ToArray();
            // Copies the part number and its zero terminator to offset 0x480; the rest of the
            // 0x2000-byte configuration stays 0xFF.
            Array.Copy(Encoding.ASCII.GetBytes(PartNumber + "\0"), 0, config, 0x480, PartNumber.Length + 1);
            File.WriteAllBytes(Tuner.PathOf("segments/5.bin"), config);
            // Fills flash with i * 7 truncated to a byte, so a whole-flash read can be compared
            // byte for byte.
            File.WriteAllBytes(Tuner.PathOf("segments/2.bin"), Enumerable.Range(0, 0x8000).Select(i => (byte)(i * 7)).ToArray());
        }

        private static FTD2DeviceComm Connect()
        {
            // Each test builds its own link from null and closes it at the end.
            FTD2DeviceComm comm = new FTD2DeviceComm(null);
            Assert.True(comm.ScanForDevice(true, FtdiSerial));
            return comm;
        }

        [Fact]
        public void IdentificationAndStatusAreReadFromTheTuner()
        {
            using (StartTuner())
            {
                FTD2DeviceComm comm = Connect();
                DeviceIdentificationInfoData id = new DeviceIdentificationInfoData();
                DeviceStatusInfoData status = new DeviceStatusInfoData();
                UInt32 core = 0;

                Assert.True(comm.GetDeviceInformation(ref id));
                Assert.True(comm.GetDeviceStatus(ref status));
                Assert.True(comm.GetDeviceCoreVersion(ref core));

                Assert.Equal("123456789", id.SerialNumber);
                Assert.Equal("PP4-1234", id.PartNumber);
                Assert.Equal("P52", id.DeviceHardwareVersion);
                // memmap.txt lists eight segments, and entry 2 is the flash segment at 0x100000.
                Assert.Equal(8, id.MemoryMap.Length);
                Assert.Equal(DeviceIdentificationInfoData.MemoryType.mtFlash, id.MemoryMap[2].memoryType);
                Assert.Equal(0x100000u, id.MemoryMap[2].startAddress);
                // The tuner's CommSpeedMask of 0x18 must pick 115200 baud.
                Assert.Equal(115200u, new BaudRates().GetBaudRateByBitMask(id.CommSpeedMask));
                Assert.Equal("1GCHK23U12F123456", status.CurrentVin);
                // StatusMask=0x0004 in pp4.txt reads back as 4.
                Assert.Equal(4, status.StatusMask);
                Assert.Equal(new[] { "12345678", "87654321" }, status.CalibrationInfo.Select(c => c.CalibrationName));
                Assert.Equal(0x104200u, status.CalibrationInfo[1].MemoryAddress);
                // CoreVersion=0x022A0000 comes from pp4.txt, not from the core version passed to
                // SimulatedDevice.Start.
                Assert.Equal(0x022A0000u, core);
                Assert.Equal(5, comm.GetUseCount());
                // The seed must be non-zero after connecting, so reading it must be part of the
                // connect.
                Assert.NotEqual(0ul, comm.mSeed);
                comm.CloseDevice(0);
            }
        }

        [Theory]
        [InlineData((ushort)0x0410, FtdiSerial, true)]
        [InlineData((ushort)0x0520, FtdiSerial, false)]
        [InlineData((ushort)0x0410, "OTHER001", false)]
        public void ScanFindsOnlyAPp4TunerWithTheSelectedFtdiSerial(ushort HardwareId, string Serial, bool Found)
        {
            using (StartTuner(HardwareId))
            {
                FTD2DeviceComm comm = new FTD2DeviceComm(null);
                // Only the PP4 hardware id with the selected FTDI serial is accepted; the
                // programmer's id 0x0520 and a foreign serial are both rejected.
                Assert.Equal(Found, comm.ScanForDevice(false, Serial));
                // DeviceIsOpen must match the scan result, so a rejected device must not be left
                // open.
                Assert.Equal(Found, comm.DeviceIsOpen);
                comm.ClosePort(0);
            }
        }

        [Fact]
        public void ExternalFlashIsReadWhole()
        {
            using (SimulatedDevice tuner = StartTuner())
            {
                FTD2DeviceComm comm = Connect();
                DeviceIdentificationInfoData id = new DeviceIdentificationInfoData();
                Assert.True(comm.GetDeviceInformation(ref id));
                DeviceMemoryMap flash = id.MemoryMap.First(m => m.memoryType == DeviceIdentificationInfoData.MemoryType.mtFlash);
                // The buffer is sized from the memory map, 0x8000 bytes, so the read must fill the
                // entire flash segment.
                byte[] file = new byte[flash.memorySize];

                Assert.True(comm.ReadExternalFlashFromDevice(ref flash, ref file));

                Assert.Equal(tuner.ReadFile("segments/2.bin"), file);
                comm.CloseDevice(0);
            }
        }

        /// <summary>
        /// The tune image lands at its slot; the tuner refuses one that does not match the
        /// checksum sent with the setup info.
        /// </summary>
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void LoaderTuneFileIsWrittenToItsSlot(bool CorruptAfterSetup, bool Written)
        {
            using (SimulatedDevice tuner = StartTuner())
            {
                FTD2DeviceComm comm = Connect();
                DeviceSegmentMemoryMap[] slots = new DeviceSegmentMemoryMap[0];
                comm.GetDeviceSegmentMemoryMap(ref slots);
                // Uses the slot whose file type is PCM_TUNE_1; its size and address come from
                // segmap.txt.
                DeviceSegmentMemoryMap slot = slots.First(s => s.FileType == (uint)DownloadFileOpTypes.PCM_TUNE_1);
                LoaderTuneFileInfo tune = new LoaderTuneFileInfo();
                tune.File = Enumerable.Range(0, 1500).Select(i => (byte)(i % 251)).ToArray();
                // Pads the 1500-byte tune with 0xFF up to the slot size; the checksum covers this
                // padded image.
                tune.FullImage = tune.File.Concat(Enumerable.Repeat((byte)0xFF, (int)slot.Size - 1500)).ToArray();
                tune.FileType = slot.FileType;
                tune.SegmentNumber = slot.SegmentNumber;
                tune.SegmentSize = slot.Size;
                tune.Address = slot.Address;
                tune.FileSize = 1500;
                tune.CheckSum = WordSum(tune.FullImage);
                LoaderTuneFileInfo[] tunes = { tune };

                // The setup info carries the checksum the tuner will test the written image
                // against.
                Assert.True(comm.SendLoaderTuneFileSetupInfo("", ref tunes));
                if (CorruptAfterSetup)
                {
                    // Flipping a byte after the setup means the image written no longer matches
                    // the checksum the tuner already holds, even though the checksum is recomputed
                    // here.
                    tune.FullImage[10] ^= 0x55;
                    tune.CheckSum = WordSum(tune.FullImage);
                }
                Assert.Equal(Written, comm.WriteLoaderTuneFileToDevice(ref tune, 0, "Tune 1", "PCM"));

                byte[] flash = tuner.ReadFile("segments/2.bin");
                // The slot's flash address minus 0x100000, the start of segment 2, is the offset
                // into segments/2.bin.
                Assert.Equal(tune.FullImage, flash.Skip((int)(slot.Address - 0x100000)).Take((int)slot.Size));
                comm.CloseDevice(0);
            }
        }

        [Fact]
        public void WriteFailsWhenTheTunerStopsAnsweringMidWrite()
        {
            // The simulated tuner stops replying after three write packets, partway through the
            // 2000-byte file.
            using (StartTuner(Extra: "StopAnsweringAfterWritePackets=3\n"))
            {
                FTD2DeviceComm comm = Connect();
                DeviceInternetUpdate_Net2.TunerUpdate1.FileDetail file = new DeviceInternetUpdate_Net2.TunerUpdate1.FileDetail();
                file.File = new byte[2000];
                file.FileSize = 2000;
                file.FileType = 12;
                file.SegmentNumber = 5;
                file.StartAddress = 0x400000;
                file.SegmentSize = 0x2000;
                UInt32 status = 0xFFFF;

                // The write to segment 5 at 0x400000 must fail and reset status from 0xFFFF to 0.
                Assert.False(comm.WriteFileToDevice(ref file, true, ref status));

                Assert.Equal(0u, status);
                // The link records "No reply" as its debug receive text, and SendAck fails
                // afterwards, so the tuner stays silent after the failure.
                Assert.Equal("No reply", comm.RxDataBufForDebug);
                Assert.False(comm.SendAck());
                comm.ClosePort(0);
            }
        }

        [Theory]
        [InlineData(0, 9u, 9)]
        [InlineData(1, 3u, 8)]
        [InlineData(2, 7u, 0)]
        public void UseCountIsSetAddedOrSubtracted(int OpCode, UInt32 Count, int Expected)
        {
            using (StartTuner())
            {
                FTD2DeviceComm comm = Connect();
                Assert.True(comm.SetUseCount(OpCode, Count));
                Assert.Equal(Expected, comm.GetUseCount());
                comm.CloseDevice(0);
            }
        }

        [Fact]
        public void LoaderSettingsReachTheTuner()
        {
            using (SimulatedDevice tuner = StartTuner())
            {
                FTD2DeviceComm comm = Connect();
                UInt64 seed = 0;
                UInt64 key = 0;

                Assert.True(comm.SetPcmFlags(0x05, false));
                // The flags come back as two bytes, 1 followed by the 0x05 just set.
                Assert.Equal(new byte[] { 1, 0x05 }, comm.GetPcmFlagsFromDevice());
                Assert.True(comm.SetTuneFileNameForLoader((uint)DownloadFileOpTypes.PCM_TUNE_1, "economy.tun"));
                Assert.True(comm.SetTuneCustomNameForLoader(0, "Economy"));
                Assert.Equal("economy.tun", comm.GetTuneFileNameFromLoader((uint)DownloadFileOpTypes.PCM_TUNE_1));
                Assert.Equal("Economy", comm.GetTuneCustomNameFromLoader(0));
                // A slot whose file name was never set reads back as the empty string.
                Assert.Equal("", comm.GetTuneFileNameFromLoader((uint)DownloadFileOpTypes.PCM_TUNE_2));
                Assert.True(comm.SetAllowBackToStock(false));
                Assert.True(comm.SetLoaderCalReaderMode(true));
                // Byte 1028 of the configuration segment must have 01 in its two low bits after
                // the two settings above.
                Assert.Equal(0x01, tuner.ReadFile("segments/5.bin")[1028] & 0x03);

                Assert.Equal(FTD2DeviceComm.GmSdRt.HasSd, comm.GetGmSd(ref seed, 0));
                // Seed index 0 returns the GmSeed.0 value from pp4.txt.
                Assert.Equal(0x1122334455667788ul, seed);
                Assert.Equal(FTD2DeviceComm.GmKyRt.KyNotSet, comm.GetGmKy(ref key, 0));
                Assert.True(comm.WriteGmKy(0xA1B2C3D4E5F60718ul, 0));
                // Once a key has been written, GetGmKy reports NotRequired and still returns the
                // stored key.
                Assert.Equal(FTD2DeviceComm.GmKyRt.NotRequired, comm.GetGmKy(ref key, 0));
                Assert.Equal(0xA1B2C3D4E5F60718ul, key);
                // Index 1 has no seed in pp4.txt and reports NotRequired.
                Assert.Equal(FTD2DeviceComm.GmSdRt.NotRequired, comm.GetGmSd(ref seed, 1));
                comm.CloseDevice(0);
            }
        }

        /// <summary>
        /// Adds the data as big-endian 32-bit words: byte i lands in bits 24, 16, 8 or 0 by i % 4,
        /// so bytes 01 02 03 04 add 0x01020304. A short final word is treated as zero-padded, and
        /// the sum wraps past UInt32.MaxValue.
        /// </summary>
        private static UInt32 WordSum(byte[] Data)
        {
            UInt32 sum = 0;
            for (int i = 0; i < Data.Length; i++)
            {
                sum += (UInt32)Data[i] << ((3 - (i % 4)) * 8);
            }
            return sum;
        }
    }
}
