/*
 * Exercises PCCommLink, the file and information link to the programmer, and LPCLink, the flash
 * link used in bootloader mode, against a simulated programmer. StartProgrammer builds the info
 * reply the link parses, and OpenLink and Close follow the order the link needs: open the FTDI
 * port, open the link, then close the link before the port. Tests check the values PCCommLink
 * parses, the files the simulation writes under its folder, the progress events and LastError
 * after refusals. The last three tests call the static helpers from MemoryHandler, StringHandler
 * and FileHandler directly, without a device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IxnoRix;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// The ME20/Spectrum/A1 programmer link (002 PCCommLink over FTDISerial) and the LPC bootloader
    /// link (002 LPCLink) against a simulated programmer behind the FTDI stand-in, as the main
    /// form's ME20 update, the device detection and the inline module's core update use them; and
    /// the helpers the ME20 information read rests on.
    /// </summary>
    [Collection(SimulatedDevice.Collection)]
    public class PCCommLinkTests
    {
        /// <summary>
        /// Hardware id that the family test treats as a Spectrum device; 0x0522 opens the link but
        /// is not Spectrum, and the PP4 tuner's 0x0410 is refused.
        /// </summary>
        private const ushort SpectrumHardwareId = 0x0520;

        /// <summary>
        /// A programmer with application type 2, database version 5, hardware version 3, part id
        /// "54608" and SD image version "5.1.7"; Bootloader puts it in bootloader mode.
        /// </summary>
        private static SimulatedDevice StartProgrammer(ushort HardwareId = SpectrumHardwareId, bool Bootloader = false)
        {
            // Extra info bytes in order: application type, database version, hardware version and
            // a bootloader flag of 1 or 0. The part id and SD image version follow as
            // zero-terminated ASCII strings.
            List<byte> Extra = new List<byte> { 2, 5, 3, (byte)(Bootloader ? 1 : 0) };
            Extra.AddRange(Encoding.ASCII.GetBytes("54608\0" + "5.1.7\0"));
            // Core version 0x0102 is read back as BootloaderVersion "258", and app version 0x0017
            // gives the 23 in "2.5.23".
            return SimulatedDevice.Start(HardwareId, "1234567", CoreVersion: 0x0102, AppVersion: 0x0017, InfoExtra: Extra.ToArray());
        }

        /// <summary>
        /// The form's way in: the first FTDI device, opened by serial number, and the link opened
        /// with retries.
        /// </summary>
        private static PCCommLink OpenLink()
        {
            // Takes the first FTDI device in the list, which only works while this test's
            // programmer is the only device started.
            string[] Devices = FTDISerial.GetDeviceList();
            FTDISerial Port = new FTDISerial();
            Assert.True(Port.OpenPort(Devices[0]));
            PCCommLink Link = new PCCommLink(Port, false);
            // The true argument is the retrying open the form uses; the family test calls
            // OpenLink(false) instead.
            Assert.True(Link.OpenLink(true));
            return Link;
        }

        private static void Close(PCCommLink Link)
        {
            // The link is closed before the port, because CloseLink still talks over CommPort.
            Link.CloseLink();
            Link.CommPort.ClosePort();
        }

        [Fact]
        public void WritesListsReadsRenamesAndDeletesAFileOnTheProgrammer()
        {
            using (SimulatedDevice Device = StartProgrammer())
            {
                PCCommLink Link = OpenLink();
                Assert.Equal("1234567", Link.SerialNumber);
                Assert.Equal("54608", Link.PartID);
                // Joins ApplicationType, DatabaseVersion and ApplicationVersion, here 2, 5 and
                // 0x17 = 23.
                Assert.Equal("2.5.23", Link.ApplicationType + "." + Link.DatabaseVersion + "." + Link.ApplicationVersion);
                Assert.Equal("5.1.7", Link.SDImageVersion);
                Assert.Equal("258", Link.BootloaderVersion);
                Assert.Equal(3, Link.HardwareVersion);
                Assert.True(Link.IsSpectrumDevice);
                Assert.False(Link.BootloaderLink);

                byte[] Content = new byte[300];
                new Random(6).NextBytes(Content);
                List<int> Written = new List<int>();
                List<int> Read = new List<int>();
                // Each progress report is packed as current * 1000 + total, so 124300 means 124 of
                // 300 bytes.
                Link.DeviceLinkWriteProgressEvent += (s, e) => Written.Add(e.CurrentValue * 1000 + e.TotalValue);
                Link.DeviceLinkReadProgressEvent += (s, e) => Read.Add(e.CurrentValue * 1000 + e.TotalValue);

                // Creates parents first, because making a directory inside a missing one fails, as
                // the refusal test shows.
                Assert.True(Link.MakeDirectory("0:\\01"));
                Assert.True(Link.MakeDirectory("0:\\01\\updates"));
                Assert.True(Link.WriteFile("0:\\01\\updates\\fm001.bin", ref Content, true));
                // Device paths of the form "0:\\a\\b" appear in the simulation's folder as
                // files/a/b.
                Assert.Equal(Content, Device.ReadFile("files/01/updates/fm001.bin"));

                PCCommLinkDirent[] Listing = Link.GetDirectoryListing("0:\\01\\updates");
                Assert.Single(Listing);
                Assert.Equal("fm001.bin", Listing[0].Name);
                Assert.Equal(300u, Listing[0].Size);
                Assert.False(Listing[0].IsDirectory);
                Assert.True(Link.GetDirectoryListing("0:\\01").Single().IsDirectory);

                // Reads the file back through the SystemFileManifest constant, which therefore has
                // to name the same fm001.bin path just written.
                Assert.Equal(Content, Link.ReadFile(PCCommLink.SystemFileManifest, true, true));

                Assert.True(Link.Rename(PCCommLink.SystemFileManifest, "0:\\01\\updates\\_fm001.bin"));
                // GetFileSize returns -1 for a file that no longer exists, here the manifest after
                // the rename.
                Assert.Equal(-1, Link.GetFileSize(PCCommLink.SystemFileManifest));
                Assert.Equal(300, Link.GetFileSize("0:\\01\\updates\\_fm001.bin"));
                Assert.True(Link.DeleteFile("0:\\01\\updates\\_fm001.bin"));
                Assert.Empty(Link.GetDirectoryListing("0:\\01\\updates"));
                // Success here shows that a whole run of successful calls leaves LastError clear.
                Assert.Equal(PCCommBase.PCCommNevReturnCodes.Success, Link.LastError);
                Close(Link);

                // 300 bytes go in pages: three writes of at most 124, three reads of at most 128.
                Assert.Equal(new[] { 124300, 248300, 300300 }, Written);
                Assert.Equal(new[] { 128300, 256300, 300300 }, Read);
                Assert.False(File.Exists(Device.PathOf("files/01/updates/_fm001.bin")));
            }
        }

        [Fact]
        public void ARefusedCommandComesBackAsLastErrorNotAnException()
        {
            using (SimulatedDevice Device = StartProgrammer())
            {
                PCCommLink Link = OpenLink();
                byte[] Data = { 1, 2, 3 };

                // Each call against a missing path reports failure through its return value: -1,
                // null or false.
                Assert.Equal(-1, Link.GetFileSize("0:\\missing.bin"));
                Assert.Null(Link.ReadFile("0:\\missing.bin", false, true));
                Assert.Null(Link.GetDirectoryListing("0:\\missing"));
                Assert.False(Link.MakeDirectory("0:\\missing\\sub"));
                Assert.False(Link.WriteFile("0:\\missing\\file.bin", ref Data, true));
                Assert.False(Link.DeleteFile("0:\\missing.bin"));
                // LastError holds the link receive error after the refused commands.
                Assert.Equal(PCCommBase.PCCommNevReturnCodes.ErrorLinkRx, Link.LastError);
                // The programmer answered with the same refusal frame that the NXCAD module sends
                // for a refused seed request.
                Assert.Contains("TX A0 C9 00 EE A9", Device.Log);

                // The link goes on after a refusal.
                Assert.True(Link.SendPing());
                // A successful ping resets LastError to Success, so a caller must read it right
                // after the call it cares about.
                Assert.Equal(PCCommBase.PCCommNevReturnCodes.Success, Link.LastError);
                Close(Link);
            }
        }

        [Fact]
        public void ListsADirectoryLongerThanOneFrameAndFindsNamesRegardlessOfCase()
        {
            using (SimulatedDevice Device = StartProgrammer())
            {
                Directory.CreateDirectory(Device.PathOf("files/01/sessions"));
                for (int i = 0; i < 20; i++)
                {
                    // Creates 20 files named s000000.ses to s000019.ses, each i bytes long, so the
                    // listing spans more than one frame and sizes can be checked per entry.
                    File.WriteAllBytes(Device.PathOf("files/01/sessions/s" + i.ToString("000000") + ".ses"), new byte[i]);
                }
                PCCommLink Link = OpenLink();

                // SystemDirSessionFiles must name 0:\\01\\sessions for these files to show up.
                PCCommLinkDirent[] Listing = Link.GetDirectoryListing(PCCommLink.SystemDirSessionFiles);

                Assert.Equal(20, Listing.Length);
                // The order must match creation order exactly, so entries from later frames must
                // be appended and not dropped or reordered.
                Assert.Equal(Enumerable.Range(0, 20).Select(i => "s" + i.ToString("000000") + ".ses"), Listing.Select(e => e.Name));
                Assert.Equal(19u, Listing[19].Size);
                // The name is given in upper case and still finds s000007.ses, whose size is 7.
                Assert.Equal(7, Link.GetFileSize("0:\\01\\SESSIONS\\S000007.SES"));
                Close(Link);
            }
        }

        [Theory]
        [InlineData((ushort)0x0520, true, true)]
        [InlineData((ushort)0x0522, true, false)]
        [InlineData((ushort)0x0410, false, false)]
        public void OpensTheLinkOnlyToItsOwnFamily(ushort HardwareId, bool Opens, bool IsSpectrum)
        {
            using (SimulatedDevice Device = StartProgrammer(HardwareId))
            {
                // As the device detection probes an FTDI device.
                FTDISerial Port = new FTDISerial();
                Assert.True(Port.OpenPort(Device.FtdiSerialNumber, 2000));
                PCCommLink Link = new PCCommLink(Port, false);
                // Resets the device before opening, as the detection does before probing a port.
                Assert.True(Link.ResetDevice(true));

                Assert.Equal(Opens, Link.OpenLink(false));
                // IsSpectrumDevice is checked even when the open fails, and must then be false.
                Assert.Equal(IsSpectrum, Link.IsSpectrumDevice);
                Link.CloseLink();
                Port.ClosePort();
            }
        }

        [Fact]
        public void InBootloaderModeTheProgrammerServesNoFilesButTheLpcLinkWritesFlash()
        {
            using (SimulatedDevice Device = StartProgrammer(Bootloader: true))
            {
                Directory.CreateDirectory(Device.PathOf("files/01/op"));
                File.WriteAllBytes(Device.PathOf("files/01/op/vins.bin"), Encoding.ASCII.GetBytes("1FTFW1ET5DFC10312\0"));
                PCCommLink Link = OpenLink();
                Assert.True(Link.BootloaderLink);
                // In bootloader mode the programmer serves no files, so reading the VIN file
                // returns null even though it exists on disk.
                Assert.Null(Link.ReadFile(PCCommLink.SystemOpFileVINStructure, false, true));
                Close(Link);

                // A fresh port is opened for LPCLink once the PCCommLink session has closed its
                // own port.
                CommBase Port = new FTDISerial();
                Assert.True(Port.OpenPort(Device.FtdiSerialNumber));
                LPCLink Lpc = new LPCLink(Port);
                int Openings = 0;
                int LastWritten = 0;
                Lpc.DeviceOpeningLinkProgressEvent += s => Openings++;
                Lpc.DeviceLinkWriteProgressEvent += (s, e) => LastWritten = e.CurrentValue;
                byte[] Core = new byte[1000];
                new Random(7).NextBytes(Core);

                Assert.True(Lpc.OpenLink(LPCLink.LPCProcessorType.CORE1768));
                Assert.True(Lpc.Write(ref Core, Core.Length, 0, 0));
                Lpc.CloseLink();
                Port.ClosePort();

                // The opening progress event fires exactly once for a single OpenLink.
                Assert.Equal(1, Openings);
                Assert.Equal(1000, LastWritten);
                Assert.Equal(Core, Device.ReadFile("program.bin").Take(1000));
                // The simulation logs this line when the bootloader starts the program, which
                // happens as the LPC link closes.
                Assert.Contains("bootloader: start program", Device.Log);
            }
        }

        [Fact]
        public void ReadsTheZeroTerminatedStringsOfTheVinFile()
        {
            byte[] Buffer = Encoding.ASCII.GetBytes("1FTFW1ET5DFC10312\0\0AB");
            List<string> Vins = new List<string>();

            // As the ME20 information read walks the VIN file.
            int i = 0;
            while (i < Buffer.Length)
            {
                // Returns the characters from index i up to the next zero byte, or up to the
                // buffer's end when none follows.
                string Vin = MemoryHandler.GetStringFromBuffer(ref Buffer, i);
                Vins.Add(Vin);
                // Steps past the string and its terminator. "\0\0AB" therefore gives an empty
                // string between the two zeros, and the final "AB" ends the loop because i runs
                // past the end.
                i += Vin.Length + 1;
            }

            Assert.Equal(new[] { "1FTFW1ET5DFC10312", "", "AB" }, Vins);
        }

        [Theory]
        [InlineData("1234567", 1234567u)]
        [InlineData(" 42 ", 42u)]
        [InlineData("A1234", 0u)]
        [InlineData("", 0u)]
        [InlineData(null, 0u)]
        [InlineData("4294967296", 0u)]
        public void TurnsTheSerialNumberIntoANumber(string Text, uint Expected)
        {
            // Surrounding spaces are ignored. Non-digits, an empty string, null and 4294967296,
            // which is one more than UInt32.MaxValue, all give 0.
            Assert.Equal(Expected, StringHandler.SafeStringToUInt32(Text));
        }

        [Theory]
        [InlineData("0:\\01\\updates\\fm001.bin", "0:\\01\\updates")]
        [InlineData("0:\\me2app.bin", "0:")]
        [InlineData("fm001.bin", "")]
        public void TakesTheFolderOfADevicePath(string FileName, string Expected)
        {
            // Drops the part after the last backslash; a name with no backslash gives the empty
            // string, and "0:\\me2app.bin" gives "0:".
            Assert.Equal(Expected, FileHandler.GetFilePathFromPath(FileName));
        }
    }
}
