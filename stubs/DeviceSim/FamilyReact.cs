// Stands in for the React module's firmware (hardware id 0x0870), as 003 ReactFtdiComm talks to
// it. NXCAD firmware was made from React's, so the seed/key unlock, parameter memory (params.bin,
// 720 bytes) and program memory commands are NXCAD's (FamilyNxcad does them); React adds its EEPROM
// (files/eeprom.bin, 1024 bytes, erased = FF) and the curve data set (files/curves.bin), each
// needing the module unlocked. Its info.bin adds, after the serial number: PCL version (2, big-
// endian), auto-learn mode, raw personality type, data logging (0 off, 1 on), LED setting (0
// always on, 1 auto off), curve set type (1 each), part number and personality description (ASCII,
// zero terminated).
using System;
using System.IO;
using System.Linq;

namespace DeviceSim
{
    public class FamilyReact : IDeviceFamily
    {
        public const ushort ReactHardwareId = 0x0870;
        public const int EepromSize = 1024;

        private const byte SeedRequest = 0x02;
        private const byte KeyRequest = 0x03;
        private const byte Reset = 0x04;
        private const byte EraseAll = 0x24;
        private const byte ReadEeprom = 0x88;
        private const byte WriteCurveData = 0x89;
        private const byte CurveDataEnd = 0x8A;

        private readonly FamilyNxcad mNxcadCore = new FamilyNxcad();
        private bool mUnlocked = false;
        private MemoryStream mCurveData = null;

        public bool Owns(ushort HardwareId)
        {
            return HardwareId == ReactHardwareId;
        }

        public byte[] Handle(byte Command, byte[] Data, DeviceImage Image)
        {
            switch (Command)
            {
                case SeedRequest:
                case Reset:
                case EraseAll:
                    mUnlocked = false;
                    return mNxcadCore.Handle(Command, Data, Image);

                case KeyRequest:
                    {
                        byte[] Reply = mNxcadCore.Handle(Command, Data, Image);
                        mUnlocked = Reply != null;
                        return Reply;
                    }

                case ReadEeprom:
                    {
                        if (!mUnlocked || Data.Length != 6)
                        {
                            return null;
                        }
                        uint Address = BitConverter.ToUInt32(Data, 0);
                        int Length = BitConverter.ToUInt16(Data, 4);
                        if (Length > Program.MaxData || Address + Length > EepromSize)
                        {
                            return null;
                        }
                        byte[] Eeprom = Enumerable.Repeat((byte)0xFF, EepromSize).ToArray();
                        string EepromPath = Image.PathOf("files/eeprom.bin");
                        if (File.Exists(EepromPath))
                        {
                            byte[] Stored = File.ReadAllBytes(EepromPath);
                            Array.Copy(Stored, Eeprom, Math.Min(Stored.Length, EepromSize));
                        }
                        return Eeprom.Skip((int)Address).Take(Length).ToArray();
                    }

                case WriteCurveData:
                    {
                        // Offset 0 starts a new data set; later packets must follow on.
                        if (!mUnlocked || Data.Length < 4)
                        {
                            return null;
                        }
                        uint Offset = BitConverter.ToUInt32(Data, 0);
                        if (Offset == 0)
                        {
                            mCurveData = new MemoryStream();
                        }
                        if (mCurveData == null || Offset != mCurveData.Length)
                        {
                            return null;
                        }
                        mCurveData.Write(Data, 4, Data.Length - 4);
                        return new byte[0];
                    }

                case CurveDataEnd:
                    {
                        // The 32-bit sum of the data set's bytes; a mismatch keeps nothing.
                        if (!mUnlocked || mCurveData == null || Data.Length != 4)
                        {
                            return null;
                        }
                        byte[] Set = mCurveData.ToArray();
                        mCurveData = null;
                        if (BitConverter.ToUInt32(Data, 0) != (uint)Set.Sum(b => (long)b))
                        {
                            Image.Log("curve data set refused: sum mismatch");
                            return null;
                        }
                        Directory.CreateDirectory(Image.PathOf("files"));
                        File.WriteAllBytes(Image.PathOf("files/curves.bin"), Set);
                        return new byte[0];
                    }
            }
            return mNxcadCore.Handle(Command, Data, Image);
        }
    }
}
