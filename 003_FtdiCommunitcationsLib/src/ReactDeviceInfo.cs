using System;

using ReactSharedObjects;

namespace FtdiCommunitcationsLib
{
    /// <summary>
    /// What a React module reports when the link starts. Its LinkStart info block holds, after the
    /// core version, app version, hardware id and zero-terminated serial number: the PCL
    /// (bootloader) version (16-bit, big-endian), the auto-learn mode, the raw personality type, data
    /// logging (OnOff), the LED setting (LedAutoOffSettings) and the curve set type, one byte each,
    /// then the part number and the personality description, each zero terminated.
    /// </summary>
    public class ReactDeviceInfo
    {
        #region Public Fields

        public uint AppVersion = 0;
        public string AppVersionString = "";
        public ushort HardwareId = 0;
        public string SerialNumber = "";
        public string PartNumber = "";
        public uint PclVersion = 0;
        public int AutoLearnModeValue = 0;
        public int RawPersonalityTypeValue = 0;
        public OnOff DataLogging = OnOff.Off;
        public LedAutoOffSettings LedSetting = LedAutoOffSettings.AlwaysOn;
        public int CurveSetType = 0;
        public string PersonalityDescription = "";

        #endregion

        #region Public Properties

        /// <summary>
        /// The personality number: the low four bits of the raw personality type.
        /// </summary>
        public int Personality
        {
            get { return RawPersonalityTypeValue & 0x0F; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fills the fields from a LinkStart info block; false when the block is too short.
        /// </summary>
        public bool FromLinkStartInfo(byte[] Info)
        {
            int lOffset = 6;

            AppVersion = (((UInt32)Info[2]) << 8) + Info[3];
            AppVersionString = AppVersion.ToString();
            HardwareId = FtdiDeviceLink.HardwareIdOf(Info);
            SerialNumber = FtdiDeviceLink.ReadString(Info, ref lOffset);

            if (Info.Length < lOffset + 7)
            {
                return false;
            }
            PclVersion = (((UInt32)Info[lOffset]) << 8) + Info[lOffset + 1];
            AutoLearnModeValue = Info[lOffset + 2];
            RawPersonalityTypeValue = Info[lOffset + 3];
            DataLogging = (OnOff)Info[lOffset + 4];
            LedSetting = (LedAutoOffSettings)Info[lOffset + 5];
            CurveSetType = Info[lOffset + 6];
            lOffset += 7;
            PartNumber = FtdiDeviceLink.ReadString(Info, ref lOffset);
            PersonalityDescription = FtdiDeviceLink.ReadString(Info, ref lOffset);

            return true;
        }

        #endregion
    }
}
