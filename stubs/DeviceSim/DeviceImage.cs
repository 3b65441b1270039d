// Stands in for a device's memories: the image folder that a simulated device works on.
//   info.bin     the LinkStart payload: core version, app version, hardware id (big-endian 16-bit
//                each), the ASCII serial number and a zero byte, then whatever a family adds
//   params.bin   parameter memory
//   program.bin  program memory
//   files/       files on the device
//   log.txt      what the device answered (written by Program.cs and by families through Log)
using System;
using System.IO;
using System.Text;

namespace DeviceSim
{
    public class DeviceImage
    {
        /// <summary>
        /// Returned by IDeviceFamily.Handle when the device sends no reply at all.
        /// </summary>
        public static readonly byte[] NoReply = new byte[0];

        public DeviceImage(string Folder)
        {
            this.Folder = Path.GetFullPath(Folder);
        }

        public string Folder { get; }

        /// <summary>
        /// info.bin, read on each use; setting it rewrites the file.
        /// </summary>
        public byte[] Info
        {
            get
            {
                string InfoPath = PathOf("info.bin");
                return File.Exists(InfoPath) ? File.ReadAllBytes(InfoPath) : new byte[0];
            }
            set { File.WriteAllBytes(PathOf("info.bin"), value); }
        }

        public ushort HardwareId
        {
            get
            {
                byte[] InfoBytes = Info;
                return InfoBytes.Length >= 6 ? (ushort)((InfoBytes[4] << 8) | InfoBytes[5]) : (ushort)0;
            }
        }

        public string SerialNumber
        {
            get
            {
                byte[] InfoBytes = Info;
                StringBuilder Serial = new StringBuilder();
                for (int i = 6; i < InfoBytes.Length && InfoBytes[i] != 0; i++)
                {
                    Serial.Append((char)InfoBytes[i]);
                }
                return Serial.ToString();
            }
        }

        public string PathOf(string Name)
        {
            return Path.Combine(Folder, Name);
        }

        public void Log(string Line)
        {
            File.AppendAllText(PathOf("log.txt"), Line + "\n");
        }
    }
}
