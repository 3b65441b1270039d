// Stands in for the inline speedometer calibrators reached over FTDI, as 003 InlineSpeedoFtdiComm
// talks to them: ISC1 (V1 or V3 hardware, hardware id 0x0741) and ISC2 (0x0742). info.bin as the
// ISC's: serial number, part number and board id (the hardware version), each ended by a zero
// byte. isc.txt holds Key=Value lines ApplicationVersion and CoreVersion (0x00MMmmbb, 0 = no
// core); params.bin the master parameter file (120 bytes, checksum included); program.bin the
// application, valid when present and not empty. On the same link it also answers 005 IscComm
// (PcLink 2.0) as the ISC does (FamilyIsc); the master parameter memory of those commands
// (region 0) is params.bin as well, 448 bytes once IscComm has written it (then 92 refuses it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceSim
{
    public class FamilyInlineSpeedoFtdi : IDeviceFamily
    {
        public const ushort Isc1HardwareId = 0x0741;
        public const ushort Isc2HardwareId = 0x0742;
        public const int MasterParmSize = 120;

        private const byte ReadPartInfo = 0x90;
        private const byte ReadVersionInfo = 0x91;
        private const byte ReadMasterParm = 0x92;
        private const byte WriteStart = 0x93;
        private const byte WriteData = 0x94;
        private const byte WriteEnd = 0x95;

        // Write types (003 Enums.InlineSpeedoDataWriteTypes)
        private const byte WriteApplication = 1;
        private const byte WriteMasterParm = 2;

        private byte mWriteType = 0;
        private uint mWriteLength = 0;
        private MemoryStream mWrite = null;
        private readonly FamilyIsc mIsc = new FamilyIsc();

        public bool Owns(ushort HardwareId)
        {
            return HardwareId == Isc1HardwareId || HardwareId == Isc2HardwareId;
        }

        public byte[] Handle(byte Command, byte[] Data, DeviceImage Image)
        {
            Dictionary<string, string> Settings = ReadSettings(Image);
            List<byte> Reply = new List<byte>();

            switch (Command)
            {
                case ReadPartInfo:
                    {
                        uint Serial;
                        uint.TryParse(Image.SerialNumber, out Serial);
                        Reply.AddRange(BitConverter.GetBytes(Serial));
                        AddString(Reply, FamilyPcLink2.InfoStrings(Image)[1]);
                        return Reply.ToArray();
                    }

                case ReadVersionInfo:
                    Reply.AddRange(BitConverter.GetBytes(ApplicationValid(Image) ? Number(Settings, "ApplicationVersion") : 0));
                    Reply.AddRange(BitConverter.GetBytes(Number(Settings, "CoreVersion")));
                    AddString(Reply, FamilyPcLink2.InfoStrings(Image)[2]);
                    return Reply.ToArray();

                case ReadMasterParm:
                    {
                        string ParmPath = Image.PathOf("params.bin");
                        if (!File.Exists(ParmPath) || new FileInfo(ParmPath).Length != MasterParmSize)
                        {
                            return null;
                        }
                        return File.ReadAllBytes(ParmPath);
                    }

                case WriteStart:
                    {
                        if (Data.Length != 5 || (Data[0] != WriteApplication && Data[0] != WriteMasterParm))
                        {
                            return null;
                        }
                        mWriteType = Data[0];
                        mWriteLength = BitConverter.ToUInt32(Data, 1);
                        if (mWriteType == WriteMasterParm && mWriteLength != MasterParmSize)
                        {
                            return null;
                        }
                        if (mWriteType == WriteApplication)
                        {
                            // The old application is deleted before the new one is taken.
                            File.Delete(Image.PathOf("program.bin"));
                        }
                        mWrite = new MemoryStream();
                        return new byte[0];
                    }

                case WriteData:
                    {
                        if (mWrite == null || Data.Length < 4 || BitConverter.ToUInt32(Data, 0) != mWrite.Length ||
                            mWrite.Length + Data.Length - 4 > mWriteLength)
                        {
                            return null;
                        }
                        mWrite.Write(Data, 4, Data.Length - 4);
                        return new byte[0];
                    }

                case WriteEnd:
                    {
                        if (mWrite == null || Data.Length != 4)
                        {
                            return null;
                        }
                        byte[] Written = mWrite.ToArray();
                        mWrite = null;
                        if (Written.Length != mWriteLength || BitConverter.ToUInt32(Data, 0) != (uint)Written.Sum(b => (long)b))
                        {
                            Image.Log("write refused: length or sum mismatch");
                            return null;
                        }
                        if (mWriteType == WriteApplication)
                        {
                            File.WriteAllBytes(Image.PathOf("program.bin"), Written);
                        }
                        else
                        {
                            File.WriteAllBytes(Image.PathOf("params.bin"), Written);
                        }
                        return new byte[0];
                    }
            }
            return mIsc.Handle(Command, Data, Image);
        }

        private static bool ApplicationValid(DeviceImage Image)
        {
            string Program = Image.PathOf("program.bin");
            return File.Exists(Program) && new FileInfo(Program).Length > 0;
        }

        private static Dictionary<string, string> ReadSettings(DeviceImage Image)
        {
            Dictionary<string, string> Settings = new Dictionary<string, string>();
            string SettingsPath = Image.PathOf("isc.txt");
            if (File.Exists(SettingsPath))
            {
                foreach (string Line in File.ReadAllLines(SettingsPath))
                {
                    int Equals = Line.IndexOf('=');
                    if (Equals > 0)
                    {
                        Settings[Line.Substring(0, Equals).Trim()] = Line.Substring(Equals + 1).Trim();
                    }
                }
            }
            return Settings;
        }

        private static string Setting(Dictionary<string, string> Settings, string Key)
        {
            return Settings.TryGetValue(Key, out string Value) ? Value : "";
        }

        private static uint Number(Dictionary<string, string> Settings, string Key)
        {
            string Text = Setting(Settings, Key);
            if (Text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return Convert.ToUInt32(Text.Substring(2), 16);
            }
            return Text.Length == 0 ? 0 : uint.Parse(Text);
        }

        private static void AddString(List<byte> Reply, string Text)
        {
            Reply.AddRange(Encoding.ASCII.GetBytes(Text));
            Reply.Add(0);
        }
    }
}
