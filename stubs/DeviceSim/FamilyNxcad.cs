// Stands in for the NXCAD module's firmware: the commands of 003 NxcadFtdiComm, as that class sends
// and reads them. Hardware id 0x0100. Parameter memory is 720 bytes (params.bin), program memory
// 0x74000 bytes of flash (program.bin; erased = FF, a write only clears bits). Everything but
// Seed/Key/Reset needs the module unlocked by the seed/key exchange; Reset locks it again.
// A core updater written whole into program memory is run as the module runs it (RunCoreUpdater).
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace DeviceSim
{
    public class FamilyNxcad : IDeviceFamily
    {
        public const ushort NxcadHardwareId = 0x0100;
        public const int ParameterSize = 720;
        public const int ProgramSize = 0x74000;
        public const int CoreUpdaterRunMs = 1000;

        // While a core updater that ran reports its end (RunCoreUpdater); the next command ends it.
        public static volatile bool CoreUpdaterReporting = false;

        private const byte SeedRequest = 0x02;
        private const byte KeyRequest = 0x03;
        private const byte Reset = 0x04;
        private const byte ReadParameters = 0x11;
        private const byte WriteParameters = 0x12;
        private const byte WriteSerialNumber = 0x14;
        private const byte EraseParameters = 0x17;
        private const byte WriteProgramMemory = 0x22;
        private const byte EraseProgramMemory = 0x23;
        private const byte EraseAll = 0x24;

        private readonly Random mRandom = new Random();
        private byte[] mSeed = null;
        private bool mUnlocked = false;

        public bool Owns(ushort HardwareId)
        {
            return HardwareId == NxcadHardwareId;
        }

        public byte[] Handle(byte Command, byte[] Data, DeviceImage Image)
        {
            CoreUpdaterReporting = false;
            switch (Command)
            {
                case SeedRequest:
                    mSeed = new byte[3];
                    mRandom.NextBytes(mSeed);
                    mUnlocked = false;
                    return mSeed;

                case KeyRequest:
                    if (mSeed == null || Data.Length != 3 || !KeyMatches(mSeed, Data))
                    {
                        mSeed = null;
                        return null;
                    }
                    mSeed = null;
                    mUnlocked = true;
                    return new byte[0];

                case Reset:
                    mUnlocked = false;
                    return new byte[0];
            }

            if (!mUnlocked)
            {
                return null;
            }

            switch (Command)
            {
                case ReadParameters:
                    {
                        if (Data.Length != 6)
                        {
                            return null;
                        }
                        uint Address = BitConverter.ToUInt32(Data, 0);
                        int Length = BitConverter.ToUInt16(Data, 4);
                        if (Length > Program.MaxData || Address + Length > ParameterSize)
                        {
                            return null;
                        }
                        byte[] Result = new byte[Length];
                        Array.Copy(ReadMemory(Image, "params.bin", ParameterSize), Address, Result, 0, Length);
                        return Result;
                    }

                case WriteParameters:
                    {
                        if (Data.Length < 4 || BitConverter.ToUInt32(Data, 0) + (Data.Length - 4) > ParameterSize)
                        {
                            return null;
                        }
                        byte[] Memory = ReadMemory(Image, "params.bin", ParameterSize);
                        Array.Copy(Data, 4, Memory, BitConverter.ToUInt32(Data, 0), Data.Length - 4);
                        File.WriteAllBytes(Image.PathOf("params.bin"), Memory);
                        return new byte[0];
                    }

                case WriteSerialNumber:
                    {
                        if (Data.Length != 32)
                        {
                            return null;
                        }
                        // info.bin keeps its versions and id and whatever follows the old serial.
                        byte[] Info = Image.Info;
                        int OldEnd = Array.IndexOf(Info, (byte)0, 6);
                        int NewLength = Array.IndexOf(Data, (byte)0);
                        if (NewLength < 0)
                        {
                            NewLength = Data.Length;
                        }
                        byte[] Tail = OldEnd < 0 ? new byte[0] : Info[(OldEnd + 1)..];
                        byte[] NewInfo = new byte[6 + NewLength + 1 + Tail.Length];
                        Array.Copy(Info, NewInfo, 6);
                        Array.Copy(Data, 0, NewInfo, 6, NewLength);
                        Tail.CopyTo(NewInfo, 6 + NewLength + 1);
                        Image.Info = NewInfo;
                        return new byte[0];
                    }

                case EraseParameters:
                    Erase(Image, "params.bin", ParameterSize);
                    return new byte[0];

                case WriteProgramMemory:
                    {
                        if (Data.Length < 4 || BitConverter.ToUInt32(Data, 0) + (Data.Length - 4) > ProgramSize)
                        {
                            return null;
                        }
                        uint Address = BitConverter.ToUInt32(Data, 0);
                        byte[] Memory = ReadMemory(Image, "program.bin", ProgramSize);
                        for (int i = 4; i < Data.Length; i++)
                        {
                            Memory[Address + i - 4] &= Data[i];
                        }
                        File.WriteAllBytes(Image.PathOf("program.bin"), Memory);
                        int CoreVersion = CoreUpdaterVersion(Memory, Address + Data.Length - 4);
                        if (CoreVersion >= 0)
                        {
                            mUnlocked = false;
                            RunCoreUpdater(Image, CoreVersion);
                        }
                        return new byte[0];
                    }

                case EraseProgramMemory:
                    Erase(Image, "program.bin", ProgramSize);
                    return new byte[0];

                case EraseAll:
                    // The module erases everything and answers nothing.
                    Erase(Image, "params.bin", ParameterSize);
                    Erase(Image, "program.bin", ProgramSize);
                    mUnlocked = false;
                    return DeviceImage.NoReply;
            }
            return null;
        }

        /// <summary>
        /// The core version that a core updater of Length bytes installs, or -1 when Bytes do not
        /// start with one: ASCII "CORE", the core version (2, big-endian, as info.bin holds it),
        /// then the updater's length (4, big-endian).
        /// </summary>
        public static int CoreUpdaterVersion(byte[] Bytes, long Length)
        {
            if (Bytes.Length < 10 || Encoding.ASCII.GetString(Bytes, 0, 4) != "CORE"
                || ((long)Bytes[6] << 24 | (long)Bytes[7] << 16 | (long)Bytes[8] << 8 | Bytes[9]) != Length)
            {
                return -1;
            }
            return Bytes[4] << 8 | Bytes[5];
        }

        /// <summary>
        /// Runs a core updater: the core version in info.bin becomes CoreVersion, and from
        /// CoreUpdaterRunMs on the updater reports its end unframed with D2 B4, every
        /// CoreUpdaterRunMs until the next command comes (the PC's reset line, which starts the
        /// updater on the device, does not reach a simulated one).
        /// </summary>
        public static void RunCoreUpdater(DeviceImage Image, int CoreVersion)
        {
            byte[] Info = Image.Info;
            Info[0] = (byte)(CoreVersion >> 8);
            Info[1] = (byte)CoreVersion;
            Image.Info = Info;
            Image.Log("core updater run, core " + CoreVersion);
            CoreUpdaterReporting = true;
            new Thread(() =>
            {
                Thread.Sleep(CoreUpdaterRunMs);
                while (CoreUpdaterReporting)
                {
                    Stream Output = Console.OpenStandardOutput();
                    Output.Write(new byte[] { 0xD2, 0xB4 }, 0, 2);
                    Output.Flush();
                    Image.Log("core updater done | TX D2 B4");
                    Thread.Sleep(CoreUpdaterRunMs);
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The key NxcadFtdiComm derives from the seed.
        /// </summary>
        private static bool KeyMatches(byte[] Seed, byte[] Key)
        {
            return Key[0] == (byte)(Seed[0] * Seed[2] + Seed[1])
                && Key[1] == (byte)(Seed[0] >> 2 | Seed[1] << 6)
                && Key[2] == (byte)(0xA5 ^ Seed[2]);
        }

        /// <summary>
        /// A memory of Size bytes from its file; what the file lacks reads as erased (FF).
        /// </summary>
        private static byte[] ReadMemory(DeviceImage Image, string Name, int Size)
        {
            byte[] Memory = new byte[Size];
            Array.Fill(Memory, (byte)0xFF);
            string MemoryPath = Image.PathOf(Name);
            if (File.Exists(MemoryPath))
            {
                byte[] Stored = File.ReadAllBytes(MemoryPath);
                Array.Copy(Stored, Memory, Math.Min(Stored.Length, Size));
            }
            return Memory;
        }

        private static void Erase(DeviceImage Image, string Name, int Size)
        {
            byte[] Memory = new byte[Size];
            Array.Fill(Memory, (byte)0xFF);
            File.WriteAllBytes(Image.PathOf(Name), Memory);
        }
    }
}
