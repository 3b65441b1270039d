using System;

namespace FtdiCommunitcationsLib.DataClasses
{
    /// <summary>
    /// What is known of an inline speedometer calibrator: identity, software, hardware and the
    /// programmed configuration (master parameter file).
    /// </summary>
    public class Device
    {
        #region Nested Types

        public class HardwareInfo
        {
            public int HardwareId = 0;
            public string HardwareVersion = "";
        }

        /// <summary>
        /// The master parameter file (programmed configuration) of an inline speedometer module:
        /// NAME_SIZE name bytes (zero terminated), PAD_COUNT pad words (Pad[0] is the configuration
        /// id), the count of alternate table entries and ALT_TAB_SIZE entries of id and scaler
        /// (scale factor x 1000), all words little-endian, followed on the wire by a 32-bit sum of
        /// the bytes before it.
        /// </summary>
        public class MasterParm
        {
            public const int NAME_SIZE = 32;
            public const int PAD_COUNT = 4;
            public const int ALT_TAB_SIZE = 8;

            /// <summary>
            /// Size on the wire, checksum included: 120 bytes.
            /// </summary>
            public const int SIZE_WITH_CHECKSUM = NAME_SIZE + (PAD_COUNT * 4) + 4 + (ALT_TAB_SIZE * 8) + 4;

            public class AltTabEntry
            {
                public uint Id = 0;
                public uint Scaler = 0;
            }

            public byte[] Name = new byte[NAME_SIZE];
            public uint[] Pad = new uint[PAD_COUNT];
            public uint AltCnt = 0;
            public AltTabEntry[] AltTab = new AltTabEntry[0];

            /// <summary>
            /// The file as the module stores it, with the checksum appended.
            /// </summary>
            public byte[] ToByteArrayWithChecksum
            {
                get
                {
                    byte[] lData = new byte[SIZE_WITH_CHECKSUM];
                    int lOffset = 0;

                    Array.Copy(Name, lData, Math.Min(Name.Length, NAME_SIZE));
                    lOffset = NAME_SIZE;

                    for (int i = 0; i < PAD_COUNT; i++)
                    {
                        BitConverter.GetBytes(Pad[i]).CopyTo(lData, lOffset);
                        lOffset += 4;
                    }

                    BitConverter.GetBytes(AltCnt).CopyTo(lData, lOffset);
                    lOffset += 4;

                    for (int i = 0; i < ALT_TAB_SIZE; i++)
                    {
                        if (i < AltTab.Length)
                        {
                            BitConverter.GetBytes(AltTab[i].Id).CopyTo(lData, lOffset);
                            BitConverter.GetBytes(AltTab[i].Scaler).CopyTo(lData, lOffset + 4);
                        }
                        lOffset += 8;
                    }

                    uint lSum = 0;
                    for (int i = 0; i < lOffset; i++)
                    {
                        lSum += lData[i];
                    }
                    BitConverter.GetBytes(lSum).CopyTo(lData, lOffset);

                    return lData;
                }
            }
        }

        #endregion

        #region Public Fields

        public bool ApplicationPresent = false;
        public bool HasValidMasterParmFile = false;
        public string SerialNumber = "";
        public long SerialNumberInt = 0;
        public string PartNumber = "";
        public string ProgrammedConfigurationName = "";
        public uint ProgrammedConfigurationId = 0;
        public float ProgrammedScaler = 0;
        public HardwareInfo Hardware = new HardwareInfo();
        public SoftwareInfo Software = new SoftwareInfo(new uint[2]);

        /// <summary>
        /// A field, as it is passed by reference to the module reads.
        /// </summary>
        public MasterParm MasterParamFile = new MasterParm();

        #endregion
    }
}
