// Stands in for the Spectrum (hardware id 0x0520), ME20 (0x0521) and A1 (0x0522) programmers that
// the program's IxnoRix.PCCommLink talks to, and for an LPC bootloader that IxnoRix.LPCLink
// programs: commands 0x50-0x5F (table in README.md).
//
// info.bin, after the serial number's zero byte: application type, database version, hardware
// version, mode (0 = application, 1 = bootloader), each one byte, then the part id and the SD
// image version, each ASCII and zero-terminated.
// Files on the device ("0:\dir\name", names matched without regard to case as on the card) are
// the image's files/ folder; an OS updater written as 01\updates\m2capp.bin runs when it is
// closed. In bootloader mode the files are not served; the LPC commands are,
// over program.bin as the flash (512 KB, 0xFF = erased).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceSim
{
    public class FamilySpectrum : IDeviceFamily
    {
        #region Fields
        private const int MAX_DATA = 128;
        private const int FLASH_SIZE = 512 * 1024;
        private const uint LPC1768_PART_ID = 0x26013F37;

        // The file opened by 0x50, until 0x53, 0x5F or a reset.
        private static string mOpenFile = null;
        private static bool mOpenForWrite = false;
        #endregion

        public bool Owns(ushort HardwareId)
        {
            return HardwareId == 0x0520 || HardwareId == 0x0521 || HardwareId == 0x0522;
        }

        public byte[] Handle(byte Command, byte[] Data, DeviceImage Image)
        {
            bool bootloader = InBootloaderMode(Image);
            FamilyNxcad.CoreUpdaterReporting = false;

            switch (Command)
            {
                case 0x04: // Reset
                case 0x5F: // LinkEnd
                    mOpenFile = null;
                    return new byte[0];
                case 0x59: // LpcSync [processor] -> part id(4)
                case 0x5A: // LpcErase [address(4)][length(4)]
                case 0x5B: // LpcWrite [address(4)][data]
                case 0x5C: // LpcGo
                    return bootloader ? HandleLpc(Command, Data, Image) : null;
            }

            return bootloader ? null : HandleFile(Command, Data, Image);
        }

        #region Files
        private static byte[] HandleFile(byte Command, byte[] Data, DeviceImage Image)
        {
            switch (Command)
            {
                case 0x50: // FileOpen [mode][path] -> size(4) for reading, ack for writing
                    {
                        if (Data.Length < 2) { return null; }
                        string path = MapPath(Image, Text(Data, 1));
                        if (path == null) { return null; }
                        if (Data[0] == 0)
                        {
                            if (!File.Exists(path)) { return null; }
                            mOpenFile = path;
                            mOpenForWrite = false;
                            return PutUInt((uint)new FileInfo(path).Length);
                        }
                        if (Data[0] != 1 || Directory.Exists(path) || !Directory.Exists(Path.GetDirectoryName(path))) { return null; }
                        File.WriteAllBytes(path, new byte[0]);
                        mOpenFile = path;
                        mOpenForWrite = true;
                        return new byte[0];
                    }
                case 0x51: // FileRead [offset(4)][count] -> up to count bytes, none at the end
                    {
                        if (mOpenFile == null || mOpenForWrite || Data.Length != 5 || Data[4] > MAX_DATA) { return null; }
                        byte[] content = File.ReadAllBytes(mOpenFile);
                        long offset = GetUInt(Data, 0);
                        if (offset >= content.Length) { return new byte[0]; }
                        return content.Skip((int)offset).Take(Data[4]).ToArray();
                    }
                case 0x52: // FileWrite [offset(4)][data]: offset = the length written so far
                    {
                        if (mOpenFile == null || !mOpenForWrite || Data.Length < 5) { return null; }
                        if (GetUInt(Data, 0) != new FileInfo(mOpenFile).Length) { return null; }
                        using (FileStream stream = new FileStream(mOpenFile, FileMode.Append))
                        {
                            stream.Write(Data, 4, Data.Length - 4);
                        }
                        return new byte[0];
                    }
                case 0x53: // FileClose
                    if (mOpenFile != null && mOpenForWrite)
                    {
                        Image.Log("file written: " + mOpenFile + " (" + new FileInfo(mOpenFile).Length + " bytes)");
                        // The OS updater, written as the application, runs (FamilyNxcad.RunCoreUpdater).
                        int coreVersion = FamilyNxcad.CoreUpdaterVersion(File.ReadAllBytes(mOpenFile), new FileInfo(mOpenFile).Length);
                        if (coreVersion >= 0 && string.Equals(Path.GetFileName(mOpenFile), "m2capp.bin", StringComparison.OrdinalIgnoreCase))
                        {
                            FamilyNxcad.RunCoreUpdater(Image, coreVersion);
                        }
                    }
                    mOpenFile = null;
                    return new byte[0];
                case 0x54: // FileSize [path] -> size(4)
                    {
                        string path = MapPath(Image, Text(Data, 0));
                        if (path == null || !File.Exists(path)) { return null; }
                        return PutUInt((uint)new FileInfo(path).Length);
                    }
                case 0x55: // FileDelete [path]
                    {
                        string path = MapPath(Image, Text(Data, 0));
                        if (path == null || !File.Exists(path)) { return null; }
                        File.Delete(path);
                        return new byte[0];
                    }
                case 0x56: // FileRename [old path] 00 [new path]
                    {
                        int split = Array.IndexOf(Data, (byte)0);
                        if (split < 0) { return null; }
                        string from = MapPath(Image, Encoding.ASCII.GetString(Data, 0, split));
                        string to = MapPath(Image, Text(Data, split + 1));
                        if (from == null || to == null || !File.Exists(from)) { return null; }
                        if (File.Exists(to) || Directory.Exists(to) || !Directory.Exists(Path.GetDirectoryName(to))) { return null; }
                        File.Move(from, to);
                        return new byte[0];
                    }
                case 0x57: // MakeDirectory [path]: the parent must exist, the name must be free
                    {
                        string path = MapPath(Image, Text(Data, 0));
                        if (path == null || File.Exists(path) || Directory.Exists(path) || !Directory.Exists(Path.GetDirectoryName(path))) { return null; }
                        Directory.CreateDirectory(path);
                        return new byte[0];
                    }
                case 0x58: // DirectoryList [index(2)][path] -> entries from index: flags(1) size(4) name 00
                    {
                        if (Data.Length < 2) { return null; }
                        string path = MapPath(Image, Text(Data, 2));
                        if (path == null || !Directory.Exists(path)) { return null; }
                        int index = Data[0] | (Data[1] << 8);
                        List<byte> page = new List<byte>();
                        foreach (string entry in Directory.GetFileSystemEntries(path).OrderBy(e => Path.GetFileName(e), StringComparer.OrdinalIgnoreCase).Skip(index))
                        {
                            bool isDirectory = Directory.Exists(entry);
                            byte[] name = Encoding.ASCII.GetBytes(Path.GetFileName(entry));
                            if (page.Count + 6 + name.Length > MAX_DATA) { break; }
                            page.Add((byte)(isDirectory ? 1 : 0));
                            page.AddRange(PutUInt(isDirectory ? 0 : (uint)new FileInfo(entry).Length));
                            page.AddRange(name);
                            page.Add(0);
                        }
                        return page.ToArray();
                    }
            }
            return null;
        }

        /// <summary>
        /// The image's files/ path for a device path: the drive ("0:") is dropped and each name is
        /// matched without regard to case. Null for a path that leaves files/.
        /// </summary>
        private static string MapPath(DeviceImage Image, string DevicePath)
        {
            string path = Image.PathOf("files");
            string rest = DevicePath;
            int drive = rest.IndexOf(':');
            if (drive >= 0) { rest = rest.Substring(drive + 1); }

            foreach (string name in rest.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (name == "." || name == "..") { return null; }
                string match = Directory.Exists(path)
                    ? Directory.GetFileSystemEntries(path).FirstOrDefault(e => string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase))
                    : null;
                path = match ?? Path.Combine(path, name);
            }
            return path;
        }
        #endregion

        #region LPC bootloader
        private static byte[] HandleLpc(byte Command, byte[] Data, DeviceImage Image)
        {
            string flashFile = Image.PathOf("program.bin");

            switch (Command)
            {
                case 0x59:
                    // Processor type 0 = LPC1768.
                    return Data.Length == 1 && Data[0] == 0 ? PutUInt(LPC1768_PART_ID) : null;
                case 0x5A:
                    {
                        if (Data.Length != 8) { return null; }
                        long address = GetUInt(Data, 0);
                        long length = GetUInt(Data, 4);
                        if (address + length > FLASH_SIZE) { return null; }
                        byte[] flash = ReadFlash(flashFile);
                        for (long i = address; i < address + length; i++) { flash[i] = 0xFF; }
                        File.WriteAllBytes(flashFile, flash);
                        return new byte[0];
                    }
                case 0x5B:
                    {
                        if (Data.Length < 5) { return null; }
                        long address = GetUInt(Data, 0);
                        int count = Data.Length - 4;
                        if (address + count > FLASH_SIZE) { return null; }
                        byte[] flash = ReadFlash(flashFile);
                        // Flash takes a write only where it is erased.
                        for (int i = 0; i < count; i++)
                        {
                            if (flash[address + i] != 0xFF) { return null; }
                        }
                        Array.Copy(Data, 4, flash, address, count);
                        File.WriteAllBytes(flashFile, flash);
                        return new byte[0];
                    }
                case 0x5C:
                    Image.Log("bootloader: start program");
                    return new byte[0];
            }
            return null;
        }

        /// <summary>
        /// The flash, FLASH_SIZE bytes: program.bin, and erased bytes past its end.
        /// </summary>
        private static byte[] ReadFlash(string FlashFile)
        {
            byte[] flash = Enumerable.Repeat((byte)0xFF, FLASH_SIZE).ToArray();
            if (File.Exists(FlashFile))
            {
                byte[] content = File.ReadAllBytes(FlashFile);
                Array.Copy(content, flash, Math.Min(content.Length, FLASH_SIZE));
            }
            return flash;
        }
        #endregion

        #region Helpers
        private static bool InBootloaderMode(DeviceImage Image)
        {
            // Mode byte: after the serial number's zero byte, the three version bytes.
            byte[] info = Image.Info;
            int end = Array.IndexOf(info, (byte)0, 6);
            return end >= 0 && end + 4 < info.Length && info[end + 4] == 1;
        }

        private static string Text(byte[] Data, int Offset)
        {
            return Offset < Data.Length ? Encoding.ASCII.GetString(Data, Offset, Data.Length - Offset) : "";
        }

        // Numbers inside DATA are little-endian.
        private static uint GetUInt(byte[] Data, int Offset)
        {
            return BitConverter.ToUInt32(Data, Offset);
        }

        private static byte[] PutUInt(uint Value)
        {
            return BitConverter.GetBytes(Value);
        }
        #endregion
    }
}
