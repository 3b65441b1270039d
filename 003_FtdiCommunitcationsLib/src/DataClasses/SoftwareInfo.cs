/*
 * Turns the two version words read from an inline speedometer into display text. The constructor
 * picks the application and core words out of the array, formats each one with VersionToString and
 * joins them into FullVersionFromString.
 */
namespace FtdiCommunitcationsLib.DataClasses
{
    /// <summary>
    /// Application and core versions of an inline speedometer module, as numbers (0x00MMmmbb) and as
    /// text ("MM.mm.bb").
    /// </summary>
    public class SoftwareInfo
    {
        #region Public Fields

        public uint ApplicationVersionUint = 0;
        public string ApplicationVersionString = "";
        public uint CoreVersionUint = 0;
        public string CoreVersionString = "";
        public bool HasCore = false;
        public string FullVersionFromString = "";

        #endregion

        #region Constructor

        /// <summary>
        /// SoftwareVersion as VersionInfo holds it: [0] application, [1] core (0: no core).
        /// </summary>
        public SoftwareInfo(uint[] SoftwareVersion)
        {
            // When the array is short, the missing entries fall back to 0, so an empty array gives
            // the application text "00.00.00" and no core. A null array throws on Length.
            ApplicationVersionUint = SoftwareVersion.Length > 0 ? SoftwareVersion[0] : 0;
            CoreVersionUint = SoftwareVersion.Length > 1 ? SoftwareVersion[1] : 0;

            ApplicationVersionString = VersionToString(ApplicationVersionUint);
            // A core word of 0 means there is no core. In that case CoreVersionString stays empty
            // and the full text is just the application text. With a core it reads like "01.02.03
            // (Core 00.04.00)".
            HasCore = (CoreVersionUint != 0);
            CoreVersionString = HasCore ? VersionToString(CoreVersionUint) : "";

            FullVersionFromString = ApplicationVersionString;
            if (HasCore)
            {
                FullVersionFromString += " (Core " + CoreVersionString + ")";
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Takes bits 16–23, 8–15 and 0–7 and ignores the top byte, so 0x00010203 gives "01.02.03".
        /// D2 pads to two digits but never cuts, so a byte of 0xFF prints as "255".
        /// </summary>
        private static string VersionToString(uint Version)
        {
            return ((Version >> 16) & 0xFF).ToString("D2") + "." +
                ((Version >> 8) & 0xFF).ToString("D2") + "." +
                (Version & 0xFF).ToString("D2");
        }

        #endregion
    }
}
