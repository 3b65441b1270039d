using System;
using System.IO;

namespace IxnoRix
{
    /// <summary>
    /// File and folder helpers of the PC side: the work folder, whole-file reads and the folder
    /// part of a device path.
    /// </summary>
    public static class FileHandler
    {
        /// <summary>
        /// A new folder of its own under the system temporary folder, created here. The caller
        /// removes it with DirectoryDelete when it is done.
        /// </summary>
        public static string GetTemporaryPath()
        {
            string lPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            Directory.CreateDirectory(lPath);

            return lPath;
        }

        /// <summary>
        /// Deletes the folder with everything in it. A folder that cannot be removed is left.
        /// </summary>
        public static void DirectoryDelete(string DirectoryName)
        {
            try
            {
                Directory.Delete(DirectoryName, true);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// The folder part of a path, without the last separator: "0:\01\updates\fm001.bin" gives
        /// "0:\01\updates". Both separators count, so device paths split the same on every system.
        /// A name without a folder gives "".
        /// </summary>
        public static string GetFilePathFromPath(string FileName)
        {
            int lIndex = FileName.LastIndexOfAny(new char[] { '\\', '/' });

            if (lIndex < 0)
                return "";

            return FileName.Substring(0, lIndex);
        }

        /// <summary>
        /// The whole file, or null when it cannot be read.
        /// </summary>
        public static byte[] LoadBinaryFile(string FileName)
        {
            try
            {
                return File.ReadAllBytes(FileName);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Reads values out of byte buffers received from a device.
    /// </summary>
    public static class MemoryHandler
    {
        /// <summary>
        /// The ASCII text from Offset up to the first zero byte or the end of the buffer.
        /// </summary>
        public static string GetStringFromBuffer(ref byte[] Buffer, int Offset)
        {
            int lEnd = Offset;

            while (lEnd < Buffer.Length && Buffer[lEnd] != 0)
                ++lEnd;

            return System.Text.Encoding.ASCII.GetString(Buffer, Offset, lEnd - Offset);
        }
    }

    /// <summary>
    /// String conversions that give a default instead of throwing.
    /// </summary>
    public static class StringHandler
    {
        /// <summary>
        /// The decimal number in the text, surrounding blanks ignored; 0 when the text is null,
        /// empty, not a number or out of range.
        /// </summary>
        public static uint SafeStringToUInt32(string Text)
        {
            uint lValue = 0;

            if (Text == null || !UInt32.TryParse(Text.Trim(), out lValue))
                lValue = 0;

            return lValue;
        }
    }
}
