// Stands in for the firmware of the PcLink 2.0 modules, the TPMS repeater (hardware id 0x0630) and
// PowerStay (0x0631), as 005 PcLink_2_0 drives them: device type, unit parameters, file writes
// (start, segments, end with the sum of the bytes; only a whole, matching file is kept), start of
// the application and reset (no reply). info.bin carries, after the serial number, the part number
// and the board id, each ended by a zero byte. Numbers in the data are little-endian.
using System;
using System.IO;
using System.Text;

namespace DeviceSim
{
    public class FamilyPcLink2 : IDeviceFamily
    {
        public const ushort TpmsRepeaterHardwareId = 0x0630;
        public const ushort PowerStayHardwareId = 0x0631;

        private const byte Reset = 0x04;
        private const byte GetUsbDeviceType = 0x60;
        private const byte WriteUnitParameters = 0x61;
        private const byte WriteFileStart = 0x62;
        private const byte WriteFileSegment = 0x63;
        private const byte WriteFileEnd = 0x64;
        private const byte StartApplication = 0x65;

        private const byte WriteApplication = 1;
        private const byte WriteCoreUpdater = 2;

        private byte mWriteType = 0;
        private uint mWriteLength = 0;

        public virtual bool Owns(ushort HardwareId)
        {
            return HardwareId == TpmsRepeaterHardwareId || HardwareId == PowerStayHardwareId;
        }

        public virtual byte[] Handle(byte Command, byte[] Data, DeviceImage Image)
        {
            switch (Command)
            {
                case Reset:
                    Image.Log("reset");
                    mWriteType = 0;
                    return DeviceImage.NoReply;

                case GetUsbDeviceType:
                    {
                        byte[] Board = Encoding.ASCII.GetBytes(InfoStrings(Image)[2]);
                        byte[] Reply = new byte[2 + Board.Length];
                        BitConverter.GetBytes(Image.HardwareId).CopyTo(Reply, 0);
                        Board.CopyTo(Reply, 2);
                        return Reply;
                    }

                case WriteUnitParameters:
                    {
                        if (Data.Length < 4)
                        {
                            return null;
                        }
                        string[] Strings = InfoStrings(Image);
                        string Serial = BitConverter.ToUInt32(Data, 0).ToString();
                        string Part = Encoding.ASCII.GetString(Data, 4, Data.Length - 4);
                        byte[] Head = new byte[6];
                        Array.Copy(Image.Info, Head, 6);
                        Image.Info = Concat(Head, Encoding.ASCII.GetBytes(Serial + "\0" + Part + "\0" + Strings[2] + "\0"));
                        Image.Log("serial number " + Serial + ", part number " + Part);
                        return new byte[0];
                    }

                case WriteFileStart:
                    {
                        if (Data.Length != 5 || TargetOf(Data[0], Image) == null)
                        {
                            return null;
                        }
                        mWriteType = Data[0];
                        mWriteLength = BitConverter.ToUInt32(Data, 1);
                        File.WriteAllBytes(TargetOf(mWriteType, Image) + ".new", new byte[0]);
                        return new byte[0];
                    }

                case WriteFileSegment:
                    {
                        if (Data.Length < 5 || Data[0] != mWriteType || mWriteType == 0)
                        {
                            return null;
                        }
                        uint Offset = BitConverter.ToUInt32(Data, 1);
                        if (Offset + (uint)(Data.Length - 5) > mWriteLength)
                        {
                            return null;
                        }
                        using (FileStream Part = new FileStream(TargetOf(mWriteType, Image) + ".new", FileMode.Open, FileAccess.Write))
                        {
                            Part.Seek(Offset, SeekOrigin.Begin);
                            Part.Write(Data, 5, Data.Length - 5);
                        }
                        return new byte[0];
                    }

                case WriteFileEnd:
                    {
                        if (Data.Length != 9 || Data[0] != mWriteType || mWriteType == 0)
                        {
                            return null;
                        }
                        string Target = TargetOf(mWriteType, Image);
                        byte[] Written = File.ReadAllBytes(Target + ".new");
                        uint Sum = 0;
                        foreach (byte b in Written)
                        {
                            Sum += b;
                        }
                        mWriteType = 0;
                        if (Written.Length != mWriteLength || BitConverter.ToUInt32(Data, 1) != mWriteLength || BitConverter.ToUInt32(Data, 5) != Sum)
                        {
                            File.Delete(Target + ".new");
                            Image.Log("file write rejected: " + Written.Length + " bytes, sum " + Sum);
                            return null;
                        }
                        File.Move(Target + ".new", Target, true);
                        Image.Log("wrote " + Path.GetFileName(Target) + ", " + Written.Length + " bytes");
                        return new byte[0];
                    }

                case StartApplication:
                    {
                        string Program = Image.PathOf("program.bin");
                        if (!File.Exists(Program) || new FileInfo(Program).Length == 0)
                        {
                            return null;
                        }
                        Image.Log("application started");
                        return new byte[0];
                    }
            }
            return null;
        }

        /// <summary>
        /// The zero-ended strings of info.bin after the versions and hardware id: serial number,
        /// part number, board id (empty when missing).
        /// </summary>
        public static string[] InfoStrings(DeviceImage Image)
        {
            byte[] Info = Image.Info;
            string[] Result = new string[] { "", "", "" };
            StringBuilder Text = new StringBuilder();
            int Index = 0;
            for (int i = 6; i < Info.Length && Index < Result.Length; i++)
            {
                if (Info[i] == 0)
                {
                    Result[Index++] = Text.ToString();
                    Text.Clear();
                }
                else
                {
                    Text.Append((char)Info[i]);
                }
            }
            return Result;
        }

        private static string TargetOf(byte WriteType, DeviceImage Image)
        {
            if (WriteType == WriteApplication)
            {
                return Image.PathOf("program.bin");
            }
            if (WriteType == WriteCoreUpdater)
            {
                Directory.CreateDirectory(Image.PathOf("files"));
                return Path.Combine(Image.PathOf("files"), "core.bin");
            }
            return null;
        }

        private static byte[] Concat(byte[] First, byte[] Second)
        {
            byte[] Result = new byte[First.Length + Second.Length];
            First.CopyTo(Result, 0);
            Second.CopyTo(Result, First.Length);
            return Result;
        }
    }
}
