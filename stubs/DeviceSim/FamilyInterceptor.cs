// Stands in for the Interceptor APP and MAP modules' firmware (hardware id 0x0860), as 003
// InterceptorFtdiComm talks to them. params.bin holds the production record: the module type byte
// (2 APP module running its application, 3 APP module in its bootloader, 4 MAP module), then the
// serial number, part number, bootloader version, firmware version and tune id, each ASCII and zero
// terminated. Files are written by FileWriteStart/Data/End: an application lands in program.bin, a
// tune in files/tune.bin.
using System;
using System.IO;
using System.Linq;

namespace DeviceSim
{
    public class FamilyInterceptor : IDeviceFamily
    {
        public const ushort InterceptorHardwareId = 0x0860;

        private const byte ReadProductionData = 0x80;
        private const byte SetReprogramFlag = 0x81;
        private const byte FileWriteStart = 0x82;
        private const byte FileWriteData = 0x83;
        private const byte FileWriteEnd = 0x84;

        private const byte AppApplication = 2;
        private const byte AppBootloader = 3;
        private const byte Map = 4;

        // File types (003 Enums.FileType)
        private const byte AppFile = 1;
        private const byte MapAppFile = 2;
        private const byte AppTuneFile = 3;
        private const byte MapTuneFile = 4;

        private byte mFileType = 0;
        private uint mFileLength = 0;
        private MemoryStream mFile = null;

        public bool Owns(ushort HardwareId)
        {
            return HardwareId == InterceptorHardwareId;
        }

        public byte[] Handle(byte Command, byte[] Data, DeviceImage Image)
        {
            byte[] Record = File.Exists(Image.PathOf("params.bin")) ? File.ReadAllBytes(Image.PathOf("params.bin")) : new byte[0];
            if (Record.Length == 0)
            {
                return null;
            }

            switch (Command)
            {
                case ReadProductionData:
                    return Record;

                case SetReprogramFlag:
                    // Only the APP module has a reprogram flag; it restarts into its bootloader.
                    if (Record[0] != AppApplication && Record[0] != AppBootloader)
                    {
                        return null;
                    }
                    Record[0] = AppBootloader;
                    File.WriteAllBytes(Image.PathOf("params.bin"), Record);
                    return new byte[0];

                case FileWriteStart:
                    {
                        if (Data.Length != 5 || !Accepts(Record[0], Data[0]))
                        {
                            return null;
                        }
                        mFileType = Data[0];
                        mFileLength = BitConverter.ToUInt32(Data, 1);
                        mFile = new MemoryStream();
                        return new byte[0];
                    }

                case FileWriteData:
                    {
                        if (mFile == null || Data.Length < 4 || BitConverter.ToUInt32(Data, 0) != mFile.Length ||
                            mFile.Length + Data.Length - 4 > mFileLength)
                        {
                            return null;
                        }
                        mFile.Write(Data, 4, Data.Length - 4);
                        return new byte[0];
                    }

                case FileWriteEnd:
                    {
                        if (mFile == null || Data.Length != 4)
                        {
                            return null;
                        }
                        byte[] Written = mFile.ToArray();
                        mFile = null;
                        if (Written.Length != mFileLength || BitConverter.ToUInt32(Data, 0) != (uint)Written.Sum(b => (long)b))
                        {
                            Image.Log("file refused: length or sum mismatch");
                            return null;
                        }
                        if (mFileType == AppFile || mFileType == MapAppFile)
                        {
                            File.WriteAllBytes(Image.PathOf("program.bin"), Written);
                            if (Record[0] == AppBootloader)
                            {
                                // The new application starts
                                Record[0] = AppApplication;
                                File.WriteAllBytes(Image.PathOf("params.bin"), Record);
                            }
                        }
                        else
                        {
                            Directory.CreateDirectory(Image.PathOf("files"));
                            File.WriteAllBytes(Image.PathOf("files/tune.bin"), Written);
                        }
                        return new byte[0];
                    }
            }
            return null;
        }

        /// <summary>
        /// The APP module takes APP files (the application only in its bootloader) and the MAP
        /// module MAP files.
        /// </summary>
        private static bool Accepts(byte ModuleType, byte FileType)
        {
            switch (FileType)
            {
                case AppFile:
                    return ModuleType == AppBootloader;
                case AppTuneFile:
                    return ModuleType == AppApplication || ModuleType == AppBootloader;
                case MapAppFile:
                case MapTuneFile:
                    return ModuleType == Map;
            }
            return false;
        }
    }
}
