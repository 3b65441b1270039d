namespace FtdiCommunitcationsLib.DataClasses
{
    /// <summary>
    /// The version information of an inline speedometer calibrator read over FTDI.
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// [0] application version, [1] core version (0: no core); each 0x00MMmmbb.
        /// </summary>
        public uint[] SoftwareVersion = new uint[2];

        /// <summary>
        /// ASCII hardware version, zero terminated, e.g. "01.02".
        /// </summary>
        public char[] HardwareVersion = new char[16];
    }
}
