// A simulated device (stubs/DeviceSim) for a test: an image folder, the device behind a pty, and
// its line in the FTDI stand-in's device list.
//
//   [Collection(SimulatedDevice.Collection)]          // device tests run one at a time
//   public class MyTests
//   {
//       [Fact]
//       public void Job()
//       {
//           using (SimulatedDevice Device = SimulatedDevice.Start(0x0100, "NX000123"))
//           {
//               // FTDI: SharpFTD2XX lists Device.FtdiSerialNumber (chip FT_DEVICE_232R, Device.ComPort).
//               // Serial port: open Device.Link (the test host preloads stubs/ptyshim).
//               // Afterwards: Device.Log (log.txt), Device.ReadFile("program.bin"), Device.PathOf(...).
//           }
//       }
//   }
//
// Start(HardwareId, SerialNumber, CoreVersion = 0x0102, AppVersion = 0x0203, InfoExtra = null,
//       FtdiSerialNumber = null (made up: "FT" + 6 digits), ChipType = "FT_DEVICE_232R",
//       ComPort = "COM5", Link = null (a fresh path under the temp folder), Ftdi = true (false:
//       not in the FTDI list, a plain serial device), Answers = true (false: no DeviceSim; the pty
//       is joined to a second pty at Device.DeviceSide, where a test may play the device, or leave
//       it unanswered)).
// info.bin = CoreVersion, AppVersion, HardwareId (big-endian), ASCII SerialNumber, 0, InfoExtra.
// Write params.bin, program.bin or files/ into Device.ImageFolder before talking to the device.
// Dispose stops the device, takes it off the FTDI list and deletes its files.
// FTD2XX_DEVICES names a file of this test run that lists the devices started and not disposed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    [CollectionDefinition(SimulatedDevice.Collection, DisableParallelization = true)]
    public class SimulatedDeviceCollection
    {
    }

    public sealed class SimulatedDevice : IDisposable
    {
        public const string Collection = "SimulatedDevice";

        private static readonly object Sync = new object();
        private static readonly List<SimulatedDevice> Running = new List<SimulatedDevice>();
        private static string RunFolder;
        private static int Counter;
        private static bool SimBuilt;

        private Process mProcess;

        public string ImageFolder { get; private set; }
        public string Link { get; private set; }
        public string FtdiSerialNumber { get; private set; }
        public string ChipType { get; private set; }
        public string ComPort { get; private set; }
        public bool Ftdi { get; private set; }

        /// <summary>
        /// With Answers = false: the other end of Link (a pty path); null otherwise.
        /// </summary>
        public string DeviceSide { get; private set; }

        /// <summary>
        /// The repository root (the folder holding DeviceInternetUpdate.sln).
        /// </summary>
        public static string RepoRoot
        {
            get
            {
                string Folder = AppDomain.CurrentDomain.BaseDirectory;
                while (Folder != null && !File.Exists(Path.Combine(Folder, "DeviceInternetUpdate.sln")))
                {
                    Folder = Path.GetDirectoryName(Folder.TrimEnd('/'));
                }
                if (Folder == null)
                {
                    throw new InvalidOperationException("Repository root not found");
                }
                return Folder;
            }
        }

        /// <summary>
        /// The file FTD2XX_DEVICES names for this test run.
        /// </summary>
        public static string DevicesFile
        {
            get
            {
                EnsureRunFolder();
                return Path.Combine(RunFolder, "ftd2xx-devices.txt");
            }
        }

        public static SimulatedDevice Start(ushort HardwareId, string SerialNumber,
            ushort CoreVersion = 0x0102, ushort AppVersion = 0x0203, byte[] InfoExtra = null,
            string FtdiSerialNumber = null, string ChipType = "FT_DEVICE_232R",
            string ComPort = "COM5", string Link = null, bool Ftdi = true, bool Answers = true)
        {
            EnsureRunFolder();
            int Number = Interlocked.Increment(ref Counter);

            SimulatedDevice Device = new SimulatedDevice();
            Device.ImageFolder = Path.Combine(RunFolder, "image" + Number);
            Device.Link = Link ?? Path.Combine(RunFolder, "ttyUSB" + Number);
            Device.FtdiSerialNumber = FtdiSerialNumber ?? ("FT" + Number.ToString("000000"));
            Device.ChipType = ChipType;
            Device.ComPort = ComPort;
            Device.Ftdi = Ftdi;

            Directory.CreateDirectory(Device.ImageFolder);
            Directory.CreateDirectory(Device.PathOf("files"));
            List<byte> Info = new List<byte>
            {
                (byte)(CoreVersion >> 8), (byte)CoreVersion,
                (byte)(AppVersion >> 8), (byte)AppVersion,
                (byte)(HardwareId >> 8), (byte)HardwareId
            };
            Info.AddRange(Encoding.ASCII.GetBytes(SerialNumber));
            Info.Add(0);
            if (InfoExtra != null)
            {
                Info.AddRange(InfoExtra);
            }
            File.WriteAllBytes(Device.PathOf("info.bin"), Info.ToArray());

            if (File.Exists(Device.Link) || IsLink(Device.Link))
            {
                File.Delete(Device.Link);
            }

            if (Answers)
            {
                BuildSimOnce();
                Device.mProcess = StartProcess(Path.Combine(RepoRoot, "stubs", "DeviceSim", "start-device.sh"),
                    Quote(Device.Link) + " " + Quote(Device.ImageFolder));
                WaitFor(() => File.Exists(Device.PathOf("log.txt")) && IsLink(Device.Link), Device);
            }
            else
            {
                Device.DeviceSide = Device.Link + ".device";
                Device.mProcess = StartProcess("socat",
                    "PTY,link=" + Device.Link + ",raw,echo=0 PTY,link=" + Device.DeviceSide + ",raw,echo=0");
                WaitFor(() => IsLink(Device.Link) && IsLink(Device.DeviceSide), Device);
            }

            lock (Sync)
            {
                Running.Add(Device);
                WriteDevicesFile();
            }
            return Device;
        }

        public string PathOf(string Name)
        {
            return Path.Combine(ImageFolder, Name);
        }

        /// <summary>
        /// log.txt: one line "RX request | TX reply" a command the device answered.
        /// </summary>
        public string Log
        {
            get
            {
                string LogPath = PathOf("log.txt");
                return File.Exists(LogPath) ? File.ReadAllText(LogPath) : "";
            }
        }

        public byte[] ReadFile(string Name)
        {
            return File.ReadAllBytes(PathOf(Name));
        }

        public void Dispose()
        {
            lock (Sync)
            {
                Running.Remove(this);
                WriteDevicesFile();
            }
            Stop(mProcess);
            mProcess = null;
            if (IsLink(Link))
            {
                File.Delete(Link);
            }
            if (DeviceSide != null && IsLink(DeviceSide))
            {
                File.Delete(DeviceSide);
            }
            lock (Sync)
            {
                // The run folder goes with the last device; the next Start makes it again.
                if (Running.Count == 0 && RunFolder != null)
                {
                    Directory.Delete(RunFolder, true);
                    RunFolder = null;
                }
            }
        }

        private static void EnsureRunFolder()
        {
            lock (Sync)
            {
                if (RunFolder == null)
                {
                    RunFolder = Path.Combine(Path.GetTempPath(), "devicesim-" + Process.GetCurrentProcess().Id);
                    Directory.CreateDirectory(RunFolder);
                    Environment.SetEnvironmentVariable("FTD2XX_DEVICES", Path.Combine(RunFolder, "ftd2xx-devices.txt"));
                    WriteDevicesFile();
                }
            }
        }

        // serial number, description, chip type, COM port name, port path (stubs/FTD2XX_Net)
        private static void WriteDevicesFile()
        {
            IEnumerable<string> Lines = Running.Where(d => d.Ftdi).Select(d =>
                d.FtdiSerialNumber + ", Simulated device, " + d.ChipType + ", " + d.ComPort + ", " + d.Link);
            File.WriteAllLines(Path.Combine(RunFolder, "ftd2xx-devices.txt"), Lines.ToArray());
        }

        private static void BuildSimOnce()
        {
            lock (Sync)
            {
                if (SimBuilt)
                {
                    return;
                }
                Process Build = StartProcess("dotnet", "build " +
                    Quote(Path.Combine(RepoRoot, "stubs", "DeviceSim", "DeviceSim.csproj")) + " -nologo -v q");
                if (!Build.WaitForExit(300000) || Build.ExitCode != 0)
                {
                    throw new InvalidOperationException("DeviceSim did not build");
                }
                SimBuilt = true;
            }
        }

        private static Process StartProcess(string FileName, string Arguments)
        {
            ProcessStartInfo Info = new ProcessStartInfo(FileName, Arguments);
            Info.UseShellExecute = false;
            // A build started from inside `dotnet test` must not inherit that build's settings.
            foreach (string Key in Info.EnvironmentVariables.Keys.Cast<string>().ToList())
            {
                if (Key.StartsWith("MSBuild", StringComparison.OrdinalIgnoreCase) ||
                    Key.StartsWith("VSTEST", StringComparison.OrdinalIgnoreCase))
                {
                    Info.EnvironmentVariables.Remove(Key);
                }
            }
            return Process.Start(Info);
        }

        private static void WaitFor(Func<bool> Ready, SimulatedDevice Device)
        {
            Stopwatch Watch = Stopwatch.StartNew();
            while (!Ready())
            {
                if (Watch.ElapsedMilliseconds > 30000 || Device.mProcess.HasExited)
                {
                    Stop(Device.mProcess);
                    throw new InvalidOperationException("Simulated device did not start at " + Device.Link);
                }
                Thread.Sleep(50);
            }
        }

        private static void Stop(Process Running)
        {
            if (Running == null || Running.HasExited)
            {
                return;
            }
            // SIGTERM lets socat end its child and remove the link.
            Process.Start("kill", "-TERM " + Running.Id).WaitForExit();
            if (!Running.WaitForExit(5000))
            {
                Running.Kill();
                Running.WaitForExit();
            }
        }

        private static bool IsLink(string FilePath)
        {
            try
            {
                return (File.GetAttributes(FilePath) & FileAttributes.ReparsePoint) != 0 || File.Exists(FilePath);
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static string Quote(string Text)
        {
            return "\"" + Text + "\"";
        }
    }
}
