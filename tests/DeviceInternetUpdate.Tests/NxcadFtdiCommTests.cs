/*
 * Drives NxcadFtdiComm against simulated NXCAD modules and checks both what the class reports and
 * the raw frames the module logged. Each test starts a device, connects with
 * SearchAndConnectToDevice or probes with TestForNxcadDevice, runs one operation and disconnects.
 * It then asserts on files the simulation keeps, such as program.bin and params.bin, or on the
 * device log. Requests turns the log's received lines back into byte frames, so tests can check
 * frame length, address, checksum and order. Every class here shares one xUnit collection, so
 * tests that use the simulated device never run in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using FtdiCommunitcationsLib;
using FtdiCommunitcationsLib.Enums;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// The NXCAD module link (003 NxcadFtdiComm) against a simulated NXCAD module behind the FTDI
    /// stand-in, as the main form's NXCAD update and the device detection use it.
    /// </summary>
    [Collection(SimulatedDevice.Collection)]
    public class NxcadFtdiCommTests
    {
        /// <summary>
        /// Hardware id the simulated module reports as an NXCAD module; ConnectFailsWithoutAModule
        /// swaps in 0x7F00 to get a module that refuses the seed request.
        /// </summary>
        private const ushort NxcadHardwareId = 0x0100;

        /// <summary>
        /// Core version 0x0102 and app version 0x0A0B come back as the decimal strings "258" and
        /// "2571" in the first test. The serial number default is what most tests expect to read
        /// back.
        /// </summary>
        private static SimulatedDevice StartNxcad(string SerialNumber = "NX000123")
        {
            return SimulatedDevice.Start(NxcadHardwareId, SerialNumber, CoreVersion: 0x0102, AppVersion: 0x0A0B);
        }

        /// <summary>
        /// The request frames in the device's log, in order, as bytes.
        /// </summary>
        private static List<byte[]> Requests(SimulatedDevice Device)
        {
            // Only "RX " lines are kept, which are the bytes the module received, so these are the
            // requests sent by NxcadFtdiComm. The substring runs from after "RX " up to the " | "
            // separator, and each space-separated hex pair becomes one byte. A line such as "RX A0
            // C9 00 02 95 | TX ..." yields the five bytes before the bar.
            return Device.Log.Split('\n')
                .Where(l => l.StartsWith("RX "))
                .Select(l => l.Substring(3, l.IndexOf(" | ") - 3).Split(' ').Select(h => Convert.ToByte(h, 16)).ToArray())
                .ToList();
        }

        [Fact]
        public void ConnectsBySerialNumberAndReadsTheModulesVersions()
        {
            using (SimulatedDevice Device = StartNxcad())
            {
                NxcadFtdiComm Comm = new NxcadFtdiComm(false);

                // The three bool arguments are the same in every test here, so only the serial
                // number selects the module.
                ConnectToDeviceReturnCodes Result = Comm.SearchAndConnectToDevice(Device.FtdiSerialNumber, true, true, true);

                Assert.Equal(ConnectToDeviceReturnCodes.Connected, Result);
                Assert.True(Comm.ConnectedToDevice);
                Assert.Equal(Device.FtdiSerialNumber, Comm.ConnectedFTDISerialNumber);
                // CoreVersion keeps the raw 0x0102, while the string form is its decimal value,
                // 258; likewise 0x0A0B becomes 2571.
                Assert.Equal(0x0102u, Comm.NxCadDevice.CoreVersion);
                Assert.Equal("258", Comm.NxCadDevice.CoreVersionString);
                Assert.Equal("2571", Comm.NxCadDevice.AppVersionString);
                Assert.Equal(NxcadHardwareId, Comm.NxCadDevice.HardwareId);
                Assert.Equal("NX000123", Comm.NxCadDevice.SerialNumber);
                // The part number is not passed to SimulatedDevice.Start, so this value comes from
                // the module's own reply.
                Assert.Equal("16020", Comm.NxCadDevice.PartNumber);
                // Unlocked by the seed/key exchange: the module acknowledged the key.
                Assert.Contains("RX A0 C9 03 03 ", Device.Log);
                // Matches the module's reply frame in the log, the acknowledgement that follows
                // the key frame checked above.
                Assert.Contains("TX A0 C9 00 03 94", Device.Log);

                Comm.DisconnectFromDevice();
                // Disconnecting must also close the FTDI port, not just drop the device link.
                Assert.False(Comm.FtdiPortIsOpen);
            }
        }

        [Fact]
        public void WritesTheApplicationIntoProgramMemory()
        {
            using (SimulatedDevice Device = StartNxcad())
            {
                NxcadFtdiComm Comm = new NxcadFtdiComm(false);
                Assert.Equal(ConnectToDeviceReturnCodes.Connected, Comm.SearchAndConnectToDevice(Device.FtdiSerialNumber, true, true, true));
                byte[] Application = new byte[1000];
                // A fixed seed makes the random image repeat between runs, so a failure can be
                // reproduced.
                new Random(4).NextBytes(Application);
                uint LastReported = 0;
                // Keeps only the last progress value, so the assert checks that the final report
                // covers all 1000 bytes.
                Comm.PackerWrittenToDevice += ea => LastReported = ea.ActualBytesWritten;

                bool Written = Comm.WriteApplicationToProgramMemory(ref Application);
                Comm.DisconnectFromDevice();

                Assert.True(Written);
                Assert.Equal(1000u, LastReported);
                byte[] Program = Device.ReadFile("program.bin");
                Assert.Equal(Application, Program.Take(1000).ToArray());
                // Bytes past the image must stay 0xFF. That shows the area was erased and that
                // nothing is written beyond the image length.
                Assert.All(Program.Skip(1000), b => Assert.Equal(0xFF, b));
            }
        }

        /// <summary>
        /// The image goes out in frames of at most 128 bytes at rising addresses, each frame summing
        /// to zero with its checksum.
        /// </summary>
        [Theory]
        [InlineData(1, new[] { 1 })]
        [InlineData(128, new[] { 128 })]
        [InlineData(300, new[] { 128, 128, 44 })]
        public void ProgramMemoryIsWrittenInPages(int Size, int[] PageSizes)
        {
            using (SimulatedDevice Device = StartNxcad())
            {
                NxcadFtdiComm Comm = new NxcadFtdiComm(false);
                Assert.Equal(ConnectToDeviceReturnCodes.Connected, Comm.SearchAndConnectToDevice(Device.FtdiSerialNumber, true, true, true));
                // Fills the image with i * 7 truncated to a byte, so neighbouring bytes differ and
                // a misplaced page would show.
                byte[] Application = Enumerable.Range(0, Size).Select(i => (byte)(i * 7)).ToArray();

                Assert.True(Comm.WriteApplicationToProgramMemory(ref Application));
                Comm.DisconnectFromDevice();

                List<byte[]> All = Requests(Device);
                // Write frames are the requests whose fourth byte is 0x22; the erase request
                // checked below has 0x23 there.
                List<byte[]> Frames = All.Where(f => f[3] == 0x22).ToList();
                // The third byte counts the four address bytes plus the data, so subtracting 4
                // gives the page's data length. For 300 bytes that gives 128, 128 and 44.
                Assert.Equal(PageSizes, Frames.Select(f => f[2] - 4).ToArray());
                int Address = 0;
                foreach (byte[] Frame in Frames)
                {
                    // The address sits in bytes 4 to 7 and is read little-endian. Each frame must
                    // start where the previous one's data ended: 0, 128, 256 for a 300-byte image.
                    Assert.Equal(Address, BitConverter.ToInt32(Frame, 4));
                    // Adding every byte of the frame, checksum included, must give a multiple of
                    // 256.
                    Assert.Equal(0, Frame.Sum(b => b) & 0xFF);
                    Address += Frame[2] - 4;
                }
                // The program memory is erased once, before the first write.
                Assert.Single(All, f => f[3] == 0x23);
                // Compares the first erase frame with the first write frame, so erasing after a
                // page has been written fails the test.
                Assert.True(All.FindIndex(f => f[3] == 0x23) < All.FindIndex(f => f[3] == 0x22));
            }
        }

        [Fact]
        public void WritesTheSerialNumberToTheModule()
        {
            using (SimulatedDevice Device = StartNxcad())
            {
                NxcadFtdiComm Comm = new NxcadFtdiComm(false);
                Assert.Equal(ConnectToDeviceReturnCodes.Connected, Comm.SearchAndConnectToDevice(Device.FtdiSerialNumber, true, true, true));

                Assert.True(Comm.WriteSerialNumberToEeprom("NX999888"));
                Comm.DisconnectFromDevice();

                // Reads the serial number back through a fresh probe after disconnecting, so the
                // value must come from the module and not from a copy cached in Comm.
                NxCadDeviceInfo Info = new NxCadDeviceInfo();
                Assert.True(Comm.TestForNxcadDevice(Device.FtdiSerialNumber, ref Info));
                Assert.Equal("NX999888", Info.SerialNumber);
            }
        }

        [Fact]
        public void ErasesTheParameterMemory()
        {
            using (SimulatedDevice Device = StartNxcad())
            {
                // Pre-fills the parameter memory with 720 zero bytes so the erase visibly turns
                // every byte into 0xFF.
                System.IO.File.WriteAllBytes(Device.PathOf("params.bin"), new byte[720]);
                NxcadFtdiComm Comm = new NxcadFtdiComm(false);
                Assert.Equal(ConnectToDeviceReturnCodes.Connected, Comm.SearchAndConnectToDevice(Device.FtdiSerialNumber, true, true, true));

                Assert.True(Comm.EraseEEPROM());
                Comm.DisconnectFromDevice();

                Assert.All(Device.ReadFile("params.bin"), b => Assert.Equal(0xFF, b));
            }
        }

        /// <summary>
        /// The detection's probe: connect, read the module's info, and let the port go.
        /// </summary>
        [Fact]
        public void TestForNxcadDeviceReadsTheModuleAndClosesThePort()
        {
            using (SimulatedDevice Device = StartNxcad("NX000777"))
            {
                NxcadFtdiComm Comm = new NxcadFtdiComm(false);
                NxCadDeviceInfo Info = new NxCadDeviceInfo();

                Assert.True(Comm.TestForNxcadDevice(Device.FtdiSerialNumber, ref Info));

                Assert.Equal("NX000777", Info.SerialNumber);
                Assert.Equal("16020", Info.PartNumber);
                // The probe must leave both the port closed and the link down, so the detection
                // can go on to open the same device another way.
                Assert.False(Comm.FtdiPortIsOpen);
                Assert.False(Comm.ConnectedToDevice);
            }
        }

        /// <summary>
        /// The search over the FTDI list passes a device that does not answer and connects to the
        /// module after it.
        /// </summary>
        [Fact]
        public void SearchConnectsToTheModuleAmongTheListedDevices()
        {
            // The silent device is started first and stays listed but never answers, so the search
            // has to give up on it and try the next FTDI device.
            using (SimulatedDevice Silent = SimulatedDevice.Start(NxcadHardwareId, "NX000001", Answers: false))
            using (SimulatedDevice Device = StartNxcad("NX000002"))
            {
                NxcadFtdiComm Comm = new NxcadFtdiComm(false);

                // This overload takes no serial number and searches every listed FTDI device.
                Assert.Equal(ConnectToDeviceReturnCodes.Connected, Comm.SearchAndConnectToDevice(true, true, true));

                // Checks by FTDI serial and by module serial that the answering device was chosen,
                // not the silent one.
                Assert.Equal(Device.FtdiSerialNumber, Comm.ConnectedFTDISerialNumber);
                Assert.Equal("NX000002", Comm.NxCadDevice.SerialNumber);
                Comm.DisconnectFromDevice();
            }
        }

        /// <summary>
        /// Bench setups for the failing connect. NotListed starts the module without an FTDI entry,
        /// NoAnswer lists it but it never replies, and OtherFamily answers but with a foreign
        /// hardware id.
        /// </summary>
        public enum Bench
        {
            NotListed,
            NoAnswer,
            OtherFamily
        }

        /// <summary>
        /// A connect that fails returns its reason, leaves the port closed, and throws nothing.
        /// </summary>
        [Theory]
        [InlineData(Bench.NotListed, ConnectToDeviceReturnCodes.CantOpenPort)]
        [InlineData(Bench.NoAnswer, ConnectToDeviceReturnCodes.CantConnectToDevice)]
        [InlineData(Bench.OtherFamily, ConnectToDeviceReturnCodes.CantConnectToDevice)]
        public void ConnectFailsWithoutAModule(Bench Setup, ConnectToDeviceReturnCodes Expected)
        {
            // OtherFamily: a module with a hardware id no NXCAD answers for refuses the seed request.
            using (SimulatedDevice Device = SimulatedDevice.Start(Setup == Bench.OtherFamily ? (ushort)0x7F00 : NxcadHardwareId,
                "XX000001", Answers: Setup != Bench.NoAnswer, Ftdi: Setup != Bench.NotListed))
            {
                NxcadFtdiComm Comm = new NxcadFtdiComm(false);

                // Whatever the failure, the call must return a code and not throw. The asserts
                // below also require the port to be closed again afterwards.
                ConnectToDeviceReturnCodes Result = Comm.SearchAndConnectToDevice(Device.FtdiSerialNumber, true, true, true);

                Assert.Equal(Expected, Result);
                Assert.False(Comm.ConnectedToDevice);
                Assert.False(Comm.FtdiPortIsOpen);
                if (Setup == Bench.OtherFamily)
                {
                    // The module received the seed request and answered with the refusal frame.
                    // ARefusedCommandComesBackAsLastErrorNotAnException expects the same frame
                    // when the programmer refuses a command.
                    Assert.Contains("RX A0 C9 00 02 95 | TX A0 C9 00 EE A9", Device.Log);
                }
            }
        }

        /// <summary>
        /// A Ping reply is taken only when its checksum is right: with a good one the class goes on
        /// to LinkStart, with a bad one it stops.
        /// </summary>
        [Theory]
        [InlineData(0, true)]
        [InlineData(1, false)]
        public void PingReplyIsCheckedByItsChecksum(int ChecksumError, bool LinkStartSent)
        {
            // The simulated device is told not to answer, so its serial line is free for this test
            // to play the module by hand through DeviceSide.
            using (SimulatedDevice Device = SimulatedDevice.Start(NxcadHardwareId, "NX000001", Answers: false))
            using (SerialPort Module = new SerialPort(Device.DeviceSide, 57600))
            {
                // A 100 ms read timeout lets the answering loop look at Stop regularly instead of
                // blocking forever in ReadByte.
                Module.ReadTimeout = 100;
                Module.Open();
                List<byte> Received = new List<byte>();
                bool Stop = false;
                Thread Answering = new Thread(() =>
                {
                    // Ping frame as sent by the class: 0xA0 + 0xC9 + 0x00 + 0x00 + 0x97 = 0x200,
                    // which is a multiple of 256.
                    byte[] Ping = { 0xA0, 0xC9, 0x00, 0x00, 0x97 };
                    while (!Stop)
                    {
                        try
                        {
                            // Every byte read is kept, so after the connect the list holds the
                            // whole request stream and can be searched for LinkStart.
                            Received.Add((byte)Module.ReadByte());
                        }
                        catch (TimeoutException)
                        {
                            continue;
                        }
                        // Compares only the last five bytes received. A reply therefore goes out
                        // each time a complete Ping has just arrived, however many bytes came
                        // before it.
                        if (Received.Count >= 5 && Received.Skip(Received.Count - 5).SequenceEqual(Ping))
                        {
                            // With ChecksumError 0 the bytes add up to 0xA0 + 0xC9 + 0xCA + 0xCD =
                            // 0x300, a valid frame. Adding 1 makes the total 0x301, which the
                            // class must reject.
                            byte[] Reply = { 0xA0, 0xC9, 0x00, 0xCA, (byte)(0xCD + ChecksumError) };
                            Module.Write(Reply, 0, Reply.Length);
                        }
                    }
                });
                Answering.Start();

                NxcadFtdiComm Comm = new NxcadFtdiComm(false);
                ConnectToDeviceReturnCodes Result = Comm.SearchAndConnectToDevice(Device.FtdiSerialNumber, true, true, true);
                Stop = true;
                // Joining the thread before reading Received means the list is no longer being
                // written to when the asserts run.
                Answering.Join();

                // The connect fails in both cases, because nobody answers LinkStart. Only whether
                // LinkStart went out tells the two checksum cases apart.
                Assert.Equal(ConnectToDeviceReturnCodes.CantConnectToDevice, Result);
                byte[] LinkStart = { 0xA0, 0xC9, 0x00, 0x01, 0x96 };
                // Tries every start index that leaves five bytes. Math.Max keeps the count from
                // going negative when fewer than five bytes arrived.
                bool Sent = Enumerable.Range(0, Math.Max(0, Received.Count - 4)).Any(i => Received.Skip(i).Take(5).SequenceEqual(LinkStart));
                Assert.Equal(LinkStartSent, Sent);
            }
        }
    }
}
