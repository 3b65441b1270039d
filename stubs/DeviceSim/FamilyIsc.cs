// Stands in for the inline speedometer calibrator (ISC, hardware id 0x0740) as 005 IscComm drives
// it: a PcLink 2.0 module (FamilyPcLink2: device type, file writes of the application and the core
// updater, reset) with memory regions read and written in packets: 0 the master parameter file
// (params.bin, 448 bytes, FF when never written), 1 main flash (program.bin), 2 EEPROM
// (files/eeprom.bin), 3 manufacturing data (info.bin). Only region 0 can be written.
using System;
using System.IO;

namespace DeviceSim
{
    public class FamilyIsc : FamilyPcLink2
    {
        public const ushort IscHardwareId = 0x0740;
        public const int MasterParmSize = 448;

        private const byte ReadMemory = 0x70;
        private const byte WriteMemory = 0x71;
        private const byte MemorySize = 0x72;

        public override bool Owns(ushort HardwareId)
        {
            return HardwareId == IscHardwareId;
        }

        public override byte[] Handle(byte Command, byte[] Data, DeviceImage Image)
        {
            switch (Command)
            {
                case MemorySize:
                    {
                        byte[] Region = Data.Length == 1 ? ReadRegion(Data[0], Image) : null;
                        return Region == null ? null : BitConverter.GetBytes((uint)Region.Length);
                    }

                case ReadMemory:
                    {
                        byte[] Region = Data.Length == 6 ? ReadRegion(Data[0], Image) : null;
                        if (Region == null)
                        {
                            return null;
                        }
                        uint Offset = BitConverter.ToUInt32(Data, 1);
                        int Length = Data[5];
                        if (Length > Program.MaxData || Offset + Length > Region.Length)
                        {
                            return null;
                        }
                        byte[] Reply = new byte[Length];
                        Array.Copy(Region, Offset, Reply, 0, Length);
                        return Reply;
                    }

                case WriteMemory:
                    {
                        if (Data.Length < 5 || Data[0] != 0)
                        {
                            return null;
                        }
                        byte[] Region = ReadRegion(0, Image);
                        uint Offset = BitConverter.ToUInt32(Data, 1);
                        if (Offset + (uint)(Data.Length - 5) > Region.Length)
                        {
                            return null;
                        }
                        Array.Copy(Data, 5, Region, Offset, Data.Length - 5);
                        File.WriteAllBytes(Image.PathOf("params.bin"), Region);
                        Image.Log("master parameters written at " + Offset + ", " + (Data.Length - 5) + " bytes");
                        return new byte[0];
                    }
            }
            return base.Handle(Command, Data, Image);
        }

        private static byte[] ReadRegion(byte Region, DeviceImage Image)
        {
            string Path;
            switch (Region)
            {
                case 0:
                    Path = Image.PathOf("params.bin");
                    if (!File.Exists(Path))
                    {
                        byte[] Erased = new byte[MasterParmSize];
                        Array.Fill(Erased, (byte)0xFF);
                        return Erased;
                    }
                    break;
                case 1:
                    Path = Image.PathOf("program.bin");
                    break;
                case 2:
                    Path = System.IO.Path.Combine(Image.PathOf("files"), "eeprom.bin");
                    break;
                case 3:
                    return Image.Info;
                default:
                    return null;
            }
            return File.Exists(Path) ? File.ReadAllBytes(Path) : new byte[0];
        }
    }
}
