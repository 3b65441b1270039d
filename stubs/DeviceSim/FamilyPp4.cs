// Stands in for the PP4/CTS tuner (hardware id 0x0410) that the program's FTD2DeviceComm talks
// to: commands 0x30-0x4F over the image folder (table in README.md).
//
// The image folder holds, besides info.bin:
//     pp4.txt      Key=Value lines: identification, versions, status, use count, flags, names,
//                  GM seeds and keys, and what the tuner was last told (session, speed, setup)
//     memmap.txt   the memory map, a segment a line: number type start size
//     segmap.txt   where loader tune files go, a line each: filetype segment address size
//     cals.txt     calibrations, a line each: required supported segment address size name
//     errors.txt   error list, a line each: number address (optional)
//     segments/N.bin  the contents of segment N (missing bytes read as 0xFF)
// Numbers may be decimal or 0x hex. Writes land in segments/N.bin and pp4.txt. Numbers in the
// command data are little-endian.
// pp4.txt key StopAnsweringAfterWritePackets=N makes the tuner go silent after answering N
// write packets and answer nothing from then on, as a tuner that hangs mid-write.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace DeviceSim
{
    public class FamilyPp4 : IDeviceFamily
    {
        #region Fields
        private const ushort HARDWARE_ID = 0x0410;
        private const int LOADER_CONFIG_TYPE = 12;
        private const int CORE_TYPE = 9;
        private const int RESTART_DELAY_MS = 1000;
        private const int LOADER_FLAGS_OFFSET = 1028;
        private const int PART_NUMBER_OFFSET = 0x480;
        private static readonly uint[] BaudRateTable = { 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600 };

        // The write in progress: started by 0x3B, filled by 0x3C, ended by 0x3D.
        private static bool mWriting = false;
        private static int mWriteSegment = 0;
        private static uint mWriteAddress = 0;
        private static uint mWriteLength = 0;
        private static uint mWriteFileType = 0;
        private static int mWritePacketsAnswered = 0;
        private static bool mSilent = false;
        private static readonly Random mRandom = new Random();
        #endregion

        public bool Owns(ushort HardwareId)
        {
            return HardwareId == HARDWARE_ID;
        }

        public byte[] Handle(byte Command, byte[] Data, DeviceImage Image)
        {
            Dictionary<string, string> settings = ReadSettings(Image);
            byte[] reply = null;
            bool changed = false;

            if (mSilent || (Command == 0x3C && settings.ContainsKey("StopAnsweringAfterWritePackets") && mWritePacketsAnswered >= Number(settings, "StopAnsweringAfterWritePackets")))
            {
                if (!mSilent)
                {
                    Image.Log("PP4 stopped answering after " + mWritePacketsAnswered + " write packets");
                }
                mSilent = true;
                return DeviceImage.NoReply;
            }

            switch (Command)
            {
                case 0x30: // SessionStart [mode] -> seed(8)
                    if (Data.Length < 1) { break; }
                    settings["SessionMode"] = Data[0] == 1 ? "Bootloader" : "Application";
                    changed = true;
                    reply = new byte[8];
                    mRandom.NextBytes(reply);
                    break;
                case 0x31: // SessionEnd [flush]
                    settings["SessionMode"] = Data.Length > 0 && Data[0] == 1 ? "EndedWithFlush" : "Ended";
                    changed = true;
                    reply = new byte[0];
                    break;
                case 0x32: // SetCommSpeed [baud(4)]
                    if (Data.Length < 4) { break; }
                    uint baud = GetUInt(Data, 0, 4);
                    int bit = Array.IndexOf(BaudRateTable, baud);
                    if (bit < 0 || ((Number(settings, "CommSpeedMask") >> bit) & 1) == 0) { break; }
                    settings["BaudRate"] = baud.ToString();
                    changed = true;
                    reply = new byte[0];
                    break;
                case 0x33: // IdRequest
                    reply = Identification(settings, Image);
                    break;
                case 0x34: // GetMemoryMapEntry [index]
                    reply = MemoryMapEntry(Image, Data);
                    break;
                case 0x35: // GetDeviceStatus
                    reply = Status(settings, Image);
                    break;
                case 0x36: // GetCalibrationEntry [index]
                    reply = CalibrationEntry(Image, Data);
                    break;
                case 0x37: // GetErrorEntry [index]
                    reply = ErrorEntry(Image, Data);
                    break;
                case 0x38: // GetValue [id] -> value(4)
                    reply = Value(settings, Data);
                    break;
                case 0x39: // GetSegmentMapEntry [index] -> count, filetype(4), segment, address(4), size(4)
                    reply = SegmentMapEntry(Image, Data);
                    break;
                case 0x3A: // MemoryRead [segment, address(4), length(2)]
                    reply = ReadMemory(Image, Data);
                    break;
                case 0x3B: // MemoryWriteStart [segment, filetype(4), address(4), length(4), filesize(4)]
                    reply = WriteStart(Image, Data);
                    break;
                case 0x3C: // MemoryWrite [segment, address(4), data]
                    reply = WritePacket(Image, Data);
                    break;
                case 0x3D: // MemoryWriteEnd [segment, checksum(4)] -> status(2)
                    reply = WriteEnd(settings, Image, Data);
                    changed = reply != null;
                    break;
                case 0x3E: // Acknowledge: drops an unfinished write
                    mWriting = false;
                    reply = new byte[0];
                    break;
                case 0x3F: // SetUseCount [op, count(4)]
                    reply = SetUseCount(settings, Data);
                    changed = reply != null;
                    break;
                case 0x40: // GetEcmFlags [ecu] -> flags
                    if (Data.Length < 1 || Data[0] > 1) { break; }
                    reply = new byte[] { (byte)Number(settings, Data[0] == 0 ? "PcmFlags" : "TcmFlags") };
                    break;
                case 0x41: // SetEcmFlags [ecu, flags]
                    if (Data.Length < 2 || Data[0] > 1) { break; }
                    settings[Data[0] == 0 ? "PcmFlags" : "TcmFlags"] = Data[1].ToString();
                    changed = true;
                    reply = new byte[0];
                    break;
                case 0x42: // SetLoaderOption [option, on]: bits of the loader configuration image
                    reply = SetLoaderOption(Image, Data);
                    break;
                case 0x43: // LoaderTuneSetup [FF, count, name] or [index, ecu, segment, 0, filetype(4), address(4), size(4), checksum(4)]
                    reply = TuneSetup(settings, Data);
                    changed = reply != null;
                    break;
                case 0x44: // SetTuneName [kind, id(4), text]
                    if (Data.Length < 5) { break; }
                    settings[NameKey(Data)] = Encoding.ASCII.GetString(Data, 5, Data.Length - 5);
                    changed = true;
                    reply = new byte[0];
                    break;
                case 0x45: // GetTuneName [kind, id(4)] -> text
                    if (Data.Length < 5) { break; }
                    reply = Encoding.ASCII.GetBytes(settings.TryGetValue(NameKey(Data), out string name) ? name : "");
                    break;
                case 0x46: // SetProgrammedStatus [status, vin]
                    if (Data.Length < 1) { break; }
                    settings["ProgrammedStatus"] = Data[0].ToString();
                    settings["ProgrammedStatusVin"] = Encoding.ASCII.GetString(Data, 1, Data.Length - 1);
                    changed = true;
                    reply = new byte[0];
                    break;
                case 0x47: // Reinitialize
                    settings["Reinitialize"] = "1";
                    changed = true;
                    reply = new byte[0];
                    break;
                case 0x48: // GetGmSd [ecu] -> has, seed(8)
                case 0x49: // GetGmKy [ecu] -> has, key(8)
                    if (Data.Length < 1) { break; }
                    reply = GmValue(settings, (Command == 0x48 ? "GmSeed." : "GmKey.") + Data[0]);
                    break;
                case 0x4A: // WriteGmKy [ecu, key(8)]
                    if (Data.Length < 9) { break; }
                    settings["GmKey." + Data[0]] = "0x" + GetULong(Data, 1).ToString("X16");
                    changed = true;
                    reply = new byte[0];
                    break;
            }

            if (changed)
            {
                WriteSettings(Image, settings);
            }
            return reply;
        }

        #region Identification and status
        private static byte[] Identification(Dictionary<string, string> Settings, DeviceImage Image)
        {
            List<Segment> map = ReadMemoryMap(Image);
            List<byte> reply = new List<byte>();
            reply.Add((byte)Number(Settings, "InfoVersion"));
            reply.Add((byte)Number(Settings, "InitializationFlag"));
            reply.AddRange(GetBytes(Number(Settings, "MaxPacketSize")).Take(2));
            reply.AddRange(GetBytes(Number(Settings, "CommSpeedMask")));
            reply.Add((byte)Number(Settings, "WormCodeSegment"));
            reply.Add((byte)map.Count);

            // The part number is kept in the loader configuration image, 16 bytes at 0x480.
            string partNumber = Text(Settings, "PartNumber");
            Segment config = map.FirstOrDefault(s => s.Type == LOADER_CONFIG_TYPE);
            if (config != null && config.Size > PART_NUMBER_OFFSET + 16)
            {
                byte[] bytes = ReadSegment(Image, config);
                partNumber = Encoding.ASCII.GetString(bytes, PART_NUMBER_OFFSET, 16).Split('\0')[0];
            }
            AddString(reply, partNumber);
            AddString(reply, Image.SerialNumber);
            AddString(reply, Text(Settings, "HardwareVersion"));
            AddString(reply, Text(Settings, "SoftwareVersion"));
            return reply.ToArray();
        }

        private static byte[] MemoryMapEntry(DeviceImage Image, byte[] Data)
        {
            List<Segment> map = ReadMemoryMap(Image);
            if (Data.Length < 1 || Data[0] >= map.Count)
            {
                return null;
            }
            Segment segment = map[Data[0]];
            List<byte> reply = new List<byte> { (byte)segment.Number, (byte)segment.Type };
            reply.AddRange(GetBytes(segment.Start));
            reply.AddRange(GetBytes(segment.Size));
            return reply.ToArray();
        }

        private static byte[] Status(Dictionary<string, string> Settings, DeviceImage Image)
        {
            List<byte> reply = new List<byte>();
            reply.Add((byte)Number(Settings, "StatusVersion"));
            reply.Add((byte)Number(Settings, "UsageType"));
            reply.Add((byte)Number(Settings, "UsesRemaining"));
            reply.AddRange(GetBytes(Number(Settings, "StatusMask")).Take(2));
            reply.Add((byte)ReadLines(Image, "cals.txt").Count);
            reply.Add((byte)ReadLines(Image, "errors.txt").Count);
            AddString(reply, Text(Settings, "Vin"));
            return reply.ToArray();
        }

        private static byte[] CalibrationEntry(DeviceImage Image, byte[] Data)
        {
            List<string[]> cals = ReadLines(Image, "cals.txt");
            if (Data.Length < 1 || Data[0] >= cals.Count)
            {
                return null;
            }
            string[] cal = cals[Data[0]];
            List<byte> reply = new List<byte> { (byte)Parse(cal[0]), (byte)Parse(cal[1]), (byte)Parse(cal[2]) };
            reply.AddRange(GetBytes(Parse(cal[3])));
            reply.AddRange(GetBytes(Parse(cal[4])));
            AddString(reply, string.Join(" ", cal.Skip(5)));
            return reply.ToArray();
        }

        private static byte[] ErrorEntry(DeviceImage Image, byte[] Data)
        {
            List<string[]> errors = ReadLines(Image, "errors.txt");
            if (Data.Length < 1 || Data[0] >= errors.Count)
            {
                return null;
            }
            List<byte> reply = new List<byte>(GetBytes(Parse(errors[Data[0]][0])).Take(2));
            reply.AddRange(GetBytes(Parse(errors[Data[0]][1])));
            return reply.ToArray();
        }

        private static byte[] Value(Dictionary<string, string> Settings, byte[] Data)
        {
            string[] keys = { "FirmwareVersion", "ProductType", "Platform", "CoreVersion", "KamDataFileVersion", "DataFileVersion", "DeviceType", "UseCount" };
            if (Data.Length < 1 || Data[0] >= keys.Length || !Settings.ContainsKey(keys[Data[0]]))
            {
                return null;
            }
            return GetBytes(Number(Settings, keys[Data[0]]));
        }

        private static byte[] SegmentMapEntry(DeviceImage Image, byte[] Data)
        {
            List<string[]> entries = ReadLines(Image, "segmap.txt");
            List<byte> reply = new List<byte> { (byte)entries.Count };
            if (Data.Length >= 1 && Data[0] < entries.Count)
            {
                string[] entry = entries[Data[0]];
                reply.AddRange(GetBytes(Parse(entry[0])));
                reply.Add((byte)Parse(entry[1]));
                reply.AddRange(GetBytes(Parse(entry[2])));
                reply.AddRange(GetBytes(Parse(entry[3])));
            }
            return reply.ToArray();
        }
        #endregion

        #region Memory
        private static byte[] ReadMemory(DeviceImage Image, byte[] Data)
        {
            if (Data.Length < 7)
            {
                return null;
            }
            Segment segment = FindSegment(Image, Data[0]);
            uint address = GetUInt(Data, 1, 4);
            uint length = GetUInt(Data, 5, 2);
            if (segment == null || length > 128 || !segment.Holds(address, length))
            {
                return null;
            }
            byte[] bytes = ReadSegment(Image, segment);
            byte[] reply = new byte[length];
            Array.Copy(bytes, address - segment.Start, reply, 0, length);
            return reply;
        }

        private static byte[] WriteStart(DeviceImage Image, byte[] Data)
        {
            if (Data.Length < 17)
            {
                return null;
            }
            Segment segment = FindSegment(Image, Data[0]);
            uint address = GetUInt(Data, 5, 4);
            uint length = GetUInt(Data, 9, 4);
            if (segment == null || !segment.Holds(address, length))
            {
                return null;
            }
            // The area is erased before it is written.
            byte[] bytes = ReadSegment(Image, segment);
            for (uint i = 0; i < length; i++)
            {
                bytes[address - segment.Start + i] = 0xFF;
            }
            WriteSegment(Image, segment, bytes);
            mWriting = true;
            mWriteSegment = segment.Number;
            mWriteFileType = GetUInt(Data, 1, 4);
            mWriteAddress = address;
            mWriteLength = length;
            return new byte[0];
        }

        private static byte[] WritePacket(DeviceImage Image, byte[] Data)
        {
            if (!mWriting || Data.Length < 6 || Data[0] != mWriteSegment)
            {
                return null;
            }
            uint address = GetUInt(Data, 1, 4);
            uint length = (uint)Data.Length - 5;
            if (address < mWriteAddress || address + length > mWriteAddress + mWriteLength)
            {
                return null;
            }
            Segment segment = FindSegment(Image, Data[0]);
            byte[] bytes = ReadSegment(Image, segment);
            Array.Copy(Data, 5, bytes, address - segment.Start, length);
            WriteSegment(Image, segment, bytes);
            mWritePacketsAnswered++;
            return new byte[0];
        }

        /// <summary>
        /// Status 0 = written; 1 = the checksum sent does not match the data written; 2 = a loader
        /// tune file whose data does not match the checksum of its setup entry.
        /// </summary>
        private static byte[] WriteEnd(Dictionary<string, string> Settings, DeviceImage Image, byte[] Data)
        {
            if (!mWriting || Data.Length < 5 || Data[0] != mWriteSegment)
            {
                return null;
            }
            mWriting = false;
            Segment segment = FindSegment(Image, Data[0]);
            byte[] bytes = ReadSegment(Image, segment);
            uint sum = 0;
            for (uint i = 0; i < mWriteLength; i++)
            {
                sum += (uint)bytes[mWriteAddress - segment.Start + i] << (int)((3 - (i % 4)) * 8);
            }
            ushort status = (ushort)(sum == GetUInt(Data, 1, 4) ? 0 : 1);
            foreach (KeyValuePair<string, string> entry in Settings.Where(e => e.Key.StartsWith("TuneSetup.")))
            {
                string[] fields = entry.Value.Split(' ');
                if (status == 0 && Parse(fields[1]) == segment.Number && Parse(fields[2]) == mWriteFileType && Parse(fields[3]) == mWriteAddress && Parse(fields[5]) != sum)
                {
                    status = 2;
                }
            }
            Image.Log("PP4 wrote segment " + segment.Number + " type " + mWriteFileType + " at 0x" + mWriteAddress.ToString("X") + ", " + mWriteLength + " bytes, status " + status);
            if (status == 0 && segment.Type == CORE_TYPE && mWriteLength >= 4)
            {
                Restart(Settings, Image, GetBigEndian(bytes, mWriteAddress - segment.Start));
            }
            return new byte[] { (byte)status, (byte)(status >> 8) };
        }

        /// <summary>
        /// A new core (its image starts with its version, big-endian 32-bit) is run: the tuner
        /// restarts, which takes RESTART_DELAY_MS, and announces itself unframed with D2 B4 and the
        /// upper 16 bits of the new core version.
        /// </summary>
        private static void Restart(Dictionary<string, string> Settings, DeviceImage Image, uint CoreVersion)
        {
            Settings["CoreVersion"] = "0x" + CoreVersion.ToString("X8");
            byte[] boot = { 0xD2, 0xB4, (byte)(CoreVersion >> 24), (byte)(CoreVersion >> 16) };
            new Thread(() =>
            {
                Thread.Sleep(RESTART_DELAY_MS);
                Stream output = Console.OpenStandardOutput();
                output.Write(boot, 0, boot.Length);
                output.Flush();
                Image.Log("PP4 restarted with core 0x" + CoreVersion.ToString("X8") + " | TX D2 B4 " + boot[2].ToString("X2") + " " + boot[3].ToString("X2"));
            }) { IsBackground = true }.Start();
        }

        private static byte[] SetLoaderOption(DeviceImage Image, byte[] Data)
        {
            Segment config = ReadMemoryMap(Image).FirstOrDefault(s => s.Type == LOADER_CONFIG_TYPE);
            if (Data.Length < 2 || Data[0] > 1 || config == null || config.Size <= LOADER_FLAGS_OFFSET)
            {
                return null;
            }
            // Bit 0x02 allows back to stock, bit 0x01 is the calibration reader mode.
            byte mask = (byte)(Data[0] == 0 ? 0x02 : 0x01);
            byte[] bytes = ReadSegment(Image, config);
            bytes[LOADER_FLAGS_OFFSET] = (byte)(Data[1] != 0 ? bytes[LOADER_FLAGS_OFFSET] | mask : bytes[LOADER_FLAGS_OFFSET] & ~mask);
            WriteSegment(Image, config, bytes);
            return new byte[0];
        }
        #endregion

        #region Loader settings
        private static byte[] SetUseCount(Dictionary<string, string> Settings, byte[] Data)
        {
            if (Data.Length < 5 || Data[0] > 2)
            {
                return null;
            }
            long count = Number(Settings, "UseCount");
            uint value = GetUInt(Data, 1, 4);
            count = Data[0] == 0 ? value : Data[0] == 1 ? count + value : Math.Max(0, count - value);
            Settings["UseCount"] = count.ToString();
            return new byte[0];
        }

        private static byte[] TuneSetup(Dictionary<string, string> Settings, byte[] Data)
        {
            if (Data.Length >= 2 && Data[0] == 0xFF)
            {
                foreach (string key in Settings.Keys.Where(k => k.StartsWith("TuneSetup")).ToList())
                {
                    Settings.Remove(key);
                }
                Settings["TuneSetupName"] = Encoding.ASCII.GetString(Data, 2, Data.Length - 2);
                Settings["TuneSetupCount"] = Data[1].ToString();
                return new byte[0];
            }
            if (Data.Length < 20 || Data[0] >= Number(Settings, "TuneSetupCount"))
            {
                return null;
            }
            // ecu segment filetype address size checksum
            Settings["TuneSetup." + Data[0]] = Data[1] + " " + Data[2] + " " + GetUInt(Data, 4, 4) + " " + GetUInt(Data, 8, 4) + " " + GetUInt(Data, 12, 4) + " " + GetUInt(Data, 16, 4);
            return new byte[0];
        }

        private static string NameKey(byte[] Data)
        {
            return (Data[0] == 0 ? "CustomName." : "FileName.") + GetUInt(Data, 1, 4);
        }

        private static byte[] GmValue(Dictionary<string, string> Settings, string Key)
        {
            byte[] reply = new byte[9];
            if (Settings.ContainsKey(Key))
            {
                reply[0] = 1;
                ulong value = (ulong)Number(Settings, Key);
                for (int i = 0; i < 8; i++)
                {
                    reply[1 + i] = (byte)(value >> (i * 8));
                }
            }
            return reply;
        }
        #endregion

        #region Image files
        private class Segment
        {
            public int Number;
            public int Type;
            public uint Start;
            public uint Size;

            public bool Holds(uint Address, uint Length)
            {
                return Address >= Start && (ulong)Address + Length <= (ulong)Start + Size;
            }
        }

        private static List<Segment> ReadMemoryMap(DeviceImage Image)
        {
            return ReadLines(Image, "memmap.txt").Select(f => new Segment { Number = (int)Parse(f[0]), Type = (int)Parse(f[1]), Start = (uint)Parse(f[2]), Size = (uint)Parse(f[3]) }).ToList();
        }

        private static Segment FindSegment(DeviceImage Image, int Number)
        {
            return ReadMemoryMap(Image).FirstOrDefault(s => s.Number == Number);
        }

        private static byte[] ReadSegment(DeviceImage Image, Segment Segment)
        {
            byte[] bytes = Enumerable.Repeat((byte)0xFF, (int)Segment.Size).ToArray();
            string path = Image.PathOf(Path.Combine("segments", Segment.Number + ".bin"));
            if (File.Exists(path))
            {
                byte[] stored = File.ReadAllBytes(path);
                Array.Copy(stored, bytes, Math.Min(stored.Length, bytes.Length));
            }
            return bytes;
        }

        private static void WriteSegment(DeviceImage Image, Segment Segment, byte[] Bytes)
        {
            string path = Image.PathOf(Path.Combine("segments", Segment.Number + ".bin"));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Bytes);
        }

        private static List<string[]> ReadLines(DeviceImage Image, string Name)
        {
            string path = Image.PathOf(Name);
            if (!File.Exists(path))
            {
                return new List<string[]>();
            }
            return File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).ToList();
        }

        private static Dictionary<string, string> ReadSettings(DeviceImage Image)
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            string path = Image.PathOf("pp4.txt");
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int split = line.IndexOf('=');
                    if (split > 0 && !line.StartsWith("#"))
                    {
                        settings[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                    }
                }
            }
            return settings;
        }

        private static void WriteSettings(DeviceImage Image, Dictionary<string, string> Settings)
        {
            File.WriteAllLines(Image.PathOf("pp4.txt"), Settings.Select(e => e.Key + "=" + e.Value));
        }

        private static string Text(Dictionary<string, string> Settings, string Key)
        {
            return Settings.TryGetValue(Key, out string value) ? value : "";
        }

        private static long Number(Dictionary<string, string> Settings, string Key)
        {
            return Settings.TryGetValue(Key, out string value) ? Parse(value) : 0;
        }

        private static long Parse(string Value)
        {
            return Value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? (long)Convert.ToUInt64(Value.Substring(2), 16) : long.Parse(Value);
        }
        #endregion

        #region Bytes
        private static byte[] GetBytes(long Value)
        {
            return new byte[] { (byte)Value, (byte)(Value >> 8), (byte)(Value >> 16), (byte)(Value >> 24) };
        }

        private static uint GetUInt(byte[] Data, int Index, int Length)
        {
            uint value = 0;
            for (int i = 0; i < Length; i++)
            {
                value |= (uint)Data[Index + i] << (8 * i);
            }
            return value;
        }

        private static uint GetBigEndian(byte[] Data, uint Index)
        {
            return (uint)(Data[Index] << 24 | Data[Index + 1] << 16 | Data[Index + 2] << 8 | Data[Index + 3]);
        }

        private static ulong GetULong(byte[] Data, int Index)
        {
            return ((ulong)GetUInt(Data, Index + 4, 4) << 32) + GetUInt(Data, Index, 4);
        }

        private static void AddString(List<byte> Reply, string Text)
        {
            Reply.AddRange(Encoding.ASCII.GetBytes(Text));
            Reply.Add(0);
        }
        #endregion
    }
}
